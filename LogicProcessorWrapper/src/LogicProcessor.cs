/*
 * Classifies batches of syslog (type 1) or W3C (type 2) events by the rules of profiles of that
 * type, stores the kept ones in the matching table and collects alert XML for the caller. The
 * constructor builds the ordered rule list and reads the table's columns from a query that returns
 * no rows. Process copies each event, parses syslog text or looks up a W3C file id, fills a new
 * row and lets the first matching rule choose the action profile. That profile sets the alert
 * level and decides whether the row stays and which alerts are added. The whole batch is then
 * inserted in one transaction. SetTemplates and AddDisplayValue feed the alert bodies, and
 * TakeAlerts empties the alert buffer, which has its own lock, as the display texts do.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Security;
using System.Text;
using System.Text.RegularExpressions;
using FilterModuleWrapper;
using GarreNo;
using ODBCModuleWrapper;
using selmcrmi;
using selmcrmi.ProfilesSettings;

namespace LogicProcessorWrapper
{
    /// <summary>
    /// One logic processor: the rules of its kind of log in the order of their folders and
    /// profiles, the table it writes, its alert templates and the alerts it has made. An event
    /// takes the action profile of the first rule whose filter matches it, else
    /// &lt;!Unclassified!&gt;; its PC_ALERT_LEVEL is the level whose text the profile's name holds
    /// (&lt;!Critical!&gt; → "Critical"). It is stored unless the profile neither archives nor alerts.
    /// </summary>
    internal class LogicProcessor
    {
        /// <summary>
        /// Fallback action profile, used when no rule matches or when the matched rule's
        /// ActionProfileId is not among the loaded profiles.
        /// </summary>
        private const string UnclassifiedProfile = "<!Unclassified!>";

        /// <summary>&lt;PRI&gt;Mmm dd hh:mm:ss HOSTNAME TAG[PID]: MSG (RFC 3164).</summary>
        private static readonly Regex Rfc3164 = new Regex(@"^<(\d{1,3})>(?:([A-Z][a-z]{2} [ \d]\d \d\d:\d\d:\d\d) (\S+) )?(?:([^\s:\[\]]{1,32})(?:\[(\d+)\])?: ?)?(.*)$", RegexOptions.Singleline);

        /// <summary>
        /// Set only for type 1; it selects ParseSyslog in Process.
        /// </summary>
        private readonly bool syslog;
        /// <summary>
        /// Counting key for events without SOURCE_COMPUTER, and the COMPUTER value written to
        /// W3CELFS.
        /// </summary>
        private readonly string computerName;
        /// <summary>
        /// Cache of FileId results, keyed by file name ignoring case.
        /// </summary>
        private readonly Dictionary<string, int> fileIds = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        private readonly DBAccessWr db = new DBAccessWr();
        private readonly ODBCRecordSetWr table;
        /// <summary>
        /// Upper-cased names, so that Fill's upper-cased keys compare with them directly.
        /// </summary>
        private readonly List<string> columns = new List<string>();
        /// <summary>
        /// Ordered by folder, then profile, then rule, so the first match in this order wins. Each
        /// Tag holds its RulesSettings.Rule.
        /// </summary>
        private readonly List<FilterWr> rules = new List<FilterWr>();
        private readonly Dictionary<int, ActionProfile> actionProfiles = new Dictionary<int, ActionProfile>();
        private readonly ActionProfile unclassified;
        /// <summary>
        /// Upper-cased field name, then code, then text. Read by Level and Body.
        /// </summary>
        private readonly Dictionary<string, Dictionary<int, string>> displayTexts = new Dictionary<string, Dictionary<int, string>>();
        /// <summary>
        /// Appended by AddAlert and drained by TakeAlerts, always under its own lock.
        /// </summary>
        private readonly StringBuilder alerts = new StringBuilder();
        private bool emailHtml;
        private string emailSubject, emailMessage, smsMessage, netMessage;

        /// <summary>
        /// Throws ArgumentException for any type other than 1 or 2, and InvalidOperationException
        /// when the table can't be read.
        /// </summary>
        public LogicProcessor(int type, string computerName)
        {
            ProfileType profileType;
            string tableName;
            this.computerName = computerName;
            if (type == 1)
            {
                syslog = true;
                profileType = ProfileType.Syslog;
                tableName = "SYSLOG_MESSAGES";
            }
            else if (type == 2)
            {
                profileType = ProfileType.W3C;
                tableName = "W3CELF_ENTRIES";
            }
            else
            {
                throw new ArgumentException("Events of type " + type + " are not processed here.", "type");
            }

            ProfilesManager profiles = new ProfilesManager();
            foreach (ActionProfile actionProfile in profiles.GetConfigActionProfiles())
                actionProfiles[actionProfile.Id] = actionProfile;
            unclassified = profiles.GetActionProfileByName(UnclassifiedProfile);
            FiltersSettings filters = new FiltersSettings();
            RulesSettings.RulesManager rulesManager = new RulesSettings.RulesManager();
            // Only profiles of this processor's type contribute rules.
            foreach (ProfileFolder folder in profiles.GetProfileFolders())
            {
                foreach (Profile profile in profiles.GetProfiles(folder.Id))
                {
                    if (profile.Type != profileType)
                        continue;
                    foreach (RulesSettings.Rule rule in rulesManager.GetRules(profile.Id))
                    {
                        // The rule's own filter is used first, else the one stored under FilterId.
                        // A rule with neither is skipped.
                        FiltersSettings.Filter filter = rule.Filter ?? filters.GetFilterById(rule.FilterId);
                        if (filter == null)
                            continue;
                        FilterWr filterWr = new FilterWr();
                        filterWr.InitFilter(filter);
                        // Process and Matches read the rule's name and ActionProfileId back from
                        // this Tag.
                        filterWr.Tag = rule;
                        rules.Add(filterWr);
                    }
                }
            }

            db.Connect();
            // "WHERE 1 = 0" returns no rows but still exposes the columns, and the record set
            // later creates and inserts the row sets.
            table = db.CreateRecordSet("SELECT * FROM " + tableName + " WHERE 1 = 0");
            if (table.IsNull())
                throw new InvalidOperationException("Cannot read the table " + tableName + ".");
            for (int i = 0; i < table.GetColumnCount(); i++)
                columns.Add(table.GetColumnName(i).ToUpperInvariant());
        }

        /// <summary>
        /// Replaces all five templates at once. AddAlerts reads them during Process.
        /// </summary>
        public void SetTemplates(bool emailHtml, string emailSubject, string emailMessage, string smsMessage, string netMessage)
        {
            this.emailHtml = emailHtml;
            this.emailSubject = emailSubject;
            this.emailMessage = emailMessage;
            this.smsMessage = smsMessage;
            this.netMessage = netMessage;
        }

        /// <summary>
        /// Keys are upper-cased, so "severity" and "SEVERITY" share one map. A repeated value
        /// replaces its earlier text.
        /// </summary>
        public void AddDisplayValue(string field, int value, string text)
        {
            lock (displayTexts)
            {
                Dictionary<int, string> texts;
                if (!displayTexts.TryGetValue(field.ToUpperInvariant(), out texts))
                    displayTexts[field.ToUpperInvariant()] = texts = new Dictionary<int, string>();
                texts[value] = text;
            }
        }

        /// <summary>
        /// Classifies and stores the events; answers the entries stored per computer.
        /// </summary>
        public Dictionary<string, int> Process(IEnumerable<IDictionary<string, string>> events)
        {
            // Keys ignore case, so "HostA" and "hosta" share one count.
            Dictionary<string, int> stored = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            // Calls on one processor share the row set's table and the connection's transaction,
            // so they run one at a time.
            lock (this)
            {
                ODBCRowSetWr rows = table.CreateRowSet();
                foreach (IDictionary<string, string> entry in events)
                {
                    // The copy lets lookups ignore case, and fields added here don't reach the
                    // caller's dictionary.
                    Dictionary<string, string> fields = new Dictionary<string, string>(entry, StringComparer.OrdinalIgnoreCase);
                    if (syslog)
                        ParseSyslog(fields);
                    else if (!fields.ContainsKey("W3CELF_ID") && fields.ContainsKey("FILE_NAME"))
                        fields["W3CELF_ID"] = FileId(fields["FILE_NAME"]).ToString(CultureInfo.InvariantCulture);
                    // The row is filled before matching because filters test the typed row, not
                    // the text fields.
                    rows.AddRow();
                    ODBCRowWr row = rows.GetRowAt(rows.RowCount() - 1);
                    Fill(row, fields);

                    FilterWr match = rules.Find(delegate(FilterWr rule) { return Matches(rule, row); });
                    ActionProfile profile = null;
                    if (match != null)
                    {
                        RulesSettings.Rule rule = (RulesSettings.Rule)match.Tag;
                        // An unknown ActionProfileId leaves profile null, so the event falls to
                        // Unclassified while RULE_NAME still names the rule.
                        actionProfiles.TryGetValue(rule.ActionProfileId, out profile);
                        fields["RULE_NAME"] = rule.Name;
                        row.SetFieldObject("RULE_NAME", FieldTypeWr.STRINGTYPE, rule.Name);
                    }
                    profile = profile ?? unclassified;
                    // For example, a profile "<!Critical!>" with a PC_ALERT_LEVEL display text 4 →
                    // "Critical" gives level 4. With no such text the level is 0.
                    int level = Level(profile.Name);
                    fields["PC_ALERT_LEVEL"] = level.ToString(CultureInfo.InvariantCulture);
                    // Written after Fill, so it overrides any PC_ALERT_LEVEL the event gave. The
                    // fields entry lets alert bodies show it.
                    row.SetFieldObject("PC_ALERT_LEVEL", FieldTypeWr.INTEGERTYPE, level);

                    // A profile that alerts keeps the row even when Archive is false.
                    bool alert = profile.SendEmailNotification || profile.SendSMSNotification || profile.SendNetMessage;
                    if (!profile.Archive && !alert)
                        rows.DeleteRow(rows.RowCount() - 1);
                    else
                    {
                        string computer;
                        if (!fields.TryGetValue("SOURCE_COMPUTER", out computer))
                            computer = computerName;
                        int count;
                        stored.TryGetValue(computer, out count);
                        stored[computer] = count + 1;
                    }
                    if (alert)
                        AddAlerts(profile, fields);
                }

                // The finally ends manual mode, and DBAccessWr.SetTransactionMode(false) then
                // commits whatever the transaction holds, even when Insert throws.
                db.SetTransactionMode(true);
                try
                {
                    table.Insert(rows);
                }
                finally
                {
                    db.SetTransactionMode(false);
                }
            }
            return stored;
        }

        /// <summary>
        /// Reading and clearing happen under one lock, so no alert is lost or returned twice.
        /// Returns "" when there are none.
        /// </summary>
        public string TakeAlerts()
        {
            lock (alerts)
            {
                string taken = alerts.ToString();
                alerts.Length = 0;
                return taken;
            }
        }

        public void Close()
        {
            db.Disconnect();
        }

        /// <summary>
        /// A filter that throws is logged with its rule's name and counts as no match, so Find goes
        /// on to the next rule.
        /// </summary>
        private static bool Matches(FilterWr rule, ODBCRowWr row)
        {
            try
            {
                return rule.IsMatch(row);
            }
            catch (Exception e)
            {
                LANDETROLog.LogError("The rule {0} can't be matched: {1}", ((RulesSettings.Rule)rule.Tag).Name, e.Message);
                return false;
            }
        }

        /// <summary>
        /// The facility, severity, date, host, process, pid and text of a syslog message; a
        /// message without a valid PRI part is user.notice, received now (RFC 3164 4.3.3).
        /// </summary>
        private static void ParseSyslog(Dictionary<string, string> fields)
        {
            string raw;
            fields.TryGetValue("RAW_MESSAGE", out raw);
            // A missing RAW_MESSAGE becomes "", which fails the pattern (it needs "<") and takes
            // the defaults.
            raw = raw ?? "";
            Match match = Rfc3164.Match(raw);
            // 13 is facility 1 (user) × 8 + severity 5 (notice).
            int priority = 13;
            DateTime date = DateTime.Now;
            string message = raw;
            // The highest valid PRI is 23 × 8 + 7 = 191, so larger values are handled as a missing
            // PRI. Three digits can't overflow int.Parse.
            if (match.Success && int.Parse(match.Groups[1].Value) < 192)
            {
                priority = int.Parse(match.Groups[1].Value);
                DateTime stamp;
                // The space-padded day in "Oct  5" becomes "Oct 5" to fit the "MMM d" format.
                if (match.Groups[2].Success && DateTime.TryParseExact(match.Groups[2].Value.Replace("  ", " "), "MMM d HH:mm:ss",
                    CultureInfo.InvariantCulture, DateTimeStyles.None, out stamp))
                {
                    date = stamp;
                    // The host replaces the SOURCE_COMPUTER the collector gave, but only when the
                    // timestamp parsed.
                    fields["SOURCE_COMPUTER"] = match.Groups[3].Value;
                }
                if (match.Groups[4].Success)
                    fields["SOURCE_PROCESS"] = match.Groups[4].Value;
                if (match.Groups[5].Success)
                    fields["SOURCE_PID"] = match.Groups[5].Value;
                message = match.Groups[6].Value;
            }
            // For example, PRI 34 gives facility 4 and severity 2.
            fields["FACILITY"] = (priority / 8).ToString(CultureInfo.InvariantCulture);
            fields["SEVERITY"] = (priority % 8).ToString(CultureInfo.InvariantCulture);
            // These strings are turned back into dates by Value when Fill runs.
            fields["DATE"] = date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            fields["TIME"] = date.ToString("HH:mm:ss", CultureInfo.InvariantCulture);
            fields["MESSAGE"] = message;
        }

        /// <summary>
        /// The W3CELF_ID of a log file of this processor's computer in W3CELFS; a file not there yet
        /// is added with the next id.
        /// </summary>
        private int FileId(string fileName)
        {
            int id;
            // Cache hits skip the lock and the database.
            if (fileIds.TryGetValue(fileName, out id))
                return id;
            // The lock is shared by every processor, so two of them can't both read W3CELFS and
            // insert the same next id.
            lock (typeof(LogicProcessor))
            {
                ODBCRecordSetWr files = db.CreateRecordSet("SELECT * FROM W3CELFS");
                if (files.IsNull())
                    throw new InvalidOperationException("Cannot read the table W3CELFS.");
                ODBCRowSetWr rows = files.CreateRowSet();
                files.Fetch(rows, 0, files.GetRecordCount());
                // The new id is one above the highest id of any computer. Rows with ids 1, 2 and 5
                // give 6.
                id = 1;
                for (int i = 0; i < rows.RowCount(); i++)
                {
                    ODBCRowWr row = rows.GetRowAt(i);
                    int fileId = (int)row.GetFieldObject("W3CELF_ID", FieldTypeWr.INTEGERTYPE);
                    if (string.Equals((string)row.GetFieldObject("FILE_NAME", FieldTypeWr.STRINGTYPE), fileName, StringComparison.OrdinalIgnoreCase)
                        && string.Equals((string)row.GetFieldObject("COMPUTER", FieldTypeWr.STRINGTYPE), computerName, StringComparison.OrdinalIgnoreCase))
                        return fileIds[fileName] = fileId;
                    id = Math.Max(id, fileId + 1);
                }
                // A fresh row set holds only the new row, so Insert adds just that row.
                rows = files.CreateRowSet();
                rows.AddRow();
                rows.GetRowAt(0).SetFieldObject("W3CELF_ID", FieldTypeWr.INTEGERTYPE, id);
                rows.GetRowAt(0).SetFieldObject("FILE_NAME", FieldTypeWr.STRINGTYPE, fileName);
                rows.GetRowAt(0).SetFieldObject("COMPUTER", FieldTypeWr.STRINGTYPE, computerName);
                files.Insert(rows);
                return fileIds[fileName] = id;
            }
        }

        /// <summary>
        /// Sets the columns that the fields name; the others go to EXTRA_FIELDS.
        /// </summary>
        private void Fill(ODBCRowWr row, Dictionary<string, string> fields)
        {
            StringBuilder extra = new StringBuilder();
            foreach (KeyValuePair<string, string> field in fields)
            {
                string column = field.Key.ToUpperInvariant();
                if (column == "ID" || !columns.Contains(column))
                    extra.Append(field.Key).Append('=').Append(field.Value).Append(' ');
                else
                    row.SetFieldObject(column, row.GetFieldType(column), Value(row, column, field.Value));
            }
            // When the table has no EXTRA_FIELDS column, the extra fields are dropped. TrimEnd
            // removes the last separator.
            if (extra.Length > 0 && columns.Contains("EXTRA_FIELDS"))
                row.SetFieldObject("EXTRA_FIELDS", FieldTypeWr.STRINGTYPE, extra.ToString().TrimEnd());
        }

        /// <summary>
        /// The value to store: DATE as the day at noon and TIME as a time of 1/1/1980 (as the filters
        /// compare them), numbers as int; null for what can't be read (a W3C "-").
        /// </summary>
        private static object Value(ODBCRowWr row, string column, string text)
        {
            DateTime when;
            if (column == "DATE" || column == "TIME")
            {
                // Unreadable text, such as W3C's "-", is stored as null.
                if (!DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out when))
                    return null;
                // "2024-05-01" becomes 2024-05-01 12:00, and "13:45:10" becomes 1980-01-01
                // 13:45:10.
                return column == "DATE" ? when.Date.AddHours(12) : new DateTime(1980, 1, 1).Add(when.TimeOfDay);
            }
            if (row.GetFieldType(column) == FieldTypeWr.INTEGERTYPE)
            {
                int number;
                // Integer columns get null when the text isn't an integer. Columns of other types
                // get the text unchanged.
                return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out number) ? (object)number : null;
            }
            return text;
        }

        private int Level(string profileName)
        {
            lock (displayTexts)
            {
                Dictionary<int, string> texts;
                if (displayTexts.TryGetValue("PC_ALERT_LEVEL", out texts))
                {
                    foreach (KeyValuePair<int, string> text in texts)
                    {
                        // The profile name must be the whole text wrapped in "<!" and "!>",
                        // compared ignoring case.
                        if (string.Equals("<!" + text.Value + "!>", profileName, StringComparison.OrdinalIgnoreCase))
                            return text.Key;
                    }
                }
            }
            return 0;
        }

        private void AddAlerts(ActionProfile profile, Dictionary<string, string> fields)
        {
            if (profile.SendEmailNotification)
            {
                // The subject is XML-escaped here because AddAlert inserts `more` without
                // escaping.
                AddAlert("email", profile.EmailNotificationUsers, profile.EmailNotificationGroups, Body(emailMessage, fields, emailHtml),
                    "<message_subject>" + SecurityElement.Escape(emailSubject) + "</message_subject><send_html_email>" + (emailHtml ? "true" : "false") + "</send_html_email>");
            }
            if (profile.SendSMSNotification)
                AddAlert("sms", profile.SmsMessageUsers, profile.SmsMessageGroups, Body(smsMessage, fields, false), "");
            if (profile.SendNetMessage)
                AddAlert("network", profile.NetMessageUsers, profile.NetMessageGroups, Body(netMessage, fields, false), "");
        }

        private void AddAlert(string type, List<int> users, List<int> groups, string body, string more)
        {
            lock (alerts)
            {
                // Users and groups are comma-separated ids, with an empty list giving an empty
                // element. The body is XML-escaped.
                alerts.AppendFormat("<alert type=\"{0}\"><users>{1}</users><groups>{2}</groups><body>{3}</body>{4}</alert>",
                    type, Join(users), Join(groups), SecurityElement.Escape(body), more);
            }
        }

        /// <summary>
        /// The template, then a line "FIELD: value" for each field of the event, coded values by
        /// their text.
        /// </summary>
        private string Body(string template, Dictionary<string, string> fields, bool html)
        {
            StringBuilder body = new StringBuilder(template);
            foreach (KeyValuePair<string, string> field in fields)
            {
                string text = field.Value;
                int value;
                Dictionary<int, string> texts;
                lock (displayTexts)
                {
                    // Text replaces a value only when its field has display texts and the value is
                    // an integer with an entry. SEVERITY "3" with text "Error" shows "SEVERITY:
                    // Error".
                    if (displayTexts.TryGetValue(field.Key.ToUpperInvariant(), out texts) && int.TryParse(text, out value) && texts.ContainsKey(value))
                        text = texts[value];
                }
                // In HTML the values are encoded but the field names are not.
                body.Append(html ? "<br>" : "\n").Append(field.Key).Append(": ").Append(html ? WebUtility.HtmlEncode(text) : text);
            }
            return body.ToString();
        }

        private static string Join(List<int> ids)
        {
            // [3, 7] becomes "3,7", and an empty list becomes "".
            return string.Join(",", ids.ConvertAll(delegate(int id) { return id.ToString(CultureInfo.InvariantCulture); }).ToArray());
        }
    }
}

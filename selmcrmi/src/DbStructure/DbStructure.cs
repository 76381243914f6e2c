using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using static selmcrmi.FiltersSettings;

namespace selmcrmi.DbStructure
{
    /// <summary>
    /// The logs kept in the database, each with its table (logtables.xml), and the event table of
    /// each kind of log with its columns (dbstructure.xml).
    /// </summary>
    public class DbStructureInfo
    {
        private const string LogTablesFile = "logtables.xml";

        /// <summary>
        /// The logs of a kind. Windows logs include the custom logs (which keep their own kind). A log
        /// saved without display text shows its name.
        /// </summary>
        public ArrayList GetLogTablesInfo(LogType type)
        {
            ArrayList logs = new ArrayList();
            foreach (LogTableInfo log in Store.ReadList<LogTableInfo>(LogTablesFile))
            {
                if (log.Type == type || (type == LogType.Windows && log.Type == LogType.CustomLogs))
                {
                    if (String.IsNullOrEmpty(log.DisplayString))
                        log.DisplayString = log.LogName;
                    logs.Add(log);
                }
            }
            return logs;
        }

        public void AddLogTableInfo(LogTableInfo log)
        {
            Store.Add(LogTablesFile, log);
        }

        public void UpdateLogTableInfo(LogTableInfo log)
        {
            Store.Replace(LogTablesFile, log);
        }

        public void DeleteLogTableInfo(int id)
        {
            Store.Remove<LogTableInfo>(LogTablesFile, id);
        }

        /// <summary>
        /// The name of a log; null for an unknown id.
        /// </summary>
        public string GetLogNameFromId(int id)
        {
            LogTableInfo log = Find(delegate(LogTableInfo l) { return l.Id == id; });
            return log != null ? log.LogName : null;
        }

        /// <summary>
        /// The display name of a log (its name when it has none); "" for an unknown id.
        /// </summary>
        public string GetLogDisplayNameFromId(int id)
        {
            LogTableInfo log = Find(delegate(LogTableInfo l) { return l.Id == id; });
            if (log == null)
                return "";
            return String.IsNullOrEmpty(log.DisplayString) ? log.LogName : log.DisplayString;
        }

        /// <summary>
        /// The id of a log (name ignoring case); -1 for an unknown name.
        /// </summary>
        public int GetLogIdFromName(string logName)
        {
            LogTableInfo log = Find(delegate(LogTableInfo l) { return String.Equals(l.LogName, logName, StringComparison.OrdinalIgnoreCase); });
            return log != null ? log.Id : -1;
        }

        /// <summary>
        /// The event table of a kind of log; null when there is none.
        /// </summary>
        public TableDefinition GetTableDefinition(LogType type)
        {
            XmlDocument doc = new XmlDocument();
            lock (Store.Sync)
                doc.Load(Store.PathOf("dbstructure.xml"));
            foreach (XmlElement table in doc.DocumentElement.SelectNodes("Table"))
            {
                if ((LogType)Enum.Parse(typeof(LogType), table.GetAttribute("logType")) != type)
                    continue;
                TableDefinition definition = new TableDefinition();
                definition.Name = table.GetAttribute("name");
                foreach (XmlElement column in table.SelectNodes("Column"))
                {
                    ColumnDefinition columnDefinition = new ColumnDefinition();
                    columnDefinition.Name = column.GetAttribute("name");
                    columnDefinition.DisplayName = column.GetAttribute("display");
                    columnDefinition.FieldType = (FieldType)Enum.Parse(typeof(FieldType), column.GetAttribute("type"));
                    definition.Columns.Add(columnDefinition);
                    definition.ColumnsNameHash[columnDefinition.Name] = columnDefinition;
                    definition.ColumnsDisplayHash[columnDefinition.DisplayName] = columnDefinition;
                }
                return definition;
            }
            return null;
        }

        /// <summary>
        /// The display name of a column of a kind of log (ids are lower-case column names), else
        /// the text of the id in the "columns" module of resstrings.xml, else the id itself.
        /// </summary>
        public string GetStringForColumn(LogType type, string id)
        {
            TableDefinition table = GetTableDefinition(type);
            if (table != null && table.ColumnsNameHash.Contains(id.ToUpperInvariant()))
                return ((ColumnDefinition)table.ColumnsNameHash[id.ToUpperInvariant()]).DisplayName;
            string text = Store.ReadValue("resstrings.xml", "columns", id);
            return text != "" ? text : id;
        }

        private LogTableInfo Find(Predicate<LogTableInfo> match)
        {
            return Store.ReadList<LogTableInfo>(LogTablesFile).Find(match);
        }
    }

    /// <summary>
    /// A log kept in the database and the table that holds it.
    /// </summary>
    public class LogTableInfo : IStored
    {
        public int Id { get; set; }
        public string LogName { get; set; }
        public string DisplayString { get; set; }
        public string TableName { get; set; }
        public LogType Type { get; set; }
    }

    /// <summary>
    /// Kinds of log. The callers use several names for each kind; they are aliases of one value.
    /// </summary>
    public enum LogType
    {
        Windows = 1,
        NtLog = Windows,
        WindowsEvents = Windows,
        WinLog = Windows,
        Native = Windows,
        ScanningLog = Windows,
        Syslog = 2,
        SysLog = Syslog,
        EventManager = Syslog,
        W3CELFF = 3,
        W3CLog = W3CELFF,
        WindowsEventLog = W3CELFF,
        CustomLogs = 4,
        ActivityHistory = 5
    }

    /// <summary>
    /// A table and its columns, by position and by name and display name.
    /// </summary>
    public class TableDefinition
    {
        public string Name;
        public ArrayList Columns = new ArrayList();
        public Hashtable ColumnsNameHash = new Hashtable();
        public Hashtable ColumnsDisplayHash = new Hashtable();
    }

    /// <summary>
    /// A column: its name and display name, its type for filters, and how it is created in SQL.
    /// </summary>
    public class ColumnDefinition
    {
        public string Name;
        public string DisplayName;
        public FieldType FieldType;
        /// <summary>The schema's type name: ID, int, long, date, time, dateTime, ShortString, LongString.</summary>
        public string SchemaTypeName;
        /// <summary>The SQL type that the schema type maps to.</summary>
        public string StringTypeCode;
        public bool HasLength;
        public int Length;
        public bool IsPrimaryKey;
        public bool AutoIncrement;
        public int AutoIncrementSeed;
        public int AutoIncrementStep;
        public bool SupportsNullValues;
        /// <summary>Whether the column gets an index.</summary>
        public bool Index;
    }
}

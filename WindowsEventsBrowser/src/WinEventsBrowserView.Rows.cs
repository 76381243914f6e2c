/*
 * Builds the text and colours shown for rows of the events grid, and runs row-level actions on the
 * event store: descriptions, colour filters, export, backup, deletion and saved view filters. Row
 * data is read by grid row index through databaseGateway, usually after EnsureItemExist has loaded
 * that row. Field names, display conversion and filter storage go through crmiGateway. Most
 * methods branch on columnType, where evtColumnType selects event rows and actColumnType selects
 * activity history rows, and these two row kinds store some fields differently. Export and delete
 * take a gateway as a parameter, report progress through a background worker, stop early when
 * closing is set, and call DestroySession on that gateway.
 */
namespace WindowsEventsBrowser
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;
    using ColorButton;
    using FilterModuleWrapper;
    using CalvaTro;
    using CalvaTro.UI;
    using CalvaTro.UI_Controls;
    using GarreNo;
    using LogBrowsersUtils;
    using LogBrowsersUtils.Dialogs;
    using ODBCModuleWrapper;
    using selmcrmi;
    using static selmcrmi.FiltersSettings;
    using WindowsEventsBrowser.Properties;

    public partial class WinEventsBrowserView : PageControl
    {
        /// <summary>
        /// Returns a localized notice when zero or several rows are selected, and otherwise the
        /// full text of the one selected row. For event rows, that text starts with the stored
        /// description looked up by DESCRIPTION_ID and expanded with the row's EXT_TAGS. For
        /// activity rows, it starts with the placeholder-filled text from
        /// GetAlternativeDescription. A block of labelled origin fields follows, then a lookup line
        /// built from the event id and source. Any exception is logged and yields an empty string.
        /// </summary>
        public string GetDescription()
        {
            try
            {
                string description = "";
                if (this.dataGridView.SelectedRows.Count == 0)
                {
                    description = Resources.NoEventSelected;
                }
                else if (this.dataGridView.SelectedRows.Count > 1)
                {
                    description = Resources.ManyEventsSelectd;
                }
                else
                {
                    // The row at this grid index is loaded into the gateway first, so the
                    // GetFieldValue reads below find it.
                    this.databaseGateway.EnsureItemExist(this.dataGridView.SelectedRows[0].Index);
                    string inWorkHours = "";
                    string type = "";
                    string selmId = (string) this.databaseGateway.GetFieldValue(this.dataGridView.SelectedRows[0].Index, "SELMID");
                    string userName = (string) this.databaseGateway.GetFieldValue(this.dataGridView.SelectedRows[0].Index, "USERNAME");
                    string ruleName = (string) this.databaseGateway.GetFieldValue(this.dataGridView.SelectedRows[0].Index, "RULE_NAME");
                    // These are direct casts, so a field value of another type throws
                    // InvalidCastException, and the catch below turns that into an empty
                    // description.
                    int eventId = (int) this.databaseGateway.GetFieldValue(this.dataGridView.SelectedRows[0].Index, "EVENTID");
                    string source = (string) this.databaseGateway.GetFieldValue(this.dataGridView.SelectedRows[0].Index, "SOURCE");
                    string date = ((DateTime) this.databaseGateway.GetFieldValue(this.dataGridView.SelectedRows[0].Index, "EVENT_DATE")).ToShortDateString();
                    string time = ((DateTime) this.databaseGateway.GetFieldValue(this.dataGridView.SelectedRows[0].Index, "EVENT_TIME")).ToLongTimeString();
                    string category = (string) this.databaseGateway.GetFieldValue(this.dataGridView.SelectedRows[0].Index, "CATEGORY");
                    string computer = (string) this.databaseGateway.GetFieldValue(this.dataGridView.SelectedRows[0].Index, "COMPUTER");
                    // Event rows hold TYPE and IN_WORK_HOURS as text. Activity rows hold them as
                    // integers, which are turned into display text through crmiGateway in the else
                    // branch.
                    if (this.columnType == this.evtColumnType)
                    {
                        inWorkHours = (string) this.databaseGateway.GetFieldValue(this.dataGridView.SelectedRows[0].Index, "IN_WORK_HOURS");
                        type = (string) this.databaseGateway.GetFieldValue(this.dataGridView.SelectedRows[0].Index, "TYPE");
                        string extTags = (string) this.databaseGateway.GetFieldValue(this.dataGridView.SelectedRows[0].Index, "EXT_TAGS");
                        int key = (int) this.databaseGateway.GetFieldValue(this.dataGridView.SelectedRows[0].Index, "DESCRIPTION_ID");
                        // When descriptionsTable has no entry for the key, the description stays
                        // empty and the text begins directly with the origin details.
                        if (this.descriptionsTable.ContainsKey(key))
                        {
                            description = (string) this.descriptionsTable[key];
                            // TrimEnd with an empty character array removes trailing white space.
                            // As a result, the two newlines added next always leave exactly one
                            // blank line before the details.
                            description = this.ParseDescription(description, extTags, 2, 2).TrimEnd(new char[0]);
                            description = description + "\n\n";
                        }
                    }
                    else
                    {
                        type = this.crmiGateway.GetTypeDisplayValue((int) this.databaseGateway.GetFieldValue(this.dataGridView.SelectedRows[0].Index, "TYPE"));
                        inWorkHours = this.crmiGateway.GetInWorkHoursDisplayValue((int) this.databaseGateway.GetFieldValue(this.dataGridView.SelectedRows[0].Index, "IN_WORK_HOURS"));
                        description = this.GetAlternativeDescription(this.dataGridView.SelectedRows[0].Index) + "\n\n";
                    }
                    description = description + Resources.EventOriginDetails + "\n";
                    description = description + "\t" + Resources.Date + "\t\t" + date + "\n";
                    description = description + "\t" + Resources.Time + "\t\t" + time + "\n";
                    description = description + "\t" + Resources.Type + "\t\t" + type + "\n";
                    description = description + "\t" + Resources.Username + "\t" + userName + "\n";
                    description = description + "\t" + Resources.Computer + "\t" + computer + "\n";
                    description = description + "\t" + Resources.Source + "\t\t" + source + "\n";
                    description = description + "\t" + Resources.Category + "\t\t" + category + "\n";
                    description = description + "\t" + Resources.EventId + "\t\t" + eventId + "\n";
                    description = description + "\t" + Resources.InternalEventId + "\t" + selmId + "\n";
                    description = description + "\t" + Resources.RuleName + "\t" + ruleName + "\n";
                    description = description + "\t" + Resources.InWorkHours + "\t" + inWorkHours + "\n";
                    description = description + "\n" + Resources.MoreInformationAboutEvent + "\n";
                    // Spaces in the source are turned into plus signs for the query string, and no
                    // other characters are changed. For example, the source "Service Control
                    // Manager" becomes "Service+Control+Manager".
                    description = description + string.Format("http://www.eventid.net/display.asp?eventid={0}&source={1}", eventId, source.Replace(" ", "+")) + "\n";
                }
                return description;
            }
            catch (System.Exception exception)
            {
                // Only the exception message is logged. The caller then sees an empty string,
                // which it cannot tell apart from an empty description.
                LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", exception.Message);
                return "";
            }
        }

        /// <summary>
        /// Reads the row's DESCRIPTION and replaces each percent placeholder with a field of the
        /// same row. When those fields are empty, the placeholder becomes "N/A". A null or empty
        /// DESCRIPTION is returned as it is, without reading any other field. String.Replace
        /// changes every occurrence of a placeholder, not just the first one.
        /// </summary>
        public string GetAlternativeDescription(int rowIndex)
        {
            try
            {
                string notAvailable = "N/A";
                string description = (string) this.databaseGateway.GetFieldValue(rowIndex, "DESCRIPTION");
                if (!string.IsNullOrEmpty(description))
                {
                    string replaceValue;
                    // Each step works on the result of the steps before it, so text put in here is
                    // also searched by the later placeholder checks.
                    if (description.Contains("%LOGON_NAME"))
                    {
                        replaceValue = (string) this.databaseGateway.GetFieldValue(rowIndex, "DOMAIN");
                        string userName = (string) this.databaseGateway.GetFieldValue(rowIndex, "USER_NAME");
                        if ((replaceValue.Length > 0) || (userName.Length > 0))
                        {
                            description = description.Replace("%LOGON_NAME", replaceValue + @"\" + userName);
                        }
                        else
                        {
                            description = description.Replace("%LOGON_NAME", notAvailable);
                        }
                    }
                    // A null field value makes the Length check throw, and the catch then returns
                    // an empty string for the whole description.
                    if (description.Contains("%PARENT_LOGON_NAME"))
                    {
                        replaceValue = (string) this.databaseGateway.GetFieldValue(rowIndex, "PARENT_DOMAIN");
                        string parentUserName = (string) this.databaseGateway.GetFieldValue(rowIndex, "PARENT_USER_NAME");
                        if ((replaceValue.Length > 0) || (parentUserName.Length > 0))
                        {
                            description = description.Replace("%PARENT_LOGON_NAME", replaceValue + @"\" + parentUserName);
                        }
                        else
                        {
                            description = description.Replace("%PARENT_LOGON_NAME", notAvailable);
                        }
                    }
                    if (description.Contains("%FILE_NAME"))
                    {
                        replaceValue = (string) this.databaseGateway.GetFieldValue(rowIndex, "FILE_NAME");
                        if (replaceValue.Length > 0)
                        {
                            description = description.Replace("%FILE_NAME", replaceValue);
                        }
                        else
                        {
                            description = description.Replace("%FILE_NAME", notAvailable);
                        }
                    }
                    if (description.Contains("%PARENT_FILE_NAME"))
                    {
                        replaceValue = (string) this.databaseGateway.GetFieldValue(rowIndex, "PARENT_FILE_NAME");
                        if (replaceValue.Length > 0)
                        {
                            description = description.Replace("%PARENT_FILE_NAME", replaceValue);
                        }
                        else
                        {
                            description = description.Replace("%PARENT_FILE_NAME", notAvailable);
                        }
                    }
                    if (description.Contains("%OTHERS"))
                    {
                        string others = (string) this.databaseGateway.GetFieldValue(rowIndex, "OTHERS");
                        if (others.Length > 0)
                        {
                            description = description.Replace("%OTHERS", others);
                        }
                        else
                        {
                            description = description.Replace("%OTHERS", notAvailable);
                        }
                    }
                    // "%NAME" does not occur inside "%LOGON_NAME" or "%FILE_NAME", because a '%'
                    // never directly precedes NAME in those placeholders. Matching %NAME therefore
                    // does not cut into the longer placeholders.
                    if (description.Contains("%NAME"))
                    {
                        string resourceName = (string) this.databaseGateway.GetFieldValue(rowIndex, "RESOURCE_NAME");
                        if (resourceName.Length > 0)
                        {
                            description = description.Replace("%NAME", resourceName);
                        }
                        else
                        {
                            description = description.Replace("%NAME", notAvailable);
                        }
                    }
                    if (description.Contains("%TYPE"))
                    {
                        string resourceType = (string) this.databaseGateway.GetFieldValue(rowIndex, "RESOURCE_TYPE");
                        if (resourceType.Length > 0)
                        {
                            description = description.Replace("%TYPE", resourceType);
                        }
                        else
                        {
                            description = description.Replace("%TYPE", notAvailable);
                        }
                    }
                }
                return description;
            }
            catch (System.Exception exception)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", exception.Message);
                return "";
            }
        }

        /// <summary>
        /// Builds a one-line colour filter from the column, operator, value and colour controls and
        /// saves it through crmiGateway. It then renumbers the existing colour filters, reloads
        /// colorFiltersList and repaints the grid so the new colours apply.
        /// </summary>
        public void AddColorFilter()
        {
            ColumnHeaderItem selectedItem = (ColumnHeaderItem) this.cbColumnColor.SelectedItem;
            string fieldName = this.crmiGateway.GetFieldName(selectedItem.Text);
            // For activity columns, the SQL name comes from the column id instead of the header
            // text. Any table prefix up to the first dot is dropped, so "T.USER_NAME" becomes
            // "USER_NAME".
            if (this.columnType == this.actColumnType)
            {
                fieldName = this.crmiGateway.GetActFieldName(selectedItem.Id);
                if (fieldName.Contains("."))
                {
                    fieldName = fieldName.Substring(fieldName.IndexOf(".") + 1);
                }
            }
            Filter filter = new Filter();
            filter.Color = this.colorBtn.Color.ToArgb();
            FilterLine line = new FilterLine();
            // Not-equal is stored as Equal with NotOperator set, not as a separate operator value.
            if (this.cbOperator.SelectedItem.Equals(Resources.NotEqual))
            {
                line.FieldOperator = FieldOperator.Equal;
                line.NotOperator = true;
            }
            else
            {
                line.FieldOperator = this.crmiGateway.GetFieldOperatorValue((string) this.cbOperator.SelectedItem);
            }
            // Column ids containing "field" mark extended tag columns. These are matched against
            // extTagField by a two-digit tag number taken from the id after its first space. For
            // example, "field 7" gives "07", and "field 12" stays "12".
            if (!selectedItem.Id.Contains("field"))
            {
                // The raw text typed in edValue is converted to a stored value by crmiGateway. The
                // call is also told whether the operator is Like.
                string value = this.crmiGateway.GetFieldValue(fieldName, this.edValue.Text, line.FieldOperator == FieldOperator.Like);
                line.DisplayValue = this.edValue.Text;
                line.FieldName = selectedItem.Text;
                line.SqlFieldName = fieldName;
                line.Value = value;
                line.FieldType = this.crmiGateway.GetFieldType(fieldName);
            }
            else
            {
                line.IsExtended = true;
                line.FieldName = selectedItem.Text;
                line.SqlFieldName = this.extTagField;
                line.FieldType = FieldType.String;
                string tagNumber = selectedItem.Id;
                tagNumber = tagNumber.Substring(tagNumber.IndexOf(" ") + 1);
                if (tagNumber.Length == 1)
                {
                    tagNumber = "0" + tagNumber;
                }
                line.ExtendedFieldName = tagNumber;
                line.DisplayValue = this.edValue.Text;
                line.Value = this.edValue.Text;
            }
            FilterLineCollection lines = new FilterLineCollection();
            lines.Add(line);
            filter.Lines = lines;
            filter.GroupId = this.columnType;
            filter.IsColor = true;
            // The new filter always gets Index 1.
            filter.Index = 1;
            bool isFound = false;
            // isFound tells whether crmiGateway matched an existing colour filter of this column
            // set. The returned id is also appended to the filter's display name.
            filter.Id = this.crmiGateway.GetColorFilterId(this.columnType, filter, out isFound);
            filter.Name = line.FieldName + " " + this.crmiGateway.GetFieldOperatorDisplayValue(line.FieldOperator) + " " + line.DisplayValue + " " + filter.Id;
            this.crmiGateway.UpdateFilter(filter);
            // Only a newly created filter moves the others down. colorFiltersList still holds the
            // list from before this call, and the filters in it get indexes 2, 3 and so on in list
            // order. When isFound is true, the other filters keep their indexes.
            if (!isFound)
            {
                for (int i = 0; i < this.colorFiltersList.Count; i++)
                {
                    Filter colorFilter = (Filter) this.colorFiltersList[i].Tag;
                    colorFilter.Index = i + 2;
                    this.crmiGateway.UpdateFilter(colorFilter);
                }
            }
            this.LoadColorFilters();
            this.dataGridView.Refresh();
        }

        /// <summary>
        /// Rebuilds colorFiltersList for the current column set. It walks the stored filters from
        /// last to first, so the list ends up in the reverse of the order GetColorFiltersByGroupId
        /// returns. Each entry is a FilterWr built from the filter and its stored lines, with the
        /// Filter kept in Tag for its colour and for later renumbering. On an exception the list
        /// may be partly filled, and the grid is not refreshed.
        /// </summary>
        public void LoadColorFilters()
        {
            try
            {
                this.colorFiltersList.Clear();
                ArrayList colorFiltersByGroupId = this.crmiGateway.GetColorFiltersByGroupId(this.columnType);
                for (int i = colorFiltersByGroupId.Count - 1; i >= 0; i--)
                {
                    Filter filter = (Filter) colorFiltersByGroupId[i];
                    filter.Lines = this.crmiGateway.GetFilterLines(filter.Id);
                    FilterWr item = new FilterWr();
                    item.CreateNewFilter();
                    item.InitFilter(filter);
                    item.Tag = filter;
                    this.colorFiltersList.Add(item);
                }
                this.dataGridView.Refresh();
            }
            catch (System.Exception exception)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", exception.Message);
            }
        }

        /// <summary>
        /// Returns the colour of the first filter in colorFiltersList that matches the row, so list
        /// order decides which colour wins. The result is Black when there are no filters, the
        /// index is outside 0 to ItemCount - 1, the row is null, nothing matches, or an exception
        /// occurs.
        /// </summary>
        private Color GetItemColor(int itemIndex)
        {
            try
            {
                if (this.colorFiltersList.Count > 0)
                {
                    ODBCRowWr row;
                    FilterWr colorFilter;
                    if ((itemIndex >= 0) && (itemIndex < this.databaseGateway.ItemCount))
                    {
                        row = this.databaseGateway.GetRowAt(itemIndex);
                        if (row != null)
                        {
                            for (int j = 0; j < this.colorFiltersList.Count; j++)
                            {
                                colorFilter = this.colorFiltersList[j];
                                if (colorFilter.IsMatch(row))
                                {
                                    return Color.FromArgb((colorFilter.Tag as Filter).Color);
                                }
                            }
                        }
                    }
                }
                return Color.Black;
            }
            catch (System.Exception exception)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", exception.Message);
                return Color.Black;
            }
        }

        /// <summary>
        /// Writes a tab-separated text file. The first line holds the column header texts, and each
        /// following line holds one row, with every value followed by two tabs. Event rows take
        /// their text from the given gateway. Activity rows are read through the page's
        /// databaseGateway instead. If closing is set, the file is left with the rows written so
        /// far. The finally block closes the writer and ends the gateway session even when writing
        /// fails.
        /// </summary>
        private void ExportList(DatabaseGateway dbGateway, string fileName, List<ColumnHeaderItem> columns, int itemCount)
        {
            try
            {
                StreamWriter writer = new StreamWriter(fileName);
                try
                {
                    int i;
                    string text;
                    for (i = 0; i < columns.Count; i++)
                    {
                        writer.Write(columns[i].Text + "\t\t");
                    }
                    writer.WriteLine("");
                    // When itemCount is zero, this loop never runs, so the progress division below
                    // never divides by zero.
                    for (i = 0; i < itemCount; i++)
                    {
                        if (this.closing)
                        {
                            break;
                        }
                        dbGateway.EnsureItemExist(i);
                        // Progress is the integer percentage of rows started. For example, row 50
                        // of 200 reports 25.
                        this.backgroundWorkerExportList.ReportProgress(i * 100 / itemCount, Resources.ExportEventsListTo + " " + fileName);
                        // Grid columns are counted from 1, so columns[k] lines up with grid column
                        // k + 1, and grid column 0 is never exported.
                        for (int j = 1; j < (columns.Count + 1); j++)
                        {
                            if (this.closing)
                            {
                                // This break leaves only the column loop. The row is still ended
                                // with a newline, and the check at the top of the row loop then
                                // stops the export.
                                break;
                            }
                            text = "";
                            if (this.columnType == this.evtColumnType)
                            {
                                text = this.RetriveVirtualItemText(i, j, dbGateway);
                            }
                            else
                            {
                                text = this.RetriveActivityHistoryItemText(i, j);
                            }
                            writer.Write(text + "\t\t");
                        }
                        writer.WriteLine("");
                    }
                }
                finally
                {
                    writer.Close();
                    writer.Dispose();
                    dbGateway.DestroySession();
                }
            }
            catch (System.Exception exception)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", exception.Message);
            }
        }

        /// <summary>
        /// Deletes every record of the event table through a clone of the page gateway, so the page
        /// gateway itself is not used for the deletion. Activity rows are left untouched. For the
        /// security node, the parameter rows are removed afterwards. If closing is set once
        /// deletion returns, the method returns before DestroySession and DeleteParams run.
        /// </summary>
        private void ClearEvents(bool isSecurityNode)
        {
            if (this.columnType == this.evtColumnType)
            {
                DatabaseGateway dbGateway = this.databaseGateway.Clone();
                dbGateway.DeleteRecords();
                if (this.closing)
                {
                    return;
                }
                dbGateway.DestroySession();
                if (!this.closing)
                {
                    if (isSecurityNode)
                    {
                        this.DeleteParams(this.descriptionsDb);
                    }
                }
            }
        }

        /// <summary>
        /// Asks for a number of hours and passes the current view filter, extended with a time
        /// condition, to BackupEvents. It shows progress for the count returned, then reloads the
        /// list for the tree of the active column set. For example, 24 hours at 10:00 gives a
        /// cutoff of 10:00 the day before. Nothing happens if the dialog is cancelled or the grid
        /// has no rows.
        /// </summary>
        private void BackupEvents()
        {
            DialogBackupEvents backupDialog = new DialogBackupEvents();
            if (backupDialog.ShowDialog() == DialogResult.OK)
            {
                if (dataGridView.RowCount > 0)
                {
                    TimeSpan period = new TimeSpan((int) backupDialog.spinHours.Value, 0, 0);
                    DateTime cutOffTime = DateTime.Now - period;
                    FilterLineCollection lines = null;
                    FilterLine line;
                    if (databaseGateway.Filter != null)
                    {
                        // The bracket counts are raised on the lines returned by
                        // CloneFilterLineCollection, not on databaseGateway.Filter.Lines directly.
                        // Wrapping the existing lines in one extra pair of brackets keeps their
                        // own OR links apart from the time condition appended below. With no
                        // filter, or an empty one, no wrapper is added.
                        lines = crmiGateway.CloneFilterLineCollection(databaseGateway.Filter.Lines, 0);
                        if (lines.Count > 0)
                        {
                            line = lines.Lines[0];
                            line.OpenBracketsCount++;
                            line = lines.Lines[lines.Count - 1];
                            line.ClosedBracketsCount++;
                        }
                    }
                    else
                    {
                        lines = new FilterLineCollection();
                    }
                    line = new FilterLine();
                    // The three lines form (EVENT_DATE > day) OR ((EVENT_DATE = day) AND
                    // (EVENT_TIME >= cutOffTime)), as the Syslog browser's lines do.
                    // Opening brackets across the three appended lines total 2 + 2 + 1 = 5, and
                    // closing brackets total 1 + 1 + 3 = 5. Any change to one count must keep that
                    // sum balanced.
                    line.OpenBracketsCount = 2;
                    line.ClosedBracketsCount = 1;
                    line.FieldOperator = FieldOperator.GreaterThan;
                    line.FieldType = FieldType.DateTime;
                    line.SqlFieldName = "EVENT_DATE";
                    line.LineLinkOperator = LineLinkOperator.Or;
                    line.Value = cutOffTime.ToShortDateString();
                    lines.Add(line);
                    line = new FilterLine();
                    line.OpenBracketsCount = 2;
                    line.ClosedBracketsCount = 1;
                    line.FieldOperator = FieldOperator.Equal;
                    line.FieldType = FieldType.DateTime;
                    line.SqlFieldName = "EVENT_DATE";
                    line.LineLinkOperator = LineLinkOperator.And;
                    line.Value = cutOffTime.ToShortDateString();
                    lines.Add(line);
                    line = new FilterLine();
                    line.OpenBracketsCount = 1;
                    line.ClosedBracketsCount = 3;
                    line.FieldOperator = FieldOperator.GreaterThanOrEqual;
                    line.FieldType = FieldType.Time;
                    line.SqlFieldName = "EVENT_TIME";
                    line.LineLinkOperator = LineLinkOperator.Or;
                    line.Value = cutOffTime.ToLongTimeString();
                    lines.Add(line);
                    // BackupEvents returns a count that sizes the progress dialog, which is shown
                    // modally before the list is reloaded.
                    int itemsToExport = databaseGateway.BackupEvents(lines);
                    new DialogBackupProgress(itemsToExport).ShowDialog();
                    this.RefreshEventsLog((this.columnType == this.evtColumnType) ? this.treeNavigationPanel : this.treeNavigationPanelActivityHistory);
                }
            }
        }

        /// <summary>
        /// Backs up using the current filter's lines exactly as they are, or with null when no
        /// filter is set. This happens only when the grid has rows. Unlike BackupEvents, it adds no
        /// time condition and does not reload the list afterwards.
        /// </summary>
        private void BackupAllEvents()
        {
            if (dataGridView.RowCount > 0)
            {
                FilterLineCollection lines = null;
                if (databaseGateway.Filter != null)
                {
                    lines = databaseGateway.Filter.Lines;
                }
                int itemsToExport = databaseGateway.BackupEvents(lines);
                new DialogBackupProgress(itemsToExport).ShowDialog();
            }
        }

        /// <summary>
        /// Does nothing while backgroundWorkerGetData is still running, so a second refresh cannot
        /// start over a running load. Otherwise it empties the grid, disables navigation and the
        /// grid, and hands sender to the worker as its argument; in this file, sender is one of the
        /// navigation trees.
        /// </summary>
        private void RefreshEventsLog(object sender)
        {
            if (!backgroundWorkerGetData.IsBusy)
            {
                this.Cursor = Cursors.WaitCursor;
                dataGridView.RowCount = 0;
                navigationControl.Enabled = false;
                dataGridView.Enabled = false;
                lblNoEvents.Hide();
                backgroundWorkerGetData.RunWorkerAsync(sender);
            }
        }

        /// <summary>
        /// Deletes the grid's selected rows through the given gateway, reporting progress on
        /// backgroundWorkerDeleteEvents. Each row is loaded with EnsureItemExist(index, true) and
        /// then deleted by its grid index. UpdateData and DestroySession follow the loop. The item
        /// count is logged before and after. If closing is set during the loop, the method returns
        /// before UpdateData, DestroySession, DeleteParams and RefreshConnection.
        /// </summary>
        private void DeleteSelectedEvents(DatabaseGateway dbGateway, bool isSecurityNode)
        {
            try
            {
                int i;
                LANDETROLog.LogEntry(LANDETROLogType.Info, "Deleting {0} records from {1} table.", dataGridView.SelectedRows.Count, databaseGateway.TableName);
                LANDETROLog.LogEntry(LANDETROLogType.Info, "Before deleting start {0} records.", dbGateway.ItemCount);
                for (i = 0; i < dataGridView.SelectedRows.Count; i++)
                {
                    if (closing)
                    {
                        return;
                    }
                    // For example, with 4 selected rows, the fourth one (i = 3) reports 75
                    // percent.
                    backgroundWorkerDeleteEvents.ReportProgress((i * 100) / this.dataGridView.SelectedRows.Count, Resources.DeletingEvents);
                    dbGateway.EnsureItemExist(dataGridView.SelectedRows[i].Index, true);
                    dbGateway.DeleteRow(dataGridView.SelectedRows[i].Index);
                }
                dbGateway.UpdateData();
                dbGateway.DestroySession();
                LANDETROLog.LogEntry(LANDETROLogType.Info, "After deleting start {0} records.", dbGateway.ItemCount);
                if (isSecurityNode)
                {
                    this.DeleteParams(dbGateway);
                }
                // The page gateway's connection is refreshed last, after the other gateway's
                // changes have gone through UpdateData.
                databaseGateway.RefreshConnection();
            }
            catch (System.Exception exception)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", exception.Message);
            }
        }

        /// <summary>
        /// Builds the two delete queries from crmiGateway and runs them together in one
        /// ExecuteNonquery call on the page's databaseGateway. Errors are logged and not passed on.
        /// </summary>
        private void DeleteParams(DatabaseGateway dbGateway)
        {
            try
            {
                string[] queries = new string[] { this.crmiGateway.GetDeleteLParamsQuery(), this.crmiGateway.GetDeletePParamsQuery() };
                this.databaseGateway.ExecuteNonquery(queries);
            }
            catch (System.Exception exception)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", exception.Message);
            }
        }

        /// <summary>
        /// Handles OnSaveFilter for a filter that has not been saved yet. It files the filter under
        /// the group stored in the selected tree node's Tag and saves only its own lines, skipping
        /// the lines inherited from parent filters. It then adds and selects a tree node for it.
        /// Finally, it rewires the dialog so that later saves from the same dialog go to
        /// UpdateFilter instead of adding the filter again.
        /// </summary>
        private void AddNewFilter(object sender, Filter filter, int parentLinesCount, int offset)
        {
            int userData = 0;
            if (this.columnType == this.evtColumnType)
            {
                userData = (int) this.treeNavigationPanel.SelectedNode.Tag;
            }
            else
            {
                userData = (int) this.treeNavigationPanelActivityHistory.SelectedNode.Tag;
            }
            this.findResults = false;
            filter.IsViewer = true;
            filter.GroupId = userData;
            this.crmiGateway.AddFilter(filter);
            FilterLineCollection lines = new FilterLineCollection();
            for (int i = parentLinesCount + offset; i < filter.Lines.Count; i++)
            {
                lines.Add(filter.Lines.Lines[i]);
            }
            this.crmiGateway.UpdateFilterLines(filter.Id, lines);
            TreeNode selectedNode = new TreeNode(filter.Name);
            selectedNode.Tag = filter.Id;
            selectedNode.ToolTipText = filter.Description;
            selectedNode.ImageIndex = 1;
            selectedNode.SelectedImageIndex = 1;
            if (this.columnType == this.evtColumnType)
            {
                this.treeNavigationPanel.SelectedNode.Nodes.Add(selectedNode);
                // The tree gets the height left in navigationControl after the placeholder and the
                // two actions panels. AutoResize then receives that height minus the extended
                // actions panel and 10 more.
                int height = ((this.navigationControl.Height - this.panelPlaceHolder.Height) - this.actionsNavigationPanelActions.Height) - this.actionsNavigationPanelCommonTasks.Height;
                this.treeNavigationPanel.AutoResize(150, (height - this.actionsNavigationPanelEx.Height) - 10);
                this.treeNavigationPanel.SelectedNode = selectedNode;
            }
            else
            {
                this.treeNavigationPanelActivityHistory.SelectedNode.Nodes.Add(selectedNode);
                this.treeNavigationPanelActivityHistory.Refresh();
                this.treeNavigationPanelActivityHistory.AutoResize(100, 200);
                this.treeNavigationPanelActivityHistory.SelectedNode = selectedNode;
            }
            ((DialogFilter) sender).OnSaveFilter -= new DialogFilter.DelegateSaveFilter(this.AddNewFilter);
            ((DialogFilter) sender).OnSaveFilter += new DialogFilter.DelegateSaveFilter(this.UpdateFilter);
        }

        /// <summary>
        /// Handles OnSaveFilter for a filter that is already saved. It stores a copy that keeps
        /// only the filter's own lines from parentLinesCount + offset on, and renames the selected
        /// node. It then re-applies the filter using that node's id and the ids of every ancestor
        /// node, the root included.
        /// </summary>
        private void UpdateFilter(object sender, Filter filter, int parentLinesCount, int offset)
        {
            this.findResults = false;
            Filter ownLinesFilter = this.crmiGateway.CloneFilter(filter, parentLinesCount + offset);
            this.crmiGateway.UpdateFilter(ownLinesFilter);
            TreeNode selectedNode;
            if (this.columnType == this.evtColumnType)
            {
                this.treeNavigationPanel.SelectedNode.Text = filter.Name;
                selectedNode = this.treeNavigationPanel.SelectedNode;
            }
            else
            {
                this.treeNavigationPanelActivityHistory.SelectedNode.Text = filter.Name;
                selectedNode = this.treeNavigationPanelActivityHistory.SelectedNode;
            }
            TreeNode renamedNode = selectedNode;
            List<int> ancestorIds = new List<int>();
            // Ancestor ids are collected from the parent upward, then reversed, so the
            // filter is re-applied with them root first.
            while (selectedNode.Parent != null)
            {
                selectedNode = selectedNode.Parent;
                ancestorIds.Add((int) selectedNode.Tag);
            }
            ancestorIds.Reverse();
            if (this.columnType == this.evtColumnType)
            {
                // For example, with the path root (1), then group (5), then filter (9),
                // ancestorIds is [1, 5] and 9 is passed as the filter id.
                this.InitializeFilter((int) renamedNode.Tag, ancestorIds);
            }
            else
            {
                this.InitializeActivityHistoryFilter((int) renamedNode.Tag, ancestorIds);
            }
        }

        /// <summary>
        /// Returns the text of one cell for event rows. Ordinary columns map their header text to a
        /// field name and return its display value, trimmed. Extended tag columns take a two-digit
        /// tag number from the header after its first space, then read that tag from the row's
        /// extended tags. Line breaks and tabs in a tag value become spaces, so each exported row
        /// stays on one tab-separated line. Errors yield an empty string.
        /// </summary>
        private string RetriveVirtualItemText(int rowIndex, int columnIndex, DatabaseGateway dbGateway = null)
        {
            try
            {
                // Export reads the rows of its own gateway; the grid those of the page.
                dbGateway = dbGateway ?? this.databaseGateway;
                string id = ((ColumnHeaderItem) this.dataGridView.Columns[columnIndex].Tag).Id;
                if (!id.Contains("field"))
                {
                    string fieldName = this.crmiGateway.GetFieldName(this.dataGridView.Columns[columnIndex].HeaderText);
                    object fieldValue = dbGateway.GetFieldValue(rowIndex, fieldName);
                    string displayValue = this.crmiGateway.GetFieldDisplayValue(fieldName, fieldValue);
                    return displayValue.Trim();
                }
                string extTags = (string) dbGateway.GetFieldValue(rowIndex, this.extTagField);
                string header = this.dataGridView.Columns[columnIndex].HeaderText;
                header = header.Substring(header.IndexOf(" ") + 1);
                if (header.Length == 1)
                {
                    header = "0" + header;
                }
                string extTagValue = "";
                // This is a plain substring test on the tags text. When it fails, the cell is
                // empty; when it passes, GetExtTagValue picks out the value.
                if (extTags.Contains(header))
                {
                    extTagValue = this.GetExtTagValue(extTags, header);
                    extTagValue = extTagValue.Replace("\n", " ");
                    extTagValue = extTagValue.Replace("\t", " ");
                    extTagValue = extTagValue.Replace("\r", " ");
                }
                return extTagValue;
            }
            catch (System.Exception exception)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", exception.Message);
                return "";
            }
        }

        /// <summary>
        /// Returns the text of one activity history cell by mapping the column's Id to a row field,
        /// always read through the page's databaseGateway. The "action" column uses the
        /// placeholder-filled description from GetAlternativeDescription. An unknown id or an empty
        /// value gives "N/A", and an exception gives an empty string.
        /// </summary>
        private string RetriveActivityHistoryItemText(int rowIndex, int columnIndex)
        {
            try
            {
                string id = ((ColumnHeaderItem) this.dataGridView.Columns[columnIndex].Tag).Id;
                string text = "";
                switch (id)
                {
                    case "computer":
                        text = (string) this.databaseGateway.GetFieldValue(rowIndex, "COMPUTER");
                        break;

                    case "eventid":
                        // EVENTID is turned into text with ToString instead of a cast, so a
                        // numeric field works here.
                        text = this.databaseGateway.GetFieldValue(rowIndex, "EVENTID").ToString();
                        break;

                    case "selmid":
                        text = (string) this.databaseGateway.GetFieldValue(rowIndex, "SELMID");
                        break;

                    case "caller":
                        text = (string) this.databaseGateway.GetFieldValue(rowIndex, "USER_NAME");
                        break;

                    case "parent_caller":
                        text = (string) this.databaseGateway.GetFieldValue(rowIndex, "PARENT_USER_NAME");
                        break;

                    case "process":
                        text = (string) this.databaseGateway.GetFieldValue(rowIndex, "FILE_NAME");
                        break;

                    case "parent_process":
                        text = (string) this.databaseGateway.GetFieldValue(rowIndex, "PARENT_FILE_NAME");
                        break;

                    case "resource":
                        text = (string) this.databaseGateway.GetFieldValue(rowIndex, "RESOURCE_NAME");
                        break;

                    case "date":
                    {
                        DateTime date = (DateTime) this.databaseGateway.GetFieldValue(rowIndex, "EVENT_DATE");
                        text = date.ToShortDateString();
                        break;
                    }
                    case "time":
                    {
                        DateTime time = (DateTime) this.databaseGateway.GetFieldValue(rowIndex, "EVENT_TIME");
                        text = time.ToLongTimeString();
                        break;
                    }
                    case "type":
                        text = this.crmiGateway.GetTypeDisplayValue((int) this.databaseGateway.GetFieldValue(rowIndex, "TYPE"));
                        break;

                    case "action":
                        text = this.GetAlternativeDescription(rowIndex);
                        break;
                }
                // A null field value makes this Length check throw, so such a cell comes back
                // empty, not as "N/A".
                if (text.Length == 0)
                {
                    text = "N/A";
                }
                return text.Trim();
            }
            catch (System.Exception exception)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", exception.Message);
                return "";
            }
        }

    }
}

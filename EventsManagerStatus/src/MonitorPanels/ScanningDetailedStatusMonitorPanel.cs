/*
 * Shows, for each listed computer, how many Windows, W3C and syslog messages have been scanned and
 * when the last scan happened, in a grid running in virtual mode. A refresh request starts a
 * background worker. The worker loads the computer list and the three log-name lists if they are
 * not yet loaded. Then, when the database panel reports a connection, it rebuilds machinesStatus
 * from summed log_stats rows, and on completion SetNewData sorts computersList and sets the row
 * count. Live stats arriving through OnRequest are merged into the same table and the grid is
 * repainted through Invoke. Every cell is pulled on demand by CellValueNeeded, which pairs row N
 * of computersList with its lower-cased entry in machinesStatus, and both the refresh and the
 * live-stats paths load the log-name lists while winLogs is null, since no count can be classified
 * without them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Windows.Forms;
using SortOrder = System.Windows.Forms.SortOrder;

namespace EventsManagerStatus.MonitorPanels
{
    /// <summary>
    /// Talks to other panels only through OnRequest and PanelsCreator.SendRequest, and to the
    /// database only through databaseGateway.
    /// </summary>
    public class ScanningDetailedStatusMonitorPanel : MonitorPanel
    {
        /// <summary>
        /// Parameterless delegates for Control.Invoke, which needs a delegate to run RefreshGrid or
        /// SetNewData on the thread that owns the grid.
        /// </summary>
        private delegate void DelegateRefreshGrid();
        private delegate void DelegateSetNewData();

        /// <summary>
        /// Per-machine totals kept in machinesStatus, keyed by the lower-cased machine name.
        /// Because this is a value type, every change must be stored back into the table.
        /// </summary>
        private struct MachineStatus
        {
            /// <summary>
            /// Keeps the name in the case first seen; only the table key is lower-cased.
            /// </summary>
            public string Machine;
            public int WinEvtCount;
            public int W3CEvtCount;
            public int SyslogEvtCount;
            /// <summary>
            /// Left at DateTime.MinValue when no date is known, which CellValueNeeded shows as the
            /// not-scanned text.
            /// </summary>
            public DateTime LastScanDate;
        }

        /// <summary>
        /// GROUP BY gives one row per machine and log name, and ORDER BY MACHINE keeps each
        /// machine's rows together, which the single-pass grouping in GetMachinesStatus depends on.
        /// </summary>
        private const string query =
        "SELECT MACHINE, LOG_NAME, SUM(SCANNED_MESSAGES) AS COUNT_MESSAGES, MAX(LAST_SCAN_DATE) AS LAST_SCAN " +
        "FROM log_stats GROUP BY MACHINE, LOG_NAME ORDER BY MACHINE";

        /// <summary>
        /// Designer container that owns imageList; Dispose releases it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.ComponentModel.BackgroundWorker backgroundWorkerRefreshData;
        private DataGridView dataGridView;
        private Label lblLoading;
        private Label lblEmptyList;
        private ImageList imageList;
        private DataGridViewImageColumn imageColumn;
        private DataGridViewTextBoxColumn ColumnMachine;
        private DataGridViewTextBoxColumn ColumnWinEvtCount;
        private DataGridViewTextBoxColumn ColumnW3CEvtCount;
        private DataGridViewTextBoxColumn ColumnSyslogMessagesCount;
        private DataGridViewTextBoxColumn ColumnLastScanDate;
        private DataGridViewTextBoxColumn Column1;

        /// <summary>
        /// Built once in the constructor and reused for every Invoke, so no delegate is created per
        /// call.
        /// </summary>
        private DelegateSetNewData delegateSetNewData;
        private DelegateRefreshGrid delegateRefreshGrid;

        /// <summary>
        /// Null until GetLogNames runs, and that null is the test both entry points use to load the
        /// lists lazily. A log name is checked against winLogs, then w3cLogs, then sysLogs, so a
        /// name found in more than one list counts only in the first.
        /// </summary>
        private List<string> winLogs;
        private List<string> w3cLogs;
        private List<string> sysLogs;

        /// <summary>
        /// Used by CellValueNeeded with the N format, so counts show group separators and no
        /// decimals.
        /// </summary>
        private NumberFormatInfo numberFormatInfo;
        /// <summary>
        /// Starts as SortOrder.None, under which SetNewData leaves computersList in the order it
        /// was received.
        /// </summary>
        private SortOrder sortOrder;

        /// <summary>
        /// Holds the text of the last command sent; GetMachinesStatus sets it before each query.
        /// </summary>
        private string selectSql = "";
        private DatabaseModel.DatabaseGateway databaseGateway = new EventsManagerStatus.DatabaseModel.DatabaseGateway();

        /// <summary>
        /// Maps a lower-cased machine name to a boxed MachineStatus. Filled by GetMachinesStatus
        /// and AddMachineStats, pruned by RemoveMachines, read by CellValueNeeded.
        /// </summary>
        private Hashtable machinesStatus = new Hashtable();
        /// <summary>
        /// Gives the grid its rows: its count is the row count and its order is the row order.
        /// Empty means not yet fetched, so RefreshData fetches it.
        /// </summary>
        private List<string> computersList = new List<string>();

        /// <summary>
        /// The delegates are created after InitializeComponent, and the number format is fixed once
        /// for the life of the panel.
        /// </summary>
        public ScanningDetailedStatusMonitorPanel()
        {
            InitializeComponent();
            delegateSetNewData = new DelegateSetNewData(SetNewData);
            delegateRefreshGrid = new DelegateRefreshGrid(RefreshGrid);

            // Passing false ignores the user's overrides. The new culture's NumberFormat is
            // writable, unlike the current culture's, so the decimal digits can be set. With "N"
            // and 0 digits, 1234567 shows as "1,234,567" in en-US.
            numberFormatInfo = new CultureInfo(
                CultureInfo.CurrentCulture.LCID, false).NumberFormat;
            numberFormatInfo.NumberDecimalDigits = 0;
        }

        /// <summary>
        /// Releases the designer's container before the base class disposes the controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Private methods

        /// <summary>
        /// Drops stats for machines no longer in computersList and returns true if anything was
        /// removed. The keys are lower-cased, but FindInComputerList ignores case, so they still
        /// match. For example, keys pc1 and pc2 with the list [PC1] remove pc2 and return true.
        /// </summary>
        private bool RemoveMachines()
        {
            bool rslt = false;
            List<string> toremove = new List<string>();
            // Matching machines are collected first because removing from a Hashtable while
            // enumerating its keys throws.
            foreach (string machine in machinesStatus.Keys)
            {
                if (FindInComputerList(machine) == -1)
                {
                    toremove.Add(machine);
                    rslt = true;
                }
            }

            if (rslt)
            {
                for (int i = toremove.Count - 1; i >= 0; i--)
                {
                    machinesStatus.Remove(toremove[i]);
                }
            }
            return rslt;
        }

        /// <summary>
        /// Case-insensitive linear search; returns the index, or -1 when the name is absent.
        /// </summary>
        private int FindInComputerList(string machine)
        {
            int rslt = -1;

            for (int i = 0; i < computersList.Count; i++)
            {
                if (string.Compare(computersList[i], machine, true) == 0)
                {
                    rslt = i;
                    break;
                }
            }
            return rslt;
        }

        /// <summary>
        /// Rebuilds machinesStatus from the database in one pass over the grouped rows. Each
        /// machine's per-log rows are folded into one MachineStatus, which is stored once that
        /// machine's rows end.
        /// </summary>
        private void GetMachinesStatus()
        {
            // The table is rebuilt from scratch on each refresh. If the query fails, it stays
            // empty until the next refresh or incoming stats.
            machinesStatus.Clear();

            try
            {
                selectSql = query;
                databaseGateway.CmdText = selectSql;

                // The reader and the connection are closed after the loop.
                SqlDataReader rs = databaseGateway.GetData();

                // Accumulator for the machine whose rows are being read. Its Machine starts null,
                // so the first listed row always differs from it and simply takes the name without
                // storing anything.
                MachineStatus machinestatus = new MachineStatus();

                // These persist across rows, so a NULL column leaves the value read from an
                // earlier row.
                string machine = "";
                string log_name = "";
                DateTime date = DateTime.MinValue;
                int count_message = 0;

                while (rs.Read())
                {
                    // A row that fails to read is logged and skipped, and the remaining rows are
                    // still processed.
                    try
                    {
                        if (!rs.IsDBNull(0))
                            machine = rs.GetString(0);

                        // Machines absent from computersList are ignored, so the table only holds
                        // stats for listed computers.
                        if (FindInComputerList(machine) != -1)
                        {
                            if (!rs.IsDBNull(1))
                                log_name = rs.GetString(1);

                            if (!rs.IsDBNull(2))
                                count_message = rs.GetInt32(2);

                            if (!rs.IsDBNull(3))
                                date = rs.GetDateTime(3);

                            // Rows arrive sorted by MACHINE, so a change of name (ignoring case)
                            // means the previous machine is complete. Flushing it here keeps one
                            // entry per machine; Hashtable.Add throws if the same key is added
                            // twice. For example, rows (PC1, a Windows log, 10), (PC1, another
                            // Windows log, 5), (PC2, ...) give PC1 a WinEvtCount of 15 before PC2
                            // starts.
                            if (string.Compare(machinestatus.Machine, machine, true) != 0)
                            {
                                if (!String.IsNullOrEmpty(machinestatus.Machine))
                                {
                                    // Lower-cased so the key matches the lookups in
                                    // AddMachineStats, RemoveMachines and CellValueNeeded.
                                    machinesStatus.Add(
                                        machinestatus.Machine.ToLower(), machinestatus);
                                    // A fresh struct zeroes all counts and sets LastScanDate to
                                    // DateTime.MinValue for the next machine.
                                    machinestatus = new MachineStatus();
                                    machinestatus.Machine = machine;
                                }
                                else
                                    machinestatus.Machine = machine;
                            }

                            // A log name in none of the three lists adds to no count, but still
                            // updates the last scan date.
                            if (winLogs.Contains(log_name))
                            {
                                machinestatus.WinEvtCount += count_message;
                            }
                            else if (w3cLogs.Contains(log_name))
                            {
                                machinestatus.W3CEvtCount += count_message;
                            }
                            else if (sysLogs.Contains(log_name))
                            {
                                machinestatus.SyslogEvtCount += count_message;
                            }

                            // Keeps the latest date across the machine's log rows; since the
                            // accumulator starts at DateTime.MinValue, any real date replaces it.
                            if (machinestatus.LastScanDate < date)
                            {
                                machinestatus.LastScanDate = date;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        GarreNo.LANDETROLog.LogEntry(
                            GarreNo.LANDETROLogType.landetroLogError,
                            "Exception: {0}",
                            ex.Message);
                    }
                }

                // The last machine is never followed by a different name, so it has to be flushed
                // after the loop.
                if (!String.IsNullOrEmpty(machinestatus.Machine))
                {
                    machinesStatus.Add(
                        machinestatus.Machine.ToLower(), machinestatus);
                }

                rs.Close();
                databaseGateway.CloseConnection();
            }
            catch (Exception ex)
            {
                // Logs a failure to run the query or read it; machinesStatus keeps whatever
                // entries were added before the failure.
                GarreNo.LANDETROLog.LogEntry(
                    GarreNo.LANDETROLogType.landetroLogError,
                    "Exception: {0}",
                    ex.Message);
            }
        }

        /// <summary>
        /// Fetches the three log-name lists through PanelsCreator.SendRequest, passing this panel's
        /// Name as sender. A reply of another shape makes a cast throw, which each caller catches
        /// and logs.
        /// </summary>
        private void GetLogNames()
        {
            // The reply is expected to be an object array holding three string lists, in the order
            // Windows, W3C and syslog.
            object[] names =
                (object[])PanelsCreator.SendRequest(Name, "", "getLogNames", null);

            winLogs = (List<string>)names[0];
            w3cLogs = (List<string>)names[1];
            sysLogs = (List<string>)names[2];
        }

        /// <summary>
        /// Adds one incoming stats record to the running totals of its machine, creating the entry
        /// if needed. The log name decides which counter grows.
        /// </summary>
        private void AddMachineStats(monitorop.MonitorData.MachineStats machineStats)
        {
            try
            {
                // Both branches classify the record by log name the same way GetMachinesStatus
                // does; a record whose log name is in no list changes only the date.
                if (machinesStatus.ContainsKey(machineStats.Machine.ToLower()))
                {
                    MachineStatus machinestatus =
                        (MachineStatus)machinesStatus[machineStats.Machine.ToLower()];

                    if (winLogs.Contains(machineStats.LogName))
                    {
                        machinestatus.WinEvtCount += machineStats.ScannedMessages;
                    }
                    else if (w3cLogs.Contains(machineStats.LogName))
                    {
                        machinestatus.W3CEvtCount += machineStats.ScannedMessages;
                    }
                    else if (sysLogs.Contains(machineStats.LogName))
                    {
                        machinestatus.SyslogEvtCount += machineStats.ScannedMessages;
                    }

                    if (machinestatus.LastScanDate < machineStats.LastScanDate)
                    {
                        machinestatus.LastScanDate = machineStats.LastScanDate;
                    }

                    // MachineStatus is a struct, so the unboxed value is a copy; without this
                    // write-back the updated counts would be lost.
                    machinesStatus[machineStats.Machine.ToLower()] = machinestatus;
                }
                else
                {
                    // First stats seen for a machine that has no entry yet. SyslogEvtCount starts
                    // at its default of zero.
                    MachineStatus machinestatus = new MachineStatus();
                    // The original case is kept for display; the key below is lower-cased.
                    machinestatus.Machine = machineStats.Machine;
                    // The first record sets the date directly; later records replace it only with
                    // a later date.
                    machinestatus.LastScanDate = machineStats.LastScanDate;
                    machinestatus.WinEvtCount = 0;
                    machinestatus.W3CEvtCount = 0;

                    if (winLogs.Contains(machineStats.LogName))
                    {
                        machinestatus.WinEvtCount += machineStats.ScannedMessages;
                    }
                    else if (w3cLogs.Contains(machineStats.LogName))
                    {
                        machinestatus.W3CEvtCount += machineStats.ScannedMessages;
                    }
                    else if (sysLogs.Contains(machineStats.LogName))
                    {
                        machinestatus.SyslogEvtCount += machineStats.ScannedMessages;
                    }
                    machinesStatus.Add(
                        machinestatus.Machine.ToLower(), machinestatus);
                }
            }
            catch (Exception ex)
            {
                GarreNo.LANDETROLog.LogEntry(
                    GarreNo.LANDETROLogType.landetroLogError,
                    "Exception: {0}",
                    ex.Message);
            }
        }

        /// <summary>
        /// Handles one live stats record: merges it into machinesStatus, then repaints. Records for
        /// machines outside computersList are still stored, but only listed machines get rows, and
        /// the next GetMachinesStatus or RemoveMachines clears them. For example, a record of 20
        /// messages for a Windows log on PC1, which has WinEvtCount 100, makes the cell show 120
        /// after the repaint.
        /// </summary>
        private void ReceivedNewStats(monitorop.MonitorData.MachineStats machineStats)
        {
            try
            {
                // Log names are loaded once, on first use, by whichever path runs first.
                if (winLogs == null)
                    GetLogNames();

                AddMachineStats(machineStats);
                // Invoke runs the repaint on the grid's thread and blocks the caller until it
                // finishes.
                dataGridView.Invoke(delegateRefreshGrid);
            }
            catch (Exception ex)
            {
                GarreNo.LANDETROLog.LogEntry(
                  GarreNo.LANDETROLogType.landetroLogError,
                  "Exception: {0}",
                  ex.Message);
            }
        }

        /// <summary>
        /// Runs in the background worker's DoWork. The computer list is fetched only while it is
        /// empty. Stats are reloaded only when the database panel reports a connection; otherwise
        /// the previous totals stay in place.
        /// </summary>
        private void RefreshData()
        {
            try
            {
                // A list set earlier by refreshComputerList is therefore kept; only an empty list
                // triggers a fetch.
                if (computersList.Count == 0)
                    computersList = databaseGateway.GetComputersList();

                if (winLogs == null)
                    GetLogNames();

                // Asks the database panel whether it is connected; a reply that is not a bool
                // makes the cast throw, and the catch below logs it.
                bool isConnectedToDB =
                    (bool)PanelsCreator.SendRequest(this.Name, "DatabaseBackendMonitorPanel", "isConnected", null);

                if (isConnectedToDB)
                    GetMachinesStatus();
            }
            catch (Exception ex)
            {
                GarreNo.LANDETROLog.LogEntry(
                     GarreNo.LANDETROLogType.landetroLogError,
                     "Exception: {0}",
                     ex.Message);
            }
        }

        /// <summary>
        /// Sorts the names the rows are indexed by, then sets the virtual row count. The grid pulls
        /// each cell through CellValueNeeded, so Refresh redraws from the current data.
        /// </summary>
        private void SetNewData()
        {
            try
            {
                // Sorting happens here, on the grid's thread and before RowCount is set, so row
                // indexes follow the sorted order.
                if (sortOrder == System.Windows.Forms.SortOrder.Ascending)
                    computersList.Sort(SortByMachine);
                else if (sortOrder == SortOrder.Descending)
                    computersList.Sort(SortByMachineDesc);

                // The loading label gives way to the grid after the first completed load and stays
                // hidden after that.
                lblLoading.Hide();
                dataGridView.Show();

                // In virtual mode, RowCount alone decides how many rows are asked for.
                dataGridView.RowCount = computersList.Count;

                if (dataGridView.RowCount == 0)
                {
                    // BringToFront puts the label over the grid, which is shown as well.
                    lblEmptyList.BringToFront();
                    lblEmptyList.Show();
                }
                else
                {
                    lblEmptyList.Hide();
                }

                // Refresh repaints at once, asking again for the visible cells even where RowCount
                // did not change.
                dataGridView.Refresh();
            }
            catch (Exception ex)
            {
                GarreNo.LANDETROLog.LogEntry(
                     GarreNo.LANDETROLogType.landetroLogError,
                     "Exception: {0}",
                     ex.Message);
            }
        }

        /// <summary>
        /// Repaints without changing RowCount, so a machine added to computersList since the last
        /// SetNewData gets no row here; existing rows just show their new values.
        /// </summary>
        private void RefreshGrid()
        {
            dataGridView.Refresh();
        }

        /// <summary>
        /// Maps a message source to its display name; an unknown source gives an empty string.
        /// </summary>
        internal static string GetSource(monitorop.MonitorData.MessageSource source)
        {
            switch (source)
            {
                case monitorop.MonitorData.MessageSource.msDBInterface:
                    return Properties.Resources.databaseModule;
                case monitorop.MonitorData.MessageSource.msEventCollector:
                    return Properties.Resources.evtCollector;
                case monitorop.MonitorData.MessageSource.msProcessor:
                    return Properties.Resources.processorService;
                case monitorop.MonitorData.MessageSource.msSyslogCollector:
                    return Properties.Resources.syslogCollector;
                case monitorop.MonitorData.MessageSource.msW3CCollector:
                    return Properties.Resources.w3CCollector;
                default:
                    return "";
            }
        }

        #endregion

        #region Private events handling

        private int SortByMachine(string x, string y)
        {
            // string.CompareTo is culture-sensitive and case-sensitive, unlike the
            // case-insensitive name matching used elsewhere.
            return x.CompareTo(y);
        }

        /// <summary>
        /// The arguments are swapped to reverse the order: for "a" and "b" it returns a positive
        /// value, so "b" sorts first.
        /// </summary>
        private int SortByMachineDesc(string x, string y)
        {
            return y.CompareTo(x);
        }

        /// <summary>
        /// Runs on a thread-pool thread, so RefreshData works on the data only and never on
        /// controls.
        /// </summary>
        private void backgroundWorkerRefreshData_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            RefreshData();
        }

        /// <summary>
        /// Raised through the synchronization context captured by RunWorkerAsync, so when the
        /// refresh was started on the UI thread, SetNewData runs there. It runs even when
        /// RefreshData has logged an error, and then shows whatever the tables hold.
        /// </summary>
        private void backgroundWorkerRefreshData_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            SetNewData();
        }

        /// <summary>
        /// The grid is in virtual mode: row N shows computersList[N], looked up in machinesStatus
        /// by its lower-cased name. A computer with no stats shows zeros and the not-scanned text.
        /// The last, filling column is never given a value.
        /// </summary>
        private void dataGridView_CellValueNeeded(object sender, System.Windows.Forms.DataGridViewCellValueEventArgs e)
        {
            try
            {
                // RowCount can exceed the list when the list changes before SetNewData resizes the
                // grid; such rows get a blank template row.
                if (e.RowIndex < computersList.Count)
                {
                    string machine = computersList[e.RowIndex];
                    if (machinesStatus.ContainsKey(machine.ToLower()))
                    {
                        MachineStatus machinestatus =
                            (MachineStatus)machinesStatus[machine.ToLower()];
                        switch (e.ColumnIndex)
                        {
                            case 0:
                                // Index 0 is the image keyed comp16.ico by the designer; the
                                // second image is not chosen here.
                                e.Value = imageList.Images[0];
                                break;
                            case 1:
                                e.Value = machine;
                                break;
                            case 2:
                                e.Value = machinestatus.WinEvtCount.ToString("N", numberFormatInfo);
                                break;
                            case 3:
                                e.Value = machinestatus.W3CEvtCount.ToString("N", numberFormatInfo);
                                break;
                            case 4:
                                e.Value = machinestatus.SyslogEvtCount.ToString("N", numberFormatInfo);
                                break;
                            case 5:
                                // DateTime.MinValue marks a machine with no recorded scan.
                                if (machinestatus.LastScanDate != DateTime.MinValue)
                                    e.Value = machinestatus.LastScanDate.ToString();
                                else
                                    e.Value = Properties.Resources.notScanned;
                                break;
                        }
                    }
                    else
                    {
                        switch (e.ColumnIndex)
                        {
                            case 0:
                                e.Value = imageList.Images[0];
                                break;
                            case 1:
                                e.Value = machine;
                                break;
                            case 2:
                                // A plain int rather than a formatted string; it shows as 0 either
                                // way.
                                e.Value = 0;
                                break;
                            case 3:
                                e.Value = 0;
                                break;
                            case 4:
                                e.Value = 0;
                                break;
                            case 5:
                                e.Value = Properties.Resources.notScanned;
                                break;
                        }
                    }
                }
                else
                {
                    // Rows past the end of the list show the Template image and empty text.
                    if (e.ColumnIndex == 0)
                        e.Value = Properties.Resources.Template;
                    else
                        e.Value = "";
                }
            }
            catch (Exception ex)
            {
                GarreNo.LANDETROLog.LogEntry(
                     GarreNo.LANDETROLogType.landetroLogError,
                     "Exception: {0}",
                     ex.Message);

                // On any failure the cell still gets a value, so painting can carry on.
                if (e.ColumnIndex == 0)
                    e.Value = Properties.Resources.Template;
                else
                    e.Value = "";
            }
        }

        private void dataGridView_Scroll(object sender, System.Windows.Forms.ScrollEventArgs e)
        {
            // On horizontal scrolling the whole grid is repainted.
            if (e.ScrollOrientation == ScrollOrientation.HorizontalScroll)
            {
                // Invalidate queues a full repaint instead of redrawing right away.
                dataGridView.Invalidate();
            }
        }

        /// <summary>
        /// Clearing only the Focus flag keeps every other paint part, such as the background and
        /// the content.
        /// </summary>
        private void dataGridView_RowPrePaint(object sender, System.Windows.Forms.DataGridViewRowPrePaintEventArgs e)
        {
            // Keeps the focus rectangle from being drawn around the current cell.
            e.PaintParts &= ~DataGridViewPaintParts.Focus;
        }

        private void dataGridView_Enter(object sender, System.EventArgs e)
        {
            // The selection is highlighted only while the grid has focus.
            dataGridView.DefaultCellStyle.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridView.DefaultCellStyle.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
        }

        private void dataGridView_Leave(object sender, System.EventArgs e)
        {
            // Without focus, the selection uses the normal control colours, matching the
            // designer's default cell style.
            dataGridView.DefaultCellStyle.SelectionBackColor = System.Drawing.SystemColors.Control;
            dataGridView.DefaultCellStyle.SelectionForeColor = System.Drawing.SystemColors.ControlText;
        }

        private void dataGridView_ColumnWidthChanged(object sender, System.Windows.Forms.DataGridViewColumnEventArgs e)
        {
            // Deal with the size of the emptyList label when the dataGridView is resized
            if (e.Column.Index > 0
                && e.Column.Index < (dataGridView.Columns.Count - 1)
                && lblEmptyList.Visible)
            {
                // Only the columns between the image column and the last filler column count, and
                // only while the label is visible; bringing the label to the front and
                // invalidating it redraws it over the resized grid.
                lblEmptyList.BringToFront();
                lblEmptyList.Invalidate();
            }
        }

        /// <summary>
        /// Sorts the rows on a left click on a sortable header. For example, three clicks take the
        /// order from None to Ascending, to Descending, and back to Ascending.
        /// </summary>
        private void dataGridView_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left &&
                dataGridView.Columns[e.ColumnIndex].SortMode !=
                DataGridViewColumnSortMode.NotSortable)
            {
                // The first click sorts ascending; after that each click flips the direction.
                // Every sortable column sorts by machine name.
                if (sortOrder == SortOrder.None)
                {
                    sortOrder = SortOrder.Ascending;
                }
                else
                {
                    sortOrder = (sortOrder == SortOrder.Descending) ? SortOrder.Ascending : SortOrder.Descending;
                }

                // The glyph is set on the clicked column only.
                dataGridView.Columns[e.ColumnIndex].HeaderCell.SortGlyphDirection = sortOrder;

                // Called directly, since header clicks arrive on the grid's thread; it sorts and
                // repaints again without touching the database.
                SetNewData();
            }
        }

        #endregion

        #region Overriden methods

        /// <summary>
        /// Dispatches requests from other panels by case-insensitive method name. Always returns
        /// null.
        /// </summary>
        public override object OnRequest(string senderId, string method, params object[] list)
        {
            // The name match ignores case, so RefreshData and refreshdata are the same request.
            if (string.Compare(method, "refreshData", true) == 0)
            {
                // An optional first argument "refreshConnection" resets the database connection
                // before reloading.
                if (list.Length > 0 && string.Compare((string)list[0], "refreshConnection", true) == 0)
                {
                    databaseGateway.RefreshConnection();
                }

                // RunWorkerAsync throws if the worker is already running, so a refresh that
                // arrives during one is dropped.
                if (!backgroundWorkerRefreshData.IsBusy)
                    backgroundWorkerRefreshData.RunWorkerAsync();
            }
            else if (string.Compare(method, "machineStatsReceived", true) == 0)
            {
                // Expects the record as the first argument.
                ReceivedNewStats((monitorop.MonitorData.MachineStats)list[0]);
            }
            else if (string.Compare(method, "refreshComputerList", true) == 0)
            {
                // The new list replaces the old one. Stats for machines no longer listed are
                // pruned before the grid is rebuilt on its own thread.
                computersList = (List<string>)list[0];
                RemoveMachines();
                // Invoke blocks this caller until SetNewData has resized and repainted the grid.
                // The list stored above is the caller's own object, not a copy, and SetNewData
                // sorts it in place.
                dataGridView.Invoke(delegateSetNewData);
            }
            else if (string.Compare(method, "cancelWorker", true) == 0)
            {
                // Only a running worker is asked to cancel.
                if (backgroundWorkerRefreshData.IsBusy)
                    backgroundWorkerRefreshData.CancelAsync();
            }
            // Every branch, an unmatched method name included, ends here with null.
            return null;
        }

        #endregion

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScanningDetailedStatusMonitorPanel));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle8 = new System.Windows.Forms.DataGridViewCellStyle();
            this.backgroundWorkerRefreshData = new System.ComponentModel.BackgroundWorker();
            this.dataGridView = new System.Windows.Forms.DataGridView();
            this.imageColumn = new System.Windows.Forms.DataGridViewImageColumn();
            this.ColumnMachine = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnWinEvtCount = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnW3CEvtCount = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnSyslogMessagesCount = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnLastScanDate = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.lblLoading = new System.Windows.Forms.Label();
            this.lblEmptyList = new System.Windows.Forms.Label();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // backgroundWorkerRefreshData
            // 
            this.backgroundWorkerRefreshData.WorkerSupportsCancellation = true;
            this.backgroundWorkerRefreshData.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorkerRefreshData_DoWork);
            this.backgroundWorkerRefreshData.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorkerRefreshData_RunWorkerCompleted);
            // 
            // dataGridView
            // 
            this.dataGridView.AllowUserToAddRows = false;
            this.dataGridView.AllowUserToDeleteRows = false;
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            this.dataGridView.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            resources.ApplyResources(this.dataGridView, "dataGridView");
            this.dataGridView.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dataGridView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dataGridView.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridView.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.imageColumn,
            this.ColumnMachine,
            this.ColumnWinEvtCount,
            this.ColumnW3CEvtCount,
            this.ColumnSyslogMessagesCount,
            this.ColumnLastScanDate,
            this.Column1});
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridView.DefaultCellStyle = dataGridViewCellStyle3;
            this.dataGridView.MultiSelect = false;
            this.dataGridView.Name = "dataGridView";
            this.dataGridView.ReadOnly = true;
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle4.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle4.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle4.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridView.RowHeadersDefaultCellStyle = dataGridViewCellStyle4;
            this.dataGridView.RowHeadersVisible = false;
            this.dataGridView.RowTemplate.Height = 18;
            this.dataGridView.RowTemplate.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView.StandardTab = true;
            this.dataGridView.VirtualMode = true;
            this.dataGridView.Enter += new System.EventHandler(this.dataGridView_Enter);
            this.dataGridView.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridView_ColumnHeaderMouseClick);
            this.dataGridView.RowPrePaint += new System.Windows.Forms.DataGridViewRowPrePaintEventHandler(this.dataGridView_RowPrePaint);
            this.dataGridView.CellValueNeeded += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.dataGridView_CellValueNeeded);
            this.dataGridView.Leave += new System.EventHandler(this.dataGridView_Leave);
            this.dataGridView.Scroll += new System.Windows.Forms.ScrollEventHandler(this.dataGridView_Scroll);
            this.dataGridView.ColumnWidthChanged += new System.Windows.Forms.DataGridViewColumnEventHandler(this.dataGridView_ColumnWidthChanged);
            // 
            // imageColumn
            // 
            resources.ApplyResources(this.imageColumn, "imageColumn");
            this.imageColumn.Name = "imageColumn";
            this.imageColumn.ReadOnly = true;
            this.imageColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // ColumnMachine
            // 
            resources.ApplyResources(this.ColumnMachine, "ColumnMachine");
            this.ColumnMachine.Name = "ColumnMachine";
            this.ColumnMachine.ReadOnly = true;
            // 
            // ColumnWinEvtCount
            // 
            dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.ColumnWinEvtCount.DefaultCellStyle = dataGridViewCellStyle5;
            resources.ApplyResources(this.ColumnWinEvtCount, "ColumnWinEvtCount");
            this.ColumnWinEvtCount.Name = "ColumnWinEvtCount";
            this.ColumnWinEvtCount.ReadOnly = true;
            this.ColumnWinEvtCount.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // ColumnW3CEvtCount
            // 
            dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.ColumnW3CEvtCount.DefaultCellStyle = dataGridViewCellStyle6;
            resources.ApplyResources(this.ColumnW3CEvtCount, "ColumnW3CEvtCount");
            this.ColumnW3CEvtCount.Name = "ColumnW3CEvtCount";
            this.ColumnW3CEvtCount.ReadOnly = true;
            this.ColumnW3CEvtCount.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // ColumnSyslogMessagesCount
            // 
            dataGridViewCellStyle7.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.ColumnSyslogMessagesCount.DefaultCellStyle = dataGridViewCellStyle7;
            resources.ApplyResources(this.ColumnSyslogMessagesCount, "ColumnSyslogMessagesCount");
            this.ColumnSyslogMessagesCount.Name = "ColumnSyslogMessagesCount";
            this.ColumnSyslogMessagesCount.ReadOnly = true;
            this.ColumnSyslogMessagesCount.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // ColumnLastScanDate
            // 
            dataGridViewCellStyle8.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.ColumnLastScanDate.DefaultCellStyle = dataGridViewCellStyle8;
            resources.ApplyResources(this.ColumnLastScanDate, "ColumnLastScanDate");
            this.ColumnLastScanDate.Name = "ColumnLastScanDate";
            this.ColumnLastScanDate.ReadOnly = true;
            this.ColumnLastScanDate.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // Column1
            // 
            this.Column1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.Column1, "Column1");
            this.Column1.Name = "Column1";
            this.Column1.ReadOnly = true;
            this.Column1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // lblLoading
            // 
            resources.ApplyResources(this.lblLoading, "lblLoading");
            this.lblLoading.Name = "lblLoading";
            // 
            // lblEmptyList
            // 
            resources.ApplyResources(this.lblEmptyList, "lblEmptyList");
            this.lblEmptyList.Name = "lblEmptyList";
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "comp16.ico");
            this.imageList.Images.SetKeyName(1, "compDisabled.ico");
            // 
            // ScanningDetailedStatusMonitorPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dataGridView);
            this.Controls.Add(this.lblLoading);
            this.Controls.Add(this.lblEmptyList);
            this.Name = "ScanningDetailedStatusMonitorPanel";
            this.Title = "Activity Overview";
            this.TitleIcon = global::EventsManagerStatus.Properties.Resources.war;
            this.Controls.SetChildIndex(this.lblEmptyList, 0);
            this.Controls.SetChildIndex(this.lblLoading, 0);
            this.Controls.SetChildIndex(this.dataGridView, 0);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}

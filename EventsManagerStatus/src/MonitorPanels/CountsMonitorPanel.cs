/*
 * Keeps one event count per category in counts, shown as the rows of the list view, and fills it
 * from two sources. On a refreshData request a background worker first asks
 * DatabaseBackendMonitorPanel whether it is connected. If so, it reads the LOG_STATS totals
 * grouped by log name into MachineStats records. The completion handler then zeroes counts and
 * passes each record to the subclass's AddMachineStats, which picks the category its values go to.
 * A machineStatsReceived request adds one record on top of the current totals, so live stats
 * accumulate until the next database refresh replaces them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlClient;
using EventsManagerStatus.DatabaseModel;
using GarreNo;
using monitorop.MonitorData;

namespace EventsManagerStatus.MonitorPanels
{
    /// <summary>
    /// Base of the monitor panels that count the scanned events by category, one row a category:
    /// the sums of LOG_STATS on refreshData (while the database panel reports a connection), plus
    /// the stats of every machineStatsReceived. AddMachineStats adds one row of stats to counts.
    /// </summary>
    public abstract class CountsMonitorPanel : ListMonitorPanel
    {
        /// <summary>
        /// Yields one row per LOG_NAME; the select order is the index order DoWork reads, 0 for the
        /// name through 7 for the noise sum.
        /// </summary>
        private const string query = "SELECT LOG_NAME, SUM(SCANNED_MESSAGES), SUM(CRITICAL_SEC_MSGS), SUM(HIGH_SEC_MSGS), " +
            "SUM(MEDIUM_SEC_MSGS), SUM(LOW_SEC_MSGS), SUM(UNCLASSIFIED_MSGS), SUM(NOISE_MSGS) FROM LOG_STATS GROUP BY LOG_NAME";

        /// <summary>
        /// Indexed like the constructor's names and the list view rows; ShowCounts writes counts[i]
        /// into row i, so AddMachineStats must keep indexes below names.Length.
        /// </summary>
        protected int[] counts;
        private BackgroundWorker backgroundWorkerRefreshData;
        private DatabaseGateway databaseGateway = new DatabaseGateway();

        protected CountsMonitorPanel(string category, params string[] names)
            : base(category, "Events")
        {
            // Each name becomes a row whose second column starts at "0", so rows and counts line
            // up by index from the start.
            counts = new int[names.Length];
            foreach (string name in names)
                listView.Items.Add(name).SubItems.Add("0");
            backgroundWorkerRefreshData = new BackgroundWorker();
            backgroundWorkerRefreshData.WorkerSupportsCancellation = true;
            backgroundWorkerRefreshData.DoWork += new DoWorkEventHandler(backgroundWorkerRefreshData_DoWork);
            backgroundWorkerRefreshData.RunWorkerCompleted += new RunWorkerCompletedEventHandler(backgroundWorkerRefreshData_RunWorkerCompleted);
        }

        protected abstract void AddMachineStats(MachineStats machineStats);

        /// <summary>
        /// N0 adds group separators and no decimals, e.g. 12345 shows as 12,345 under an en-US
        /// culture.
        /// </summary>
        private void ShowCounts()
        {
            for (int i = 0; i < counts.Length; i++)
                listView.Items[i].SubItems[1].Text = counts[i].ToString("N0");
        }

        /// <summary>
        /// A NULL sum, e.g. a group whose column values are all NULL, is read as 0 instead of being
        /// passed to GetInt32.
        /// </summary>
        private int GetInt(SqlDataReader reader, int index)
        {
            return reader.IsDBNull(index) ? 0 : reader.GetInt32(index);
        }

        /// <summary>
        /// When the database panel reports no connection, or anything throws, e.Result stays null
        /// and the completion handler leaves counts as they were.
        /// </summary>
        private void backgroundWorkerRefreshData_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                if ((bool)PanelsCreator.SendRequest(Name, "DatabaseBackendMonitorPanel", "isConnected", null))
                {
                    List<MachineStats> statsList = new List<MachineStats>();
                    databaseGateway.CmdText = query;
                    SqlDataReader reader = databaseGateway.GetData();
                    while (reader.Read())
                    {
                        MachineStats machineStats = new MachineStats();
                        // A NULL LOG_NAME group leaves LogName at its default value.
                        if (!reader.IsDBNull(0))
                            machineStats.LogName = reader.GetString(0);
                        machineStats.ScannedMessages = GetInt(reader, 1);
                        machineStats.CriticalSecMessages = GetInt(reader, 2);
                        machineStats.HighSecMessages = GetInt(reader, 3);
                        machineStats.MediumSecMessages = GetInt(reader, 4);
                        machineStats.LowSecMessages = GetInt(reader, 5);
                        machineStats.UnclassifiedMessages = GetInt(reader, 6);
                        machineStats.NoiseMessages = GetInt(reader, 7);
                        statsList.Add(machineStats);
                    }
                    reader.Close();
                    e.Result = statsList;
                }
            }
            catch (Exception ex)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
            }
        }

        /// <summary>
        /// Counts are zeroed first so the database totals replace, rather than add to, what earlier
        /// refreshes and machineStatsReceived calls left there.
        /// </summary>
        private void backgroundWorkerRefreshData_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                if (e.Result != null)
                {
                    Array.Clear(counts, 0, counts.Length);
                    foreach (MachineStats machineStats in (List<MachineStats>)e.Result)
                        AddMachineStats(machineStats);
                    ShowCounts();
                }
            }
            catch (Exception ex)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
            }
        }

        public override object OnRequest(string senderId, string method, params object[] list)
        {
            if (string.Compare(method, "refreshData", true) == 0)
            {
                // "as string" turns a non-string argument into null, which never equals
                // "refreshConnection"; a match makes the gateway refresh its connection before the
                // query runs.
                if (list.Length > 0 && string.Compare(list[0] as string, "refreshConnection", true) == 0)
                {
                    databaseGateway.RefreshConnection();
                }
                // A refresh that arrives while one is running is dropped, not queued.
                if (!backgroundWorkerRefreshData.IsBusy)
                {
                    backgroundWorkerRefreshData.RunWorkerAsync();
                }
            }
            else if (string.Compare(method, "machineStatsReceived", true) == 0)
            {
                // Adds to the running totals without zeroing and shows them at once, both through
                // OnPanelThread.
                MachineStats machineStats = (MachineStats)list[0];
                OnPanelThread(delegate { AddMachineStats(machineStats); ShowCounts(); });
            }
            else if (string.Compare(method, "cancelWorker", true) == 0)
            {
                // CancelAsync only sets CancellationPending, which DoWork never reads, so a query
                // already under way still completes.
                if (backgroundWorkerRefreshData.IsBusy)
                {
                    backgroundWorkerRefreshData.CancelAsync();
                }
            }
            return null;
        }
    }
}

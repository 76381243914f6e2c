/*
 * Shows a chart of scanned-message totals split into syslog, W3C and Windows buckets, either for
 * all machines or for one selected machine. Per-machine, per-log rows are kept in
 * machineStatsList. They are either reloaded from the log_stats table by a background worker or
 * appended as live stats arrive through OnRequest. Each row's count is added into yval according
 * to which log-name list holds its log name. The chart is built lazily: the first SetNewData call
 * with no chart starts the timer, and the tick creates the chart, binds it and recomputes the
 * totals.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Windows.Forms;

using monitorop.MonitorData;
using GarreNo;
using EventsManagerStatus.DatabaseModel;
using System.Data.SqlClient;
using EventsManagerStatus.Charts;
using Dundas.Charting.WinControl;

namespace EventsManagerStatus.MonitorPanels
{
    public partial class EventsCountByLogType : MonitorPanel
    {
        /// <summary>
        /// Lets ReceivedNewStats run SetNewData on the chart's thread through Control.Invoke; the
        /// delegate is built once in the constructor.
        /// </summary>
        private delegate void DelegateSetNewData();
        private DelegateSetNewData delegateSetNewData;

        /// <summary>
        /// Chart category labels; position i names the bucket summed in yval[i], so 0 is syslog, 1
        /// is W3C and 2 is Windows.
        /// </summary>
        private string[] xval = { Properties.Resources.syslogEvents, 
                                  Properties.Resources.w3cEvents,
                                  Properties.Resources.windowsEvents
                                };
        /// <summary>
        /// Running totals per bucket, rebuilt from machineStatsList by MachineChanged and raised in
        /// place by ReceivedNewStats.
        /// </summary>
        private double[] yval = new double[3];
        private List<MachineStats> machineStatsList = new List<MachineStats>();
        /// <summary>
        /// Taken by RefreshData and MachineChanged; RefreshData calls MachineChanged while holding
        /// it, which works because a C# lock is re-entrant on the same thread.
        /// </summary>
        private readonly object statsLock = new object();

        private DatabaseGateway databaseGateway = new DatabaseGateway();
        private string selectSql = "";
        /// <summary>
        /// Current machine filter set by the machineChanged request; null or empty means every
        /// machine is counted.
        /// </summary>
        private string machineName;
        /// <summary>
        /// Filled lazily by GetLogNames; a null winLogs is what callers test to see whether the
        /// lists still need fetching.
        /// </summary>
        private List<string> winLogs;
        private List<string> w3cLogs;
        private List<string> sysLogs;

        /// <summary>
        /// One row per machine and log name with its summed scanned-message count; RefreshData
        /// reads the columns by position 0, 1 and 2.
        /// </summary>
        private const string query = "SELECT MACHINE, " +
                                     "LOG_NAME, " +
                                     "SUM(SCANNED_MESSAGES) AS SUM_EVTS " +
                                     "FROM log_stats " +
                                     "GROUP BY MACHINE, LOG_NAME";

        public EventsCountByLogType()
        {
            this.InitializeComponent();

            this.delegateSetNewData = new DelegateSetNewData(SetNewData);

            this.selectSql = query;
        }

        /// <summary>
        /// Lists are checked in the order Windows, then W3C, then syslog, so a name present in more
        /// than one list counts only in the first match, and a name in none of them is ignored.
        /// GetLogNames must have run first, since the lists start null.
        /// </summary>
        private void AddMachineStats(MachineStats machineStats)
        {
            if (winLogs.Contains(machineStats.LogName))
            {
                this.yval[2] += machineStats.ScannedMessages;
            }
            else if (w3cLogs.Contains(machineStats.LogName))
            {
                this.yval[1] += machineStats.ScannedMessages;
            }
            else if (sysLogs.Contains(machineStats.LogName))
            {
                this.yval[0] += machineStats.ScannedMessages;
            }
        }

        /// <summary>
        /// Recomputes the totals from scratch rather than adjusting them. For example, rows (A, 10
        /// Windows) and (B, 4 Windows) yield yval[2] = 4 with the filter "b", because the match
        /// ignores case, and 14 with no filter. It also retitles the clear menu item to name the
        /// filter.
        /// </summary>
        private void MachineChanged()
        {
            lock (this.statsLock)
            try
            {
                for (int i = 0; i < this.yval.Length; i++)
                {
                    this.yval[i] = 0;
                }
                if (String.IsNullOrEmpty(this.machineName))
                {
                    this.clearStatisticsToolStripMenuItem.Text = Properties.Resources.clearAllStatistics;

                    foreach (MachineStats machineStats in this.machineStatsList)
                    {
                        this.AddMachineStats(machineStats);
                    }
                }
                else
                {
                    this.clearStatisticsToolStripMenuItem.Text = String.Format(Properties.Resources.clearAllStatisticsMachine, this.machineName);

                    foreach (MachineStats machineStats in this.machineStatsList)
                    {
                        if (String.Compare(machineStats.Machine, this.machineName, true) == 0)
                        {
                            this.AddMachineStats(machineStats);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
            }
        }

        private void GetLogNames()
        {
            // The reply is expected to be an object array whose first three items are the Windows,
            // W3C and syslog lists in that order; the casts throw on any other shape.
            object[] logNames = (object[])this.PanelsCreator.SendRequest(this.Name, "", "getLogNames", null);
            this.winLogs = (List<string>)logNames[0];
            this.w3cLogs = (List<string>)logNames[1];
            this.sysLogs = (List<string>)logNames[2];
        }

        /// <summary>
        /// Adds one live row without a full reload. The row is stored so that later machine changes
        /// see it, but it is added to the totals only when it passes the current filter.
        /// </summary>
        private void ReceivedNewStats(MachineStats machineStats)
        {
            try
            {
                if (this.winLogs == null)
                {
                    this.GetLogNames();
                }

                this.machineStatsList.Add(machineStats);
                if (String.IsNullOrEmpty(this.machineName))
                {
                    this.AddMachineStats(machineStats);
                }
                else if (String.Compare(this.machineName, machineStats.Machine, true) == 0)
                {
                    this.AddMachineStats(machineStats);
                }

                // Before the chart exists there is nothing to redraw; the totals are bound when
                // the timer tick creates the chart.
                if (this.eventsCountByLogTypeChart != null)
                    this.eventsCountByLogTypeChart.Invoke(this.delegateSetNewData);
            }
            catch (Exception ex)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
            }
        }

        /// <summary>
        /// Runs on backgroundWorkerRefreshData. The backend panel is asked first whether the
        /// database is connected, and only then are the list and totals cleared and reloaded. A
        /// disconnected refresh keeps the previous rows and just recomputes the totals from them.
        /// </summary>
        private void RefreshData()
        {
            lock (this.statsLock)
            try
            {
                if (this.winLogs == null)
                {
                    this.GetLogNames();
                }
                bool isConnected = (bool)this.PanelsCreator.SendRequest(this.Name,
                    "DatabaseBackendMonitorPanel", "isConnected", null);

                if (isConnected)
                {
                    this.machineStatsList.Clear();
                    for (int i = 0; i < this.yval.Length; i++)
                    {
                        this.yval[i] = 0;
                    }

                    this.databaseGateway.CmdText = this.selectSql;

                    SqlDataReader reader = this.databaseGateway.GetData();
                    while (reader.Read())
                    {
                        try
                        {
                            MachineStats machineStats = new MachineStats();
                            // A null column leaves that field unset on the new row instead of
                            // failing the read.
                            if (!reader.IsDBNull(0))
                                machineStats.Machine = reader.GetString(0);
                            if (!reader.IsDBNull(1))
                                machineStats.LogName = reader.GetString(1);
                            if (!reader.IsDBNull(2))
                                machineStats.ScannedMessages = reader.GetInt32(2);

                            this.machineStatsList.Add(machineStats);
                        }
                        catch (Exception ex)
                        {
                            // A row that fails to read is logged and skipped, and the loop goes on
                            // with the next row.
                            LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
                        }
                    }

                    reader.Close();
                    this.databaseGateway.CloseConnection();
                }

                // The loop only fills the list; the totals come from this pass, which also applies
                // the machine filter.
                this.MachineChanged();
            }
            catch (Exception ex)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
            }
        }

        /// <summary>
        /// Clears and rebinds the three points from yval; for example, yval {5, 0, 12} gives syslog
        /// 5, W3C 0 and Windows 12. When no chart exists yet it starts the timer instead, so the
        /// first call is what triggers chart creation.
        /// </summary>
        private void SetNewData()
        {
            try
            {
                if (this.eventsCountByLogTypeChart != null)
                {
                    this.eventsCountByLogTypeChart.Chart.Series[0].Points.Clear();
                    this.eventsCountByLogTypeChart.Chart.Series[0].Points.DataBindXY(xval, new System.Collections.IEnumerable[] { this.yval });
                }
                else
                {
                    this.timer.Start();
                }
            }
            catch (Exception ex)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
            }
        }

        /// <summary>
        /// True when every bucket is zero, including when nothing has been loaded; the context menu
        /// then disables the clear item.
        /// </summary>
        private bool HasOnlyNullValues()
        {
            try
            {
                for (int i = 0; i < this.yval.Length; i++)
                {
                    if (this.yval[i] != 0) return false;
                }
            }
            catch (Exception ex)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
            }
            return true;
        }

        private void backgroundWorkerRefreshData_DoWork(object sender, DoWorkEventArgs e)
        {
            this.RefreshData();
        }

        private void backgroundWorkerRefreshData_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this.SetNewData();
        }

        private void backgroundWorkerChangeMachine_DoWork(object sender, DoWorkEventArgs e)
        {
            this.MachineChanged();
        }

        private void backgroundWorkerChangeMachine_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this.PanelsCreator.SendRequest(this.Name, "", "computerChangedFinished");
            this.SetNewData();
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            // Stopped first so the tick runs once and builds a single chart.
            this.timer.Stop();

            this.lblLoading.Hide();

            eventsCountByLogTypeChart = new EventsCountByLogTypeChart();
            eventsCountByLogTypeChart.Dock = DockStyle.Fill;
            eventsCountByLogTypeChart.Parent = this.panel;

            // Binds the current totals, then fetches the log names if needed and recomputes the
            // totals for the current filter.
            eventsCountByLogTypeChart.Chart.Series[0].Points.DataBindXY(xval, new System.Collections.IEnumerable[] { this.yval });

            if (this.winLogs == null)
            {
                this.GetLogNames();
            }

            this.MachineChanged();

            this.panel.Show();
        }

        private void clearStatisticsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Sends the current machine filter along with the request, matching the item text set
            // in MachineChanged.
            this.PanelsCreator.SendRequest(this.Name, "", "clearStatistics", this.machineName);
        }

        private void contextMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            // The menu is blocked while the loading label still shows, that is, before the timer
            // has built the chart.
            if (lblLoading.Visible)
            {
                e.Cancel = true;
            }
            else if (this.HasOnlyNullValues())
            {
                this.clearStatisticsToolStripMenuItem.Enabled = false;
            }
            else
            {
                this.clearStatisticsToolStripMenuItem.Enabled = true;
            }
        }

        /// <summary>
        /// Matches the method name ignoring case, ignores unknown names and always returns null.
        /// </summary>
        public override object OnRequest(string senderId, string method, params object[] list)
        {
            if (String.Compare(method, "refreshData", true) == 0)
            {
                // An optional first argument "refreshConnection" makes the gateway refresh its
                // connection before the reload.
                if (list.Length > 0 && String.Compare((string)list[0], "refreshConnection", true) == 0)
                {
                    this.databaseGateway.RefreshConnection();
                }

                // A request that arrives while a reload is running is dropped, not queued.
                if (!this.backgroundWorkerRefreshData.IsBusy)
                {
                    this.backgroundWorkerRefreshData.RunWorkerAsync();
                }
            }
            else if (String.Compare(method, "machineStatsReceived", true) == 0)
            {
                this.ReceivedNewStats((MachineStats)list[0]);
            }
            else if (String.Compare(method, "machineChanged", true) == 0)
            {
                // The name is stored even when the worker is busy; in that case no new
                // recomputation is started here.
                this.machineName = (string)list[0];
                if (!this.backgroundWorkerChangeMachine.IsBusy)
                {
                    this.backgroundWorkerChangeMachine.RunWorkerAsync();
                }
            }
            else if (String.Compare(method, "cancelWorker", true) == 0)
            {
                // CancelAsync only sets CancellationPending, which RefreshData and MachineChanged
                // do not read, so running work completes as usual.
                if (this.backgroundWorkerRefreshData.IsBusy)
                {
                    this.backgroundWorkerRefreshData.CancelAsync();
                }

                if (this.backgroundWorkerChangeMachine.IsBusy)
                {
                    this.backgroundWorkerChangeMachine.CancelAsync();
                }
            }

            return null;
        }
    }
}

/*
 * Charts per-log totals of scanned Windows events in seven buckets: six named logs plus a last
 * bucket for all others. A "refreshData" request reloads the summed LOG_STATS rows on a background
 * worker, and "machineStatsReceived" pushes single rows in as they arrive. Accepted rows are kept
 * in machineStatsList and totalled into yval, for every machine or only the selected machineName.
 * MachineChanged rebuilds yval from that list when the filter changes. SetNewData binds xval and
 * yval to the chart, or starts the timer whose tick first creates the chart.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using selmcrmi.DbStructure;
using monitorop;
using MonitorData = monitorop.MonitorData;
using GarreNo;
using EventsManagerStatus.Charts;
using EventsManagerStatus.DatabaseModel;

namespace EventsManagerStatus.MonitorPanels
{
    public class WinEvtCountByEvtLog : MonitorPanel
    {
        private delegate void DelegateSetNewData();

        DelegateSetNewData delegateSetNewData;
        /// <summary>
        /// Chart labels; yval slot i is shown under label i, and the last label collects everything
        /// AddMachineStats cannot place by name.
        /// </summary>
        string[] xval = new string[] { Properties.Resources.security, Properties.Resources.application, Properties.Resources.system, Properties.Resources.directory, Properties.Resources.dnsServer, Properties.Resources.fileReplicationService, Properties.Resources.others };
        /// <summary>
        /// One running sum per label, so its length must stay equal to xval's for DataBindXY to
        /// pair them.
        /// </summary>
        double[] yval = new double[7];
        string machineName = null;
        /// <summary>
        /// Every accepted row is retained so a machine change can re-total yval without querying
        /// the database again.
        /// </summary>
        List<MonitorData.MachineStats> machineStatsList = new List<MonitorData.MachineStats>();
        /// <summary>
        /// Serializes RefreshData and MachineChanged, which run on separate background workers and
        /// both reset and refill yval.
        /// </summary>
        private readonly object statsLock = new object();

        /// <summary>
        /// Names of logs not stored in CUSTOM_LOGS; null means not yet loaded or the last load
        /// failed, which triggers a reload on next use.
        /// </summary>
        List<string> winLogs;
        List<string> others;

        DatabaseGateway databaseGateway = new DatabaseGateway();
        /// <summary>
        /// Sums scanned messages over all stored rows, giving one row per machine and log pair.
        /// </summary>
        private const string query = "SELECT MACHINE, LOG_NAME, SUM(SCANNED_MESSAGES) AS SUM_EVTS FROM LOG_STATS GROUP BY MACHINE, LOG_NAME ";
        string selectSql = "";

        /// <summary>
        /// Logs whose table has this name, compared case-insensitively, go to the others list.
        /// </summary>
        string customLogsTableName = "CUSTOM_LOGS";

        private IContainer components = null;
        private BackgroundWorker backgroundWorkerRefreshData;
        private Label lblLoading;
        private Timer timer;
        private Panel panel;
        private WinEvtCountByEvtLogChart winEvtCountByEvtLogChart;
        private BackgroundWorker backgroundWorkerChangeMachine;
        private ContextMenuStrip contextMenuStrip;
        private ToolStripMenuItem clearStatisticsToolStripMenuItem;

        public WinEvtCountByEvtLog()
        {
            InitializeComponent();
            // Lets ReceivedNewStats marshal SetNewData onto the chart's UI thread through Invoke.
            delegateSetNewData = new DelegateSetNewData(SetNewData);
            selectSql = query;
        }

        /// <summary>
        /// A log found in winLogs adds to the slot at its position there, and any other log goes to
        /// the last slot. For example, with winLogs [Security, Application], a Security row of 5
        /// adds 5 to yval[0], and a custom log row of 3 adds 3 to yval[6].
        /// </summary>
        private void AddMachineStats(MonitorData.MachineStats machineStats)
        {
            if (winLogs.Contains(machineStats.LogName))
                yval[winLogs.IndexOf(machineStats.LogName)] += machineStats.ScannedMessages;
            else
                yval[yval.Length - 1] += machineStats.ScannedMessages;
        }

        /// <summary>
        /// Zeroes the totals and re-adds every stored row that passes the machine filter, where an
        /// empty or null machineName means all machines. It also updates the clear-statistics menu
        /// text to match the filter.
        /// </summary>
        private void MachineChanged()
        {
            lock (statsLock)
            try
            {
                for (int i = 0; i < yval.Length; i++)
                    yval[i] = 0;
        
                
                if (String.IsNullOrEmpty(machineName))
                {
                    clearStatisticsToolStripMenuItem.Text = Properties.Resources.clearAllStatistics;
                    foreach (MonitorData.MachineStats machineStats in machineStatsList)
                    {
                        AddMachineStats(machineStats);
                    }
                }
                else
                {
                    clearStatisticsToolStripMenuItem.Text = String.Format(Properties.Resources.clearAllStatisticsMachine, machineName);
                    foreach (MonitorData.MachineStats machineStats in machineStatsList)
                    {
                        // The machine name match ignores case, so "SRV1" and "srv1" count as the
                        // same machine.
                        if (String.Compare(machineStats.Machine, machineName, true) == 0)
                        {
                            AddMachineStats(machineStats);
                        } 
                    }
                }
            }
            catch (Exception ex)
            {
                LANDETROLog.LogEntry(LANDETROLogType.LANDETROMessageW, "Exception: {0}", ex.Message);
            }

        }

        /// <summary>
        /// Splits the WinLog tables into custom logs and the remaining logs. Both lists are rebuilt
        /// from scratch on each call.
        /// </summary>
        private void GetLogNames()
        {
            try
            {
                winLogs = new List<string>();
                others = new List<string>();

                DbStructureInfo dbStructureInfo = new DbStructureInfo();
                ArrayList logs = dbStructureInfo.GetLogTablesInfo(LogType.WinLog);
                for (int i = 0; i < logs.Count; i++)
                {
                    LogTableInfo logTableInfo = (LogTableInfo)logs[i];
                    if ( String.Compare(logTableInfo.TableName, customLogsTableName, true) == 0 )
                        others.Add( logTableInfo.LogName );
                    else
                        winLogs.Add(logTableInfo.LogName);
                }
            }
            catch (Exception ex)
            {
                // Resetting to null makes the next caller try the load again.
                winLogs = null;
                LANDETROLog.LogEntry(LANDETROLogType.LANDETROMessageW, "Exception: {0}", ex.Message);
            }
        }

        /// <summary>
        /// Keeps only rows for known logs and stores each one. A row is added to the totals only
        /// when it matches the current machine filter, then the chart is redrawn.
        /// </summary>
        private void ReceivedNewStats(MonitorData.MachineStats machineStats)
        {
            try
            {
                // If the load fails here, winLogs stays null, the Contains call below throws, and
                // the catch logs it, so this row is dropped.
                if (winLogs == null)
                    GetLogNames();

                if (winLogs.Contains(machineStats.LogName) || others.Contains(machineStats.LogName))
                {
                    machineStatsList.Add(machineStats);
                    if (String.IsNullOrEmpty(machineName))
                        AddMachineStats(machineStats);
                    else if (String.Compare(machineStats.Machine, machineName, true) == 0)
                        AddMachineStats(machineStats);

                    if (winEvtCountByEvtLogChart != null)
                        winEvtCountByEvtLogChart.Invoke(delegateSetNewData);
                }
            }
            catch (Exception ex)
            {
                LANDETROLog.LogEntry(LANDETROLogType.LANDETROMessageW, "Exception: {0}", ex.Message);
            }
        }

        /// <summary>
        /// Reloads the stored rows only when the backend panel reports a connection. Otherwise the
        /// current list is kept and just re-totalled by the MachineChanged call at the end.
        /// </summary>
        private void RefreshData()
        {
            lock (statsLock)
            try
            {
                if ( winLogs == null )
                    GetLogNames();

                // The connection state is asked of another panel through PanelsCreator, and the
                // reply is cast to bool.
                if ((bool)PanelsCreator.SendRequest(Name, "DatabaseBackendMonitorPanel", "isConnected", null))
                {
                    machineStatsList.Clear();
                    for (int i = 0; i < yval.Length; i++)
                        yval[i] = 0;
                
                    databaseGateway.CmdText = selectSql;

                    IDataReader reader = databaseGateway.GetData();
                    while (reader.Read())
                    {
                        // The per-row try means a bad row is logged and skipped while the
                        // remaining rows are still read. Null columns leave the MachineStats
                        // defaults.
                        try
                        {
                            MonitorData.MachineStats machineStats = new MonitorData.MachineStats();
                            if (!reader.IsDBNull(0)) machineStats.Machine = reader.GetString(0);
                            if (!reader.IsDBNull(1)) machineStats.LogName = reader.GetString(1);
                            if (!reader.IsDBNull(2)) machineStats.ScannedMessages = reader.GetInt32(2);


                            if (winLogs.Contains(machineStats.LogName) || others.Contains(machineStats.LogName))
                            {
                                machineStatsList.Add(machineStats);
                            }
                        }
                        catch (Exception ex)
                        {
                            LANDETROLog.LogEntry(LANDETROLogType.LANDETROMessageW, "Exception: {0}", ex.Message);
                        }
                    }
                    reader.Close();
                    databaseGateway.CloseConnection();
                }
                // Recomputes yval for the current machine filter, from fresh rows or from the kept
                // list.
                MachineChanged();
            }
            catch (Exception ex)
            {
                LANDETROLog.LogEntry(LANDETROLogType.LANDETROMessageW, "Exception: {0}", ex.Message);
            }
        }

        /// <summary>
        /// Runs on the UI thread, called from RunWorkerCompleted or through Invoke. Before the
        /// chart exists, it starts the timer that creates it.
        /// </summary>
        private void SetNewData()
        {
            try
            {
                if (winEvtCountByEvtLogChart != null)
                    winEvtCountByEvtLogChart.Chart.Series[0].Points.DataBindXY(xval, yval);
                else
                    timer.Start();
            }
            catch (Exception ex)
            {
                LANDETROLog.LogEntry(LANDETROLogType.LANDETROMessageW, "Exception: {0}", ex.Message);
            }
        }

        /// <summary>
        /// True when every slot is zero. The context menu uses it to disable clearing when there is
        /// nothing to clear.
        /// </summary>
        private bool HasOnlyNullValues()
        {
            try
            {
                for (int i = 0; i < yval.Length; i++)
                {
                    if (yval[i] != 0)
                        return false;
                }
            }
            catch (Exception ex)
            {
                LANDETROLog.LogEntry(LANDETROLogType.LANDETROMessageW, "Exception: {0}", ex.Message);
            }
            return true;
        }

        private void backgroundWorkerRefreshData_DoWork(object sender, DoWorkEventArgs e)
        {
            RefreshData();
        }

        /// <summary>
        /// Pushes the totals rebuilt on the worker thread to the chart.
        /// </summary>
        private void backgroundWorkerRefreshData_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            SetNewData();
        }

        private void backgroundWorkerChangeMachine_DoWork(object sender, DoWorkEventArgs e)
        {
            MachineChanged();
        }

        private void backgroundWorkerChangeMachine_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Tells the other panels this panel has finished applying the machine change, then
            // redraws.
            PanelsCreator.SendRequest(Name, String.Empty, "computerChangedFinished");
            SetNewData();
        }

        /// <summary>
        /// Stopping first ensures the chart is created once per timer start. The chart is bound to
        /// whatever totals exist at this moment.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            timer.Stop();
            lblLoading.Hide();

            winEvtCountByEvtLogChart = new WinEvtCountByEvtLogChart();
            winEvtCountByEvtLogChart.Dock = DockStyle.Fill;
            winEvtCountByEvtLogChart.Parent = panel;
            winEvtCountByEvtLogChart.Chart.Series[0].Points.DataBindXY(xval, yval);

            panel.Show();
        }

        private void clearStatisticsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Passes the current machineName, which is empty or null when all machines are shown,
            // matching the menu text set in MachineChanged.
            PanelsCreator.SendRequest(Name, "", "clearStatistics", machineName);
        }

        private void contextMenuStrip_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The loading label is visible until timer_Tick builds the chart, so no menu is shown
            // before then.
            if (lblLoading.Visible)
            {
                e.Cancel = true;
            }
            else
            {
                if (HasOnlyNullValues()) 
                    clearStatisticsToolStripMenuItem.Enabled = false;
                else
                    clearStatisticsToolStripMenuItem.Enabled = true;
            }
        }

        #region override
        /// <summary>
        /// Method names are matched case-insensitively, and the method always returns null. A
        /// refresh or machine change that arrives while its worker is busy starts no new run.
        /// </summary>
        public override object OnRequest(string senderId, string method, params object[] list)
        {

            if (String.Compare(method, "refreshData", true) == 0)  //Compare is case insensetive
            {
                if ((list.Length > 0) && (String.Compare((string)list[0], "refreshConnection", true) == 0))  //Compare is case insensetive
                {
                    databaseGateway.RefreshConnection();
                }
                if (!backgroundWorkerRefreshData.IsBusy)
                    backgroundWorkerRefreshData.RunWorkerAsync();
            }
            else if (String.Compare(method, "machineStatsReceived", true) == 0)  //Compare is case insensetive
            {
                ReceivedNewStats((MonitorData.MachineStats)list[0]);
            }
            else if (String.Compare(method, "machineChanged", true) == 0)  //Compare is case insensetive
            {
                // The filter is stored at once, so the next MachineChanged run uses it even when
                // no new run starts here.
                machineName = (string)list[0];
                if (!backgroundWorkerChangeMachine.IsBusy)
                    backgroundWorkerChangeMachine.RunWorkerAsync();
            }
            else if (String.Compare(method, "cancelWorker", true) == 0)  //Compare is case insensetive
            {
                if (backgroundWorkerRefreshData.IsBusy) 
                    backgroundWorkerRefreshData.CancelAsync();
            }

            return null;
        }
        #endregion

        /// <summary>
        /// Disposes designer components such as the timer and context menu before the base cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Builds the static controls. The chart is not created here but later in timer_Tick.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WinEvtCountByEvtLog));
            this.backgroundWorkerRefreshData = new System.ComponentModel.BackgroundWorker();
            this.lblLoading = new System.Windows.Forms.Label();
            this.timer = new System.Windows.Forms.Timer(this.components);
            this.panel = new System.Windows.Forms.Panel();
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.clearStatisticsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.backgroundWorkerChangeMachine = new System.ComponentModel.BackgroundWorker();
            this.contextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // backgroundWorkerRefreshData
            // 
            this.backgroundWorkerRefreshData.WorkerSupportsCancellation = true;
            this.backgroundWorkerRefreshData.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorkerRefreshData_DoWork);
            this.backgroundWorkerRefreshData.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorkerRefreshData_RunWorkerCompleted);
            // 
            // lblLoading
            // 
            resources.ApplyResources(this.lblLoading, "lblLoading");
            this.lblLoading.Name = "lblLoading";
            // 
            // timer
            // 
            this.timer.Tick += new System.EventHandler(this.timer_Tick);
            // 
            // panel
            // 
            resources.ApplyResources(this.panel, "panel");
            this.panel.ContextMenuStrip = this.contextMenuStrip;
            this.panel.Name = "panel";
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.clearStatisticsToolStripMenuItem});
            this.contextMenuStrip.Name = "contextMenuStrip";
            resources.ApplyResources(this.contextMenuStrip, "contextMenuStrip");
            this.contextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip_Opening);
            // 
            // clearStatisticsToolStripMenuItem
            // 
            this.clearStatisticsToolStripMenuItem.Name = "clearStatisticsToolStripMenuItem";
            resources.ApplyResources(this.clearStatisticsToolStripMenuItem, "clearStatisticsToolStripMenuItem");
            this.clearStatisticsToolStripMenuItem.Click += new System.EventHandler(this.clearStatisticsToolStripMenuItem_Click);
            // 
            // backgroundWorkerChangeMachine
            // 
            this.backgroundWorkerChangeMachine.WorkerSupportsCancellation = true;
            this.backgroundWorkerChangeMachine.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorkerChangeMachine_DoWork);
            this.backgroundWorkerChangeMachine.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorkerChangeMachine_RunWorkerCompleted);
            // 
            // WinEvtCountByEvtLog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel);
            this.Controls.Add(this.lblLoading);
            this.Name = "WinEvtCountByEvtLog";
            this.Title = "Windows Events Count By Event Log";
            this.Controls.SetChildIndex(this.lblLoading, 0);
            this.Controls.SetChildIndex(this.panel, 0);
            this.contextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

   }
}

/*
 * Shows a chart of message counts in six classification buckets, critical through noise, summed
 * over every machine. Per-machine rows from the LOG_STATS table or from live stats are kept in
 * machineStatsList. Each row's six counters are added into the matching yval slots. A background
 * worker reloads the rows when a refreshData request arrives, and its completion pushes the totals
 * to the chart. The chart is created lazily by a one-shot timer started on the first SetNewData
 * call.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using System.Data;

using monitorop.MonitorData;
using GarreNo;
using EventsManagerStatus.DatabaseModel;
using System.Data.SqlClient;
using EventsManagerStatus.Charts;
using Dundas.Charting.WinControl;

namespace EventsManagerStatus.MonitorPanels
{
    public partial class GlobalEventsCountClasiffMonitorPanel : MonitorPanel
    {
        private delegate void DelegateSetNewData();
        private DelegateSetNewData delegateSetNewData;

        /// <summary>
        /// Category labels; position i names the count summed in yval[i], in the same order as the
        /// query's SUM columns.
        /// </summary>
        private string[] xval = { Properties.Resources.critical, 
                                  Properties.Resources.high,
                                  Properties.Resources.medium,
                                  Properties.Resources.low,
                                  Properties.Resources.unclassified,
                                  Properties.Resources.noise
                                };
        /// <summary>
        /// Totals over all machines; this panel applies no machine filter.
        /// </summary>
        private double[] yval = new double[6];
        private List<MachineStats> machineStatsList = new List<MachineStats>(); // All machines

        private DatabaseGateway databaseGateway = new DatabaseGateway();
        private string selectSql = "";

        /// <summary>
        /// One row per machine with six sums; RefreshData reads them by position, the machine at 0
        /// and critical through noise at 1 to 6.
        /// </summary>
        private const string query = "SELECT MACHINE, " +
                                    "SUM(CRITICAL_SEC_MSGS) AS SUM_CRITICAL, " +
                                    "SUM(HIGH_SEC_MSGS) AS SUM_HIGH,  " +
                                    "SUM(MEDIUM_SEC_MSGS) AS SUM_MEDIUM,  " +
                                    "SUM(LOW_SEC_MSGS) AS SUM_LOW, " +
                                    "SUM(UNCLASSIFIED_MSGS)AS SUM_UNCLASSIFIED, " +
                                    "SUM(NOISE_MSGS)AS SUM_NOISE " +
                                     "FROM LOG_STATS " +
                                     "GROUP BY MACHINE";

        public GlobalEventsCountClasiffMonitorPanel()
        {
            InitializeComponent();

            this.delegateSetNewData = new DelegateSetNewData(SetNewData);

            this.selectSql = query;
        }

        /// <summary>
        /// Adds each counter into its slot; for example, a row with critical 3 and noise 7 raises
        /// yval[0] by 3 and yval[5] by 7.
        /// </summary>
        private void AddMachineStats(MachineStats machineStats)
        {
            this.yval[0] += machineStats.CriticalSecMessages;
            this.yval[1] += machineStats.HighSecMessages;
            this.yval[2] += machineStats.MediumSecMessages;
            this.yval[3] += machineStats.LowSecMessages;
            this.yval[4] += machineStats.UnclassifiedMessages;
            this.yval[5] += machineStats.NoiseMessages;
        }

        /// <summary>
        /// Live stats are both stored and added to the totals at once. The chart, once it exists,
        /// is then updated through Invoke on its own thread.
        /// </summary>
        private void ReceivedNewStats(MachineStats machineStats)
        {
            try
            {
                this.machineStatsList.Add(machineStats);

                this.AddMachineStats(machineStats);

                if (this.eventsTypeByClassificationChart != null)
                    this.eventsTypeByClassificationChart.Invoke(this.delegateSetNewData);
            }
            catch (Exception ex)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
            }
        }

        /// <summary>
        /// Runs on backgroundWorkerRefreshData and sums the totals while the rows are read, without
        /// taking any lock. When the backend reports no connection, nothing is cleared, so the
        /// previous totals stay.
        /// </summary>
        private void RefreshData()
        {
            try
            {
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
                        // A row is stored and summed only after all its columns have been read; a
                        // failing row is logged and contributes nothing.
                        try
                        {
                            MachineStats machineStats = new MachineStats();
                            if (!reader.IsDBNull(0))
                                machineStats.Machine = reader.GetString(0);
                            if (!reader.IsDBNull(1))
                                machineStats.CriticalSecMessages = reader.GetInt32(1);
                            if (!reader.IsDBNull(2))
                                machineStats.HighSecMessages = reader.GetInt32(2);
                            if (!reader.IsDBNull(3))
                                machineStats.MediumSecMessages = reader.GetInt32(3);
                            if (!reader.IsDBNull(4))
                                machineStats.LowSecMessages = reader.GetInt32(4);
                            if (!reader.IsDBNull(5))
                                machineStats.UnclassifiedMessages = reader.GetInt32(5);
                            if (!reader.IsDBNull(6))
                                machineStats.NoiseMessages = reader.GetInt32(6);

                            this.machineStatsList.Add(machineStats);
                            this.AddMachineStats(machineStats);
                        }
                        catch (Exception ex)
                        {
                            LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
                        }
                    }

                    reader.Close();
                    this.databaseGateway.CloseConnection();
                }
            }
            catch (Exception ex)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
            }
        }

        /// <summary>
        /// Rebinds the six points from yval, or starts the timer when the chart has not been
        /// created yet.
        /// </summary>
        private void SetNewData()
        {
            try
            {
                if (this.eventsTypeByClassificationChart != null)
                {
                    this.eventsTypeByClassificationChart.Chart.Series[0].Points.DataBindXY(xval, new System.Collections.IEnumerable[] { this.yval });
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
        /// True when all six totals are zero; the context menu then disables the clear item.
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

        private void timer_Tick(object sender, EventArgs e)
        {
            // Stopped first so the tick runs once and builds a single chart.
            this.timer.Stop();

            this.lblLoading.Hide();

            eventsTypeByClassificationChart = new EventsTypeByClassificationChart();
            eventsTypeByClassificationChart.Dock = DockStyle.Fill;
            eventsTypeByClassificationChart.Parent = this.panel;

            // Binds whatever totals have been gathered so far; later updates arrive through
            // SetNewData.
            eventsTypeByClassificationChart.Chart.Series[0].Points.DataBindXY(xval, new System.Collections.IEnumerable[] { this.yval });

            this.panel.Show();
        }

        private void clearStatisticsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Sends an empty machine argument, since this panel covers all machines.
            this.PanelsCreator.SendRequest(this.Name, "", "clearStatistics", "");
        }

        private void contextMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            // The menu is blocked while the loading label shows, before the chart is built.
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
        /// Handles refreshData, machineStatsReceived and cancelWorker, matching names ignoring
        /// case; other names are ignored, and the method always returns null.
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

                // A refresh request that arrives while the worker is busy is dropped, not queued.
                if (!this.backgroundWorkerRefreshData.IsBusy)
                {
                    this.backgroundWorkerRefreshData.RunWorkerAsync();
                }
            }
            else if (String.Compare(method, "machineStatsReceived", true) == 0)
            {
                this.ReceivedNewStats((MachineStats)list[0]);
            }
            else if (String.Compare(method, "cancelWorker", true) == 0)
            {
                // CancelAsync only sets CancellationPending, which RefreshData does not read, so a
                // running reload completes as usual.
                if (this.backgroundWorkerRefreshData.IsBusy)
                {
                    this.backgroundWorkerRefreshData.CancelAsync();
                }
            }

            return null;
        }
    }
}

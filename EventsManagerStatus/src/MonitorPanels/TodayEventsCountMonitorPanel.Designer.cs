namespace EventsManagerStatus.MonitorPanels
{
    partial class TodayEventsCountMonitorPanel
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TodayEventsCountMonitorPanel));
            this.backgroundWorkerRefreshData = new System.ComponentModel.BackgroundWorker();
            this.lblLoading = new System.Windows.Forms.Label();
            this.timer = new System.Windows.Forms.Timer(this.components);
            this.panel = new System.Windows.Forms.Panel();
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.clearStatisticsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.backgroundWorkerChangeMachine = new System.ComponentModel.BackgroundWorker();
            this.timerChart = new System.Windows.Forms.Timer(this.components);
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
            // timerChart
            // 
            this.timerChart.Interval = 30000;
            this.timerChart.Tick += new System.EventHandler(this.timerChart_Tick);
            // 
            // TodayEventsCountMonitorPanel
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.panel);
            this.Controls.Add(this.lblLoading);
            this.Name = "TodayEventsCountMonitorPanel";
            this.Title = "Events Count For Today";
            this.Controls.SetChildIndex(this.lblLoading, 0);
            this.Controls.SetChildIndex(this.panel, 0);
            this.contextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.ComponentModel.BackgroundWorker backgroundWorkerRefreshData;
        private System.Windows.Forms.Label lblLoading;
        private System.Windows.Forms.Timer timer;
        private System.Windows.Forms.Panel panel;
        private EventsManagerStatus.Charts.TodayEventsCountChart todayEventsCountChart;
        private System.Collections.Generic.List<monitorop.MonitorData.MachineStats> machineStatsList = new System.Collections.Generic.List<monitorop.MonitorData.MachineStats>();
        private System.Collections.Generic.List<ChartPoint> winPoints = new System.Collections.Generic.List<ChartPoint>();
        private System.Collections.Generic.List<ChartPoint> w3cPoints = new System.Collections.Generic.List<ChartPoint>();
        private System.Collections.Generic.List<ChartPoint> syslogPoints = new System.Collections.Generic.List<ChartPoint>();
        private DatabaseModel.DatabaseGateway databaseGateway = new DatabaseModel.DatabaseGateway();
        private System.ComponentModel.BackgroundWorker backgroundWorkerChangeMachine;
        private System.Windows.Forms.Timer timerChart;
        private const string query = "SELECT MACHINE, LOG_NAME, [TIME_STAMP], SUM(SCANNED_MESSAGES) AS SUM_EVTS FROM LOG_STATS_RT WHERE CAST([TIME_STAMP] as DECIMAL( 20, 7 )) >= {0} GROUP BY MACHINE, LOG_NAME, [TIME_STAMP] ORDER BY [TIME_STAMP]";
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem clearStatisticsToolStripMenuItem;
        private DelegateSetNewData delegateSetNewData;
        private int[] groupSizes = new int[] { 9 };
        private System.Globalization.NumberFormatInfo formatInfo;
        private System.Globalization.NumberFormatInfo numberFormatInfo;
        #region Private Structs

        private struct ChartPoint
        {
            public System.DateTime DateTime;
            public double Value;
        }
        #endregion

        #region Private Delegates

        private delegate void DelegateSetNewData();
        #endregion
    }
}

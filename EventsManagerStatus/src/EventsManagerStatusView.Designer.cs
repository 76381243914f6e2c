namespace EventsManagerStatus
{
    partial class EventsManagerStatusView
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EventsManagerStatusView));
            this.toolStripViews = new System.Windows.Forms.ToolStrip();
            this.btnGeneral = new System.Windows.Forms.ToolStripButton();
            this.btnJobActivity = new System.Windows.Forms.ToolStripButton();
            this.btnStatistics = new System.Windows.Forms.ToolStripButton();
            this.btnComputers = new System.Windows.Forms.ToolStripButton();
            this.panelMain = new System.Windows.Forms.Panel();
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.refreshToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.actionsNavigationPanelCommonTaks = new CalvaTro.UI.ActionsNavigationPanel();
            this.lblRefresh = new CalvaTro.UI.ActionLinkLabel();
            this.navigationPanel = new CalvaTro.UI.NavigationPanel();
            this.radioButtonComputers = new System.Windows.Forms.RadioButton();
            this.radioButtonStatistics = new System.Windows.Forms.RadioButton();
            this.radioButtonJobActivity = new System.Windows.Forms.RadioButton();
            this.radioButtonGeneralStatus = new System.Windows.Forms.RadioButton();
            this.backgroundWorkerRegisterObserver = new System.ComponentModel.BackgroundWorker();
            this.timer = new System.Windows.Forms.Timer(this.components);
            this.timerDatabase = new System.Windows.Forms.Timer(this.components);
            this.backgroundWorkerClearMessages = new System.ComponentModel.BackgroundWorker();
            this.backgroundWorkerClearStatistics = new System.ComponentModel.BackgroundWorker();
            this.backgroundWorkerGetComputersList = new System.ComponentModel.BackgroundWorker();
            this.timerHasSyslogLicence = new System.Windows.Forms.Timer(this.components);
            this.navigationControl.SuspendLayout();
            this.panelPageContent.SuspendLayout();
            this.toolStripViews.SuspendLayout();
            this.contextMenuStrip.SuspendLayout();
            this.navigationPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // navigationControl
            // 
            this.navigationControl.Controls.Add(this.actionsNavigationPanelCommonTaks);
            this.navigationControl.Controls.Add(this.navigationPanel);
            resources.ApplyResources(this.navigationControl, "navigationControl");
            this.navigationControl.TabStop = false;
            this.navigationControl.Controls.SetChildIndex(this.panelPlaceHolder, 0);
            this.navigationControl.Controls.SetChildIndex(this.navigationPanel, 0);
            this.navigationControl.Controls.SetChildIndex(this.actionsNavigationPanelCommonTaks, 0);
            // 
            // panelPageContent
            // 
            this.panelPageContent.Controls.Add(this.panelMain);
            this.panelPageContent.Controls.Add(this.toolStripViews);
            resources.ApplyResources(this.panelPageContent, "panelPageContent");
            // 
            // panelPlaceHolder
            // 
            resources.ApplyResources(this.panelPlaceHolder, "panelPlaceHolder");
            // 
            // splitter
            // 
            resources.ApplyResources(this.splitter, "splitter");
            // 
            // toolStripViews
            // 
            this.toolStripViews.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripViews.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnGeneral,
            this.btnJobActivity,
            this.btnStatistics,
            this.btnComputers});
            resources.ApplyResources(this.toolStripViews, "toolStripViews");
            this.toolStripViews.Name = "toolStripViews";
            // 
            // btnGeneral
            // 
            resources.ApplyResources(this.btnGeneral, "btnGeneral");
            this.btnGeneral.Image = global::EventsManagerStatus.Properties.Resources.mon;
            this.btnGeneral.Name = "btnGeneral";
            this.btnGeneral.Click += new System.EventHandler(this.btnGeneral_Click);
            // 
            // btnJobActivity
            // 
            resources.ApplyResources(this.btnJobActivity, "btnJobActivity");
            this.btnJobActivity.Image = global::EventsManagerStatus.Properties.Resources.mon;
            this.btnJobActivity.Name = "btnJobActivity";
            this.btnJobActivity.Click += new System.EventHandler(this.btnJobActivity_Click);
            // 
            // btnStatistics
            // 
            resources.ApplyResources(this.btnStatistics, "btnStatistics");
            this.btnStatistics.Image = global::EventsManagerStatus.Properties.Resources.mon;
            this.btnStatistics.Name = "btnStatistics";
            this.btnStatistics.Click += new System.EventHandler(this.btnStatistics_Click);
            // 
            // btnComputers
            // 
            resources.ApplyResources(this.btnComputers, "btnComputers");
            this.btnComputers.Image = global::EventsManagerStatus.Properties.Resources.mon;
            this.btnComputers.Name = "btnComputers";
            // 
            // panelMain
            // 
            resources.ApplyResources(this.panelMain, "panelMain");
            this.panelMain.Name = "panelMain";
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.refreshToolStripMenuItem});
            this.contextMenuStrip.Name = "contextMenuStrip1";
            resources.ApplyResources(this.contextMenuStrip, "contextMenuStrip");
            // 
            // refreshToolStripMenuItem
            // 
            this.refreshToolStripMenuItem.Name = "refreshToolStripMenuItem";
            resources.ApplyResources(this.refreshToolStripMenuItem, "refreshToolStripMenuItem");
            this.refreshToolStripMenuItem.Click += new System.EventHandler(this.refreshToolStripMenuItem_Click);
            // 
            // actionsNavigationPanelCommonTaks
            // 
            this.actionsNavigationPanelCommonTaks.ActionsList.Add(this.lblRefresh);
            this.actionsNavigationPanelCommonTaks.BackColor = System.Drawing.SystemColors.Window;
            this.actionsNavigationPanelCommonTaks.ContextMenuStrip = this.contextMenuStrip;
            resources.ApplyResources(this.actionsNavigationPanelCommonTaks, "actionsNavigationPanelCommonTaks");
            this.actionsNavigationPanelCommonTaks.Name = "actionsNavigationPanelCommonTaks";
            this.actionsNavigationPanelCommonTaks.Title = "Common Tasks:";
            // 
            // lblRefresh
            // 
            resources.ApplyResources(this.lblRefresh, "lblRefresh");
            this.lblRefresh.Name = "lblRefresh";
            this.lblRefresh.StartsGroup = false;
            this.lblRefresh.TabStop = true;
            // 
            // navigationPanel
            // 
            this.navigationPanel.BackColor = System.Drawing.SystemColors.Window;
            this.navigationPanel.ContextMenuStrip = this.contextMenuStrip;
            this.navigationPanel.Controls.Add(this.radioButtonComputers);
            this.navigationPanel.Controls.Add(this.radioButtonStatistics);
            this.navigationPanel.Controls.Add(this.radioButtonJobActivity);
            this.navigationPanel.Controls.Add(this.radioButtonGeneralStatus);
            resources.ApplyResources(this.navigationPanel, "navigationPanel");
            this.navigationPanel.Name = "navigationPanel";
            this.navigationPanel.Title = "Views:";
            // 
            // radioButtonComputers
            // 
            resources.ApplyResources(this.radioButtonComputers, "radioButtonComputers");
            this.radioButtonComputers.Name = "radioButtonComputers";
            this.radioButtonComputers.UseVisualStyleBackColor = true;
            // 
            // radioButtonStatistics
            // 
            resources.ApplyResources(this.radioButtonStatistics, "radioButtonStatistics");
            this.radioButtonStatistics.Name = "radioButtonStatistics";
            this.radioButtonStatistics.UseVisualStyleBackColor = true;
            // 
            // radioButtonJobActivity
            // 
            resources.ApplyResources(this.radioButtonJobActivity, "radioButtonJobActivity");
            this.radioButtonJobActivity.Name = "radioButtonJobActivity";
            this.radioButtonJobActivity.UseVisualStyleBackColor = true;
            // 
            // radioButtonGeneralStatus
            // 
            resources.ApplyResources(this.radioButtonGeneralStatus, "radioButtonGeneralStatus");
            this.radioButtonGeneralStatus.Name = "radioButtonGeneralStatus";
            this.radioButtonGeneralStatus.UseVisualStyleBackColor = true;
            // 
            // backgroundWorkerRegisterObserver
            // 
            this.backgroundWorkerRegisterObserver.WorkerSupportsCancellation = true;
            this.backgroundWorkerRegisterObserver.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorkerRegisterObserver_DoWork);
            this.backgroundWorkerRegisterObserver.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorkerRegisterObserver_RunWorkerCompleted);
            // 
            // timer
            // 
            this.timer.Interval = 5000;
            this.timer.Tick += new System.EventHandler(this.timer_Tick);
            // 
            // timerDatabase
            // 
            this.timerDatabase.Interval = 30000;
            this.timerDatabase.Tick += new System.EventHandler(this.timerDatabase_Tick);
            // 
            // backgroundWorkerClearMessages
            // 
            this.backgroundWorkerClearMessages.WorkerSupportsCancellation = true;
            this.backgroundWorkerClearMessages.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorkerClearMessages_DoWork);
            this.backgroundWorkerClearMessages.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorkerClearMessages_RunWorkerCompleted);
            // 
            // backgroundWorkerClearStatistics
            // 
            this.backgroundWorkerClearStatistics.WorkerSupportsCancellation = true;
            this.backgroundWorkerClearStatistics.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorkerClearStatistics_DoWork);
            this.backgroundWorkerClearStatistics.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorkerClearStatistics_RunWorkerCompleted);
            // 
            // backgroundWorkerGetComputersList
            // 
            this.backgroundWorkerGetComputersList.WorkerSupportsCancellation = true;
            this.backgroundWorkerGetComputersList.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorkerGetComputersList_DoWork);
            this.backgroundWorkerGetComputersList.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorkerGetComputersList_RunWorkerCompleted);
            // 
            // timerHasSyslogLicence
            // 
            this.timerHasSyslogLicence.Tick += new System.EventHandler(this.timerHasSyslogLicence_Tick);
            // 
            // EventsManagerStatusView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "EventsManagerStatusView";
            this.SplitterPosition = 235;
            this.Load += new System.EventHandler(this.EventsManagerStatusView_Load);
            this.Controls.SetChildIndex(this.navigationControl, 0);
            this.Controls.SetChildIndex(this.splitter, 0);
            this.Controls.SetChildIndex(this.panelPageContent, 0);
            this.navigationControl.ResumeLayout(false);
            this.panelPageContent.ResumeLayout(false);
            this.panelPageContent.PerformLayout();
            this.toolStripViews.ResumeLayout(false);
            this.toolStripViews.PerformLayout();
            this.contextMenuStrip.ResumeLayout(false);
            this.navigationPanel.ResumeLayout(false);
            this.navigationPanel.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ToolStrip toolStripViews;
        private System.Windows.Forms.ToolStripButton btnGeneral;
        private System.Windows.Forms.ToolStripButton btnJobActivity;
        private System.Windows.Forms.ToolStripButton btnStatistics;
        private System.Windows.Forms.Panel panelMain;
        private System.Windows.Forms.ToolStripButton btnComputers;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem refreshToolStripMenuItem;
        private CalvaTro.UI.ActionsNavigationPanel actionsNavigationPanelCommonTaks;
        private CalvaTro.UI.NavigationPanel navigationPanel;
        private System.Windows.Forms.RadioButton radioButtonComputers;
        private System.Windows.Forms.RadioButton radioButtonStatistics;
        private System.Windows.Forms.RadioButton radioButtonJobActivity;
        private System.Windows.Forms.RadioButton radioButtonGeneralStatus;
        private CalvaTro.UI.ActionLinkLabel lblRefresh;
        private Views.GeneralStatusView generalStatusView;
        private Views.JobActivityStatusView jobActivityStatusView;
        private Views.StatisticsStatusView statisticsStatusView;
        private System.ComponentModel.BackgroundWorker backgroundWorkerRegisterObserver;
        private System.Windows.Forms.Timer timer;
        private System.Windows.Forms.Timer timerDatabase;
        private System.ComponentModel.BackgroundWorker backgroundWorkerClearMessages;
        private System.ComponentModel.BackgroundWorker backgroundWorkerClearStatistics;
        private System.ComponentModel.BackgroundWorker backgroundWorkerGetComputersList;
        private System.Windows.Forms.Timer timerHasSyslogLicence;
        private System.Runtime.Remoting.Channels.Tcp.TcpChannel tcpChannel;
    }
}

/*
 * Shows the syslog server's port and run state in a monitor panel, and offers a link that enables
 * the server. On a "refreshData" request, one background worker fills the port and state fields by
 * calling RefreshData. That method asks the service panel whether the service runs, reads the
 * module's name/value settings and probes a machine-wide named mutex. When the worker completes,
 * SetNewData turns those fields into label text, colours and icons. The link starts a second
 * worker that writes the enabled setting and then also calls SetNewData. A separate request flips
 * the licence flag, which switches between the status panel and a not-available label.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using selmcrmi;
using System.ComponentModel;
using EventsManagerStatus.Properties;
using System.Drawing;
using GarreNo;

namespace EventsManagerStatus.MonitorPanels
{
    /// <summary>
    /// Syslog Server Status monitor panel
    /// </summary>
    public class SyslogServerStatusMonitorPanel : MonitorPanel
    {
        #region Private Constants

        /// <summary>
        /// Named mutex probed by IsSyslogServerRunning; if the name already exists on the machine,
        /// the server counts as running.
        /// </summary>
        private const string mutexName = "EventsManager_SyslogServer_{CC4501DD-536A-407a-A28C-70B395645608}";
        /// <summary>
        /// Module key under which ConfigNVPs reads the "port" and "enabled" values and writes
        /// "enabled".
        /// </summary>
        private const string moduleName = "syslogConfiguration";

        #endregion Private Constants

        #region Private Components

        private System.ComponentModel.IContainer components;
        private Panel panel;
        private Label lblLoading;
        private LinkLabel lblStartSyslogServer;
        private Label lblPortValue;
        private Label lblPort;
        private Label lblStatus;
        private PictureBox pictureBox;
        private Label lblPlaceHolder;
        private BackgroundWorker backgroundWorkerRefreshData;
        /// <summary>
        /// While this worker is busy, SetNewData leaves the licensed display untouched; its
        /// completion handler redraws once the write is done.
        /// </summary>
        private BackgroundWorker backgroundWorkerEnableSyslogServer;
        private Label lblNotAvailable;

        #endregion Private Components

        #region Private Members

        /// <summary>
        /// Gets the port value from NVP
        /// </summary>
        private string port;
        /// <summary>
        /// A flag telling if the service is running
        /// </summary>
        private bool isServiceRunning;
        /// <summary>
        /// A flag telling if the syslog server is enabled
        /// </summary>
        private bool isSyslogServerEnabled;
        /// <summary>
        /// A flag telling if the syslog server is running
        /// </summary>
        private bool isSyslogServerRunning;

        private ConfigNVPs configNvps;
        #endregion Private Members
        /// <summary>
        /// Starts true, so the status panel is shown until an "hasSyslogLicence" request reports
        /// false.
        /// </summary>
        private bool hasSyslogLicense = true;
        /// <summary>
        /// Initializes a new instance of the <see cref="SyslogServerStatusMonitorPanel"/> class.
        /// </summary>
        public SyslogServerStatusMonitorPanel()
        {
            InitializeComponent();
            // Created after InitializeComponent; the designer code never touches it, and both
            // workers use it from their DoWork handlers.
            configNvps = new ConfigNVPs();
        }
        
        #region Private Methods
        /// <summary>
        /// Enables the syslog server.
        /// </summary>
        private void EnableSyslogServer()
        {
            // Writes exactly "1", the only value RefreshData treats as enabled.
            configNvps.SetValue(moduleName, "enabled", "1");
        }

        /// <summary>
        /// Determines whether the syslog server is running.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if [is syslog server running]; otherwise, <c>false</c>.
        /// </returns>
        private bool IsSyslogServerRunning()
        {
            try
            {
                bool createdNew;
                // With initiallyOwned false, this opens the mutex if it exists or creates it;
                // createdNew is false only when some other handle already holds the name.
                // Disposing at once drops this probe's handle, so a created mutex does not linger
                // and make the next probe report running.
                using (new Mutex(false, mutexName, out createdNew))
                {
                    return !createdNew;
                }
            }
            catch
            {
                // Any exception from the probe is reported as not running.
                return false;
            }
        }
        /// <summary>
        /// Gets the config NVPs value.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>the property value</returns>
        private string GetConfigNvpsValue(string name)
        {
            try
            {

                // Loads the whole module dictionary on each call, so one refresh reads the
                // settings up to four times.
                Dictionary<string, string> nvps = configNvps.GetConfigNVPsForModule(moduleName);

                // A null dictionary, a missing key or a logged exception all fall through to the
                // empty string.
                if ((nvps != null) && (nvps.ContainsKey(name)))
                {
                    return nvps[name];
                }
            }
            catch (Exception ex)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
            }
            return "";
        }
        /// <summary>
        /// Populates the private variables with fresh data
        /// </summary>
        private void RefreshData()
        {
            try
            {
                // Unboxing the reply throws if the service panel returns null or a non-bool; the
                // catch then logs it, and every field keeps its previous value.
                isServiceRunning = (bool)PanelsCreator.SendRequest(Name, "ServiceStatusMonitorPanel", "isServiceRunning", null);

                // The port is replaced only by a non-empty read, so a blank value keeps the last
                // known port; before any successful read it stays null and the label is blank.
                if (!string.IsNullOrEmpty(GetConfigNvpsValue("port")))
                {
                    port = GetConfigNvpsValue("port");
                }
                // When the service is down, the enabled and running flags keep their old values;
                // SetNewData does not read them in that branch.
                if (isServiceRunning)
                {
                    isSyslogServerEnabled = GetConfigNvpsValue("enabled").Equals("1");
                    if (isSyslogServerEnabled)
                    {
                        isSyslogServerRunning = IsSyslogServerRunning();
                    }
                }
            }
            catch (Exception ex)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
            }
        }
        /// <summary>
        /// Displays the private variables in users friendly components
        /// </summary>
        private void SetNewData()
        {
            try
            {
                if (hasSyslogLicense)
                {
                    // Skipped while an enable is in flight; that worker's completion calls this
                    // method again.
                    if (!backgroundWorkerEnableSyslogServer.IsBusy)
                    {
                        lblNotAvailable.Hide();
                        lblLoading.Hide();
                        panel.Show();
                        lblPortValue.Text = port;
                        // Width reaches 5 pixels past the status label; the disabled branch widens
                        // it to cover the start link instead.
                        lblPlaceHolder.Width = lblStatus.Location.X + lblStatus.Size.Width + 5;
                        // Display rules: service up, enabled and running shows regular text with
                        // the run icon. Every other case shows bold red "stopped" with the error
                        // icon. Only the enabled-false case with the service up shows the start
                        // link.
                        if (isServiceRunning)
                        {

                            if (isSyslogServerEnabled)
                            {
                                if (isSyslogServerRunning)
                                {
                                    lblStatus.Text = Resources.syslogRunning;
                                    lblStatus.Font = new Font(lblStatus.Font, FontStyle.Regular);
                                    lblStatus.ForeColor = SystemColors.ControlText;
                                    pictureBox.Image = Resources.run;
                                    lblStartSyslogServer.Hide();
                                }
                                else
                                {
                                    lblStatus.Text = Resources.syslogStopped;
                                    lblStatus.Font = new Font(lblStatus.Font, FontStyle.Bold);
                                    lblStatus.ForeColor = Color.Red;
                                    pictureBox.Image = Resources.Error16Xp;
                                    lblStartSyslogServer.Hide();
                                }
                            }
                            else
                            {
                                lblStatus.Text = Resources.syslogStopped;
                                lblStatus.Font = new Font(lblStatus.Font, FontStyle.Bold);
                                lblStatus.ForeColor = Color.Red;
                                pictureBox.Image = Resources.Error16Xp;
                                lblStartSyslogServer.Show();
                                // Recomputed after Show so the placeholder spans the visible link
                                // plus 5 pixels.
                                lblPlaceHolder.Width = lblStartSyslogServer.Location.X + lblStartSyslogServer.Size.Width + 5;
                            }
                        }
                        else
                        {
                            lblStatus.Text = Resources.syslogStopped;
                            lblStatus.Font = new Font(lblStatus.Font, FontStyle.Bold);
                            lblStatus.ForeColor = Color.Red;
                            pictureBox.Image = Resources.Error16Xp;
                            lblStartSyslogServer.Hide();
                        }
                    }
                }
                else 
                {
                    // Runs without checking the enable worker's state, hiding both the loading
                    // label and the status panel.
                    lblLoading.Hide();
                    panel.Hide();
                    lblNotAvailable.Show();
                }
            }
            catch (Exception ex)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
            }
        }
        #endregion Private Methods

        #region Private Events

        /// <summary>
        /// Handles the DoWork event of the backgroundWorkerRefreshData control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.ComponentModel.DoWorkEventArgs"/> instance containing the event data.</param>
        private void backgroundWorkerRefreshData_DoWork(object sender, DoWorkEventArgs e)
        {
            RefreshData();
        }

        /// <summary>
        /// Handles the RunWorkerCompleted event of the backgroundWorkerRefreshData control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.ComponentModel.RunWorkerCompletedEventArgs"/> instance containing the event data.</param>
        private void backgroundWorkerRefreshData_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            SetNewData();
        }


        /// <summary>
        /// Handles the DoWork event of the backgroundWorkerEnableSyslogServer control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.ComponentModel.DoWorkEventArgs"/> instance containing the event data.</param>
        private void backgroundWorkerEnableSyslogServer_DoWork(object sender, DoWorkEventArgs e)
        {
            EnableSyslogServer();
        }

        /// <summary>
        /// Handles the RunWorkerCompleted event of the backgroundWorkerEnableSyslogServer control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.ComponentModel.RunWorkerCompletedEventArgs"/> instance containing the event data.</param>
        private void backgroundWorkerEnableSyslogServer_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            SetNewData();
        }

        /// <summary>
        /// Handles the LinkClicked event of the lblStartSyslogServer control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.LinkLabelLinkClickedEventArgs"/> instance containing the event data.</param>
        private void lblStartSyslogServer_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Hides the link and ignores clicks while an enable is running. On completion,
            // SetNewData reuses the flags from the last refresh. With the enabled flag still
            // false, the link shows again until a later refreshData reads "1".
            if (!backgroundWorkerEnableSyslogServer.IsBusy)
            {
                lblStartSyslogServer.Hide();
                backgroundWorkerEnableSyslogServer.RunWorkerAsync();
            }
        }
        #endregion Private Events

        #region Public Methods

        /// <summary>
        /// On request
        /// </summary>
        /// <param name="senderId">The sender id.</param>
        /// <param name="method">The method.</param>
        /// <param name="list">The list.</param>
        /// <returns>null</returns>
        public override object OnRequest(string senderId, string method, params object[] list)
        {
            // Method names match case-insensitively; an unknown name does nothing, and every path
            // returns null.
            if (string.Compare(method, "refreshData", true) == 0)
            {
                if (!backgroundWorkerRefreshData.IsBusy)
                {
                    // A refresh request that arrives while one is running is dropped, not queued.
                    backgroundWorkerRefreshData.RunWorkerAsync();
                }
            }
            else if (string.Compare(method, "hasSyslogLicence", true) == 0)
            {
                // list must hold at least one element, and a non-null element must be a bool, or
                // the index or cast throws. Only a real change of value triggers a redraw.
                if ( list[0]!= null && hasSyslogLicense != (bool)list[0])
                {
                    hasSyslogLicense = (bool)list[0];
                    // SetNewData runs directly on the thread that made this request, not through a
                    // worker.
                    SetNewData();
                }
            }
            else if (string.Compare(method, "cancelWorker", true) == 0)
            {
                // CancelAsync only sets CancellationPending, and neither DoWork handler checks it.
                // The work finishes, and the completed handlers still call SetNewData.
                if (backgroundWorkerRefreshData.IsBusy)
                {
                    backgroundWorkerRefreshData.CancelAsync();
                }
                if (backgroundWorkerEnableSyslogServer.IsBusy)
                {
                    backgroundWorkerEnableSyslogServer.CancelAsync();
                }
            }
            return null;
        }

        #endregion Public Methods

        #region Component Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components stays null unless assigned elsewhere, so only the base disposal runs in
            // that case.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SyslogServerStatusMonitorPanel));
            this.panel = new Panel();
            this.lblPlaceHolder = new Label();
            this.lblStartSyslogServer = new LinkLabel();
            this.lblPortValue = new Label();
            this.lblPort = new Label();
            this.lblStatus = new Label();
            this.pictureBox = new PictureBox();
            this.lblLoading = new Label();
            this.backgroundWorkerRefreshData = new BackgroundWorker();
            this.backgroundWorkerEnableSyslogServer = new BackgroundWorker();
            this.lblNotAvailable = new Label();
            this.panel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // panel
            // 
            resources.ApplyResources(this.panel, "panel");
            this.panel.Controls.Add(this.lblPlaceHolder);
            this.panel.Controls.Add(this.lblStartSyslogServer);
            this.panel.Controls.Add(this.lblPortValue);
            this.panel.Controls.Add(this.lblPort);
            this.panel.Controls.Add(this.lblStatus);
            this.panel.Controls.Add(this.pictureBox);
            this.panel.Name = "panel";
            // 
            // lblPlaceHolder
            // 
            resources.ApplyResources(this.lblPlaceHolder, "lblPlaceHolder");
            this.lblPlaceHolder.Name = "lblPlaceHolder";
            // 
            // lblStartSyslogServer
            // 
            resources.ApplyResources(this.lblStartSyslogServer, "lblStartSyslogServer");
            this.lblStartSyslogServer.Name = "lblStartSyslogServer";
            this.lblStartSyslogServer.TabStop = true;
            this.lblStartSyslogServer.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lblStartSyslogServer_LinkClicked);
            // 
            // lblPortValue
            // 
            resources.ApplyResources(this.lblPortValue, "lblPortValue");
            this.lblPortValue.AutoEllipsis = true;
            this.lblPortValue.Name = "lblPortValue";
            // 
            // lblPort
            // 
            resources.ApplyResources(this.lblPort, "lblPort");
            this.lblPort.Name = "lblPort";
            // 
            // lblStatus
            // 
            resources.ApplyResources(this.lblStatus, "lblStatus");
            this.lblStatus.Name = "lblStatus";
            // 
            // pictureBox
            // 
            this.pictureBox.Image = Resources.run;
            resources.ApplyResources(this.pictureBox, "pictureBox");
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.TabStop = false;
            // 
            // lblLoading
            // 
            resources.ApplyResources(this.lblLoading, "lblLoading");
            this.lblLoading.Name = "lblLoading";
            // 
            // backgroundWorkerRefreshData
            // 
            this.backgroundWorkerRefreshData.WorkerSupportsCancellation = true;
            this.backgroundWorkerRefreshData.DoWork += new DoWorkEventHandler(this.backgroundWorkerRefreshData_DoWork);
            this.backgroundWorkerRefreshData.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.backgroundWorkerRefreshData_RunWorkerCompleted);
            // 
            // backgroundWorkerEnableSyslogServer
            // 
            this.backgroundWorkerEnableSyslogServer.WorkerSupportsCancellation = true;
            this.backgroundWorkerEnableSyslogServer.DoWork += new DoWorkEventHandler(this.backgroundWorkerEnableSyslogServer_DoWork);
            this.backgroundWorkerEnableSyslogServer.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.backgroundWorkerEnableSyslogServer_RunWorkerCompleted);
            // 
            // lblNotAvailable
            // 
            resources.ApplyResources(this.lblNotAvailable, "lblNotAvailable");
            this.lblNotAvailable.Name = "lblNotAvailable";
            // 
            // SyslogServerStatusMonitorPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.panel);
            this.Controls.Add(this.lblLoading);
            this.Controls.Add(this.lblNotAvailable);
            this.Name = "SyslogServerStatusMonitorPanel";
            this.Title = "Syslog Server Status";
            this.TitleIcon = Resources.Services;
            this.Controls.SetChildIndex(this.lblNotAvailable, 0);
            this.Controls.SetChildIndex(this.lblLoading, 0);
            this.Controls.SetChildIndex(this.panel, 0);
            this.panel.ResumeLayout(false);
            this.panel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion Component Designer generated code
    }
} 

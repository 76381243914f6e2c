/*
 * Runs a database switch in a modal progress window. Loading the form starts a BackgroundWorker
 * that stops the configured Windows service if it is running or starting. The worker then checks
 * the main database through the maintenance plugin and creates or updates it as needed, and does
 * the same for a backup database named after the main one plus "Bkp". Settings are saved through
 * DbMaintenance only when both databases succeed, and the service is restarted only if it was
 * running before. Each step is sent as a StatusNotification through ReportProgress and shown on
 * the UI thread as a status label, tree node and progress value, and the form cannot be closed
 * until the worker is done.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CommonUtils;
using GarreNo;
using ConfigDatabase.Properties;
using DbMaintenancePlugin;
using DbMaintenanceDataProtocols;
using System.ServiceProcess;
using selmcrmi;


namespace ConfigDatabase
{
    public class DChangeDatabase : Form
    {
        /// <summary>
        /// Connection details given to the constructor; they are passed to the worker as its
        /// argument and also read directly by the create and update steps.
        /// </summary>
        private CheckDatabase checkDatabase;
        /// <summary>
        /// Outcome of the whole run, set only when the worker completes; the caller reads it
        /// through Result.
        /// </summary>
        private bool result;
        private DDatabaseMaintenance dbMaintenance;
        /// <summary>
        /// Parent nodes in the status tree for main and backup steps, created on first use by
        /// GetParentNodes so each appears at most once.
        /// </summary>
        private TreeNode tvnMainDatabase;
        private TreeNode tvnBackupDatabase;
        /// <summary>
        /// Controller for the service named by the branding property "ServiceName"; it is stopped
        /// before the changes and may be restarted after them.
        /// </summary>
        private ServiceController serviceEngine;
        /// <summary>
        /// Set by StopService only when it asked the service to stop, so StartService restarts only
        /// a service that was running or starting before the run.
        /// </summary>
        private bool engineWasRunning;

        private delegate void SaveDbSettingsDelegate();

        private enum StatusType
        {
            Run,
            Complete,
            Warning,
            Error
        }

        /// <summary>
        /// Payload passed as the UserState of ReportProgress. The three-argument constructor marks
        /// a per-database step, and the two-argument one marks a service or settings step that goes
        /// at the root of the tree.
        /// </summary>
        private class StatusNotification
        {
            public string Message;
            public StatusType Type;
            public bool IsBackupDatabase; // 'IsMainDatabase' == false
            public bool IsMainStatus; // e.g. Stop / Start / Save Settings

            public StatusNotification(string message, StatusType type, bool isBackup)
            {
                Message = message;
                Type = type;
                IsBackupDatabase = isBackup;
                IsMainStatus = false;
            }

            public StatusNotification(string message, StatusType type)
            {
                Message = message;
                Type = type;
                // IsBackupDatabase stays false here, so main-status lines are logged with the main
                // database prefix.
                IsMainStatus = true;
            }
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DChangeDatabase));
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.lblStatus = new System.Windows.Forms.Label();
            this.backgroundWorkerChangeDatabase = new System.ComponentModel.BackgroundWorker();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.tvStatus = new System.Windows.Forms.TreeView();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.label1 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::ConfigDatabase.Properties.Resources.db32;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // lblStatus
            // 
            resources.ApplyResources(this.lblStatus, "lblStatus");
            this.lblStatus.AutoEllipsis = true;
            this.lblStatus.Name = "lblStatus";
            // 
            // backgroundWorkerChangeDatabase
            // 
            this.backgroundWorkerChangeDatabase.WorkerReportsProgress = true;
            this.backgroundWorkerChangeDatabase.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorkerChangeDatabase_DoWork);
            this.backgroundWorkerChangeDatabase.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorkerChangeDatabase_RunWorkerCompleted);
            this.backgroundWorkerChangeDatabase.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.backgroundWorkerChangeDatabase_ProgressChanged);
            // 
            // progressBar
            // 
            resources.ApplyResources(this.progressBar, "progressBar");
            this.progressBar.Name = "progressBar";
            // 
            // tvStatus
            // 
            resources.ApplyResources(this.tvStatus, "tvStatus");
            this.tvStatus.ImageList = this.imageList;
            this.tvStatus.Name = "tvStatus";
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "runarrow.ico");
            this.imageList.Images.SetKeyName(1, "check.ico");
            this.imageList.Images.SetKeyName(2, "error.ico");
            this.imageList.Images.SetKeyName(3, "");
            this.imageList.Images.SetKeyName(4, "db16.ico");
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label1.Name = "label1";
            // 
            // DChangeDatabase
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tvStatus);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.pictureBox1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DChangeDatabase";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DChangeDatabase_FormClosing);
            this.Load += new System.EventHandler(this.DChangeDatabase_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label lblStatus;
        private System.ComponentModel.BackgroundWorker backgroundWorkerChangeDatabase;
        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.TreeView tvStatus;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ImageList imageList;
        #endregion
        public DChangeDatabase(CheckDatabase checkDb)
        {
            InitializeComponent();

            checkDatabase = checkDb;
            Branding lBranding = new Branding();
            serviceEngine = new ServiceController(lBranding.GetProperty("ServiceName"));

        }

        #region Propeties
        /// <summary>
        /// Must be assigned before the form is shown whenever the run can succeed, because
        /// SaveDbSettings calls SaveSettings on it from the worker thread.
        /// </summary>
        internal DDatabaseMaintenance DbMaintenance
        {
            get { return dbMaintenance; }
            set
            {
                dbMaintenance = value;
            }
        }

        public bool Result
        {
            get { return result; }
            set { result = value; }
        }

        #endregion

        #region BackgroundWorker

        /// <summary>
        /// Runs on the worker thread, so all UI updates go through ReportProgress. The steps run in
        /// a fixed order: stop the service, change the main database, change the backup only if the
        /// main one succeeded, save settings only if both succeeded, then start the service
        /// whatever the database outcome, so a failure does not leave it stopped.
        /// </summary>
        private void backgroundWorkerChangeDatabase_DoWork(object sender, DoWorkEventArgs e)
        {
            // Stop Service
            StopService();

            // Process main first
            LANDETROLog.LogEntry(LANDETROLogType.Trace, "Change main database...");

            // e.Argument is the checkDatabase field passed by DChangeDatabase_Load; false marks
            // these as main database steps.
            bool success = ChangeDatabase(e.Argument as CheckDatabase, false);

            if (success == true)
            {
                // Process backup
                LANDETROLog.LogEntry(LANDETROLogType.Trace, "Change backup database...");
                // Add Bkp to the database name
                CheckDatabase cdLocalBkp = e.Argument as CheckDatabase;
                // This changes the same object held in checkDatabase, so the later create or
                // update call, which reads the field, also uses the backup name. For example, a
                // main name of Config becomes ConfigBkp, and the object keeps that name after the
                // run.
                cdLocalBkp.DatabaseName = cdLocalBkp.DatabaseName + "Bkp";

                e.Result = ChangeDatabase(cdLocalBkp, true);
            }
            else
            { 
                // e.Result must hold a bool on every path, because the check below and
                // RunWorkerCompleted both unbox it.
                e.Result = false;
            }

            // Save back all settings
            if ((bool)e.Result == true)
            {
                SaveDbSettings();
            }

            // Start Service
            StartService();

        }
        private void SaveDbSettings()
        {
            DbMaintenance.SaveSettings();
        }
        /// <summary>
        /// Returns true when the database already has a correct structure, or when it was created
        /// or updated without error. Progress values 10 to 40 are per database, and ProgressChanged
        /// shifts backup values up by 50. Any exception, including one from reading a null plugin
        /// reply, is caught, shown as a generic error at 100, and gives false.
        /// </summary>
        private bool ChangeDatabase(MaintenanceDPBase dbCheck, bool isBackup)
        {
            bool result = false;
            try
            {
                CheckDatabaseReturn checkReturn;
                CreateDatabaseReturn createReturn;
                UpdateDatabaseReturn updateReturn;

                LANDETROLog.LogEntry(LANDETROLogType.Trace, ">>");
                DbMaintenancePlugin.DbMaintenancePlugin plugin = new DbMaintenancePlugin.DbMaintenancePlugin();

                // Checking database
                backgroundWorkerChangeDatabase.ReportProgress(10, new StatusNotification(Resources.CheckDatabaseExists, StatusType.Run, isBackup));
                // The check runs first, and its three flags select exactly one of the branches
                // below; any error sends it to the final else.
                checkReturn = CheckDatabase(plugin, dbCheck, isBackup);
                if ((checkReturn.ErrorEncountered == false) && (checkReturn.DatabaseExists == false))
                {
                    // Database not yet created -> Create database
                    backgroundWorkerChangeDatabase.ReportProgress(20, new StatusNotification(Resources.DatabaseDoesntExist, StatusType.Warning, isBackup));
                    backgroundWorkerChangeDatabase.ReportProgress(30, new StatusNotification(Resources.CreatingDatabase, StatusType.Run, isBackup));

                    // Passes the checkDatabase field rather than dbCheck; in the flow from DoWork
                    // both are the same object.
                    createReturn = CreateDatabase(plugin, checkDatabase, isBackup);
                    if (createReturn.ErrorEncountered == false)
                    {
                        backgroundWorkerChangeDatabase.ReportProgress(40, new StatusNotification(Resources.DatabaseCreated, StatusType.Complete, isBackup));
                        result = true;
                    }
                    else
                    {
                        ReportError(createReturn.ErrorType, isBackup);
                    }
                }
                else if ((checkReturn.ErrorEncountered == false) && (checkReturn.DatabaseExists == true) && (checkReturn.StructureOk == true))
                {
                    // Database structure is ok -> no action needed
                    backgroundWorkerChangeDatabase.ReportProgress(40, new StatusNotification(Resources.DatabaseExistCorrect, StatusType.Complete, isBackup));
                    result = true;
                }
                else if ((checkReturn.ErrorEncountered == false) && (checkReturn.DatabaseExists == true) && (checkReturn.StructureOk == false))
                {
                    // Database exists but not correct -> Update database
                    backgroundWorkerChangeDatabase.ReportProgress(20, new StatusNotification(Resources.DatabaseExistsIncorrect, StatusType.Warning, isBackup));
                    backgroundWorkerChangeDatabase.ReportProgress(30, new StatusNotification(Resources.UpdatingDatabase, StatusType.Run, isBackup));

                    updateReturn = UpdateDatabase(plugin, checkDatabase, isBackup);
                    if (updateReturn.ErrorEncountered == false)
                    {
                        backgroundWorkerChangeDatabase.ReportProgress(40, new StatusNotification(Resources.DatabaseUpdated, StatusType.Complete, isBackup));
                        result = true;
                    }
                    else
                    {
                        ReportError(updateReturn.ErrorType, isBackup);
                    }
                }
                else
                {
                    // The check itself failed, so its ErrorType names the cause.
                    ReportError(checkReturn.ErrorType, isBackup);
                }
            }
            catch (Exception ex)
            {
                // For a main step, error progress of 100 fills the bar; for a backup step, 100
                // plus 50 is clamped back to the maximum.
                backgroundWorkerChangeDatabase.ReportProgress(100, new StatusNotification(Resources.ErrorEncounter, StatusType.Error, isBackup));
                LANDETROLog.LogError(ex.Message);
            }
            LANDETROLog.LogEntry(LANDETROLogType.Trace, "<< {0}", result);

            return result;
        }
        /// <summary>
        /// Runs on the UI thread after DoWork returns. By then IsBusy is false, so the Close call
        /// at the end is not cancelled by DChangeDatabase_FormClosing.
        /// </summary>
        private void backgroundWorkerChangeDatabase_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Result
            this.Result = (bool)e.Result;

            progressBar.Value = 100;

            // Display completed / error message
            if (this.Result == true)
            {
                lblStatus.Text = Resources.CompletedSuccessfully;
                MsgBox.Show(this, Resources.DatabaseChangedSuccessfully, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            else
            {
                lblStatus.Text = Resources.CompletedWithErrors;
                // The resource text takes two line breaks as its placeholder, and choosing Yes
                // opens a help article with the default handler.
                if (MsgBox.Show(this,
                                  string.Format(Resources.FailedToChangeTheDatabase, "\n\n"),
                                  MessageBoxButtons.YesNo,
                                  MessageBoxIcon.Exclamation) == DialogResult.Yes)
                {
                    System.Diagnostics.Process.Start("http://kbase.vendor.example/showarticle.asp?id=KBID002855");
                }
            }
            Close();
        }
        /// <summary>
        /// Raised on the UI thread for each ReportProgress call. A null UserState, sent by
        /// StartService when the service was not restarted, only moves the bar.
        /// </summary>
        private void backgroundWorkerChangeDatabase_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (e.UserState != null)
            {
                StatusNotification sn = e.UserState as StatusNotification;
                // Only Run steps replace the status label, so it shows the current action while
                // results go to the tree.
                if (sn.Type == StatusType.Run)
                {
                    // Update status label at the lower side
                    lblStatus.Text = sn.Message;
                }

                LANDETROLog.LogInfo((sn.IsBackupDatabase) ? "BackupDatabase: " + sn.Message : "MainDatabase: " + sn.Message);

                // Add to the health check list
                
                TreeNodeCollection parentNode = GetParentNodes(sn);
                // GetParentNodes picks the root, the main node or the backup node, creating the
                // group node if needed.
                TreeNode newChild = parentNode.Add(sn.Message);

                newChild.ImageIndex = GetImageIndex(sn);
                newChild.SelectedImageIndex = newChild.ImageIndex;

                // Ensure that the newly added node is always visible to users
                newChild.EnsureVisible();
                // Selecting the new node keeps the most recent line highlighted as the list grows.
                tvStatus.SelectedNode = newChild;
                if (newChild.Parent != null)
                {
                    newChild.Parent.Expand();
                }
                // Backup steps fill the upper half of the bar: a backup step at 40 shows 90, and a
                // backup error at 100 gives 150, which is clamped to Maximum.
                progressBar.Value = Math.Min(progressBar.Maximum, e.ProgressPercentage + ((sn.IsBackupDatabase) ? 50 : 0));
                
            }
            else
            {
                progressBar.Value = e.ProgressPercentage;
            }
        }

        /// <summary>
        /// Service and settings messages stay at the tree root. Database messages go under the
        /// matching group node, which gets image 4 from the image list.
        /// </summary>
        private TreeNodeCollection GetParentNodes(StatusNotification status)
        {
            TreeNodeCollection parentNode = tvStatus.Nodes;
            if (status.IsMainStatus == false)
            {
                if (status.IsBackupDatabase == false)
                {
                    if (tvnMainDatabase == null)
                    {
                        tvnMainDatabase = tvStatus.Nodes.Add(Resources.MainDatabase);
                        tvnMainDatabase.ImageIndex = 4;
                        tvnMainDatabase.SelectedImageIndex = 4;
                    }
                    parentNode = tvnMainDatabase.Nodes;
                }
                else
                {
                    if (tvnBackupDatabase == null)
                    {
                        tvnBackupDatabase = tvStatus.Nodes.Add(Resources.BackupDatabase);
                        tvnBackupDatabase.ImageIndex = 4;
                        tvnBackupDatabase.SelectedImageIndex = 4;
                    }
                    parentNode = tvnBackupDatabase.Nodes;
                }
            }
            return parentNode;
        }

        /// <summary>
        /// Indices follow the key order set on the image list in InitializeComponent: 0 is the run
        /// arrow, 1 the check and 2 the error icon, and warnings use the fourth image. An unknown
        /// type gives -1.
        /// </summary>
        private int GetImageIndex(StatusNotification status)
        {
            switch (status.Type)
            {
                case StatusType.Complete:
                    return 1;
                case StatusType.Error:
                    return 2;
                case StatusType.Run:
                    return 0;
                case StatusType.Warning:
                    return 3;
                default:
                    return -1;
            }
        }

        #endregion

        /// <summary>
        /// Copies the connection fields into a new request object of the type that the plugin's
        /// CreateDatabase operation takes; ConvertToUpdateDatabase does the same for updates.
        /// </summary>
        private CreateDatabase ConvertToCreateDatabase(MaintenanceDPBase dbCheck)
        {
            CreateDatabase create = new CreateDatabase();
            create.ServerName = dbCheck.ServerName;
            create.AuthenticationType = dbCheck.AuthenticationType;
            create.DatabaseName = dbCheck.DatabaseName;
            create.UserName = dbCheck.UserName;
            create.Password = dbCheck.Password;

            return create;
        }

        private UpdateDatabase ConvertToUpdateDatabase(MaintenanceDPBase dbCheck)
        {
            UpdateDatabase update = new UpdateDatabase();
            update.ServerName = dbCheck.ServerName;
            update.AuthenticationType = dbCheck.AuthenticationType;
            update.DatabaseName = dbCheck.DatabaseName;
            update.UserName = dbCheck.UserName;
            update.Password = dbCheck.Password;

            return update;
        }
        #region Plugin functions
        /// <summary>
        /// Calls the plugin by operation name with the request and fixed options. The "as" cast
        /// turns a reply of another type into null, and ChangeDatabase then ends in its catch block
        /// when it reads that reply.
        /// </summary>
        private CheckDatabaseReturn CheckDatabase(DbMaintenancePlugin.DbMaintenancePlugin plugin, MaintenanceDPBase dbCheck, bool isBackup)
        {
            return plugin.ProcessData("CheckDatabase",
                                      dbCheck,
                                      true,
                                      "dbConfig",
                                      false) as CheckDatabaseReturn;
        }

        private CreateDatabaseReturn CreateDatabase(DbMaintenancePlugin.DbMaintenancePlugin plugin, MaintenanceDPBase dbCreate, bool isBackup)
        {
            return plugin.ProcessData("CreateDatabase",
                                      ConvertToCreateDatabase(dbCreate),
                                      true,
                                      "dbConfig",
                                      false) as CreateDatabaseReturn;

        }

        private UpdateDatabaseReturn UpdateDatabase(DbMaintenancePlugin.DbMaintenancePlugin plugin, MaintenanceDPBase dbUpdate, bool isBackup)
        {
            return plugin.ProcessData("UpdateDatabase",
                                      ConvertToUpdateDatabase(dbUpdate),
                                      true,
                                      "dbConfig",
                                      false) as UpdateDatabaseReturn;


        }
        #endregion
        /// <summary>
        /// Maps a plugin error to a message at progress 100. Connection and update failures get
        /// their own text, and any other type shows the generic message with the enum name
        /// appended.
        /// </summary>
        private bool ReportError(ErrorType errorType, bool isBackup)
        {
            switch (errorType)
            {
                // Errors
                case ErrorType.ConnectionFailed:
                    backgroundWorkerChangeDatabase.ReportProgress(100, new StatusNotification(Resources.FailedToConnect, StatusType.Error, isBackup));
                    return false;
                case ErrorType.UpdateDatabaseFailed:
                    backgroundWorkerChangeDatabase.ReportProgress(100, new StatusNotification(Resources.FailedToUpdate, StatusType.Error, isBackup));
                    return false;
                default:
                    backgroundWorkerChangeDatabase.ReportProgress(100, new StatusNotification(Resources.ErrorEncounter + " (" + errorType.ToString() + ")", StatusType.Error, isBackup));
                    return false;
            }
        }
        #region Engine Functions

        #region Stop Engine

        /// <summary>
        /// Called first from DoWork. It stops the service only when it is running or start pending,
        /// then polls every 500 ms until the service is no longer stop pending, so the database
        /// work does not begin while the service is still shutting down. Exceptions, such as a
        /// missing service, are logged and the run goes on.
        /// </summary>
        public void StopService()
        {
            LANDETROLog.LogEntry(LANDETROLogType.Trace, "Stopping service (if started)...");

            try
            {
                serviceEngine.Refresh();
                if (serviceEngine.Status == ServiceControllerStatus.Running || 
                    serviceEngine.Status == ServiceControllerStatus.StartPending)
                {
                    engineWasRunning = true;

                    backgroundWorkerChangeDatabase.ReportProgress(0, 
                        new StatusNotification(Resources.StoppingService, StatusType.Run));

                    serviceEngine.Stop();
                }

                serviceEngine.Refresh();
                // This wait also covers a service that was already stopping before this call.
                while (serviceEngine.Status == ServiceControllerStatus.StopPending)
                {
                    System.Threading.Thread.Sleep(500);
                    serviceEngine.Refresh();
                }

                // Reported whether or not the service was running.
                backgroundWorkerChangeDatabase.ReportProgress(10, 
                    new StatusNotification(Resources.ServiceStopped, StatusType.Complete));

            }
            catch (Exception ex)
            {

                LANDETROLog.LogEntry(LANDETROLogType.Error, 
                    "Exception ({0}). Possible cause the service is not installed properly.", ex.Message);
            }
            LANDETROLog.LogEntry(LANDETROLogType.Trace, "Service stopped.");
        }

        #endregion

        #region Start Engine

        /// <summary>
        /// Called last from DoWork. It restarts the service only when StopService stopped it and it
        /// is now stopped or stopping. ServiceStarted is reported as soon as Start returns, without
        /// waiting for the Running state.
        /// </summary>
        public void StartService()
        {
            try
            {
                if (engineWasRunning)
                {
                    LANDETROLog.LogEntry(LANDETROLogType.Trace, "Starting service...");
                    serviceEngine.Refresh();

                    if (serviceEngine.Status == ServiceControllerStatus.Stopped ||
                        serviceEngine.Status == ServiceControllerStatus.StopPending)
                    {
                        backgroundWorkerChangeDatabase.ReportProgress(90,
                            new StatusNotification(Resources.StartingService, StatusType.Run));

                        serviceEngine.Start();

                        backgroundWorkerChangeDatabase.ReportProgress(100,
                            new StatusNotification(Resources.ServiceStarted, StatusType.Complete));
                    }

                    LANDETROLog.LogEntry(LANDETROLogType.Trace, "Service started.");
                }
                else
                {
                    // With no service to restart, a null UserState just fills the bar to 100.
                    backgroundWorkerChangeDatabase.ReportProgress(100, null); 
                }

            }
            catch (Exception ex)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Error, 
                    "Exception ({0}). Possible cause the service is not installed properly.", ex.Message);
            }
        }

        #endregion

        #endregion

        /// <summary>
        /// The worker starts as the form loads, with the checkDatabase field as its argument.
        /// </summary>
        private void DChangeDatabase_Load(object sender, EventArgs e)
        {
            backgroundWorkerChangeDatabase.RunWorkerAsync(checkDatabase);
        }

        /// <summary>
        /// Cancelling the close while the worker runs keeps the form open, so the user cannot close
        /// it mid-run.
        /// </summary>
        private void DChangeDatabase_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Only can close when not busy
            e.Cancel = backgroundWorkerChangeDatabase.IsBusy;
        }
    }
}

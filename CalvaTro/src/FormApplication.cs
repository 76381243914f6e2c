using System;
using System.Drawing;
using System.Resources;
using System.Security.Principal;
using System.Windows.Forms;
using CalvaTro.Exceptions;
using CalvaTro.Services;
using GarreNo;

namespace CalvaTro
{
    /// <summary>
    /// Hosts a framework application: shows the splash screen, creates the main form and the
    /// framework from the configuration, runs the application initializer and the message loop.
    /// </summary>
    /// <typeparam name="T">The product information</typeparam>
    public class FormApplication<T> where T : IProductInformation, new()
    {
        private Size mainFormSize = new Size(800, 600);
        private Size minMainFormSize;
        private Icon mainFormIcon;
        private Form splashScreen;
        private bool checkForNewerBuilds;
        private ResourceManager resourceManager;
        private IAppInitializer applicationInitializer;
        private T productInformation;
        private Controller controller;
        private FrmMain mainForm;

        /// <summary>
        /// True if the user runs as administrator
        /// </summary>
        public bool HasAdminPrivileges
        {
            get { return new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator); }
        }

        public Size MainFormSize
        {
            set { this.mainFormSize = value; }
        }

        public Size MinMainFormSize
        {
            set { this.minMainFormSize = value; }
        }

        public Icon MainFormIcon
        {
            set { this.mainFormIcon = value; }
        }

        /// <summary>
        /// Shown from the start of Run until the main form is up
        /// </summary>
        public Form SplashScreen
        {
            set { this.splashScreen = value; }
        }

        /// <summary>
        /// Asks the update location for a newer build once the main form is up
        /// </summary>
        public bool CheckForNewerBuilds
        {
            set { this.checkForNewerBuilds = value; }
        }

        /// <summary>
        /// Resources that hold the icons the configuration names
        /// </summary>
        public ResourceManager ResourceManager
        {
            set { this.resourceManager = value; }
        }

        public IAppInitializer ApplicationInitializer
        {
            set { this.applicationInitializer = value; }
        }

        /// <summary>
        /// Runs the application until the main form closes.
        /// </summary>
        /// <exception cref="FailedToInitializeException">The framework configuration can't be loaded.</exception>
        public void Run()
        {
            Application.EnableVisualStyles();
            if (this.splashScreen != null)
            {
                this.splashScreen.Show();
                this.splashScreen.Update();
            }

            this.productInformation = new T();
            this.mainForm = new FrmMain();
            this.mainForm.Text = this.productInformation.ShortName;
            this.mainForm.Size = this.mainFormSize;
            this.mainForm.MinimumSize = this.minMainFormSize;
            if (this.mainFormIcon != null)
            {
                this.mainForm.Icon = this.mainFormIcon;
            }

            this.controller = new Controller(this.productInformation);
            ((CheckForUpdatesService)this.controller.ServicesManager.GetService(typeof(CheckForUpdatesService))).DownloadLocation = this.productInformation.DownloadLocation;
            if (this.controller.Initialize(this.mainForm, this.resourceManager, this.applicationInitializer) == false)
            {
                throw new FailedToInitializeException("Failed to load the framework configuration.");
            }

            this.controller.BuildMainMenu();
            this.mainForm.Shown += new EventHandler(this.mainForm_Shown);
            Application.Run(this.mainForm);
            this.controller.UnloadPages();
        }

        /// <summary>
        /// Hides the splash screen.
        /// </summary>
        public void HideSplashScreen()
        {
            if (this.splashScreen != null)
            {
                this.splashScreen.Hide();
            }
        }

        private void mainForm_Shown(object sender, EventArgs e)
        {
            this.HideSplashScreen();
            if (this.applicationInitializer != null)
            {
                this.applicationInitializer.RunInitialization(this.controller);
            }

            if (this.checkForNewerBuilds)
            {
                CheckForUpdatesService service = (CheckForUpdatesService)this.controller.ServicesManager.GetService(typeof(CheckForUpdatesService));
                service.BuildData += new CheckForUpdatesService.BuildDataDelegate(this.service_BuildData);
                service.GetBuildNumberAsync(this.productInformation.AutocheckId, this.productInformation.LanguageId, this.productInformation.IsEvaluation);
            }
        }

        /// <summary>
        /// Offers the download when the update location names a newer build; errors are only
        /// logged.
        /// </summary>
        private void service_BuildData(int buildNumber, Exception error)
        {
            ((CheckForUpdatesService)this.controller.ServicesManager.GetService(typeof(CheckForUpdatesService))).BuildData -= new CheckForUpdatesService.BuildDataDelegate(this.service_BuildData);
            if (error == null && buildNumber > this.productInformation.BuildNumber)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Information, "Build {0} is available.", buildNumber);
                if (MessageBox.Show(this.mainForm, string.Format(Properties.Resources.NewBuildAvailable, buildNumber), this.productInformation.ShortName, MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.Yes)
                {
                    try
                    {
                        System.Diagnostics.Process.Start(this.productInformation.DownloadLocation);
                    }
                    catch (Exception ex)
                    {
                        LANDETROLog.LogEntry(LANDETROLogType.Error, "Failed to open {0}: {1}", this.productInformation.DownloadLocation, ex.Message);
                    }
                }
            }
        }
    }
}

/*
 * Program entry point that configures and starts the form application framework, but only when the
 * process has administrative rights; otherwise it shows an error box and logs the refusal. Sizes,
 * icon, splash screen, update-check flag, resource manager and initializer are all set on the
 * framework before Run is called. A FailedToInitializeException from Run hides the splash screen
 * and reports the failure. Other exception types are not caught here, so the closing log entry is
 * written only when Run returns or fails with that exception.
 */
using General;
using LogMonitor.Properties;
using CalvaTro;
using CalvaTro.Exceptions;
using GarreNo;
using Initializer;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace LogMonitor
{
    class EventsManagerFramework : FormApplication<ProductInformation>
    {
        /// <summary>
        /// Windows Forms needs a single-threaded apartment for COM-backed features such as dialogs
        /// and the clipboard.
        /// </summary>
        [STAThread]
        static void Main()
        {
            EventsManagerFramework eventsManagerFramework = new EventsManagerFramework();
            LANDETROLog.LogEntry(LANDETROLogType.Application, "Application is starting...");
            try
            {
                if (eventsManagerFramework.HasAdminPrivileges)
                {
                    eventsManagerFramework.MainFormSize = new Size(1024, 768);
                    eventsManagerFramework.MinMainFormSize = new Size(600, 480);
                    eventsManagerFramework.MainFormIcon = Resources.icoMain;
                    eventsManagerFramework.SplashScreen = new SplashScreen();
                    eventsManagerFramework.CheckForNewerBuilds = GetCheckForNewerBuilds();
                    eventsManagerFramework.ResourceManager = new System.Resources.ResourceManager("LogMonitor.Properties.Resources", typeof(EventsManagerFramework).Assembly);
                    eventsManagerFramework.ApplicationInitializer = new AppInitializer();
                    eventsManagerFramework.Run();
                }
                else
                {
                    MessageBox.Show(Resources.MsgAdministrativeRightsNeeded, Resources.ApplicationCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    LANDETROLog.LogEntry(LANDETROLogType.Error, "The user didn't had administrative rights.");
                }
            }
            catch (FailedToInitializeException)
            {
                // The splash screen may still be visible when initialization fails, so it is
                // hidden before the error box appears.
                eventsManagerFramework.HideSplashScreen();
                LANDETROLog.LogEntry(LANDETROLogType.Error, "Application failed to initialize.");
                MessageBox.Show(Resources.MsgFailedToInitialize, Resources.ApplicationCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);

            }
            LANDETROLog.LogEntry(LANDETROLogType.Application, "Application closed.");
        }

        /// <summary>
        /// Reads the versionInfo module settings; a missing checkAtStartup key means checking is
        /// on, and any value other than "1", for example "0" or "true", turns it off.
        /// </summary>
        private static bool GetCheckForNewerBuilds()
        {
            selmcrmi.ConfigNVPs configNVPs = new selmcrmi.ConfigNVPs();
            Dictionary<string, string> parameters = configNVPs.GetConfigNVPsForModule("versionInfo");
            return !parameters.ContainsKey("checkAtStartup") || parameters["checkAtStartup"] == "1";
        }
    }
}

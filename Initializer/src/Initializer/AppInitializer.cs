/*
 * Runs startup checks for the host framework. It validates the stored license key, publishes the
 * expiry and feature results as shared objects, and reports an expired license. It may then show a
 * quick-start dialog, and an OK result from that dialog sends a computer selection request.
 * RunInitialization always returns true.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using CalvaTro;
using selmcrmi;

namespace Initializer
{
    public class AppInitializer: IAppInitializer
    {
        IFramework framework;
        public bool RunInitialization(IFramework framework)
        {
            // This must be assigned before LicenseExpired runs, because that method publishes
            // through this field.
            this.framework = framework;
            if (LicenseExpired())
            {
                framework.SendRequest("initializer", "idGeneral", "licenseExpired", false, null);
            }
           
            if (ShowQSW())
            {
                DQuickStart dlg = new DQuickStart();
                dlg.Framework = framework;
                if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    framework.SendRequest("initializer", "idComputers", "select", true, new object[0]);
                }
            }
            return true;
        }

        // checks if QSW should appear at startup
        internal static bool ShowQSW()
        {
            ConfigNVPs cfg = new ConfigNVPs();

            Dictionary<string, string> nvps = cfg.GetConfigNVPsForModule("initializer");
            // A missing key or the value "1" shows the dialog; any other value, such as "0", hides
            // it.
            return (!nvps.ContainsKey("showAtStartup") || nvps["showAtStartup"]=="1");
        }

        private bool LicenseExpired()
        {
            Licensing lic = new Licensing();
            General.LicenseValidator lv = new General.LicenseValidator(lic.LicenseKey);
            // These shared values are set on every run, whether the license has expired or not.
            framework.SetSharedObject("licIsExpired", lv.IsExpired);
            framework.SetSharedObject("licHasSyslog", lv.HasSyslog);
            framework.SetSharedObject("licHasW3C", lv.HasW3CLogs);
            framework.SetSharedObject("licHasConnector", lv.HasConnector);

            return lv.IsExpired;
        }
    }
}

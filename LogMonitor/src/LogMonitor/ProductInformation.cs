/*
 * Supplies product facts to the application framework by reading them from a global configuration
 * object and a branding object, both created once in the constructor. Most members are direct
 * lookups. BuildNumber converts the configured build number to an int. IsEvaluation runs a fresh
 * license check each time it is read.
 */
using System;
using CalvaTro;
using selmcrmi;
using System.Windows.Forms;
using System.Resources;
using General;

namespace LogMonitor
{
    public class ProductInformation : IProductInformation
    {
        private GlobalConfig crmiGlobalConfig;
        private Branding crmiBranding;

        #region IProductInformation Members

        public ProductInformation()
        {
            crmiGlobalConfig = new GlobalConfig();
            crmiBranding = new Branding();
        }

        /// <summary>
        /// DataPath and ShortName are explicit interface implementations, reachable only through an
        /// IProductInformation reference.
        /// </summary>
        string IProductInformation.DataPath
        {
            get
            {
                return crmiGlobalConfig.DataFolder;
            }
        }

        string IProductInformation.ShortName
        {
            get
            {
                return crmiBranding.GetProperty("ProductNameShort");
            }
        }

        #endregion

        #region IProductInformation Members

        public string AutocheckId
        {
            get { return crmiBranding.GetProperty("ProductSignature"); }
        }

        public int BuildNumber
        {
            // Convert.ToInt32 throws if the stored value is not a valid integer.
            get { return Convert.ToInt32(crmiGlobalConfig.BuildNumber); }
        }

        public string DownloadLocation
        {
            get { return crmiBranding.GetProperty("DownloadLocation"); }
        }

        public string HomePath
        {
            get { return crmiGlobalConfig.HomeFolder; }
        }

        public string LanguageId
        {
            get { return crmiGlobalConfig.LanguageId; }
        }

        public bool IsEvaluation
        {
            get
            {
                try
                {

                    string licenceKey;
                    Licensing licensing = new Licensing();
                    licenceKey = licensing.LicenseKey;
                    LicenseValidator licenseValidator;

                    // A new validator is built on every read, so each access calls the native
                    // license library again.
                    licenseValidator = new LicenseValidator(licenceKey);
                    return licenseValidator.IsEvaluation;
                }
                catch (Exception)
                {
                    // Any exception while reading the key or validating reports evaluation mode,
                    // matching the validator's own default.
                    return true;
                }
            }
        }
        #endregion
    }
}

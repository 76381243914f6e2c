using System;
using System.Collections.Generic;

namespace selmcrmi
{
    /// <summary>
    /// The licence key as entered by the user (licensing.xml); checking it is up to the callers.
    /// </summary>
    public class Licensing
    {
        private string licenseKey = Store.ReadValue("licensing.xml", "Licensing", "LicenseKey");

        public string LicenseKey
        {
            get { return licenseKey; }
            set { licenseKey = value; }
        }

        public void SaveUpdates()
        {
            Dictionary<string, string> values = new Dictionary<string, string>();
            values["LicenseKey"] = licenseKey;
            Store.WriteValues("licensing.xml", "Licensing", values);
            ConfigurationChanges.UpdateLastChangeDateForModule();
        }
    }
}

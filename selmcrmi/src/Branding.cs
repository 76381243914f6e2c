using System;
using System.Collections.Generic;

namespace selmcrmi
{
    /// <summary>
    /// Product names, versions and links shown by the programs (branding.xml).
    /// </summary>
    public class Branding
    {
        private Dictionary<string, string> properties = Store.ReadModule("branding.xml", "Branding");

        /// <summary>
        /// A branding property; "" when it is missing.
        /// </summary>
        public string GetProperty(string name)
        {
            string value;
            return properties.TryGetValue(name, out value) ? value : "";
        }

        public override string ToString()
        {
            return String.Format("{0} {1}.{2}", GetProperty("ProductNameLong"), GetProperty("ProductMajorVer"), GetProperty("ProductMinorVer"));
        }
    }
}

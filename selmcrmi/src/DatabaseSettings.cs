using System;
using System.Collections.Generic;

namespace selmcrmi
{
    /// <summary>
    /// Where the database is and how it is kept (databasesettings.xml). Server, names and
    /// credentials are stored as the callers give them, encrypted with StockEx.
    /// </summary>
    public class DatabaseSettings
    {
        private Dictionary<string, string> properties = Store.ReadModule("databasesettings.xml", "Database");
        private Dictionary<string, string> changes = new Dictionary<string, string>();

        /// <summary>
        /// A property, with any change not yet saved; "" when it is missing.
        /// </summary>
        public string GetProperty(string name)
        {
            string value;
            return properties.TryGetValue(name, out value) ? value : "";
        }

        public void SetProperty(string name, string value)
        {
            properties[name] = value;
            changes[name] = value;
        }

        public void SaveUpdates()
        {
            Store.WriteValues("databasesettings.xml", "Database", changes);
            changes.Clear();
            ConfigurationChanges.UpdateLastChangeDateForModule();
        }
    }
}

using System;

namespace selmcrmi
{
    /// <summary>
    /// Fixed program settings, grouped by module (settings.xml).
    /// </summary>
    public class Settings
    {
        private string module = "";

        public void SetModule(string module)
        {
            this.module = module;
        }

        /// <summary>
        /// The setting of the current module; "" when it is missing.
        /// </summary>
        public string GetString(string key)
        {
            return Store.ReadValue("settings.xml", module, key);
        }
    }
}

using System;
using System.Collections.Generic;

namespace selmcrmi
{
    /// <summary>
    /// Name/value options that the programs change, grouped by module (confignvps.xml).
    /// </summary>
    public class ConfigNVPs
    {
        /// <summary>
        /// The options of a module (names ignore case); empty, never null, for an unknown module.
        /// </summary>
        public Dictionary<string, string> GetConfigNVPsForModule(string module)
        {
            return Store.ReadModule("confignvps.xml", module);
        }

        /// <summary>
        /// Saves one option at once and records the change.
        /// </summary>
        public void SetValue(string module, string name, string value)
        {
            Dictionary<string, string> values = new Dictionary<string, string>();
            values[name] = value;
            Store.WriteValues("confignvps.xml", module, values);
            ConfigurationChanges.UpdateLastChangeDateForModule();
        }
    }
}

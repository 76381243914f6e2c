using System;

namespace selmcrmi
{
    /// <summary>
    /// Texts shown or logged by the programs, grouped by module (resstrings.xml).
    /// </summary>
    public class ResStrings
    {
        private string module = "";

        public void SetModule(string module)
        {
            this.module = module;
        }

        /// <summary>
        /// The text of an id in the current module; "" when it is missing.
        /// </summary>
        public string GetString(string id)
        {
            return Store.ReadValue("resstrings.xml", module, id);
        }

        public string GetFormatedString(string id, params object[] args)
        {
            return String.Format(GetString(id), args);
        }
    }
}

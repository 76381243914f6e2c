using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace selmcrmi
{
    /// <summary>
    /// When each program last saved configuration (changes.xml), so that another program (the
    /// service) can see that it has to read it again. A program is named by its entry assembly's
    /// file name, such as "esmui.exe".
    /// </summary>
    public static class ConfigurationChanges
    {
        private const string FileName = "changes.xml";
        private const string Module = "Changes";

        /// <summary>
        /// The last change date saved by a program; DateTime.MinValue if it never saved any.
        /// </summary>
        public static DateTime GetLastChangeDateForModule(string module)
        {
            string value = Store.ReadValue(FileName, Module, module);
            if (value.Length == 0)
                return DateTime.MinValue;
            return DateTime.Parse(value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
        }

        /// <summary>
        /// Records now as the last change made by this program.
        /// </summary>
        public static void UpdateLastChangeDateForModule()
        {
            Dictionary<string, string> values = new Dictionary<string, string>();
            values[ProgramName()] = DateTime.Now.ToString("o", CultureInfo.InvariantCulture);
            Store.WriteValues(FileName, Module, values);
        }

        private static string ProgramName()
        {
            Assembly entry = Assembly.GetEntryAssembly();
            if (entry != null)
                return Path.GetFileName(entry.Location);
            return Process.GetCurrentProcess().MainModule.ModuleName;
        }
    }
}

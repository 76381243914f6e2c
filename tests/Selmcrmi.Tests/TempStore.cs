/*
 * Gives each test its own copy of the shipped Data folder, including subfolders such as Templates,
 * under a unique temporary Home. It points the static GlobalConfig.IniFile at a crmiini.xml that
 * names that copy. Dispose puts back the previous IniFile and deletes the copy. Parallel runs are
 * disabled because IniFile is static and shared by every test.
 */
using System;
using System.IO;
using selmcrmi;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Selmcrmi.Tests
{
    /// <summary>
    /// Each test works on its own copy of the shipped Data folder (with Templates), named by a
    /// crmiini.xml of its own.
    /// </summary>
    public abstract class TempStore : IDisposable
    {
        /// <summary>
        /// xUnit builds a new class instance for each test, so every test gets its own folder.
        /// </summary>
        protected readonly string Home = Path.Combine(Path.GetTempPath(), "selmcrmi-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The previous path is captured before the constructor replaces it, so that Dispose can
        /// restore it.
        /// </summary>
        private readonly string iniFile = GlobalConfig.IniFile;

        protected TempStore()
        {
            string data = Path.Combine(Home, "Data");
            string shipped = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data");
            foreach (string file in Directory.GetFiles(shipped, "*", SearchOption.AllDirectories))
            {
                // Adding 1 to the length drops the separator, which leaves the path relative to
                // the shipped Data folder.
                string copy = Path.Combine(data, file.Substring(shipped.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
            GlobalConfig.IniFile = Path.Combine(Home, "crmiini.xml");
            File.WriteAllText(GlobalConfig.IniFile, "<Initialization><DataFolder>" + data + "</DataFolder></Initialization>");
        }

        public void Dispose()
        {
            GlobalConfig.IniFile = iniFile;
            // Deletion errors, such as a file still held open, are ignored so that cleanup never
            // fails a test.
            try { Directory.Delete(Home, true); } catch { }
        }
    }
}

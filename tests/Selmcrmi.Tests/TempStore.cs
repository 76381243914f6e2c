using System;
using System.IO;
using selmcrmi;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Selmcrmi.Tests
{
    /// <summary>
    /// Each test works on its own copy of the shipped Data folder, named by a crmiini.xml of its own.
    /// </summary>
    public abstract class TempStore : IDisposable
    {
        protected readonly string Home = Path.Combine(Path.GetTempPath(), "selmcrmi-" + Guid.NewGuid().ToString("N"));
        private readonly string iniFile = GlobalConfig.IniFile;

        protected TempStore()
        {
            string data = Path.Combine(Home, "Data");
            Directory.CreateDirectory(data);
            foreach (string file in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data")))
                File.Copy(file, Path.Combine(data, Path.GetFileName(file)));
            GlobalConfig.IniFile = Path.Combine(Home, "crmiini.xml");
            File.WriteAllText(GlobalConfig.IniFile, "<Initialization><DataFolder>" + data + "</DataFolder></Initialization>");
        }

        public void Dispose()
        {
            GlobalConfig.IniFile = iniFile;
            try { Directory.Delete(Home, true); } catch { }
        }
    }
}

/*
 * Each test copies GarreNo.dll and this test assembly into a temporary home and writes a
 * crmiini.xml that sets the debug folder and the Debug value. It then runs one LogJobs method
 * inside a new AppDomain based on that home, and unloads the domain afterwards. The logger's CSV
 * files land in the logs folder, and the tests read them back. They check the header, the level
 * numbers and names, the calling class and method, the stack listing, filtering with Debug off,
 * and the rollover to a backup file.
 */
using System;
using System.IO;
using System.Linq;
using GarreNo;
using Xunit;

namespace GarreNo.Tests
{
    /// <summary>
    /// LANDETROLog is a process-wide singleton that reads crmiini.xml beside its assembly once, so each
    /// test runs it in its own AppDomain whose base folder holds a copy of GarreNo.dll and the settings.
    /// </summary>
    public class LANDETROLogTests : IDisposable
    {
        private readonly string home = Path.Combine(Path.GetTempPath(), "garreno-" + Guid.NewGuid().ToString("N"));
        private string Logs { get { return Path.Combine(home, "logs"); } }

        public void Dispose()
        {
            try { Directory.Delete(home, true); } catch { }
        }

        private void Run(string debug, CrossAppDomainDelegate job)
        {
            Directory.CreateDirectory(Logs);
            // The test assembly is copied as well, because the job delegates point at LogJobs
            // methods, which the new domain loads from its own base folder.
            foreach (string name in new[] { "GarreNo.dll", Path.GetFileName(typeof(LANDETROLogTests).Assembly.Location) })
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name), Path.Combine(home, name));
            File.WriteAllText(Path.Combine(home, "crmiini.xml"),
                "<Initialization><DebugFolder>%HOME_FOLDER%\\logs</DebugFolder><Debug>" + debug + "</Debug></Initialization>");
            AppDomain domain = AppDomain.CreateDomain("log", null, new AppDomainSetup { ApplicationBase = home });
            // Unloading in finally discards the domain and everything loaded into it, even when
            // the job throws.
            try { domain.DoCallBack(job); }
            finally { AppDomain.Unload(domain); }
        }

        private string LogText()
        {
            // Single fails unless there is exactly one CSV file without bkp in its name.
            string file = Directory.GetFiles(Logs, "*.csv").Single(f => !f.Contains("bkp"));
            return File.ReadAllText(file);
        }

        [Fact]
        public void EachLevelLandsInTheConfiguredFolderWithItsLevelAndType()
        {
            Run("1", LogJobs.EachLevel);
            string[] lines = LogText().Split('\n');
            Assert.StartsWith("Date, Time", lines[0]);
            // Each row holds the level number and level name as separate comma-separated fields (0
            // error, 1 warning, 2 info), with the message last and its {0} argument filled in.
            Assert.Contains(lines, l => l.Contains(", 0, ") && l.Contains(", error, ") && l.EndsWith("failed 7"));
            Assert.Contains(lines, l => l.Contains(", 1, ") && l.Contains(", warning, ") && l.EndsWith("careful"));
            Assert.Contains(lines, l => l.Contains(", 2, ") && l.Contains(", info, ") && l.EndsWith("tracing"));
            // The LogInfo row names the calling class and method just before the message.
            Assert.Contains(lines, l => l.Contains(", LogJobs, EachLevel, plain info"));
            Assert.Contains("Call Stack listing:", LogText());
        }

        [Fact]
        public void WithDebugOffOnlyErrorsAreWritten()
        {
            Run("0", LogJobs.EachLevel);
            string text = LogText();
            Assert.Contains("failed 7", text);
            // With Debug 0, warnings, traces and LogInfo entries are dropped, while the error is
            // still written.
            Assert.DoesNotContain("careful", text);
            Assert.DoesNotContain("tracing", text);
            Assert.DoesNotContain("plain info", text);
        }

        [Fact]
        public void PastFiveMegabytesTheLogRollsIntoABackupFile()
        {
            Run("1", LogJobs.Large);
            string backup = Directory.GetFiles(Logs, "*bkp1.csv").Single();
            // The 6 MB warning alone is more than 5 MB (5,242,880 bytes), so the backup ends up
            // holding it. The next entry then starts a new file that begins with the header and
            // stays small.
            Assert.True(new FileInfo(backup).Length > 5 * 1024 * 1024);
            string text = LogText();
            Assert.StartsWith("Date, Time", text);
            Assert.Contains("after rollover", text);
            Assert.True(text.Length < 1024 * 1024);
        }
    }

    /// <summary>Runs inside the test's AppDomain.</summary>
    public static class LogJobs
    {
        public static void EachLevel()
        {
            LANDETROLog.LogEntry(LANDETROLogType.Error, "failed {0}", 7);
            LANDETROLog.LogEntry(LANDETROLogType.WarningLog, "careful");
            LANDETROLog.LogEntry(LANDETROLogType.Trace, "tracing");
            LANDETROLog.LogInfo("plain info");
        }

        public static void Large()
        {
            // 6 * 1024 * 1024 = 6,291,456 characters, enough on its own to pass the 5 MB mark.
            LANDETROLog.LogWarning(new string('x', 6 * 1024 * 1024));
            LANDETROLog.LogWarning("after rollover");
        }
    }
}

/*
 * Tests the W3C log collection from start to finish. Each test gets a fresh database, a temporary
 * folder and a computer WEB1 whose W3C folder pattern points at that folder, and then the service
 * provider is started. Scan sends a scan-start request through the provider. The tests then read
 * the stored entries back with SQL, watch the monitor observer for messages and finished jobs, or
 * drive the scanner directly by reflection. Dispose shuts the provider down before it removes the
 * folder and the database.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using DbMaintenanceDataProtocols;
using selmcrmi.ComputersSettings;
using selmcrmi.W3CScanStats;
using Service.Tests;
using W3celffDP;
using Xunit;

namespace W3C.Tests
{
    /// <summary>
    /// The service's plug-ins in its host, past the licence check, with a database of their own on
    /// the SQL Server stand-in; WEB1 collects the *.log files of a folder of this machine.
    /// </summary>
    public class W3CTests : Database.Tests.TestDatabase, IDisposable
    {
        /// <summary>
        /// Each test instance gets its own folder under a new GUID, so runs do not share log files.
        /// </summary>
        private readonly string logs = Path.Combine(Path.GetTempPath(), "w3c-" + Guid.NewGuid().ToString("N"));
        private readonly ServiceProvider sp = new ServiceProvider();

        public W3CTests()
        {
            Maintain("CreateDatabase", Request(new CreateDatabase(), Name));
            Directory.CreateDirectory(logs);
            // The pattern ends in \*.log, so only files with that extension are collected;
            // notes.txt in the first test checks this.
            new ComputersManager().AddComputer(new ComputerInfo { GroupId = 1, Name = "WEB1", Enabled = true, InheritCredentials = true, W3CFolders = { logs + "\\*.log" } });
            // The provider starts last, once the database, the folder and the computer are in
            // place.
            sp.Initialize(Path.Combine(DataFolder, "opspdependencies.dep"));
        }

        public new void Dispose()
        {
            sp.UnInitialize(null);
            // The missing-folder test deletes the folder itself, so a failed delete here is
            // ignored.
            try { Directory.Delete(logs, true); } catch { }
            base.Dispose();
        }

        private void Scan()
        {
            W3celffScanStart start = new W3celffScanStart { ComputerName = "WEB1", JobId = Guid.NewGuid().ToString() };
            // A result of 0 from ProcessData is taken as success; any other value fails the test.
            Assert.Equal(0ul, sp.ProcessData("W3celffScanStart", start, false, "Main", true));
        }

        [Fact]
        public void ScansStoreEachEntryOfTheFolderOnce()
        {
            File.WriteAllText(Path.Combine(logs, "ex1.log"), "#Software: IIS\n#Version: 1.0\n#Fields: date time c-ip cs-method cs-uri-stem sc-status\n" +
                "2024-05-01 10:00:00 10.0.0.1 GET /a 200\n2024-05-01 10:00:01 10.0.0.2 GET /b 404\n");
            File.WriteAllText(Path.Combine(logs, "ex2.log"), "#Fields: time cs-method sc-status cs(User-Agent)\n11:00:00 POST 500 Mozilla/5.0\n");
            File.WriteAllText(Path.Combine(logs, "notes.txt"), "#Fields: time\n12:00:00\n");
            // Columns missing from a file's #Fields line come back empty, which gives the double
            // spaces in the ex2 row: no c-ip between 2 and POST, and no cs-uri-stem between POST
            // and 500.
            List<string> expected = new List<string> {
                "ex1.log 1 10.0.0.1 GET /a 200 ", "ex1.log 1 10.0.0.2 GET /b 404 ", "ex2.log 2  POST  500 Mozilla/5.0" };

            Scan();
            Assert.Equal(expected, Rows());
            // There is one W3CELFS row per log file, so ex1 and ex2 give 2, and their ids 1 and 2
            // appear in the entry rows.
            Assert.Equal(2, Sql(Name, "SELECT COUNT(*) FROM W3CELFS WHERE COMPUTER = @p0", "WEB1"));

            // A second scan of unchanged files must add no rows.
            Scan();
            Assert.Equal(expected, Rows());

            // The appended lines start a new #Fields directive; only the new GET 304 line should
            // be stored, still under ex2's id 2.
            File.AppendAllText(Path.Combine(logs, "ex2.log"), "#Fields: cs-method sc-status\nGET 304\n");
            Scan();
            expected.Add("ex2.log 2  GET  304 ");
            Assert.Equal(expected, Rows());
        }

        [Fact]
        public void MissingFolderIsReportedToTheMonitor()
        {
            // The folder is still empty here, so a non-recursive delete succeeds.
            Directory.Delete(logs);
            RecordingObserver observer = MonitorServer.Start("W3CObserver");
            try
            {
                Scan();
                string notFound = "Cannot find folder " + logs + "\\*.log on WEB1.";
                // Messages arrive asynchronously; polling up to 100 times at 100 ms allows about
                // ten seconds.
                for (int i = 0; i < 100 && !RecordingObserver.Messages.Contains(notFound); i++)
                    Thread.Sleep(100);
                Assert.Contains(notFound, RecordingObserver.Messages.ToArray());

                // A scan that fails (the computer's group is gone) still ends its job.
                ComputersManager computers = new ComputersManager();
                ComputerInfo web1 = computers.GetComputerByName("WEB1");
                web1.GroupId = 99;
                computers.UpdateComputer(web1);
                RecordingObserver.FinishedJobs.Clear();
                Scan();
                for (int i = 0; i < 100 && RecordingObserver.FinishedJobs.Count == 0; i++)
                    Thread.Sleep(100);
                Assert.Single(RecordingObserver.FinishedJobs);
            }
            finally
            {
                MonitorServer.Stop(observer);
            }
        }

        [Fact]
        public void AReadStoppedInAFileMarkedCompleteLeavesItToBeReadAgain()
        {
            string file = Path.Combine(logs, "ex1.log");
            File.WriteAllText(file, "#Fields: time\n10:00:00\n");
            // W3CScanner is looked up by name in the collector plug-in's assembly and driven
            // through reflection.
            Type scannerType = typeof(W3CelffCollectorPlugin.CollectorPlugin).Assembly.GetType("W3CelffCollectorPlugin.W3CScanner");
            object scanner = Activator.CreateInstance(scannerType, sp, "W3celffCollectorPlugin");
            object collector = scannerType.GetField("m_collector", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(scanner);
            // The collector is given the file before FetchEntries reads it.
            collector.GetType().GetMethod("BeginFile").Invoke(collector, new object[] { file });
            W3CFileInfo fileInfo = new W3CFileInfo { FileName = file, CollectedAllRecords = true };

            // The scan is asked to stop while it reads the file.
            scannerType.GetProperty("ScanFinished").SetValue(scanner, true);
            scannerType.GetMethod("FetchEntries", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(scanner, new object[] { Guid.Empty, new W3celffScanStart { ComputerName = "WEB1", JobId = "1" }, 0, fileInfo });
            // A stopped read must clear the complete flag, so that the next scan reads the file
            // again.
            Assert.False(fileInfo.CollectedAllRecords);
        }

        // file, W3CELF_ID, c-ip, cs-method, cs-uri-stem, sc-status, cs(User-Agent)
        private List<string> Rows()
        {
            // Only the file name is kept, which drops the random temporary folder;
            // Convert.ToString turns DBNull into an empty string, so every row keeps seven
            // space-separated fields.
            return Query(Name, "SELECT FILE_NAME, W3CELF_ID, [C-IP], [CS-METHOD], [CS-URI-STEM], [SC-STATUS], [CS(USER-AGENT)] FROM W3CELF_ENTRIES ORDER BY ID")
                .ConvertAll(values => Path.GetFileName((string)values[0]) + " " + string.Join(" ", values.Skip(1).Select(Convert.ToString)));
        }
    }
}

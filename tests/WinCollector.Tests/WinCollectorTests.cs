/*
 * Tests how the collector handles scan orders in two cases. In the first, a full pass through a
 * service provider reads each ordered log and saves scan state. In the second, an order for a
 * machine already under scan is refused. The constructor writes an ini file that points the data
 * and debug folders into the temp home, clears the finished-job list, and registers PC1 with
 * SOAP-serialized state that puts Application at event 7. Each test then checks the tab-separated
 * lines in EvtExtractor.log and the job names the class-wide observer collected.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.Serialization.Formatters.Soap;
using System.Threading;
using selmcrmi;
using selmcrmi.ComputersSettings;
using Service.Tests;
using Xunit;

namespace WinCollector.Tests
{
    /// <summary>The service's monitor server with an observer registered, for the whole class.</summary>
    public class Monitor : IDisposable
    {
        /// <summary>
        /// Registered once for every test in the class and removed again in Dispose.
        /// </summary>
        private readonly RecordingObserver observer = MonitorServer.Start("JobObserver");

        public void Dispose() { MonitorServer.Stop(observer); }
    }

    /// <summary>An engine in the state a running scan of a machine leaves it.</summary>
    public class ScanningEngine : WinCollectorEngine
    {
        /// <summary>
        /// Adds the machine to currentScannedMachines with a null value, so the engine starts the
        /// refusal test already scanning PC1.
        /// </summary>
        public void Scanning(string machine) { currentScannedMachines.Add(machine, null); }
    }

    public class WinCollectorTests : Selmcrmi.Tests.TempStore, IClassFixture<Monitor>
    {
        private readonly string records;

        public WinCollectorTests()
        {
            // The debug folder, where the reader stand-in records what it is asked.
            File.WriteAllText(GlobalConfig.IniFile, "<Initialization><DataFolder>" + Path.Combine(Home, "Data") + "</DataFolder><DebugFolder>" + Home + "</DebugFolder></Initialization>");
            records = Path.Combine(Home, "EvtExtractor.log");
            // FinishedJobs is static, so clearing it here keeps one test's finished jobs out of
            // the next test's counts.
            RecordingObserver.FinishedJobs.Clear();

            // PC1 has read Application up to event 7.
            ScanState state = new ScanState();
            state.LastScannedEventOnLog["Application"] = (uint)7;
            MemoryStream ms = new MemoryStream();
            new SoapFormatter().Serialize(ms, state);
            // ScanInfo keeps the SOAP XML as a UTF-8 string, and the first test deserializes it
            // back the same way.
            new ComputersManager().AddComputer(new ComputerInfo { GroupId = 1, Name = "PC1", Enabled = true, InheritCredentials = true, ScanInfo = System.Text.Encoding.UTF8.GetString(ms.ToArray()) });
        }

        private static ScanOrder Order(params string[] logs)
        {
            ScanOrder order = new ScanOrder();
            order.MachineName = "PC1";
            // Each log gets the job id "job-" plus its name, in ScanLogs order;
            // Order("Application", "System") gives job-Application then job-System.
            order.ScanLogs = new ArrayList(logs);
            order.JobIDs = new ArrayList();
            foreach (string log in logs)
                order.JobIDs.Add("job-" + log);
            return order;
        }

        private static void WaitForJobs(int count)
        {
            // Polls at most 100 times at 100 ms, about ten seconds, and stops early once enough
            // jobs finished; a timeout does not fail here but leaves the asserts to fail.
            for (int i = 0; i < 100 && RecordingObserver.FinishedJobs.Count < count; i++)
                Thread.Sleep(100);
        }

        [Fact]
        public void ScanOrderReadsEachLogAndSavesItsStateAndFinishesItsJob()
        {
            ServiceProvider sp = new ServiceProvider();
            sp.Initialize(Path.Combine(new GlobalConfig().DataFolder, "opspdependencies.dep"));
            ScanOrder order = Order("Application", "System");
            order.ArchiveAll = true;

            Assert.Equal(0ul, sp.ProcessData("ScanOrder", order, false, "test", true));
            WaitForJobs(2);
            sp.UnInitialize(null);

            string[] calls = File.ReadAllLines(records);
            Assert.Equal(2, calls.Length);
            Assert.Equal(new[] { "PC1", "Application", "job-Application", "1", "7", "*" }, Fields(calls[0]));
            // System had no saved state, so it starts at 0, while Application starts at the saved
            // 7.
            Assert.Equal(new[] { "PC1", "System", "job-System", "1", "0", "*" }, Fields(calls[1]));
            ComputerInfo pc = new ComputersManager().GetComputerByName("PC1");
            ScanState state = (ScanState)new SoapFormatter().Deserialize(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(pc.ScanInfo)));
            Assert.Equal((uint)7, state.LastScannedEventOnLog["Application"]);
            // The saved state now holds System at 0 next to Application, still at 7.
            Assert.Equal((uint)0, state.LastScannedEventOnLog["System"]);
            Assert.Equal(new[] { "PC1/Application/job-Application", "PC1/System/job-System" }, RecordingObserver.FinishedJobs.ToArray());
        }

        // computer, log, job id, archive flag, last event number, credentials
        private static string[] Fields(string call)
        {
            string[] f = call.Split('\t');
            // Keeps six of the tab-separated fields, skipping indices 3 and 5.
            return new[] { f[0], f[1], f[2], f[4], f[6], f[7] };
        }

        [Fact]
        public void SecondOrderForAMachineUnderScanIsRefused()
        {
            ScanningEngine engine = new ScanningEngine();
            ConfigurationObject config = new ConfigurationObject();
            config.DataProtocols = new ArrayList();
            config.ServiceProvider = new ServiceProvider();
            engine.Initialize(config);
            engine.Scanning("PC1");

            // A null result and no record file show the log was never read, yet its job is still
            // reported finished.
            Assert.Null(engine.ProcessData("ScanOrder", Order("Security"), false, "test", true));
            WaitForJobs(1);

            Assert.False(File.Exists(records));
            Assert.Equal(new[] { "PC1/Security/job-Security" }, RecordingObserver.FinishedJobs.ToArray());
        }
    }
}

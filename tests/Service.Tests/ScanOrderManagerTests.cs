/*
 * RecorderPlugin is loaded from this test assembly through a .dep file naming Service.Tests.dll.
 * It claims the ScanOrder and W3celffScanStart protocols and records every object sent to it. Each
 * test adds computers, starts the scheduler through ServiceHost with its timers stopped, and calls
 * TimerElapsed once. It then polls the shared Received list and checks which scan orders were
 * sent.
 */
using System;
using System.Collections;
using System.IO;
using System.Threading;
using selmcrmi;
using selmcrmi.ComputersSettings;
using SelmProcessor;
using W3celffDP;
using Xunit;

namespace Service.Tests
{
    /// <summary>
    /// The collectors' place in the host: records the scan orders it is sent.
    /// </summary>
    public class RecorderPlugin : IPluginInterface
    {
        /// <summary>
        /// The list is static and synchronized because ServiceProvider creates the plug-in instance
        /// and orders may arrive on other threads. Each test clears the list before starting.
        /// </summary>
        public static ArrayList Received = ArrayList.Synchronized(new ArrayList());

        public string ImplementorName { get { return "Recorder"; } }

        public ulong Initialize(object initializeObject)
        {
            ((ConfigurationObject)initializeObject).DataProtocols.AddRange(new[] { "ScanOrder", "W3celffScanStart" });
            return 0ul;
        }

        public ulong UnInitialize(object uninitializeObject) { return 0ul; }

        /// <summary>
        /// Records the input and ignores the protocol, expectResults and sync.
        /// </summary>
        public object ProcessData(string dataProtocol, object inputObject, bool expectResults, string senderName, bool sync)
        {
            Received.Add(inputObject);
            return 0ul;
        }
    }

    public class ScanOrderManagerTests : Database.Tests.TestDatabase
    {
        /// <summary>
        /// The shipped configuration with one enabled computer, never saved by the console.
        /// </summary>
        [Fact]
        public void TheFirstSettingsCheckOrdersTheScansOfEnabledComputers()
        {
            // With WindowsEventsInheritSettings set, the computer's logs come from its group.
            new ComputersManager().AddComputer(new ComputerInfo { GroupId = 1, Name = "PC1", Enabled = true, WindowsEventsInheritSettings = true });
            string dep = Path.Combine(DataFolder, "test.dep");
            File.WriteAllText(dep, "Service.Tests.dll");
            RecorderPlugin.Received.Clear();

            ServiceProvider sp = new ServiceProvider();
            sp.Initialize(dep);
            ScanOrderManager manager = ServiceHost.StartBehindLicence(sp);
            try
            {
                manager.TimerElapsed(null, null);
                // Waits up to 50 × 100 ms for the first order.
                for (int i = 0; i < 50 && RecorderPlugin.Received.Count < 1; i++)
                    Thread.Sleep(100);
            }
            finally
            {
                manager.timer.Close();
                manager.maintenenceTimer.Close();
            }

            // Assert.Single also fails if more than one order arrived.
            Assert.Equal("PC1", ((ScanOrder)Assert.Single(RecorderPlugin.Received)).MachineName);
        }

        [Fact]
        public void SendsTheOrdersOfEnabledComputersAndScanNowRequests()
        {
            ComputersManager computers = new ComputersManager();
            ComputerInfo pc1 = new ComputerInfo { GroupId = 1, Name = "PC1", Enabled = true, WindowsEventsInheritSettings = true };
            // A W3C folder makes this computer receive a W3celffScanStart order as well.
            pc1.W3CFolders.Add(@"C:\logs");
            computers.AddComputer(pc1);
            // PC2 is disabled, and the assertions expect no order for it.
            computers.AddComputer(new ComputerInfo { GroupId = 1, Name = "PC2", Enabled = false, WindowsEventsInheritSettings = true });
            // PC1 is re-read because the reset request needs the Id that AddComputer assigned.
            pc1 = computers.GetComputerByName("PC1");
            string dep = Path.Combine(DataFolder, "test.dep");
            File.WriteAllText(dep, "Service.Tests.dll");
            string resetFile = Path.Combine(DataFolder, "reset.dat");
            RecorderPlugin.Received.Clear();

            ServiceProvider sp = new ServiceProvider();
            sp.Initialize(dep);
            ScanOrderManager manager = ServiceHost.StartBehindLicence(sp);
            try
            {
                // A reset-and-scan request from the console, then the call DoWork makes on its event.
                File.WriteAllText(resetFile, "r" + pc1.Id + Environment.NewLine);
                // One TimerElapsed call handles both the reset file and the due schedule.
                manager.TimerElapsed(null, null);
                for (int i = 0; i < 50 && RecorderPlugin.Received.Count < 4; i++)
                    Thread.Sleep(100);
            }
            finally
            {
                manager.timer.Close();
                manager.maintenenceTimer.Close();
            }

            // Scan-now and the due schedule each send one Windows order (group logs) and one W3C order, all for PC1.
            Assert.Equal(4, RecorderPlugin.Received.Count);
            System.Collections.Generic.List<bool> resumes = new System.Collections.Generic.List<bool>();
            foreach (object order in RecorderPlugin.Received)
            {
                if (order is ScanOrder)
                {
                    Assert.Equal("PC1", ((ScanOrder)order).MachineName);
                    // The group logs arrive in this order: Application, System, Security.
                    Assert.Equal(new[] { "Application", "System", "Security" }, ((ScanOrder)order).ScanLogs.ToArray());
                    resumes.Add(((ScanOrder)order).ResumeFromTheLastCollectedEvent);
                }
                else
                    Assert.Equal("PC1", ((W3celffScanStart)order).ComputerName);
            }
            // At least one Windows order starts over and at least one resumes from the last
            // collected event.
            Assert.Contains(false, resumes);
            Assert.Contains(true, resumes);
            // Once handled, the reset file is emptied but not deleted.
            Assert.Equal(0, new FileInfo(resetFile).Length);
            // After the scan, the group's NextScan is pushed more than 59 minutes ahead.
            Assert.True(computers.GetGroup(1).NextScan > DateTime.Now.AddMinutes(59));
        }
    }
}

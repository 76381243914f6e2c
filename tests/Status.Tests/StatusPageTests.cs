using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Threading;
using System.Windows.Forms;
using DbMaintenanceDataProtocols;
using EventsManagerStatus;
using EventsManagerStatus.Charts;
using EventsManagerStatus.MonitorPanels;
using EventsManagerStatus.Observer;
using EventsManagerStatus.Views;
using monitorop;
using monitorop.MonitorData;
using selmcrmi;
using Service.Tests;
using Xunit;

namespace Status.Tests
{
    /// <summary>
    /// The Status page hosted in a form, on a copy of the shipped Data folder whose database
    /// settings name a new database of the SQL Server stand-in (SQL authentication), and whose
    /// monitor settings name free ports (the monitor server's is read once a process).
    /// </summary>
    public class StatusPageTests : Database.Tests.TestDatabase, IDisposable
    {
        private readonly Form host = new Form();
        private EventsManagerStatusView page;

        public StatusPageTests()
        {
            string settings = Path.Combine(DataFolder, "settings.xml");
            File.WriteAllText(settings, File.ReadAllText(settings).Replace(">7787<", ">" + MonitorServer.FreePort() + "<").Replace(">7788<", ">" + MonitorServer.FreePort() + "<"));
        }

        public new void Dispose()
        {
            if (page != null)
                page.OnClose();
            host.Dispose();
            base.Dispose();
        }

        private static void Pump(Func<bool> done)
        {
            DateTime end = DateTime.Now.AddSeconds(30);
            while (!done() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            Assert.True(done());
        }

        /// <summary>
        /// The page as the console shows it, reading the database settings of this test.
        /// </summary>
        private void ShowPage()
        {
            page = new EventsManagerStatusView();
            // As the database page sends it when the database changes
            page.OnRequest("idConfigDatabase", "refreshConnection");
            page.Dock = DockStyle.Fill;
            host.Controls.Add(page);
            host.Show();
        }

        private T PanelOf<T>(string view) where T : MonitorPanel
        {
            FieldInfo field = typeof(EventsManagerStatusView).GetField(view, BindingFlags.NonPublic | BindingFlags.Instance);
            return ((StatusView)field.GetValue(page)).PanelsList.OfType<T>().Single();
        }

        private static T Find<T>(Control parent) where T : Control
        {
            foreach (Control control in parent.Controls)
            {
                T found = control as T ?? Find<T>(control);
                if (found != null)
                    return found;
            }
            return null;
        }

        private object Ask(string panel, string method)
        {
            return page.SendRequest("", panel, method);
        }

        [Fact]
        public void ServicePanelReportsTheServiceNotRunning()
        {
            ShowPage();

            Label status = PanelOf<ServiceStatusMonitorPanel>("generalStatusView").Controls.OfType<Label>().Single();
            Pump(() => status.Text.EndsWith("not found."));
            Assert.False((bool)Ask("ServiceStatusMonitorPanel", "isServiceRunning"));
        }

        [Fact]
        public void DatabasePanelReportsConnectedWhileTheServerAnswersAndNotAfter()
        {
            Maintain("CreateDatabase", Request(new CreateDatabase(), Name));
            ShowPage();
            Pump(() => (bool)Ask("DatabaseBackendMonitorPanel", "isConnected"));

            // The database page's change of server: a port where nothing listens
            DatabaseSettings settings = new DatabaseSettings();
            settings.SetProperty("ServerName", Encrypt("127.0.0.1," + MonitorServer.FreePort()));
            settings.SaveUpdates();
            page.OnRequest("idConfigDatabase", "refreshConnection");

            Pump(() => !(bool)Ask("DatabaseBackendMonitorPanel", "isConnected"));
        }

        /// <summary>
        /// The service's monitor server in a domain of its own, as in its own process, so that
        /// the page registers its observer channel as it does beside the service.
        /// </summary>
        private static void StartServiceMonitor()
        {
            GlobalConfig.IniFile = (string)AppDomain.CurrentDomain.GetData("ini");
            MonitorDataManager.MONITOR_DATA_PROVIDER_PORT = (int)AppDomain.CurrentDomain.GetData("port");
            MonitorDataManager.StartRemotingServer();
        }

        private static void PostJob()
        {
            JobInfo job = new JobInfo();
            job.JobId = "J1";
            job.TargetComputer = "HOST1";
            job.Started = true;
            job.Progress = 50;
            MonitorDataManager.AddNotificationObject(job);
        }

        private static void StopServiceMonitor()
        {
            MonitorDataManager.StopRemotingServer();
        }

        /// <summary>
        /// The service stops while the page shows its General view: the job panels of the Job
        /// Activity view, not shown yet, are told to refresh from the observer's thread.
        /// </summary>
        [Fact]
        public void ServiceStopWhileTheGeneralViewShowsLeavesThePageAliveWithNoJobListed()
        {
            AppDomain service = AppDomain.CreateDomain("service", null, AppDomain.CurrentDomain.SetupInformation);
            service.SetData("ini", GlobalConfig.IniFile);
            service.SetData("port", MonitorDataManager.MONITOR_DATA_PROVIDER_PORT);
            service.DoCallBack(StartServiceMonitor);
            FieldInfo registered = typeof(EventsManagerStatusView).GetField("observerRegistered", BindingFlags.NonPublic | BindingFlags.Instance);
            FieldInfo registering = typeof(EventsManagerStatusView).GetField("backgroundWorkerRegisterObserver", BindingFlags.NonPublic | BindingFlags.Instance);
            DataGridView jobs;
            try
            {
                ShowPage();
                // Registration asked again, as the page asks it after a failed one: the first
                // may have been dropped while the page's first check was still ending.
                Pump(() => (bool)Ask("ServiceStatusMonitorPanel", "isServiceRunning"));
                Ask("ServiceStatusMonitorPanel", "registerObserver");
                Pump(() => (bool)registered.GetValue(page) && !((System.ComponentModel.BackgroundWorker)registering.GetValue(page)).IsBusy);
                service.DoCallBack(PostJob);
                jobs = Find<DataGridView>(PanelOf<ActiveJobsMonitorPanel>("jobActivityStatusView"));
                Pump(() => jobs.RowCount == 1);
            }
            finally
            {
                service.DoCallBack(StopServiceMonitor);
            }
            Pump(() => !(bool)registered.GetValue(page));
            ((ToolStripButton)typeof(EventsManagerStatusView).GetField("btnJobActivity", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(page)).PerformClick();
            Pump(() => jobs.RowCount == 0);
            // The page's observer channel and its handlers of the observer's events, kept as long
            // as the console runs
            ChannelServices.UnregisterChannel(ChannelServices.GetChannel("tcp"));
            foreach (FieldInfo handlers in typeof(StatusObserver).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
                handlers.SetValue(null, null);
        }

        /// <summary>
        /// The service's monitor server (behind the licence check); the observer registered as the
        /// page registers it, on another port.
        /// </summary>
        [Fact]
        public void StatsPostedToTheMonitorServerReachTheObserverAndThroughLogStatsTheStatisticsChart()
        {
            Maintain("CreateDatabase", Request(new CreateDatabase(), Name));
            int observerPort = MonitorServer.FreePort();
            MonitorDataManager.StartRemotingServer();
            Hashtable properties = new Hashtable();
            properties["name"] = "observer";
            properties["port"] = observerPort;
            properties["rejectRemoteRequests"] = true;
            TcpChannel channel = new TcpChannel(properties, null, null);
            ChannelServices.RegisterChannel(channel, false);
            try
            {
                // Once a process, as the page registers it
                if (!RemotingConfiguration.GetRegisteredWellKnownServiceTypes().Any(type => type.ObjectUri == "Observer"))
                    RemotingConfiguration.RegisterWellKnownServiceType(typeof(StatusObserver), "Observer", WellKnownObjectMode.Singleton);
                MonitorDataProvider provider = (MonitorDataProvider)Activator.GetObject(typeof(MonitorDataProvider),
                    "tcp://localhost:" + MonitorDataManager.MONITOR_DATA_PROVIDER_PORT + "/" + MonitorDataManager.MONITOR_DATA_PROVIDER_URI);
                provider.RegisterObserver("tcp://localhost:" + observerPort + "/Observer");
                MachineStats received = null;
                StatusObserver.OnMachineStatsReceive += delegate(MachineStats stats) { received = stats; };

                MachineStats posted = new MachineStats();
                posted.Machine = "HOST1";
                posted.LogName = "Application";
                posted.ScannedMessages = 12;
                posted.LastScanDate = posted.TimeStamp = DateTime.Now;
                MonitorDataManager.AddNotificationObject(posted);

                Pump(() => received != null);
                Assert.Equal(12, received.ScannedMessages);
                MonitorDataManager.FlushData();
                Pump(() => Sql(Name, "SELECT COUNT(*) FROM LOG_STATS").Equals(1));

                ShowPage();
                EventsCountByLogType panel = PanelOf<EventsCountByLogType>("statisticsStatusView");
                Pump(() => Find<EventsCountByLogTypeChart>(panel) != null && Find<EventsCountByLogTypeChart>(panel).Chart.Series[0].Points[2].YValues[0] == 12);
                Assert.Equal("Windows", Find<EventsCountByLogTypeChart>(panel).Chart.Series[0].Points[2].AxisLabel);
                WinEvtCountByEvtLog logs = PanelOf<WinEvtCountByEvtLog>("statisticsStatusView");
                Pump(() => Find<WinEvtCountByEvtLogChart>(logs) != null && Find<WinEvtCountByEvtLogChart>(logs).Chart.Series[0].Points[1].YValues[0] == 12);
                Assert.Equal("Application", Find<WinEvtCountByEvtLogChart>(logs).Chart.Series[0].Points[1].AxisLabel);
            }
            finally
            {
                MonitorDataManager.StopRemotingServer();
                ChannelServices.UnregisterChannel(channel);
            }
        }
    }
}

using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Remoting;
using System.Threading;
using monitorop;
using monitorop.MonitorData;
using Xunit;

namespace Service.Tests
{
    /// <summary>The console's side of the monitor: what the service calls back over TCP.</summary>
    public class Observer : MonitorDataObserverBase
    {
        public static string LastMessage;
        public static ManualResetEvent Received = new ManualResetEvent(false);

        public override void OnMessage(Message message)
        {
            LastMessage = message.MessageText;
            Received.Set();
        }

        public override void OnMachineStats(MachineStats stats) { }
        public override void OnJobInfo(JobInfo jobInfo) { }
        public override void OnSyslogMessagesInfo(SyslogMessagesInfo syslogMessagesInfo) { }
        public override void OnResetMonitorData(string machine) { }
        public override void OnStopMonitor() { }
        public override object InitializeLifetimeService() { return null; }
    }

    public class MonitorTests : Database.Tests.TestDatabase
    {
        private static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        [Fact]
        public void PostedMessageReachesTheObserverAndTheMessagesTable()
        {
            Maintain("CreateDatabase", Request(new DbMaintenanceDataProtocols.CreateDatabase(), Name));
            int port = FreePort();
            MonitorDataManager.MONITOR_DATA_PROVIDER_PORT = port;
            MonitorDataManager.StartRemotingServer();
            Observer.Received.Reset();
            Observer observer = new Observer();
            RemotingServices.Marshal(observer, "Observer");
            try
            {
                MonitorDataProvider provider = (MonitorDataProvider)Activator.GetObject(typeof(MonitorDataProvider),
                    "tcp://localhost:" + port + "/" + MonitorDataManager.MONITOR_DATA_PROVIDER_URI);
                provider.RegisterObserver("tcp://localhost:" + port + "/Observer");

                Message message = new Message();
                message.MessageText = "scan finished";
                message.Machine = "PC1";
                message.Type = MessageType.Information;
                message.Source = MessageSource.EvtCollector;
                MonitorDataManager.AddNotificationObject(message);

                Assert.True(Observer.Received.WaitOne(20000));
                Assert.Equal("scan finished", Observer.LastMessage);
                MonitorDataManager.FlushData();
                object count = 0;
                for (int i = 0; i < 50 && (int)count == 0; i++)
                {
                    Thread.Sleep(200);
                    count = Sql(Name, "SELECT COUNT(*) FROM MESSAGES WHERE MESSAGE = @p0 AND MACHINE = @p1 AND SOURCE = @p2", "scan finished", "PC1", (int)MessageSource.EvtCollector);
                }
                Assert.Equal(1, count);
            }
            finally
            {
                RemotingServices.Disconnect(observer);
                MonitorDataManager.StopRemotingServer();
            }
        }
    }
}

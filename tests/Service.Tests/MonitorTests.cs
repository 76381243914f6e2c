/*
 * Runs the monitor server on a free loopback port inside the test process, registers a recording
 * observer at a TCP URL, and posts one message. The test checks that the message reaches the
 * observer and, after a flush, the MESSAGES table of a newly created database. It then checks that
 * the port refuses connections on every non-loopback IPv4 address of the machine. The finally
 * block disconnects the observer and stops the server even when an assertion fails.
 */
using System;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.Remoting;
using System.Threading;
using monitorop;
using monitorop.MonitorData;
using Xunit;

namespace Service.Tests
{
    public class MonitorTests : Database.Tests.TestDatabase
    {
        [Fact]
        public void PostedMessageReachesTheObserverAndTheMessagesTable()
        {
            Maintain("CreateDatabase", Request(new DbMaintenanceDataProtocols.CreateDatabase(), Name));
            int port = MonitorServer.FreePort();
            MonitorDataManager.MONITOR_DATA_PROVIDER_PORT = port;
            MonitorDataManager.StartRemotingServer();
            // Messages is static and shared by every RecordingObserver, so it is emptied before
            // this run.
            RecordingObserver.Messages.Clear();
            RecordingObserver observer = new RecordingObserver();
            RemotingServices.Marshal(observer, "Observer");
            try
            {
                // A remoting proxy to the provider at the server's well-known URI; registering
                // through it makes the server call the observer back on the same port.
                MonitorDataProvider provider = (MonitorDataProvider)Activator.GetObject(typeof(MonitorDataProvider),
                    "tcp://localhost:" + port + "/" + MonitorDataManager.MONITOR_DATA_PROVIDER_URI);
                provider.RegisterObserver("tcp://localhost:" + port + "/Observer");

                Message message = new Message();
                message.MessageText = "scan finished";
                message.Machine = "PC1";
                message.Type = MessageType.Information;
                message.Source = MessageSource.EvtCollector;
                MonitorDataManager.AddNotificationObject(message);

                // Delivery is asynchronous, so this polls up to 200 times every 100 ms, about 20
                // seconds.
                for (int i = 0; i < 200 && RecordingObserver.Messages.Count == 0; i++)
                    Thread.Sleep(100);
                Assert.Equal("scan finished", RecordingObserver.Messages[0]);
                MonitorDataManager.FlushData();
                // Starts as a boxed 0 so the int cast in the loop test works before the first
                // query.
                object count = 0;
                for (int i = 0; i < 50 && (int)count == 0; i++)
                {
                    Thread.Sleep(200);
                    count = Sql(Name, "SELECT COUNT(*) FROM MESSAGES WHERE MESSAGE = @p0 AND MACHINE = @p1 AND SOURCE = @p2", "scan finished", "PC1", (int)MessageSource.EvtCollector);
                }
                // Exactly one row must match the text, machine and source posted above.
                Assert.Equal(1, count);

                // Only this machine reaches the monitor: its other addresses are refused.
                foreach (NetworkInterface card in NetworkInterface.GetAllNetworkInterfaces())
                    foreach (UnicastIPAddressInformation address in card.GetIPProperties().UnicastAddresses)
                        if (address.Address.AddressFamily == AddressFamily.InterNetwork && !System.Net.IPAddress.IsLoopback(address.Address))
                            Assert.Throws<SocketException>(delegate { new TcpClient().Connect(address.Address, port); });
            }
            finally
            {
                MonitorServer.Stop(observer);
            }
        }
    }
}

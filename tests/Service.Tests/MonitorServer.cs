using System.Collections;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Remoting;
using monitorop;
using monitorop.MonitorData;

namespace Service.Tests
{
    /// <summary>
    /// The service's monitor server on loopback, with the console's side of it.
    /// </summary>
    public static class MonitorServer
    {
        public static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Starts the monitor server on a free port with a RecordingObserver registered under that name.
        /// </summary>
        public static RecordingObserver Start(string observerName)
        {
            MonitorDataManager.MONITOR_DATA_PROVIDER_PORT = FreePort();
            MonitorDataManager.StartRemotingServer();
            RecordingObserver observer = new RecordingObserver();
            RemotingServices.Marshal(observer, observerName);
            new MonitorDataProvider().RegisterObserver("tcp://localhost:" + MonitorDataManager.MONITOR_DATA_PROVIDER_PORT + "/" + observerName);
            return observer;
        }

        public static void Stop(RecordingObserver observer)
        {
            RemotingServices.Disconnect(observer);
            MonitorDataManager.StopRemotingServer();
        }
    }

    /// <summary>
    /// What the monitor calls back over TCP, as the console's status page receives it: the texts of
    /// the messages, the finished jobs ("computer/log/job id") and the syslog server's reports
    /// ("received/archived/rejected").
    /// </summary>
    public class RecordingObserver : MonitorDataObserverBase
    {
        public static ArrayList Messages = ArrayList.Synchronized(new ArrayList());
        public static ArrayList FinishedJobs = ArrayList.Synchronized(new ArrayList());
        public static ArrayList SyslogReports = ArrayList.Synchronized(new ArrayList());

        public override void OnMessage(Message message) { Messages.Add(message.MessageText); }
        public override void OnJobInfo(JobInfo jobInfo) { if (jobInfo.Progress >= 100) FinishedJobs.Add(jobInfo.TargetComputer + "/" + jobInfo.TargetLog + "/" + jobInfo.JobId); }
        public override void OnMachineStats(MachineStats stats) { }
        public override void OnSyslogMessagesInfo(SyslogMessagesInfo info) { SyslogReports.Add(info.MessagesCount + "/" + info.ArchivedMessagesCount + "/" + info.MessagesRejected); }
        public override void OnResetMonitorData(string machine) { }
        public override void OnStopMonitor() { }
        public override object InitializeLifetimeService() { return null; }
    }
}

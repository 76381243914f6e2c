/*
 * Turns each remoting callback carrying monitor data into a raise of the matching static event.
 * Listeners subscribe to the type, so they never need the observer instance. Each raise runs the
 * handlers on the thread the callback arrived on. Handlers that touch controls must therefore
 * marshal to their own thread, as the panels' OnPanelThread does. When nothing has subscribed, the
 * callback's data is dropped.
 */
using System;
using monitorop;
using monitorop.MonitorData;

namespace EventsManagerStatus.Observer
{
    /// <summary>
    /// The console's observer of the service's monitor data: a well-known Singleton at URI
    /// "Observer", called back by the MonitorDataProvider over TCP remoting. Each callback raises
    /// the matching static event on the remoting thread.
    /// </summary>
    public class StatusObserver : MonitorDataObserverBase
    {
        public delegate void JobInfoReceived(JobInfo jobInfo);
        public delegate void MachineStatsReceived(MachineStats stats);
        public delegate void MessageReceived(monitorop.MonitorData.Message message);
        public delegate void SyslogMessagesInfoReceived(SyslogMessagesInfo syslogMessagesInfo);
        public delegate void ResetMonitorDataReceived(string machine);
        public delegate void StopMonitorReceived();

        /// <summary>
        /// Static events are shared by every instance. A subscriber that never unsubscribes stays
        /// referenced by the event for the life of the process.
        /// </summary>
        public static event JobInfoReceived OnJobInfoReceived;
        public static event MachineStatsReceived OnMachineStatsReceive;
        public static event MessageReceived OnMessageReceived;
        public static event SyslogMessagesInfoReceived OnSyslogMessagesInfoReceived;
        public static event ResetMonitorDataReceived OnResetMonitorDataReceived;
        public static event StopMonitorReceived OnStopMonitorReceived;

        public override void OnMachineStats(MachineStats stats)
        {
            // The null check skips the raise when no one has subscribed. An exception thrown by a
            // handler propagates back out of the callback to its caller.
            if (OnMachineStatsReceive != null)
                OnMachineStatsReceive(stats);
        }

        public override void OnMessage(monitorop.MonitorData.Message message)
        {
            if (OnMessageReceived != null)
                OnMessageReceived(message);
        }

        public override void OnJobInfo(JobInfo jobInfo)
        {
            if (OnJobInfoReceived != null)
                OnJobInfoReceived(jobInfo);
        }

        public override void OnSyslogMessagesInfo(SyslogMessagesInfo syslogMessagesInfo)
        {
            if (OnSyslogMessagesInfoReceived != null)
                OnSyslogMessagesInfoReceived(syslogMessagesInfo);
        }

        /// <summary>
        /// machine is passed on unchanged, and its meaning is left to the listeners.
        /// </summary>
        public override void OnResetMonitorData(string machine)
        {
            if (OnResetMonitorDataReceived != null)
                OnResetMonitorDataReceived(machine);
        }

        public override void OnStopMonitor()
        {
            if (OnStopMonitorReceived != null)
                OnStopMonitorReceived();
        }
    }
}

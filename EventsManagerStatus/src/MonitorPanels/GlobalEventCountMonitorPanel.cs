/*
 * Sums each machine's scanned messages into three counters: Windows, W3C and Syslog. The counter
 * is chosen by which of the page's log-name lists holds the stats' log name. The three lists are
 * fetched from the page once, on the first stats, and are kept for the panel's life.
 */
using System.Collections.Generic;
using EventsManagerStatus.Properties;
using monitorop.MonitorData;

namespace EventsManagerStatus.MonitorPanels
{
    /// <summary>
    /// Global Events Count monitor panel: the events collected of each log type (Windows, W3C,
    /// Syslog), a log's type from the page's log names.
    /// </summary>
    public class GlobalEventCountMonitorPanel : CountsMonitorPanel
    {
        private List<string> winLogs;
        private List<string> w3cLogs;
        private List<string> sysLogs;

        public GlobalEventCountMonitorPanel()
            : base("Log Type", Resources.windowsEvents, Resources.w3cEvents, Resources.syslogEvents)
        {
            Name = "GlobalEventCountMonitorPanel";
            Title = "Global Events Count";
            TitleIcon = Resources.mon;
        }

        protected override void AddMachineStats(MachineStats machineStats)
        {
            // winLogs doubles as the fetched flag. All three lists are set together, so a null one
            // means none has been fetched yet.
            if (winLogs == null)
            {
                // [0] Windows, [1] W3C, [2] Syslog logs
                object[] logNames = (object[])PanelsCreator.SendRequest(Name, "", "getLogNames", null);
                winLogs = (List<string>)logNames[0];
                w3cLogs = (List<string>)logNames[1];
                sysLogs = (List<string>)logNames[2];
            }
            // A log name that is in none of the lists adds nothing. A name in several lists counts
            // only under the first one checked, with Windows before W3C before Syslog.
            if (winLogs.Contains(machineStats.LogName))
                counts[0] += machineStats.ScannedMessages;
            else if (w3cLogs.Contains(machineStats.LogName))
                counts[1] += machineStats.ScannedMessages;
            else if (sysLogs.Contains(machineStats.LogName))
                counts[2] += machineStats.ScannedMessages;
        }
    }
}

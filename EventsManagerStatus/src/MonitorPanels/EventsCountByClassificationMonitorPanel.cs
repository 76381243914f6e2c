/*
 * Adds each machine's six classification totals into the base panel's counters. They go in the
 * same order as the six icons given to the base constructor: critical, high, medium, low,
 * unclassified, noise.
 */
using EventsManagerStatus.Properties;
using monitorop.MonitorData;

namespace EventsManagerStatus.MonitorPanels
{
    /// <summary>
    /// Events Count By Classification monitor panel: the events of each security classification.
    /// </summary>
    public class EventsCountByClassificationMonitorPanel : CountsMonitorPanel
    {
        public EventsCountByClassificationMonitorPanel()
            : base("Classification", Resources.critical, Resources.high, Resources.medium, Resources.low, Resources.unclassified, Resources.noise)
        {
            Name = "EventsCountByClassificationMonitorPanel";
            Title = "Events Count By Classification";
            TitleIcon = Resources.shell32_275;
        }

        protected override void AddMachineStats(MachineStats machineStats)
        {
            // Counter i belongs to the i-th icon of the constructor, so these six lines must keep
            // that icon order.
            counts[0] += machineStats.CriticalSecMessages;
            counts[1] += machineStats.HighSecMessages;
            counts[2] += machineStats.MediumSecMessages;
            counts[3] += machineStats.LowSecMessages;
            counts[4] += machineStats.UnclassifiedMessages;
            counts[5] += machineStats.NoiseMessages;
        }
    }
}

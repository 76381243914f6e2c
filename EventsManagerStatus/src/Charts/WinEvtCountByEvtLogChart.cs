namespace EventsManagerStatus.Charts
{
    /// <summary>
    /// Column chart of the Windows events count of each event log: one series whose points the
    /// panel binds, as in the chart of the events count of each log type.
    /// </summary>
    public class WinEvtCountByEvtLogChart : EventsCountByLogTypeChart
    {
    }
}

using System.Windows.Forms;
using Dundas.Charting.WinControl;
using EventsManagerStatus.Properties;

namespace EventsManagerStatus.Charts
{
    /// <summary>
    /// Line chart of today's events counts over time: series 0 Windows, 1 W3C, 2 Syslog, each point
    /// an OLE automation date and a count.
    /// </summary>
    public class TodayEventsCountChart : UserControl
    {
        private Chart chart;

        public TodayEventsCountChart()
        {
            chart = new Chart();
            chart.Dock = DockStyle.Fill;
            foreach (string name in new string[] { Resources.windowsEvents, Resources.w3cEvents, Resources.syslogEvents })
            {
                Series series = new Series();
                series.Name = name;
                series.ChartType = "Line";
                series.XValueType = ChartValueTypes.DateTime;
                series.YValueType = ChartValueTypes.Double;
                chart.Series.Add(series);
            }
            Controls.Add(chart);
        }

        public Chart Chart
        {
            get { return chart; }
        }
    }
}

using System.Windows.Forms;
using Dundas.Charting.WinControl;

namespace EventsManagerStatus.Charts
{
    /// <summary>
    /// Column chart of the events count of each log type (Syslog, W3C, Windows): one series whose points the panel binds.
    /// </summary>
    public class EventsCountByLogTypeChart : UserControl
    {
        private Chart chart;

        public EventsCountByLogTypeChart()
        {
            Series series = new Series();
            series.Name = "Default";
            series.ChartType = "Column";
            series.ShowLabelAsValue = true;
            series.XValueType = ChartValueTypes.String;
            series.YValueType = ChartValueTypes.Double;

            chart = new Chart();
            chart.Dock = DockStyle.Fill;
            chart.Series.Add(series);
            Controls.Add(chart);
        }

        public Chart Chart
        {
            get { return chart; }
        }
    }
}

/*
 * Shows a pie chart whose slice labels are thinned out before each paint: the first series' Y
 * values are summed, and any slice under 10% of that total has its label disabled. Any exception
 * is logged and the chart is drawn as is.
 */
using System;
using System.Windows.Forms;
using GarreNo;
using Dundas.Charting.WinControl;

namespace EventsManagerStatus.Charts
{
    public partial class EventsTypeByClassificationChart : UserControl
    {
        public EventsTypeByClassificationChart()
        {
            InitializeComponent();
        }

        public Chart Chart
        {
            get { return this.chart; }
            set { this.chart = value; }
        }

        private void chart_PrePaint(object sender, ChartPaintEventArgs e)
        {
            try
            {
                double total = 0;
                // Calculate total value
                for (int i = 0; i < (this.chart.Series[0].Points.Count); i++)
                {
                    total += this.chart.Series[0].Points[i].YValues[0];
                }

                // Hide values less then 10% of total
                for (int i = 0; i < (this.chart.Series[0].Points.Count); i++)
                {
                    // The cast truncates, so 5 of a total of 60 gives 8.33 → 8, and that label is
                    // hidden.
                    int percent = (int)((this.chart.Series[0].Points[i].YValues[0] * 100.0) / total);
                    if (percent < 10)
                    {
                        // Nothing here turns labels back on, so a hidden label stays hidden on
                        // later paints.
                        this.chart.Series[0].Points[i]["PieLabelStyle"] = "Disabled";
                    }
                }
            }
            catch (Exception ex) { LANDETROLog.LogEntry(LANDETROLogType.error, "Exception: {0}", new Object[] { ex.Message }); }
        }
    }
}

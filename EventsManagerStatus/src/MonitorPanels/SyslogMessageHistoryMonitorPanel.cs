/*
 * Shows one row per syslog report with the newest on top. The three counts are formatted with
 * group separators and no decimals. A hasSyslogLicence request switches between the list and an
 * N/A label that fills the panel. Reports keep being inserted into the list even while it is
 * hidden.
 */
using System.Drawing;
using System.Windows.Forms;
using EventsManagerStatus.Properties;
using monitorop.MonitorData;

namespace EventsManagerStatus.MonitorPanels
{
    /// <summary>
    /// Syslog Messages History monitor panel: the syslog server's reports (messages received,
    /// archived and rejected), newest first. Without the syslog licence it shows "N/A".
    /// </summary>
    public class SyslogMessageHistoryMonitorPanel : ListMonitorPanel
    {
        private Label lblNotAvailable;

        public SyslogMessageHistoryMonitorPanel()
            : base("Time", "Computer", "Received", "Archived", "Rejected")
        {
            lblNotAvailable = new Label();
            lblNotAvailable.Dock = DockStyle.Fill;
            lblNotAvailable.TextAlign = ContentAlignment.MiddleCenter;
            lblNotAvailable.Text = Resources.NA;
            // The label starts hidden. BringToFront puts it above the list, so when it is shown it
            // covers the list, since both fill the panel.
            lblNotAvailable.Visible = false;
            Controls.Add(lblNotAvailable);
            lblNotAvailable.BringToFront();
            Name = "SyslogMessageHistoryMonitorPanel";
            Title = "Syslog Messages History";
            TitleIcon = Resources.Services;
        }

        public override object OnRequest(string senderId, string method, params object[] list)
        {
            if (string.Compare(method, "syslogMessageReceived", true) == 0)
            {
                SyslogMessagesInfo info = (SyslogMessagesInfo)list[0];
                OnPanelThread(delegate
                {
                    // N0 gives group separators and no decimals in the current culture. For
                    // example, 12345 shows as 12,345 in an English culture.
                    listView.Items.Insert(0, new ListViewItem(new string[] { info.TimeStamp.ToString(), info.Machine,
                        info.MessagesCount.ToString("N0"), info.ArchivedMessagesCount.ToString("N0"), info.MessagesRejected.ToString("N0") }));
                });
            }
            else if (string.Compare(method, "hasSyslogLicence", true) == 0 && list[0] != null)
            {
                // A null argument fails the condition above and leaves both controls as they are.
                // Otherwise exactly one of the two is visible.
                listView.Visible = (bool)list[0];
                lblNotAvailable.Visible = !(bool)list[0];
            }
            return null;
        }
    }
}

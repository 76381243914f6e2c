using System.Windows.Forms;

namespace EventsManagerStatus.MonitorPanels
{
    /// <summary>
    /// Base of the monitor panels that show their data as a list: one row an item, one column a
    /// field.
    /// </summary>
    public class ListMonitorPanel : MonitorPanel
    {
        protected ListView listView;

        protected ListMonitorPanel(params string[] columns)
        {
            listView = new ListView();
            listView.Dock = DockStyle.Fill;
            listView.View = View.Details;
            listView.FullRowSelect = true;
            listView.BorderStyle = BorderStyle.None;
            listView.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            foreach (string column in columns)
            {
                listView.Columns.Add(column, 120);
            }
            Controls.Add(listView);
            listView.BringToFront();
        }

        /// <summary>
        /// Runs the action on the panel's thread: the observer's callbacks arrive on remoting
        /// threads.
        /// </summary>
        protected void OnPanelThread(MethodInvoker action)
        {
            if (InvokeRequired)
                Invoke(action);
            else
                action();
        }
    }
}

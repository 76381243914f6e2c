/*
 * Shows whether the configured reports database can be reached and tells the other panels when
 * that changes. On refreshData a background worker tries a connection and stores the outcome in
 * connected. The completion handler then updates the label. When connected differs from the last
 * reported isConnected, it sends dbConnectionStateChanged with the new value. An isConnected
 * request instead tries a connection at once on the caller's thread and returns the result,
 * leaving both flags alone.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using EventsManagerStatus.DatabaseModel;
using EventsManagerStatus.Properties;

namespace EventsManagerStatus.MonitorPanels
{
    /// <summary>
    /// Database Backend Status monitor panel: whether the reports database answers. The other
    /// panels ask it (isConnected, checked when asked) before they query; the page hears of every
    /// change that a refresh finds (dbConnectionStateChanged).
    /// </summary>
    public class DatabaseBackendMonitorPanel : MonitorPanel
    {
        private Label lblStatus;
        private BackgroundWorker backgroundWorkerRefreshData;
        private DatabaseGateway databaseGateway = new DatabaseGateway();
        /// <summary>
        /// Written by the worker and read only in the completion handler, which runs after the
        /// worker finishes.
        /// </summary>
        private bool connected;
        /// <summary>
        /// Last state sent in dbConnectionStateChanged. It starts false, so a first refresh that
        /// connects sends true, and a first one that fails sends nothing.
        /// </summary>
        private bool isConnected;

        public DatabaseBackendMonitorPanel()
        {
            lblStatus = new Label();
            lblStatus.Dock = DockStyle.Fill;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            lblStatus.Text = Resources.NA;
            Controls.Add(lblStatus);
            lblStatus.BringToFront();
            backgroundWorkerRefreshData = new BackgroundWorker();
            backgroundWorkerRefreshData.WorkerSupportsCancellation = true;
            backgroundWorkerRefreshData.DoWork += new DoWorkEventHandler(backgroundWorkerRefreshData_DoWork);
            backgroundWorkerRefreshData.RunWorkerCompleted += new RunWorkerCompletedEventHandler(backgroundWorkerRefreshData_RunWorkerCompleted);
            // Other panels address requests to this Name, as CountsMonitorPanel does with
            // isConnected.
            Name = "DatabaseBackendMonitorPanel";
            Title = "Database Backend Status";
            TitleIcon = Resources.OleDbSrc_201;
        }

        private void backgroundWorkerRefreshData_DoWork(object sender, DoWorkEventArgs e)
        {
            connected = databaseGateway.TryConnect();
        }

        private void backgroundWorkerRefreshData_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // When no database is configured only a notice shows; otherwise the state is on one
            // line and "database (server)" below it.
            if (!DatabaseGateway.IsDatabaseConfigured)
                lblStatus.Text = Resources.databaseNotConfigured;
            else
                lblStatus.Text = (connected ? Resources.databseRunning : Resources.databaseStopped) +
                    Environment.NewLine + DatabaseGateway.DatabaseName + " (" + DatabaseGateway.ServerName + ")";
            // Red whenever the last attempt failed, whatever text was chosen above.
            lblStatus.ForeColor = connected ? SystemColors.ControlText : Color.Red;

            if (connected != isConnected)
            {
                isConnected = connected;
                // Sent with an empty target id and the new connection state as its only argument.
                PanelsCreator.SendRequest(Name, "", "dbConnectionStateChanged", connected);
            }
        }

        public override object OnRequest(string senderId, string method, params object[] list)
        {
            if (string.Compare(method, "refreshData", true) == 0)
            {
                if (!backgroundWorkerRefreshData.IsBusy)
                {
                    backgroundWorkerRefreshData.RunWorkerAsync();
                }
            }
            else if (string.Compare(method, "isConnected", true) == 0)
            {
                // Blocks the caller for the length of one connection attempt, so no state-change
                // notice comes from this path.
                return databaseGateway.TryConnect();
            }
            else if (string.Compare(method, "cancelWorker", true) == 0)
            {
                if (backgroundWorkerRefreshData.IsBusy)
                {
                    backgroundWorkerRefreshData.CancelAsync();
                }
            }
            return null;
        }
    }
}

/*
 * Shows the service's state in a label and reports changes to the other panels through
 * PanelsCreator. A "refreshData" request starts a background worker, which reads the service
 * status, or probes the monitor port when the service can't be queried, and stores the result in
 * the status field. The completion handler then reads that field, sets the label text and colour,
 * and compares the result with the last state it reported. "isServiceRunning" answers from that
 * last reported state, so it changes only after a refresh completes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Net.Sockets;
using System.ServiceProcess;
using System.Windows.Forms;
using EventsManagerStatus.Properties;
using GarreNo;

namespace EventsManagerStatus.MonitorPanels
{
    /// <summary>
    /// Service Status monitor panel: the state of the processing service (the branding's
    /// ServiceName). Where the service controller can't tell (the service is not installed, or the
    /// platform has no service control, as Mono), the service counts as running while its monitor
    /// server answers. It tells the page when the service starts or stops running, and asks it to
    /// register the observer again after a failed registration, once the service runs.
    /// </summary>
    public class ServiceStatusMonitorPanel : MonitorPanel
    {
        private Label lblStatus;
        private BackgroundWorker backgroundWorkerRefreshData;
        private string serviceName;
        /// <summary>
        /// Null when the service can't be found.
        /// </summary>
        private ServiceControllerStatus? status;
        /// <summary>
        /// Last state sent in "serviceStateChanged". It starts false, so the first refresh that
        /// finds the service running sends true.
        /// </summary>
        private bool isServiceRunning;
        /// <summary>
        /// Set by a "registerObserver" request and cleared at the end of every completed refresh,
        /// whether or not the request was forwarded.
        /// </summary>
        private bool registerObserver;

        public ServiceStatusMonitorPanel()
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
            Name = "ServiceStatusMonitorPanel";
            Title = "Service Status";
            TitleIcon = Resources.Services;
            serviceName = new selmcrmi.Branding().GetProperty("ServiceName");
        }

        private void backgroundWorkerRefreshData_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Any failure here, such as a service name that isn't installed, goes to the
                // fallback below.
                using (ServiceController serviceController = new ServiceController(serviceName))
                {
                    status = serviceController.Status;
                }
            }
            catch (Exception ex)
            {
                status = null;
                LANDETROLog.LogInfo("Service '{0}' not found: {1}", serviceName, ex.Message);
                try
                {
                    // The constructor connects at once, so a successful connection is enough to
                    // count the service as running. A refused connection leaves status null.
                    using (new TcpClient("localhost", monitorop.MonitorDataManager.MONITOR_DATA_PROVIDER_PORT))
                    {
                        status = ServiceControllerStatus.Running;
                    }
                }
                catch (SocketException)
                {
                }
            }
        }

        private void backgroundWorkerRefreshData_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // A null status compares unequal to Running, so "not found" also counts as not
            // running.
            bool running = (status == ServiceControllerStatus.Running);
            if (status == null)
                lblStatus.Text = Resources.serviceNotFound;
            else if (running)
                lblStatus.Text = Resources.serviceRunning;
            else if (status == ServiceControllerStatus.StartPending)
                lblStatus.Text = Resources.serviceStarting;
            else if (status == ServiceControllerStatus.StopPending)
                lblStatus.Text = Resources.serviceStopping;
            else
                lblStatus.Text = Resources.serviceStopped;
            lblStatus.ForeColor = running ? SystemColors.ControlText : Color.Red;

            // A change of state takes precedence. If the same refresh finds the service newly
            // running, only "serviceStateChanged" is sent and the pending registration is dropped.
            if (running != isServiceRunning)
            {
                isServiceRunning = running;
                PanelsCreator.SendRequest(Name, "", "serviceStateChanged", running);
            }
            else if (running && registerObserver)
            {
                // Reached only when the service was already running at the previous refresh.
                PanelsCreator.SendRequest(Name, "", "registerObserver");
            }
            registerObserver = false;
        }

        public override object OnRequest(string senderId, string method, params object[] list)
        {
            if (string.Compare(method, "refreshData", true) == 0)
            {
                // RunWorkerAsync throws while the worker is busy, so a refresh that arrives during
                // a check is skipped.
                if (!backgroundWorkerRefreshData.IsBusy)
                {
                    backgroundWorkerRefreshData.RunWorkerAsync();
                }
            }
            else if (string.Compare(method, "isServiceRunning", true) == 0)
            {
                return isServiceRunning;
            }
            else if (string.Compare(method, "registerObserver", true) == 0)
            {
                // Asked again on the next refresh that finds the service running.
                registerObserver = true;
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

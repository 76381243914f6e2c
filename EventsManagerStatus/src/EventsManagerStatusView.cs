/*
 * Runs the events manager status page. Toolbar buttons swap three status views, each a set of
 * monitor panels, into panelMain, and SendRequest is the hub through which the page, its timers,
 * its background workers and the remoting callbacks reach those panels by name. Timers poll
 * service, syslog server and database state, and the database poll interval changes when a panel
 * reports the connection coming up or going down. A background worker registers a TCP remoting
 * observer with the local monitor data provider, and the static StatusObserver events then pass
 * each incoming job, statistics or message update on to the panels that show it. The three view
 * fields are created only in the Load handler, so requests routed to panels need Load to have run
 * first.
 */
using System;
using System.Windows.Forms;
using CalvaTro;
using selmcrmi;
using CalvaTro.UI;
using GarreNo;
using monitorop.MonitorData;
using monitorop;
using System.Data.SqlClient;
using CommonUtils;
using System.Data;
using System.Security.Principal;
using System.Collections;
using System.ComponentModel;
using EventsManagerStatus.Observer;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using EventsManagerStatus.DatabaseModel;
using EventsManagerStatus.MonitorPanels;
using selmcrmi.DbStructure;
using System.ServiceProcess;
using System.Collections.Generic;
using EventsManagerStatus.Views;
using System.Resources;

namespace EventsManagerStatus
{
    [CalvaTro.Page]
    public partial class EventsManagerStatusView : PageControl, IMonitorPanelsCreator
    {
        #region Constructor

        public EventsManagerStatusView()
        {
            InitializeComponent();
            toolStripViews.Renderer = new SysRenderer();
            try
            {
                // Reads the client port from the monitor module settings. If the setting is
                // missing or not a number, the exception is swallowed and tcpPort keeps its field
                // default of 7788.
                selmcrmi.Settings oSettings = new selmcrmi.Settings();
                oSettings.SetModule("monitor");
                tcpPort = int.Parse(oSettings.GetString("MonitorClientPort"));
            }
            catch
            {
            }
        }

        #endregion Constructor

        #region Public methods

        /// <summary>
        /// Broadcasts one method to every panel of a view, with this page's Name as sender. The
        /// loop sits inside the try, so if one panel throws, the exception is logged and the panels
        /// after it get nothing.
        /// </summary>
        public void SendRequestToPanelsFromView(StatusView statusView, string method, params object[] list)
        {
            try
            {
                foreach (MonitorPanel panel in statusView.PanelsList)
                {
                    panel.OnRequest(Name, method, list);
                }
            }
            catch (Exception e)
            {
                LANDETROLog.LogError("Exception: {0}", e.Message);
            }
        }

        /// <summary>
        /// Delivers a request to the first panel in the view whose Name equals recipientId,
        /// ignoring case, and returns that panel's answer. requestSent tells the caller whether
        /// such a panel was found, so SendRequest can go on to the next view; a null answer cannot
        /// tell it that, since a panel may return null. On an exception, requestSent ends false and
        /// null is returned.
        /// </summary>
        public object SendRequestToView(StatusView statusView, out bool requestSent, string senderId, string recipientId, string method, params object[] list)
        {
            try
            {
                foreach (MonitorPanel panel in statusView.PanelsList)
                {
                    if (String.Compare(panel.Name, recipientId, true) == 0)
                    {
                        requestSent = true;
                        return panel.OnRequest(senderId, method, list);
                    }
                }
            }
            catch (Exception e)
            {
                LANDETROLog.LogError("Exception: {0}", e.Message);
            }

            requestSent = false;
            return null;
        }

        /// <summary>
        /// Central router. An empty recipientId means the request is for the page itself and is
        /// matched on the method name, ignoring case. Any other recipient is a panel name, looked
        /// up in the general, job activity and statistics views in that order. Exceptions are
        /// logged and give null.
        /// </summary>
        public object SendRequest(string senderId, string recipientId, string method, params object[] list)
        {
            try
            {
                if (String.IsNullOrEmpty(recipientId) == true)
                {
                    if (String.Compare(method, "getLogNames", true) == 0)
                    {
                        return GetLogNames();
                    }
                    else if (String.Compare(method, "registerObserver", true) == 0)
                    {
                        // Registration runs off the UI thread. A request that arrives while a
                        // registration is still running is dropped, not queued.
                        if (backgroundWorkerRegisterObserver.IsBusy == false)
                        {
                            backgroundWorkerRegisterObserver.RunWorkerAsync();
                        }
                    }
                    else if (String.Compare(method, "clearMessages", true) == 0)
                    {
                        // Clearing needs the database. The backend panel is asked first, and
                        // unless it answers true the user sees an error and nothing is started.
                        if ((bool)SendRequest(Name, "DatabaseBackendMonitorPanel", "isConnected", null) != true)
                        {
                            MsgBox.Show(this, Properties.Resources.clearingMessagesFailed, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return null;
                        }

                        if (backgroundWorkerClearMessages.IsBusy == false)
                        {
                            // The wait cursor and the disabled panelMain stay until the worker's
                            // completion handler restores them, so the shown view can't be used
                            // meanwhile.
                            UseWaitCursor = true;
                            panelMain.Enabled = false;

                            Framework.SetStatusBar(Properties.Resources.clearingMessages, 0, true);
                            backgroundWorkerClearMessages.RunWorkerAsync();
                        }
                    }
                    else if (String.Compare(method, "clearStatistics", true) == 0)
                    {
                        if ((bool)SendRequest(Name, "DatabaseBackendMonitorPanel", "isConnected", null) != true)
                        {
                            // list[0] holds a machine name; null or empty means statistics of all
                            // machines. That choice picks both the error text here and the status
                            // bar text below.
                            if (String.IsNullOrEmpty((string)list[0]) == true)
                            {
                                MsgBox.Show(this, Properties.Resources.clearingAllStatisticsFailed, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                            else
                            {
                                MsgBox.Show(this, String.Format(Properties.Resources.clearingAllStatisticsMachineFailed, (string)list[0]), MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }

                            return null;
                        }

                        if (backgroundWorkerClearStatistics.IsBusy == false)
                        {
                            UseWaitCursor = true;
                            panelMain.Enabled = false;

                            if (String.IsNullOrEmpty((string)list[0]) == true)
                            {
                                Framework.SetStatusBar(Properties.Resources.clearAllStatistics, 0, true);
                            }
                            else
                            {
                                Framework.SetStatusBar(String.Format(Properties.Resources.clearAllStatisticsMachine, (string)list[0]), 0, true);
                            }

                            // The machine name goes on as the worker argument, and DoWork turns
                            // null into an empty string.
                            backgroundWorkerClearStatistics.RunWorkerAsync(list[0]);
                        }
                    }
                    else if (String.Compare(method, "dbConnectionStateChanged", true) == 0)
                    {
                        LANDETROLog.LogInfo("Connection state changed {0}", list[0]);

                        // list[0] is the new connection state as a bool. True switches the
                        // database poll to the slow interval and reloads everything; false
                        // switches it to the fast interval.
                        if ((bool)list[0] == true)
                        {
                            DatabaseConnectionEstablished();
                        }
                        else
                        {
                            DatabaseConnectionLost();
                        }
                    }
                    else if (String.Compare(method, "serviceStateChanged", true) == 0)
                    {
                        // list[0] tells whether the service now runs. When it starts and no
                        // observer is registered, registration is started; when it stops, the
                        // registration flag is cleared and both job panels are told to reload.
                        if ((bool)list[0] == true)
                        {
                            if (observerRegistered == false)
                            {
                                if (backgroundWorkerRegisterObserver.IsBusy == false)
                                {
                                    backgroundWorkerRegisterObserver.RunWorkerAsync();
                                }
                            }
                        }
                        else
                        {
                            if (observerRegistered == true)
                            {
                                UnRegisterObserver();

                                SendRequest(Name, "ActiveJobsMonitorPanel", "refreshData");
                                SendRequest(Name, "QueuedJobsMonitorPanel", "refreshData");
                            }
                        }
                    }
                    else if (String.Compare(method, "computerChangedFinished", true) == 0)
                    {
                        // Each statistics panel reports here once it has handled a machine change.
                        // statisticsPanels was set to the statistics view's control count when the
                        // change began, so with 4 controls the fourth report brings it to 0, and
                        // the combo is enabled and focused again. The <= also covers reports
                        // beyond that count.
                        statisticsPanels--;
                        if (statisticsPanels <= 0)
                        {
                            statisticsStatusView.ComputersCombo.Enabled = true;
                            statisticsStatusView.ComputersCombo.Focus();
                        }
                    }
                }
                else
                {
                    bool requestSent;
                    object retValue;

                    // The views are tried in order and the first one with a matching panel wins,
                    // so a name present in two views reaches only the one checked first. If none
                    // matches, retValue is the null from the last try.
                    retValue = SendRequestToView(generalStatusView, out requestSent, senderId, recipientId, method, list);
                    if (requestSent == false)
                    {
                        retValue = SendRequestToView(jobActivityStatusView, out requestSent, senderId, recipientId, method, list);
                        if (requestSent == false)
                        {
                            retValue = SendRequestToView(statisticsStatusView, out requestSent, senderId, recipientId, method, list);
                        }
                    }

                    return retValue;
                }
            }
            catch (Exception e)
            {
                LANDETROLog.LogError("Exception: {0}", e.Message);
            }

            return null;
        }
        #endregion Public methods

        #region Private methods

        /// <summary>
        /// Leaves only checkedButton checked among the toolbar items. The cast in the loop relies
        /// on every item of toolStripViews being a ToolStripButton, as the designer sets them up.
        /// </summary>
        private void UncheckToolbarButtons(ToolStripButton checkedButton)
        {
            foreach (ToolStripButton button in toolStripViews.Items)
            {
                if (button != checkedButton)
                {
                    button.Checked = false;
                }
            }

            checkedButton.Checked = true;
        }

        /// <summary>
        /// Reloads the computer list in the background, skipping this if a load is still running,
        /// then asks every panel of all three views to refresh, passing list on. OnRequest passes
        /// "refreshConnection" here after rebuilding the database connection.
        /// </summary>
        private void RefreshData(params object[] list)
        {
            try
            {
                if (backgroundWorkerGetComputersList.IsBusy == false)
                {
                    backgroundWorkerGetComputersList.RunWorkerAsync();
                }

                SendRequestToPanelsFromView(generalStatusView, "refreshData", list);
                SendRequestToPanelsFromView(jobActivityStatusView, "refreshData", list);
                SendRequestToPanelsFromView(statisticsStatusView, "refreshData", list);
            }
            catch (Exception e)
            {
                LANDETROLog.LogError("Exception: {0}", e.Message);
            }
        }

        /// <summary>
        /// Asks every panel to stop its own worker. The page's own clear workers are cancelled
        /// separately in OnClose.
        /// </summary>
        private void CancelWorkers()
        {
            SendRequestToPanelsFromView(generalStatusView, "cancelWorker");
            SendRequestToPanelsFromView(jobActivityStatusView, "cancelWorker");
            SendRequestToPanelsFromView(statisticsStatusView, "cancelWorker");
        }

        /// <summary>
        /// Collects the LogName of each entry, in order. Every entry must be a LogTableInfo;
        /// otherwise the as cast yields null and reading LogName throws.
        /// </summary>
        private List<string> GetLogsList(ArrayList logs)
        {
            List<string> logNames = new List<string>();

            for (int i = 0; i < logs.Count; i++)
            {
                logNames.Add((logs[i] as LogTableInfo).LogName);
            }

            return logNames;
        }

        /// <summary>
        /// Answers the getLogNames request with an object[3] of name lists for scanning logs,
        /// Windows event logs and event manager logs, in that order, so callers read the result by
        /// position. Any failure is logged and gives null instead.
        /// </summary>
        private object GetLogNames()
        {
            try
            {
                DbStructureInfo dbStructure = new DbStructureInfo();
                ArrayList currentLogs;

                currentLogs = dbStructure.GetLogTablesInfo(LogType.ScanningLog);
                List<string> scanningLogNames = GetLogsList(currentLogs);

                currentLogs = dbStructure.GetLogTablesInfo(LogType.WindowsEventLog);
                List<string> winEvtLogNames = GetLogsList(currentLogs);

                currentLogs = dbStructure.GetLogTablesInfo(LogType.EventManager);
                List<string> evtManagerLogNames = GetLogsList(currentLogs);

                return new object[] { scanningLogNames, winEvtLogNames, evtManagerLogNames };
            }
            catch (Exception ex)
            {
                LANDETROLog.LogError("Exception: {0}", ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Runs on backgroundWorkerRegisterObserver's thread. It registers only when
        /// ServiceStatusMonitorPanel reports the service running; a null answer, as when no panel
        /// matches, counts as not running, and then nothing happens.
        /// </summary>
        private void RegisterObserver()
        {
            try
            {
                object retVal = SendRequest(Name, "ServiceStatusMonitorPanel", "isServiceRunning", null);
                bool isRunning = (retVal != null) ? ((bool)retVal) : false;

                if (isRunning == true)
                {
                    // The flag is set before the remote calls, so a serviceStateChanged request
                    // meanwhile starts no second registration. Both failure paths set it back to
                    // false.
                    observerRegistered = true;

                    LANDETROLog.LogInfo("Registering observer...");

                    if (tcpChannel == null)
                    {
                        // The channel listens on tcpPort for the service's callbacks, and
                        // rejectRemoteRequests makes it refuse requests from other machines.
                        IDictionary channelProperties = new Hashtable();
                        channelProperties["port"] = tcpPort;
                        channelProperties["rejectRemoteRequests"] = true;

                        tcpChannel = new TcpChannel(channelProperties, null, null);

                        ChannelServices.RegisterChannel(tcpChannel, false);

                        // StatusObserver is a Singleton well-known type, so every callback from the
                        // service lands on one shared instance. Its events are static, which is why
                        // the handlers are attached to the type. Its URI can be registered only once.
                        RemotingConfiguration.RegisterWellKnownServiceType(typeof(StatusObserver),
                            "Observer", WellKnownObjectMode.Singleton);
                    }
                    else
                    {
                        // On later registrations, the existing channel is stopped and started
                        // again instead of being created and registered anew.
                        tcpChannel.StopListening(null);

                        tcpChannel.StartListening(null);
                    }

                    String providerUri = String.Format("tcp://localhost:{1}/{0}",
                        (MonitorDataManager.MONITOR_DATA_PROVIDER_URI), MonitorDataManager.MONITOR_DATA_PROVIDER_PORT);
                    // Activator.GetObject only builds a proxy and doesn't contact the service. An
                    // unreachable service therefore shows up as an exception from the
                    // RegisterObserver call, handled by the catch, rather than as null here.
                    MonitorDataProvider provider = (MonitorDataProvider)Activator.GetObject(
                        typeof(MonitorDataProvider), providerUri);

                    if (provider != null)
                    {
                        LANDETROLog.LogInfo("MonitorDataProvider.RegisterObserver started.");

                        provider.RegisterObserver(String.Format("tcp://localhost:{0}/Observer", tcpPort));

                        LANDETROLog.LogInfo("MonitorDataProvider.RegisterObserver ended.");
                    }
                    else
                    {
                        LANDETROLog.LogError("An null pointer exception occured while registering the observer.");

                        observerRegistered = false;

                        // retry limits the re-requests. Starting from 5, at most five failures in
                        // a row pass registerObserver to ServiceStatusMonitorPanel again, and a
                        // success sets it back to 5.
                        if (retry > 0)
                        {
                            SendRequest(Name, "ServiceStatusMonitorPanel", "registerObserver");

                            retry--;
                        }
                        return;
                    }

                    // Handlers are removed before being added, so running registration again
                    // leaves each one attached once instead of stacking copies on the static
                    // events. Removing a handler that isn't attached does nothing.
                    StatusObserver.OnJobInfoReceived -= new StatusObserver.JobInfoReceived(StatusObserver_OnJobInfoReceived);
                    StatusObserver.OnMachineStatsReceive -= new StatusObserver.MachineStatsReceived(StatusObserver_OnMachineStatsReceive);
                    StatusObserver.OnMessageReceived -= new StatusObserver.MessageReceived(StatusObserver_OnMessageReceived);
                    StatusObserver.OnSyslogMessagesInfoReceived -= new StatusObserver.SyslogMessagesInfoReceived(StatusObserver_OnSyslogMessagesInfoReceived);
                    StatusObserver.OnResetMonitorDataReceived -= new StatusObserver.ResetMonitorDataReceived(StatusObserver_OnResetMonitorDataReceived);
                    StatusObserver.OnStopMonitorReceived -= new StatusObserver.StopMonitorReceived(StatusObserver_OnStopMonitorReceived);

                    StatusObserver.OnJobInfoReceived += new StatusObserver.JobInfoReceived(StatusObserver_OnJobInfoReceived);
                    StatusObserver.OnMachineStatsReceive += new StatusObserver.MachineStatsReceived(StatusObserver_OnMachineStatsReceive);
                    StatusObserver.OnMessageReceived += new StatusObserver.MessageReceived(StatusObserver_OnMessageReceived);
                    StatusObserver.OnSyslogMessagesInfoReceived += new StatusObserver.SyslogMessagesInfoReceived(StatusObserver_OnSyslogMessagesInfoReceived);
                    StatusObserver.OnResetMonitorDataReceived += new StatusObserver.ResetMonitorDataReceived(StatusObserver_OnResetMonitorDataReceived);
                    StatusObserver.OnStopMonitorReceived += new StatusObserver.StopMonitorReceived(StatusObserver_OnStopMonitorReceived);

                    LANDETROLog.LogInfo("Observer registration completed succesfully.");

                    retry = 5;
                }
            }
            catch (System.Exception e)
            {
                LANDETROLog.LogError("Exception: {0}", e.Message);

                observerRegistered = false;

                if (retry > 0)
                {
                    SendRequest(Name, "ServiceStatusMonitorPanel", "registerObserver");
                    retry--;
                }
            }
        }

        /// <summary>
        /// Only clears observerRegistered. The channel stays registered and the handlers stay on
        /// the static events, which is why RegisterObserver restarts the existing channel and
        /// removes handlers before adding them.
        /// </summary>
        private void UnRegisterObserver()
        {
            try
            {
                observerRegistered = false;
            }
            catch (System.Exception e)
            {
                LANDETROLog.LogError("Exception: {0}", e.Message);
            }
        }

        /// <summary>
        /// Stop and Start around the Interval change make the new period count from now. While
        /// connected, the backend is polled every 300000 ms (5 minutes), and all data is reloaded
        /// once here.
        /// </summary>
        private void DatabaseConnectionEstablished()
        {
            timerDatabase.Stop();
            timerDatabase.Interval = 300000;
            timerDatabase.Start();

            RefreshData();
        }

        /// <summary>
        /// While disconnected, the backend is polled every 30000 ms (30 seconds), the designer's
        /// starting interval.
        /// </summary>
        private void DatabaseConnectionLost()
        {
            timerDatabase.Stop();
            timerDatabase.Interval = 30000;
            timerDatabase.Start();
        }

        #endregion Private methods

        /// <summary>
        /// Used by the clear and computer list workers on their background threads and by
        /// OnRequest's connection refresh.
        /// </summary>
        private DatabaseGateway databaseGateway = new DatabaseGateway();
        /// <summary>
        /// Port of the callback channel, kept unless the constructor reads a valid
        /// MonitorClientPort setting.
        /// </summary>
        private int tcpPort = 7788;
        /// <summary>
        /// Re-registration requests still allowed after failures; see RegisterObserver.
        /// </summary>
        private int retry = 5;
        /// <summary>
        /// True from the start of a registration until a failure, UnRegisterObserver or a stop
        /// message. serviceStateChanged checks it.
        /// </summary>
        private bool observerRegistered = false;
        /// <summary>
        /// Statistics panels still handling the current machine change; computerChangedFinished
        /// counts it down.
        /// </summary>
        private int statisticsPanels = 0;

        #region Observer event handlers

        /// <summary>
        /// Each machine statistics update goes to seven panels by name through SendRequest. A name
        /// that matches no panel is simply not delivered.
        /// </summary>
        private void StatusObserver_OnMachineStatsReceive(MachineStats stats)
        {
            SendRequest(Name, "ScanningDetailedStatusMonitorPanel", "machineStatsReceived", stats);
            SendRequest(Name, "GlobalEventCountMonitorPanel", "machineStatsReceived", stats);
            SendRequest(Name, "EventsCountByClassificationMonitorPanel", "machineStatsReceived", stats);
            SendRequest(Name, "EventsCountByLogType", "machineStatsReceived", stats);
            SendRequest(Name, "TodayEventsCountMonitorPanel", "machineStatsReceived", stats);
            SendRequest(Name, "WinEvtCountByEvtLog", "machineStatsReceived", stats);
            SendRequest(Name, "GlobalEventsCountClasiffMonitorPanel", "machineStatsReceived", stats);
        }

        /// <summary>
        /// Operational messages go only to the history panel.
        /// </summary>
        private void StatusObserver_OnMessageReceived(monitorop.MonitorData.Message message)
        {
            SendRequest(Name, "OperationalHistoryMonitorPanel", "messageReceived", message);
        }

        private void StatusObserver_OnSyslogMessagesInfoReceived(SyslogMessagesInfo syslogMessagesInfo)
        {
            SendRequest(Name, "SyslogMessageHistoryMonitorPanel", "syslogMessageReceived", syslogMessagesInfo);
        }

        /// <summary>
        /// Each job update goes to both job panels.
        /// </summary>
        private void StatusObserver_OnJobInfoReceived(JobInfo jobInfo)
        {
            SendRequest(Name, "ActiveJobsMonitorPanel", "jobInfoReceived", jobInfo);
            SendRequest(Name, "QueuedJobsMonitorPanel", "jobInfoReceived", jobInfo);
        }

        /// <summary>
        /// Has no body, so a reset message changes nothing on the page.
        /// </summary>
        private void StatusObserver_OnResetMonitorDataReceived(string machine)
        {
        }

        /// <summary>
        /// On a stop message, the page drops its registration flag, passes registerObserver to
        /// ServiceStatusMonitorPanel, and has both job panels reload.
        /// </summary>
        private void StatusObserver_OnStopMonitorReceived()
        {
            UnRegisterObserver();

            SendRequest(Name, "ServiceStatusMonitorPanel", "registerObserver");
            SendRequest(Name, "ActiveJobsMonitorPanel", "refreshData");
            SendRequest(Name, "QueuedJobsMonitorPanel", "refreshData");
        }
        #endregion Observer event handlers

        #region Event handlers

        /// <summary>
        /// Shows the general view unless its button is already checked. The other buttons are
        /// unchecked, panelMain is emptied (Controls.Clear removes controls without disposing them,
        /// so the views kept in fields are reused), and the view is docked to fill it with the
        /// shared context menu.
        /// </summary>
        private void btnGeneral_Click(object sender, EventArgs e)
        {
            ToolStripButton button = (ToolStripButton)sender;
            if (button.Checked == false)
            {
                UncheckToolbarButtons(button);

                panelMain.Controls.Clear();

                generalStatusView.Parent = panelMain;
                generalStatusView.Dock = DockStyle.Fill;
                generalStatusView.ContextMenuStrip = contextMenuStrip;

                generalStatusView.Focus();
            }
        }

        /// <summary>
        /// Same steps as btnGeneral_Click, for the job activity view.
        /// </summary>
        private void btnJobActivity_Click(object sender, EventArgs e)
        {
            ToolStripButton button = (ToolStripButton)sender;
            if (button.Checked == false)
            {
                UncheckToolbarButtons(button);

                panelMain.Controls.Clear();

                jobActivityStatusView.Parent = panelMain;
                jobActivityStatusView.Dock = DockStyle.Fill;
                jobActivityStatusView.ContextMenuStrip = contextMenuStrip;

                jobActivityStatusView.Focus();
            }
        }

        /// <summary>
        /// Same steps as btnGeneral_Click, for the statistics view.
        /// </summary>
        private void btnStatistics_Click(object sender, EventArgs e)
        {
            ToolStripButton button = (ToolStripButton)sender;
            if (button.Checked == false)
            {
                UncheckToolbarButtons(button);

                panelMain.Controls.Clear();

                statisticsStatusView.Parent = panelMain;
                statisticsStatusView.Dock = DockStyle.Fill;
                statisticsStatusView.ContextMenuStrip = contextMenuStrip;

                statisticsStatusView.Focus();
            }
        }

        /// <summary>
        /// Has no body, so choosing Refresh in the context menu does nothing here.
        /// </summary>
        private void refreshToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }

        private void EventsManagerStatusView_Load(object sender, EventArgs e)
        {
            // Creates the three views, each given this page, before any request is routed to their
            // panels.
            generalStatusView = new GeneralStatusView(this);
            jobActivityStatusView = new JobActivityStatusView(this);
            statisticsStatusView = new StatisticsStatusView(this);
            statisticsStatusView.OnComputerChanged += new StatisticsStatusView.ComputerChanged(statisticsStatusView_OnComputerChanged);
            // The views not shown yet get their windows now, so their panels can invoke on them.
            jobActivityStatusView.CreateControl();
            statisticsStatusView.CreateControl();

            // Calling the click handler with btnGeneral as sender shows the general view, since
            // the handler takes the button from sender.
            btnGeneral_Click(btnGeneral, e);

            timer.Start();
            timerDatabase.Start();

            SendRequest(Name, "ServiceStatusMonitorPanel", "refreshData");
            // This is the worker's first start, so there is no IsBusy check here.
            backgroundWorkerRegisterObserver.RunWorkerAsync();

            RefreshData();
        }

        private void backgroundWorkerRegisterObserver_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // All of RegisterObserver, including its SendRequest calls to panels, runs on the
            // worker thread.
            RegisterObserver();
        }

        /// <summary>
        /// Has no body; results and failures are handled inside RegisterObserver.
        /// </summary>
        private void backgroundWorkerRegisterObserver_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
        }

        private void statisticsStatusView_OnComputerChanged(string computerName)
        {
            // Sets the countdown to the view's child control count before telling every statistics
            // panel about the new machine, so computerChangedFinished can re-enable the combo once
            // all have reported.
            statisticsPanels = statisticsStatusView.Controls.Count;
            SendRequestToPanelsFromView(statisticsStatusView, "machineChanged", computerName);
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            // Every 5000 ms while the timer runs, the service and syslog server status panels
            // refresh.
            SendRequest(Name, "ServiceStatusMonitorPanel", "refreshData");
            SendRequest(Name, "SyslogServerStatusMonitorPanel", "refreshData");
        }

        private void timerDatabase_Tick(object sender, EventArgs e)
        {
            // Polls the backend panel at the interval set by the last connection state change.
            SendRequest(Name, "DatabaseBackendMonitorPanel", "refreshData");
        }

        private void timerHasSyslogLicence_Tick(object sender, EventArgs e)
        {
            try
            {
                // The designer sets no interval, so the default of 100 ms applies. The timer
                // disables itself on each tick and re-enables only while the licence shared object
                // is still null. The value thus reaches the two syslog panels once, and polling
                // stops until OnSelect starts it again.
                timerHasSyslogLicence.Enabled = false;

                object hasSyslogLicenceValue = Framework.GetSharedObject("licHasSyslog");

                if (hasSyslogLicenceValue != null)
                {
                    SendRequest(Name, "SyslogMessageHistoryMonitorPanel", "hasSyslogLicence", hasSyslogLicenceValue);
                    SendRequest(Name, "SyslogServerStatusMonitorPanel", "hasSyslogLicence", hasSyslogLicenceValue);
                }
                else
                {
                    timerHasSyslogLicence.Enabled = true;
                }
            }
            catch (Exception ex)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
            }
        }

        private void backgroundWorkerClearMessages_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Failures are only logged, and the completion handler runs either way and
                // restores the page.
                databaseGateway.ClearMessages();
            }
            catch (Exception ex)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
            }
        }

        private void backgroundWorkerClearMessages_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // Runs on the UI thread after the worker ends, whatever the outcome. It undoes the
                // wait state set in SendRequest, clears the status bar and reloads the message
                // history panel.
                UseWaitCursor = false;
                panelMain.Enabled = true;

                Framework.SetStatusBar("", -1, false);

                SendRequest(Name, "OperationalHistoryMonitorPanel", "refreshData");
            }
            catch (Exception ex)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
            }
        }

        private void backgroundWorkerClearStatistics_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // An empty name asks the gateway to clear statistics of all machines, matching the
                // null or empty list[0] case in SendRequest.
                string machineName = "";
                if (e.Argument != null)
                {
                    machineName = (string)e.Argument;
                }

                databaseGateway.ClearStatistics(machineName);
            }
            catch (Exception ex)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
            }
        }

        private void backgroundWorkerClearStatistics_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // Restores the page as the messages handler does, then reloads the seven panels
                // that also receive machine statistics.
                UseWaitCursor = false;
                panelMain.Enabled = true;

                Framework.SetStatusBar("", -1, false);

                SendRequest(Name, "GlobalEventCountMonitorPanel", "refreshData");
                SendRequest(Name, "EventsCountByClassificationMonitorPanel", "refreshData");
                SendRequest(Name, "EventsCountByLogType", "refreshData");
                SendRequest(Name, "WinEvtCountByEvtLog", "refreshData");
                SendRequest(Name, "TodayEventsCountMonitorPanel", "refreshData");
                SendRequest(Name, "ScanningDetailedStatusMonitorPanel", "refreshData");
                SendRequest(Name, "GlobalEventsCountClasiffMonitorPanel", "refreshData");
            }
            catch (Exception ex)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
            }
        }

        private void backgroundWorkerGetComputersList_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // On failure e.Result is never set, so the completion handler receives null and
                // passes it on.
                List<string> computersList = databaseGateway.GetComputersList();
                e.Result = computersList;
            }
            catch (Exception ex)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
            }
        }

        private void backgroundWorkerGetComputersList_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // The list goes to the statistics view's Computers property and to the scanning
                // detail panel.
                List<string> computersList = (List<string>)e.Result;

                statisticsStatusView.Computers = computersList;
                SendRequest(Name, "ScanningDetailedStatusMonitorPanel", "refreshComputerList", computersList);
            }
            catch (Exception ex)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
            }
        }
        #endregion Event handlers

        #region PageLight members
        public override void OnSelect()
        {
            try
            {
                // Runs each time the page is selected, starting both polling timers and the
                // licence timer.
                Framework.SetStatusBar("", -1, false);

                timer.Start();
                timerDatabase.Start();
                timerHasSyslogLicence.Start();
            }
            catch (Exception e)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", e.Message);
            }
        }

        public override void OnLeave()
        {
            try
            {
                // Stops the two polling timers while the page isn't shown; the licence timer
                // disables itself once it has found the value.
                timer.Stop();
                timerDatabase.Stop();
            }
            catch (Exception e)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", e.Message);
            }
        }

        public override void OnClose()
        {
            // On close, polling stops and running clear workers are asked to cancel; CancelAsync
            // only sets CancellationPending. Then the registration flag is cleared and every panel
            // is told to cancel its worker.
            timer.Stop();
            timerDatabase.Stop();

            if (backgroundWorkerClearMessages.IsBusy == true)
            {
                backgroundWorkerClearMessages.CancelAsync();
            }

            if (backgroundWorkerClearStatistics.IsBusy == true)
            {
                backgroundWorkerClearStatistics.CancelAsync();
            }

            UnRegisterObserver();

            CancelWorkers();
        }

        public override object OnRequest(string senderId, string method, params object[] list)
        {
            try
            {
                // Handles requests sent to the page from outside. Any method other than the two
                // below is ignored, and the result is always null.
                LANDETROLog.LogInfo("EventsStatusManager received '{0}' request.", method);

                if (String.Compare(method, "refreshConnection", true) == 0)
                {
                    // IsDatabaseConfigured is logged before and after the connection string and
                    // the connection are rebuilt. All data is then reloaded, with
                    // refreshConnection passed on to the panels.
                    LANDETROLog.LogInfo("Database configured {0}.", DatabaseGateway.IsDatabaseConfigured);
                    DatabaseGateway.GetNewConnectionString();
                    databaseGateway.RefreshConnection();
                    LANDETROLog.LogInfo("Database configured {0}.", DatabaseGateway.IsDatabaseConfigured);

                    RefreshData("refreshConnection");
                }
                else if (String.Compare(method, "refreshComputerList", true) == 0)
                {
                    // Reloads the computer list only if no load is already running.
                    if (backgroundWorkerGetComputersList.IsBusy == false)
                    {
                        backgroundWorkerGetComputersList.RunWorkerAsync();
                    }
                }
            }
            catch (Exception e)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", e.Message);
            }
            return null;
        }
        #endregion
    }
}

/*
 * Lists the service's messages with the newest at the top. A refreshData request reloads the list
 * on a background worker. The worker asks the database panel whether it is connected, then reads
 * the newest 100 rows of MESSAGES into Message objects. The completion handler then replaces the
 * list with those messages in the order they were read. Between refreshes, each messageReceived
 * request inserts one live message at the top on the panel's thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Windows.Forms;
using EventsManagerStatus.DatabaseModel;
using EventsManagerStatus.Properties;
using GarreNo;
using monitorop.MonitorData;
using Message = monitorop.MonitorData.Message;

namespace EventsManagerStatus.MonitorPanels
{
    /// <summary>
    /// Operational History monitor panel: the service's messages, newest first: the last ones of
    /// the MESSAGES table on refreshData (while the database panel reports a connection), then each
    /// message the observer brings. Its menu clears the messages through the page.
    /// </summary>
    public class OperationalHistoryMonitorPanel : ListMonitorPanel
    {
        /// <summary>
        /// ORDER BY ID DESC brings the newest rows first and TOP 100 caps the load. The column
        /// order here is what the reader's indexes 0 to 4 rely on.
        /// </summary>
        private const string query = "SELECT TOP 100 [TIMESTAMP], TYPE, SOURCE, MACHINE, MESSAGE FROM MESSAGES ORDER BY ID DESC";

        private BackgroundWorker backgroundWorkerRefreshData;
        /// <summary>
        /// One gateway serves every refresh. A refreshData request with the refreshConnection
        /// argument renews its connection first.
        /// </summary>
        private DatabaseGateway databaseGateway = new DatabaseGateway();

        public OperationalHistoryMonitorPanel()
            : base("Time", "Type", "Source", "Computer", "Message")
        {
            // Column 4 is Message, widened from the 120 pixels the base gives every column.
            listView.Columns[4].Width = 400;
            ContextMenuStrip contextMenuStrip = new ContextMenuStrip();
            // The list itself is not cleared here; the request goes out with an empty recipient.
            contextMenuStrip.Items.Add("Clear Messages", null, delegate { PanelsCreator.SendRequest(Name, "", "clearMessages"); });
            listView.ContextMenuStrip = contextMenuStrip;
            backgroundWorkerRefreshData = new BackgroundWorker();
            backgroundWorkerRefreshData.WorkerSupportsCancellation = true;
            backgroundWorkerRefreshData.DoWork += new DoWorkEventHandler(backgroundWorkerRefreshData_DoWork);
            backgroundWorkerRefreshData.RunWorkerCompleted += new RunWorkerCompletedEventHandler(backgroundWorkerRefreshData_RunWorkerCompleted);
            Name = "OperationalHistoryMonitorPanel";
            Title = "Operational History";
            TitleIcon = Resources.war;
        }

        /// <summary>
        /// index picks the row: 0 puts the message on top, as live messages need. Items.Count
        /// appends, which keeps the query's newest-first order during a refresh. Any type other
        /// than Error or Warning shows as Information.
        /// </summary>
        private void AddMessage(Message message, int index)
        {
            string type = (message.Type == MessageType.Error) ? "Error" : (message.Type == MessageType.Warning) ? "Warning" : "Information";
            listView.Items.Insert(index, new ListViewItem(new string[] { message.TimeStamp.ToString(), type,
                ScanningDetailedStatusMonitorPanel.GetSource(message.Source), message.Machine, message.MessageText }));
        }

        private void backgroundWorkerRefreshData_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Runs on the worker thread. If the database panel reports no connection, e.Result
                // stays null and the completion handler keeps the current list.
                if ((bool)PanelsCreator.SendRequest(Name, "DatabaseBackendMonitorPanel", "isConnected", null))
                {
                    List<Message> messages = new List<Message>();
                    databaseGateway.CmdText = query;
                    SqlDataReader reader = databaseGateway.GetData();
                    while (reader.Read())
                    {
                        Message message = new Message();
                        message.TimeStamp = reader.GetDateTime(0);
                        // TYPE and SOURCE are stored as integers and cast straight to the enums. A
                        // NULL MACHINE or MESSAGE leaves that field unset.
                        message.Type = (MessageType)reader.GetInt32(1);
                        message.Source = (MessageSource)reader.GetInt32(2);
                        if (!reader.IsDBNull(3))
                            message.Machine = reader.GetString(3);
                        if (!reader.IsDBNull(4))
                            message.MessageText = reader.GetString(4);
                        messages.Add(message);
                    }
                    reader.Close();
                    e.Result = messages;
                }
            }
            catch (Exception ex)
            {
                // A failure in the request or the read is only logged. e.Result then stays unset,
                // so the list on screen is kept.
                LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
            }
        }

        private void backgroundWorkerRefreshData_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Runs back on the thread that started the worker, which is why the ListView is
            // touched here and not in DoWork.
            if (e.Result != null)
            {
                listView.Items.Clear();
                foreach (Message message in (List<Message>)e.Result)
                    AddMessage(message, listView.Items.Count);
            }
        }

        public override object OnRequest(string senderId, string method, params object[] list)
        {
            if (string.Compare(method, "refreshData", true) == 0)
            {
                // An optional first argument of "refreshConnection", in any case, renews the
                // connection before the load. Other arguments are ignored.
                if (list.Length > 0 && string.Compare(list[0] as string, "refreshConnection", true) == 0)
                {
                    databaseGateway.RefreshConnection();
                }
                // A refresh that arrives during a load is dropped, not queued, because
                // RunWorkerAsync throws on a busy worker.
                if (!backgroundWorkerRefreshData.IsBusy)
                {
                    backgroundWorkerRefreshData.RunWorkerAsync();
                }
            }
            else if (string.Compare(method, "messageReceived", true) == 0)
            {
                // Live messages arrive on remoting threads, so the insert is marshalled to the
                // panel's thread.
                OnPanelThread(delegate { AddMessage((Message)list[0], 0); });
            }
            else if (string.Compare(method, "cancelWorker", true) == 0)
            {
                if (backgroundWorkerRefreshData.IsBusy)
                {
                    backgroundWorkerRefreshData.CancelAsync();
                }
            }
            // Every request returns null, and unknown methods are ignored.
            return null;
        }
    }
}

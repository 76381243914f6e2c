 /*
  * Runs a localhost-only .NET Remoting TCP server that exposes MonitorDataProvider as a singleton,
  * plus a background thread that drains a shared queue of notification objects. Producers call
  * AddNotificationObject, which enqueues only while the server is marked running. Every 200 ms the
  * worker moves queued items out under a lock on the class's Type object, then dispatches each by
  * runtime type to MonitorDataProvider notifications and a DbWriter batch. StopRemotingServer
  * clears the running flag, which makes the worker leave its loop, raise the stop notification and
  * shut down the writer.
  */
 using System;
 using System.Collections;
 using System.Threading;
 using GarreNo;

namespace monitorop
{
    public class MonitorDataManager
    {
        /// <summary>
        /// Name under which the singleton service is registered; remote clients must request the
        /// same URI.
        /// </summary>
        public static string MONITOR_DATA_PROVIDER_URI = "MonitorDataProviderUri";
        /// <summary>
        /// Default port, replaced by the static constructor when the settings supply a parseable
        /// value.
        /// </summary>
        public static int    MONITOR_DATA_PROVIDER_PORT = 7787;

        /// <summary>
        /// Held so StopRemotingServer can stop listening and unregister the channel; null when the
        /// server is not running.
        /// </summary>
        private static System.Runtime.Remoting.Channels.Tcp.TcpChannel m_channel = null;

        // we are saving messages here and not in the db directly because of potential performance issues.
        private static Queue m_messages = new Queue();
        
        /// <summary>
        /// A new worker thread is created on each successful server start.
        /// </summary>
        private static Thread m_dataProcessingThread;

        /// <summary>
        /// Gate shared by all methods: items are accepted only while true, and the worker exits
        /// once it reads false.
        /// </summary>
        private static bool m_serverRunning = false;

        /// <summary>
        /// Set by FlushData and reset by the worker, so several flush requests made within one
        /// cycle collapse into a single DbWriter flush.
        /// </summary>
        private static bool m_flushData = false;        

        /// <summary>
        /// Runs once before the first use of the class. Any failure, such as a missing setting or
        /// text that Int32.Parse rejects, is only logged, and the port stays 7787.
        /// </summary>
        static MonitorDataManager()
        {
           try
           {
              LANDETROLog.LogEntry(LANDETROLogType.gfilogtypeInformation, "Attemting to get port from settings");            
              selmcrmi.Settings s = new selmcrmi.Settings();
              s.SetModule("monitor");
              int serverPort = Int32.Parse(s.GetString("MonitorServerPort"));
              MONITOR_DATA_PROVIDER_PORT = serverPort;
              LANDETROLog.LogEntry(LANDETROLogType.gfilogtypeInformation, "Fetched port {0} from crmi.", serverPort);           
           }
          catch(Exception exc2)
           {
               LANDETROLog.LogEntry(LANDETROLogType.gfilogtypeInformation, "Unhandled exception: {0}", exc2.Message);
           }
          
        }

        

        public static void StartRemotingServer()
        {
            try
            {
                // Repeat calls while running do nothing, so a second channel is never opened on
                // the same port.
                if (!m_serverRunning)
                {
                    LANDETROLog.LogEntry(LANDETROLogType.gfilogtypeInformation, "Registering channel");
                    IDictionary channelProperties = new Hashtable();
                    channelProperties["port"] = MONITOR_DATA_PROVIDER_PORT;
                    // The console reaches the monitor at localhost, so callers from other hosts are refused.
                    channelProperties["rejectRemoteRequests"] = true;
                    m_channel = new System.Runtime.Remoting.Channels.Tcp.TcpChannel(channelProperties, null, null);
                    // The false argument registers the channel without the ensureSecurity option.
                    System.Runtime.Remoting.Channels.ChannelServices.RegisterChannel(m_channel, false);

                    LANDETROLog.LogEntry(LANDETROLogType.gfilogtypeInformation, "Registering service");
                    // Singleton mode means one MonitorDataProvider instance serves every remote
                    // call.
                    System.Runtime.Remoting.RemotingConfiguration.RegisterWellKnownServiceType(typeof(MonitorDataProvider), MONITOR_DATA_PROVIDER_URI, System.Runtime.Remoting.WellKnownObjectMode.Singleton);

                    // Set before the thread starts, so the worker's first check sees true and does
                    // not exit at once.
                    m_serverRunning = true;
                    LANDETROLog.LogEntry(LANDETROLogType.gfilogtypeInformation, "Starting processing thread");
                    StartDataProcessingThread();
                    LANDETROLog.LogEntry(LANDETROLogType.gfilogtypeInformation, "Start remoting server completed");
                }
            }
            catch (Exception exc)
            {
                // If the failure happens before the flag is set, a later call attempts the whole
                // registration again.
                LANDETROLog.LogEntry(LANDETROLogType.gfilogtypeError, "Unhandled exception on starting remote server: {0}", exc.Message);
            }
        }        

        /// <summary>
        /// Clearing the flag ends the worker at its next check, which comes within about one 200 ms
        /// cycle.
        /// </summary>
        public static void StopRemotingServer()
        {
            lock (typeof(MonitorDataManager))
            {
                LANDETROLog.LogInfo("Stop listening");
                if (m_channel != null)
                {
                    m_channel.StopListening(null);
                    System.Runtime.Remoting.Channels.ChannelServices.UnregisterChannel(m_channel);
                }
                LANDETROLog.LogInfo("Stop listening ok");
                m_channel = null;
                m_serverRunning = false;
            }
            // Called after the lock is released, so it does not hold up producers or the worker.
            selmcrmi.ConfigurationChanges.UpdateLastChangeDateForModule();
        }

        private static void StartDataProcessingThread()
        {
            try
            {
                m_dataProcessingThread = new Thread(new ThreadStart(DataProcessingThread));
                m_dataProcessingThread.Start();
            }
            catch (Exception x)
            {
                LANDETROLog.LogEntry(LANDETROLogType.gfilogtypeError, "Error starting thread: {0}", x.Message);
            }
        }

        /// <summary>
        /// Objects offered while the server is stopped are dropped without any log entry.
        /// </summary>
        public static void AddNotificationObject(Object notificationObject)
        {
            lock (typeof (MonitorDataManager))
            {
                if (m_serverRunning)
                {
                    Messages.Enqueue(notificationObject);
                }
            }
        }        

        /// <summary>
        /// Only requests a flush; the DbWriter flush itself happens later on the worker thread.
        /// </summary>
        public static void FlushData()
        {
            lock (typeof (MonitorDataManager))
            {
                m_flushData = true;               
            }
        }

        /// <summary>
        /// The DbWriter is created here and used only by this thread, from the first item until
        /// ShutDown.
        /// </summary>
        private static void DataProcessingThread()
        {
            DbWriter dbWriter = new DbWriter();
            // The loop condition uses this local copy, which is refreshed under the lock, instead
            // of reading the shared field directly.
            bool serverRunning = true;                     

            while (serverRunning)
            {
                // Obtain server running state.
                lock (typeof (MonitorDataManager))
                {
                    serverRunning = m_serverRunning;                    
                }                

                // Stop thread if server stopped.
                if (!serverRunning)
                {
                    LANDETROLog.LogEntry(LANDETROLogType.gfilogtypeInformation, "Stopping processing thread ");
                    break;
                }                                

                // Release processor for a short while.
                Thread.Sleep(200);

                // List with objects to process.
                ArrayList objectsToProcess = new ArrayList();

                // Save all messages in the queue to the database.
                lock (typeof (MonitorDataManager))
                {
                    // The whole queue is drained under the lock, but items are dispatched after
                    // the lock is released, so slow notification handlers do not block
                    // AddNotificationObject.
                    while (Messages.Count > 0)
                    {
                        Object message = Messages.Dequeue();
                        objectsToProcess.Add(message);
                    }

                    // Flush data to database.
                    if (m_flushData)
                    {
                        m_flushData = false;
                        // The flush runs while the lock is held, so producers wait until it
                        // finishes.
                        dbWriter.FlushData();
                    }
                }

                // Process all messages from the list.
                foreach (Object oProcessed in objectsToProcess)
                {
                    LANDETROLog.LogEntry(LANDETROLogType.gfilogtypeInformation, "Processing one message of type: {0}", oProcessed.GetType().Name);
                    // Message and MachineStats items are both announced and batched for the
                    // database. JobInfo and SyslogMessagesInfo items are only announced. A string
                    // is passed to both the reset notification and ResetMachineStats.
                    if (oProcessed is MonitorData.Message)
                    {
                        // Raise new message received event.
                        MonitorDataProvider.NotifyMessageRecevied((MonitorData.Message) oProcessed);

                        // Add message to batch.
                        dbWriter.AddMessage(oProcessed);
                    }                    
                    else if (oProcessed is MonitorData.JobInfo)
                    {
                        // Raise job info received event.
                        MonitorDataProvider.NotifyJobInfoRecevied((MonitorData.JobInfo) oProcessed);
                    }
                    else if (oProcessed is MonitorData.MachineStats)
                    {
                        // Raise machine stats received event.
                        MonitorDataProvider.NotifyMachineStatsReceived((MonitorData.MachineStats) oProcessed);

                        // Add machine stats to batch.
                        dbWriter.AddMessage(oProcessed);
                    }                 
                    else if (oProcessed is MonitorData.SyslogMessagesInfo)
                    {
                        // Raise syslog messages info received event.
                        MonitorDataProvider.NotifySyslogMessagesInfoRecevied((MonitorData.SyslogMessagesInfo) oProcessed);
                    }
                    else if (oProcessed is string)
                    {
                        MonitorDataProvider.NotifyResetMonitorDataRecevied((string)oProcessed);
                        dbWriter.ResetMachineStats((string)oProcessed);
                    }
                    else
                    {
                        // Only items of unrecognised types reach this log line, so it does not
                        // mark completion for the handled types.
                        LANDETROLog.LogEntry(LANDETROLogType.gfilogtypeInformation, "End processing one message of type: {0}", oProcessed.GetType().Name);
                    }
                }

                // Clear processed messages.
                objectsToProcess.Clear();
            }

            // Reached only after the loop sees the server stopped, so the stop notification is
            // raised after all drained items have been dispatched.
            MonitorDataProvider.NotifyStopMonitor();
            dbWriter.ShutDown();
        }

        /// <summary>
        /// Returns the shared queue itself; AddNotificationObject and the worker access it only
        /// while holding the class-type lock.
        /// </summary>
        public static Queue Messages
        {
            get
            {
                return m_messages;
            }
        }
    }
}

using System;
using selmcrmi;
using GarreNo;
using LogicProcessorPlugin;
using LogicProcessorDP;
using System.Collections;
using System.Runtime.InteropServices;
using monitorop;
using MonitorData = monitorop.MonitorData;

namespace SyslogCollectorPlugin
{
	/// <summary>
	/// Summary description for SyslogCollectorPlugin.
	/// </summary>
	public class SyslogCollectorPlugin : IPluginInterface
	{
		private LogicProcessorPlugin.LogicProcessorPlugin m_lp = null;
		private System.Threading.Thread m_thread = null;
		private bool m_runThread = false;
		private bool m_isThreadRunning = false;
		private IPluginInterface m_sp = null;
		private SyslogCollectorWr.SyslogCollectorWr m_syslogCollectorWr = null;
		private Guid m_processorId;
		private int m_syslogServerPort;
		private System.Int32 m_sleepTime;
		private System.Int32 m_timeOut;
		private System.Int32 m_eventsToProcess;
		private System.Int32 m_overloadWarning;

        public SyslogCollectorPlugin()
		{
		}

		#region IPluginInterface Members

		// This method is invoked to process one of the supported protocols.
		public object ProcessData(System.String dataProtocol, System.Object inputObject, 
			System.Boolean expectResults, System.String senderName, System.Boolean sync)
		{
			// initializes the output object to an error result ...
			object outputObject = 4294967295ul;
			ResStrings resStrings = new ResStrings();
			resStrings.SetModule("monitor");

			try
			{
				LANDETROLog.LogEntry(LANDETROLogType.ltDebug, "Syslog process data");

				string outputString;
				MonitorData.Message msg;

				// Checks if we have been requested to start the syslog
				if(dataProtocol == typeof(SyslogDataProtocols.SyslogStartServer).Name)
				{
					outputString = resStrings.GetString("ID_SYSLOG_START_SERVER");
					msg = new MonitorData.Message();
					msg.JobId = "N/A";
					msg.LogName = "Syslog";
					msg.Machine = "N/A";
					msg.MessageText = outputString;
					msg.Source = MonitorData.MessageSource.msSyslog;
					msg.TimeStamp = DateTime.Now;
					msg.Type = MonitorData.MessageType.mtInformation;
					MonitorDataManager.AddNotificationObject(msg);

					ConfigNVPs configNVPs = new ConfigNVPs();
					System.Collections.Generic.Dictionary<string,string> settings = 
						configNVPs.GetConfigNVPsForModule("syslogConfiguration");
					// int.Parse throws on a missing or non-numeric setting, and the catch below
					// then returns the error result; the start notice has already been posted by
					// then.
					int enabled = int.Parse(settings["enabled"]);
					int port = int.Parse(settings["port"]);
					this.EventsToProcess = int.Parse(settings["eventsToProcess"]);
					this.TimeOut = int.Parse(settings["timeOut"]);
					this.SleepTime = int.Parse(settings["timeToSleep"]);
					this.OverloadWarning = int.Parse(settings["overloadWarning"]);

					// checks if the syslog has to be started ...
					if(1 == enabled)
					{
						// Only the first start creates a worker. The setting values above are
						// written again on every start request, and the running worker picks up
						// the new SleepTime, TimeOut, EventsToProcess and OverloadWarning on its
						// next pass.
						if(null == this.m_thread)
						{
							this.SyslogServerPort = port;
							this.m_runThread = true;
							this.m_thread = new System.Threading.Thread(new System.Threading.ThreadStart(this.SyslogServerThread));
							this.m_thread.Start();
							outputObject = 0ul;
						}
						else
						{
							// the thread has been already started ..
							outputObject = 1ul;
						}					
					}
				}
				else if(dataProtocol == typeof(SyslogDataProtocols.SyslogStopServer).Name)
				{
					outputString = resStrings.GetString("ID_SYSLOG_STOP_SERVER");
					msg = new MonitorData.Message();
					msg.JobId = "N/A";
					msg.LogName = "Syslog";
					msg.Machine = "N/A";
					msg.MessageText = outputString;
					msg.Source = MonitorData.MessageSource.msSyslog;
					msg.TimeStamp = DateTime.Now;
					msg.Type = MonitorData.MessageType.mtInformation;
					MonitorDataManager.AddNotificationObject(msg);

					// checks if the syslog it is running
					if(null != this.m_thread)
					{
						// Changes to m_runThread and m_isThreadRunning are made under lock(this)
						// in both threads; the worker reads the flag only at the end of a pass, so
						// it can still finish one sleep and one batch after the stop request.
						lock(this)
						{
							this.m_runThread = false;
						}

						// checks if the caller needs to wait 
						if(sync)
						{
							// This busy-waits on m_isThreadRunning with no sleep, so a synchronous
							// stop keeps the caller's thread spinning until the worker has stopped
							// listening and released its processor.
							bool isThreadRunning = true;
							while(isThreadRunning)
							{
								// waits until the thread is going down ..
								lock(this)
								{
									isThreadRunning = this.m_isThreadRunning;
								}
							}
						}

						// m_thread is cleared even when sync is false: a start that must follow the
						// old worker's end (a restart on another port) comes after a synchronous stop.
						this.m_thread = null;
						
						outputObject = 0ul;
					}
					else
					{
						// the thread has not been started ..
						outputObject = 1ul;
					}
				}
				
			}
			catch(Exception exception)
			{
				LANDETROLog.LogEntry(LANDETROLogType.ltDebug, "Unhandled exception on syslog process data: {0}", exception.Message);
			}

			return outputObject;
		}

		// This method is invoked to perform initializations. Ideally, the host software will
		//  invoke this method AFTER all communications between plugins are established.
		public ulong Initialize(object initializeObject)
		{
			LANDETROLog.LogEntry(LANDETROLogType.ltDebug, "Initializing syslog plugin.");

			// The same configuration object goes to the embedded logic processor, which also
			// registers its protocols and service provider on it.
			ConfigurationObject configObject = (ConfigurationObject) initializeObject;
			configObject.DataProtocols.Add(typeof(SyslogDataProtocols.SyslogStartServer).Name);
			configObject.DataProtocols.Add(typeof(SyslogDataProtocols.SyslogStopServer).Name);
			this.m_sp = configObject.ServiceProvider;
			this.m_lp = new LogicProcessorPlugin.LogicProcessorPlugin();
			this.m_lp.Initialize(initializeObject);
			return 0ul;
		}

		public string ImplementorName
		{
			get
			{
				return "Syslog collector plug-in";
			}
		}


		public ulong UnInitialize(object uninitializeObject)
		{
			return 0ul;
		}

		#endregion

		// An exception on this thread would end the whole service; it ends only the server.
		private void SyslogServerThread()
		{
			try
			{
				this.SyslogServer();
			}
			catch(Exception exception)
			{
				LANDETROLog.LogEntry(LANDETROLogType.ltError, "Unhandled exception on the syslog server: {0}", exception.Message);
				if(null != this.m_syslogCollectorWr)
				{
					this.m_syslogCollectorWr.StopListening();
				}
				lock(this)
				{
					this.m_isThreadRunning = false;
				}
			}
		}

		private unsafe void SyslogServer()
		{
			// marks the thread as running ...
			lock(this)
			{
				// This is set before the processor and listener exist, so a synchronous stop also
				// waits for a worker that is still starting up.
				this.m_isThreadRunning = true;
			}

			// creates a new logic processor and retrieves its id
			LogicProcessorDP.CreateLogicProcessor createProc = new LogicProcessorDP.CreateLogicProcessor();
			createProc.Type = LogicProcessorDP.ProcessorType.Syslog;
			LogicProcessorDP.CreateLogicProcessorResults createProcResults = 
				(LogicProcessorDP.CreateLogicProcessorResults) this.m_lp.ProcessData(typeof(LogicProcessorDP.CreateLogicProcessor).Name,
				createProc, true, this.ImplementorName, true);
			this.m_processorId = createProcResults.ProcessorId;

			// creates a new instance of syslogcollectorWrapper
			this.m_syslogCollectorWr = new SyslogCollectorWr.SyslogCollectorWr();
			LANDETROLog.LogEntry(LANDETROLogType.ltDebug, "Initializing and starting server");
			this.m_syslogCollectorWr.Initialize(this.SyslogServerPort);
			this.m_syslogCollectorWr.StartListening();
			
			// create the hashtable associated to the syslog socket
			bool isRunning = true;
			Hashtable syslogDictionary = new Hashtable();
			Int32 secondsSinceLastEvent = this.TimeOut;
			Int32 eventsToProcess = this.EventsToProcess;

			ResStrings resStrings = new ResStrings();
			resStrings.SetModule("monitor");

			// initializes the last settings change date
			DateTime lastSettingsChangeDate = DateTime.Now;
			Int64 settingsCheckCounter = 0;
            
			// process events while it is running ...
			while(isRunning)
			{
				System.Threading.Thread.Sleep(this.SleepTime);
				secondsSinceLastEvent -= this.SleepTime;

				// Once TimeOut milliseconds of sleeps pass with no batch, the limit drops to 1 so
				// a single waiting message is handed over instead of sitting until a full batch
				// arrives. A batch resets both the countdown and the limit. Example: TimeOut 5000
				// and SleepTime 100 gives 50 quiet loops before the drop.
				if(0 >= secondsSinceLastEvent)
				{
					eventsToProcess = 1;
				}

				// check if settings has changed only each 1000 tries ...
				settingsCheckCounter++;
				// The change date is read only on every 1000th pass, so with SleepTime 100 a
				// settings change is noticed about 100 seconds later at most.
				if(0 == (settingsCheckCounter % 1000))
				{
					settingsCheckCounter = 0;
                    DateTime settingsChangeDate = ConfigurationChanges.GetLastChangeDateForModule("esmui.exe");
					// The old processor is released before the new one is created, and
					// m_processorId is replaced only after creation returns, so later batches go
					// to the new processor.
					if(settingsChangeDate > lastSettingsChangeDate)
					{
						LANDETROLog.LogEntry(LANDETROLogType.ltDebug, "Settings changes detected ... recreating logic processor ...");
						lastSettingsChangeDate = settingsChangeDate;
						LogicProcessorDP.ReleaseLogicProcessor relProc = new LogicProcessorDP.ReleaseLogicProcessor();
						relProc.ProcessorId = this.m_processorId;
						this.m_lp.ProcessData(typeof(LogicProcessorDP.ReleaseLogicProcessor).Name,
							relProc, false, this.ImplementorName, false);
						createProc = new LogicProcessorDP.CreateLogicProcessor();
						createProc.Type = LogicProcessorDP.ProcessorType.Syslog;
						createProcResults = 
							(LogicProcessorDP.CreateLogicProcessorResults) this.m_lp.ProcessData(typeof(LogicProcessorDP.CreateLogicProcessor).Name,
							createProc, true, this.ImplementorName, true);
						this.m_processorId = createProcResults.ProcessorId;
					}
				}

				// eventsToProcess goes in as the batch limit and comes back as the number actually
				// received, which is why it is read again below for the throughput and overload
				// notices and then reset to EventsToProcess for the next call.
				IntPtr events = (IntPtr) this.m_syslogCollectorWr.GetReceivedEvents(&eventsToProcess);
				if(IntPtr.Zero != events)
				{
					if(eventsToProcess > 0)
					{
						string outputString = resStrings.GetFormatedString("ID_SYSLOG_MESSAGES_PROCESSED", eventsToProcess);
						MonitorData.Message msg = new MonitorData.Message();
						msg.JobId = "N/A";
						msg.LogName = "Syslog";
						msg.Machine = "N/A";
						msg.MessageText = outputString;
						msg.Source = MonitorData.MessageSource.msSyslog;
						msg.TimeStamp = DateTime.Now;
						msg.Type = MonitorData.MessageType.mtInformation;
						MonitorDataManager.AddNotificationObject(msg);
					}

					// check if the maximum events to process per time is not reached 
					if (eventsToProcess > OverloadWarning)
					{					
						string outputString1 = resStrings.GetString("ID_SYSLOG_ERROR_OVERLOAD");
						MonitorData.Message msg1 = new MonitorData.Message();
						msg1.JobId = "N/A";
						msg1.LogName = "Syslog";
						msg1.Machine = "N/A";
						msg1.MessageText = outputString1;
						msg1.Source = MonitorData.MessageSource.msSyslog;
						msg1.TimeStamp = DateTime.Now;
						msg1.Type = MonitorData.MessageType.mtWarning;
						MonitorDataManager.AddNotificationObject(msg1);
					}

					secondsSinceLastEvent = TimeOut;
					int received = eventsToProcess;
					eventsToProcess = EventsToProcess;

					// process data from syslog
					LogicProcessorDP.ProcessEvents procEvents = new LogicProcessorDP.ProcessEvents();
					procEvents.ProcessorId = this.m_processorId;
					procEvents.Data = events;
					LogicProcessorDP.ProcessEventsResults procResults = this.m_lp.ProcessData(typeof(LogicProcessorDP.ProcessEvents).Name, procEvents, true, 
										  this.ImplementorName, true) as LogicProcessorDP.ProcessEventsResults;

					// reports the batch: the messages received, those stored (an answer that is no
					// result stored none) and the rest as rejected
					MonitorData.SyslogMessagesInfo info = new MonitorData.SyslogMessagesInfo();
					info.TimeStamp = DateTime.Now;
					info.Machine = Environment.MachineName;
					info.MessagesCount = received;
					if (procResults != null)
					{
						foreach (LogicProcessorDP.ComputerEventsCount computer in procResults.ComputersInfo)
							info.ArchivedMessagesCount += computer.EntriesNo;
					}
					info.MessagesRejected = received - info.ArchivedMessagesCount;
					MonitorDataManager.AddNotificationObject(info);
				}

				Int64 error = this.m_syslogCollectorWr.GetLastError();
				// Any nonzero error from the wrapper ends the loop after this pass. Error 1 gets
				// the socket-creation text and every other value gets the generic text.
				if(0 != error)
				{
					lock(this)
					{
						this.m_runThread = false;
					}
					
					// there was an error lets triger an notification ...
					string outputString;
					if (1 == error) 
					{
						outputString = resStrings.GetString("ID_SYSLOG_ERROR_CREATING_SOCKET");
					} 
					else
					{
						outputString = resStrings.GetString("ID_SYSLOG_ERROR_UNEXPECTED");
					}
					MonitorData.Message msg = new MonitorData.Message();
					msg.JobId = "N/A";
					msg.LogName = "Syslog";
					msg.Machine = "N/A";
					msg.MessageText = outputString;
					msg.Source = MonitorData.MessageSource.msSyslog;
					msg.Type = MonitorData.MessageType.mtError;
					MonitorDataManager.AddNotificationObject(msg);
				}

				// checks if the thread has to continue running or not ..
				lock(this)
				{
					isRunning = this.m_runThread;
				}
			}

			this.m_syslogCollectorWr.StopListening();

			// detroys the created logic processor ...
			LogicProcessorDP.ReleaseLogicProcessor releaseProc = new LogicProcessorDP.ReleaseLogicProcessor();
			releaseProc.ProcessorId = this.m_processorId;
			this.m_lp.ProcessData(typeof(LogicProcessorDP.ReleaseLogicProcessor).Name, releaseProc, false, this.ImplementorName, false);

			// marks the thread as not running ...
			lock(this)
			{
				this.m_isThreadRunning = false;
			}
		}

		public int SyslogServerPort
		{
			get
			{
				return this.m_syslogServerPort;
			}
			set
			{
				this.m_syslogServerPort = value;
			}
		}


		public int SleepTime
		{
			get
			{
				return this.m_sleepTime;
			}
			set
			{
				this.m_sleepTime = value;
			}
		}

		public int TimeOut
		{
			get
			{
				return this.m_timeOut;
			}
			set
			{
				this.m_timeOut = value;
			}
		}

		public int EventsToProcess
		{
			get
			{
				return this.m_eventsToProcess;
			}
			set
			{
				this.m_eventsToProcess = value;
			}
		}

		public int OverloadWarning
		{
			get
			{
				return this.m_overloadWarning;
			}
			set
			{
				this.m_overloadWarning = value;
			}
		}
	}
}

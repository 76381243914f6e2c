/*
 * Drives periodic log collection. A one-shot timer runs a pass one second after start and then
 * five seconds after each pass ends. A pass reloads the computer and group configuration when its
 * change date moves or scan-now requests are pending, and rebuilds a schedule of per-group scan
 * orders for Windows event logs and W3C folders. Due groups have fresh copies of their orders,
 * each with new job ids registered for monitoring, handed to the service provider's processing
 * chain. Scan-now requests arrive as lines in reset.dat, which is read and truncated under an
 * exclusive lock. A second timer requests database maintenance outside blocked hours, and license
 * checks and syslog server state are settled on each reload.
 */
using System;
using System.IO;
using System.Threading;
using System.Collections;
using System.Xml;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Collections.Generic;
using GarreNo;
using selmcrmi;
using SyslogDataProtocols;
using monitorop;
using W3celffDP;
using General;
using ComputersSettings = selmcrmi.ComputersSettings;
using DbStructure = selmcrmi.DbStructure;
using ProfilesSettings = selmcrmi.ProfilesSettings;
using MonitorData = monitorop.MonitorData;

namespace SelmProcessor
{
	/// <summary>Class that will interrogate the management instrumentation repository and trigger 
	/// and intialized the scanning process whenever it is neccessary.</summary>
	public class ScanOrderManager
	{
		/// <summary>Interval in seconds between CRMI checks</summary>
        protected const int	INTERVAL_OF_CRMI_CHECK	= 30;
		/// <summary>Interval in minutes between maintenance calls</summary>
		protected const int	INTERVAL_OF_MAINTENANCE_CHECK	= 60;//minutes
		/// <summary>Logical name of the esmui UI module name</summary>
		protected const string UI_MODULE_NAME		= "esmui.exe";
		/// <summary>Logical name of the event wait handle used for resetting the 
		/// Log monitoring.</summary>
		protected const string ewhName = "LMResetEvent";

		/// <summary>Service provider</summary>
		public ServiceProvider serviceProvider;
		/// <summary>Parent service</summary>
		public SelmProc service;
		/// <summary>Timer for the scanning of the event logs</summary>
		public System.Timers.Timer timer;
		/// <summary>Timer for the database maintenance</summary>
		public System.Timers.Timer maintenenceTimer;
		/// <summary>List of ScheduleGroup holding the settings of the computers and groups to 
		/// be scanned</summary>
		protected ArrayList orderSchedule;
		/// <summary>The last date at which CRMI was checked</summary>
		protected DateTime lastCRMICheck;
		/// <summary>The time of the last change in CRMI</summary>
		protected DateTime lastCRMIModification;
		/// <summary>Helper used for calculting the interval between CRMI checks</summary>
		protected TimeSpan timeInterval;
		/// <summary>Named wait handle used to reset the log monitoring from an external client</summary>
		public EventWaitHandle resetEvent;
		/// <summary>ReaderWriter lock for thread syncronization</summary>
		protected ReaderWriterLock syncLock = new ReaderWriterLock();
		/// <summary>
		/// Reads computer groups and computers and writes back each group's next scan time; it is
		/// created once in the constructor and reused by every reload.
		/// </summary>
		ComputersSettings.ComputersManager compManager;
		/// <summary>Path the file containing the ids of the computers to be scanned, which usually
		/// is written by a client interested in invoking a scanning</summary>
		protected string resetFileName;
        /// <summary>
        /// Scan-now requests keyed by computer id, with the action character from reset.dat as
        /// value; 'r' makes the Windows scan collect from the start instead of resuming.
        /// TimerElapsed clears it after each pass, so a request only applies to the reload that
        /// follows its reading.
        /// </summary>
        protected Hashtable lstComputerIDsToScanNow;
		/// <summary>
		/// Cache from numeric log id to log name, filled lazily in CheckCRMIValues; nothing in this
		/// class removes entries, so each id is looked up once for the life of the object.
		/// </summary>
		protected Hashtable logCorrespondenceTable;
		/// <summary>
		/// Maps hour of day (0..23) to a bool telling whether database maintenance may run in that
		/// hour.
		/// </summary>
		protected Hashtable lstMaintenanceHours;
		protected DbStructure.DbStructureInfo dbInfo = null;
		/// <summary>
		/// Together with syslogPort, records what was last requested of the syslog server, so
		/// reloads only send start, stop or restart when configuration or license change that
		/// state.
		/// </summary>
		public bool syslogServerStarted = false;
		protected string syslogPort = "0";
		private General.LicenseValidator licenseValidator;
		/// <summary>
		/// Key last given to LicenseValidator; CheckLicense skips revalidation while the key is
		/// unchanged.
		/// </summary>
		protected string currentLicKey;
		/// <summary>
		/// Set by a license failure, an exceeded computer limit or a missing service provider; the
		/// next TimerElapsed shows licenseMessage, if any, and stops the service.
		/// </summary>
		protected bool serviceClosing = false;
		protected string licenseMessage = "";
		
		/// <summary>
		/// Order matters here: maintenance hours load before the maintenance timer is enabled, and
		/// resetFileName is set before FillComputersToScanNow reads it.
		/// </summary>
		public ScanOrderManager(SelmProc srv, ServiceProvider sp)
		{
			orderSchedule = new ArrayList();
			service = srv;
			logCorrespondenceTable = new Hashtable();
			lstMaintenanceHours = new Hashtable();
			LoadMaintenanceTimes();
			timer = new System.Timers.Timer(1000);
			// Starting period of one hour (60*60*1000 ms); it is replaced a few lines below by the
			// configured interval.
			maintenenceTimer = new System.Timers.Timer(INTERVAL_OF_MAINTENANCE_CHECK * INTERVAL_OF_MAINTENANCE_CHECK * 1000);
			maintenenceTimer.Elapsed += new System.Timers.ElapsedEventHandler(this.MaintenanceTimerElapsed);
			Settings s = new Settings();
			s.SetModule("maintenance");
			// Minutes between maintenance attempts; stays 60 if reading or converting the setting
			// throws, since the exception is swallowed.
			int intervalBetweenDatabaseMaintenance = 60;
			try	
			{
				intervalBetweenDatabaseMaintenance = Convert.ToInt32(s.GetString("CheckInterval"));
			}
			catch (Exception){}
			GarreNo.LANDETROLog.LogEntry(LANDETROLogType.Debug, "Maintenance check interval is {0}", intervalBetweenDatabaseMaintenance);
			
			// Minutes to milliseconds: a CheckInterval of 30 gives 30*60*1000 = 1,800,000 ms.
			// AutoReset keeps it firing at that period, and MaintenanceTimerElapsed decides on
			// each firing whether the hour allows work.
			maintenenceTimer.Interval			= intervalBetweenDatabaseMaintenance*INTERVAL_OF_MAINTENANCE_CHECK*1000; 
			maintenenceTimer.AutoReset			= true; 
			maintenenceTimer.Enabled			= true; 

			// Year-one dates make the first pass see more than 30 seconds since the last check and
			// any later change date as new, so the first pass loads the configuration.
			lastCRMICheck = new DateTime(1, 1, 1);
			lastCRMIModification = new DateTime(1, 1, 1);

			timer.Elapsed += new System.Timers.ElapsedEventHandler(this.TimerElapsed);
			// One-shot: the timer fires once and is re-armed only by setting Interval in the
			// finally block of TimerElapsed, so the timer itself never starts a pass while another
			// runs.
			timer.AutoReset = false;
			timer.Enabled = true;
			serviceProvider = sp;		  
			lstComputerIDsToScanNow = new Hashtable();
			compManager = new ComputersSettings.ComputersManager();
			dbInfo = new DbStructure.DbStructureInfo();
			if (dbInfo == null)
				LANDETROLog.LogEntry(LANDETROLogType.ErrorLog, "Could not create dbInfo");
			else
				LANDETROLog.LogEntry(LANDETROLogType.Debug, "Created dbInfo");
			GlobalConfig cfg = new GlobalConfig();
			resetFileName = cfg.DataFolder+"\\reset.dat"; 
			if (serviceProvider == null)
			{	
				LANDETROLog.LogEntry(LANDETROLogType.Debug, "null sp", serviceProvider);
			}

			// Requests already in reset.dat are consumed, since the file is truncated, and then
			// discarded, so entries from before startup do not trigger an immediate scan.
			FillComputersToScanNow();
			lstComputerIDsToScanNow.Clear();
			InitEvent();
			// Starts with the named event unsignaled, clearing any signal left from earlier.
			resetEvent.Reset();
		}		

		/// <summary>
		/// Revalidates only when the license key differs from the last one seen, so the validator
		/// and its limits persist between reloads. An invalid or expired key only sets
		/// serviceClosing and a message; TimerElapsed acts on it on its next pass. Missing W3C or
		/// syslog rights are only logged here and are enforced in CheckCRMIValues.
		/// </summary>
		protected void CheckLicense()
		{
			Licensing licControler = new Licensing();
			if (currentLicKey == licControler.LicenseKey)
			{
				return;
			}
			LANDETROLog.LogEntry(LANDETROLogType.Debug, "License key is {0}", licControler.LicenseKey);
			licenseValidator = new LicenseValidator(licControler.LicenseKey);
			currentLicKey = licControler.LicenseKey;
			if(licenseValidator.IsValid == false)
			{
				LANDETROLog.LogEntry(LANDETROLogType.Information, "License key {0} is invalid. Service will stop", licControler.LicenseKey);
				licenseMessage = "License key is invalid.";
				serviceClosing = true;
			}
			else
			{
				if (licenseValidator.IsExpired)
				{
					LANDETROLog.LogEntry(LANDETROLogType.Information, "License key {0} is expired. Service will stop", licControler.LicenseKey);
					licenseMessage = "License key is expired.";
					serviceClosing = true;
				}
				else
				{
					if (!licenseValidator.HasW3CLogs)
					{
						LANDETROLog.LogEntry(LANDETROLogType.Debug, "License key {0} excludes W3C from scanning", licControler.LicenseKey);
					}
					if (!licenseValidator.HasSyslog)
					{
						LANDETROLog.LogEntry(LANDETROLogType.Debug, "License key {0} excludes syslog from scanning", licControler.LicenseKey);
					}
				}
			}
		}

		//load the maintenance times
		private void LoadMaintenanceTimes()
		{
			// All 24 hours are set to allowed before any file access, so a missing or unreadable
			// file leaves maintenance permitted at every hour.
			for (int i=0; i<24; i++)
				lstMaintenanceHours[i] = true;
			try
			{
				GlobalConfig cfg = new GlobalConfig();
				string fileName = cfg.DataFolder + "\\"+"toolcfg_maintenancetimes.xml";
                
				XmlDocument doc = new XmlDocument();
				doc.Load(fileName);
				// Every hour 0..23 defaults to true and is only turned off by an element named
				// like t13_14 whose text is exactly "No". If loading fails partway, the hours not
				// yet read keep the default set before loading.
				for (int i=0; i<24; i++)
				{
					lstMaintenanceHours[i] = true;
					// Only the first element with the hour's name is consulted.
					XmlNodeList foundHours = doc.GetElementsByTagName("t"+(i).ToString()+"_"+(i+1).ToString());
					if (foundHours != null && foundHours.Count > 0)
					{
						LANDETROLog.LogEntry(LANDETROLogType.Debug, "interval {0}, value {1}", ((i).ToString())+"-"+((i+1).ToString()), foundHours[0].FirstChild.Value);
						if (foundHours[0].FirstChild.Value == "No")
							lstMaintenanceHours[i] = false;
					}
					else
						LANDETROLog.LogEntry(LANDETROLogType.Debug, "interval {0}, value {1}", ((i).ToString())+"-"+((i+1).ToString()), "Yes by default");
				}
			}
			catch (Exception e)
			{
				LANDETROLog.LogEntry(LANDETROLogType.ErrorLog, "Could not read the maintenance times {0}", e.Message);
			}
		}
		
		//Read all the computer IDs from the reset file
		private void FillComputersToScanNow() 
		{
			// Each line is an action character followed by a decimal computer id; for example
			// "r42" gives action 'r' for computer 42.
			try 
			{
				// FileShare.None holds the file exclusively from reading through truncation, so no
				// other writer can add a line in between that would be lost. If the file is
				// missing or open elsewhere, the exception is swallowed and nothing is queued.
				using (System.IO.FileStream resetFile =new System.IO.FileStream(resetFileName, System.IO.FileMode.Open, System.IO.FileAccess.ReadWrite, System.IO.FileShare.None))
				{
					resetFile.Seek(0, System.IO.SeekOrigin.Begin);
					System.IO.StreamReader sr = new System.IO.StreamReader(resetFile);
					string idToScanNow; 
					int compID = 0;
					char compAction;
					while((idToScanNow = sr.ReadLine()) != null) 
					{
						// An empty line or a non-numeric id throws here. The catch below swallows
						// it before the truncation, so the file keeps all its lines while ids
						// parsed before the bad line stay queued.
						compAction = idToScanNow[0];
						idToScanNow = idToScanNow.Substring(1);
						compID = Convert.ToInt32(idToScanNow);
						// For duplicate ids, a later 'r' replaces the earlier action and any other
						// later action is ignored, so 'r' wins whatever its position.
						if (lstComputerIDsToScanNow.ContainsKey(compID))
						{
							if (compAction == 'r')
								lstComputerIDsToScanNow[compID] = compAction;
							else
								continue;
						}
						else
							lstComputerIDsToScanNow.Add(Convert.ToInt32(idToScanNow), compAction);
						LANDETROLog.LogEntry(LANDETROLogType.Debug, "Computer ID to scan now {0}, entry{1}", idToScanNow, compAction);
					}
					// Truncation marks every read line as consumed, so each request triggers at
					// most one scan-now.
					resetFile.SetLength(0);
					resetFile.Flush();
					sr.Close();
					resetFile.Close();
				}
				LANDETROLog.LogEntry(LANDETROLogType.Debug, "Parsed the list of computer ids");
			}
			catch (Exception){}
		}

		//initialize the event
		private void InitEvent() 
		{
			// Opens the machine-wide named event, creates it if it is absent, or widens its access
			// rules if this account may not open it fully. Exceptions other than the two caught
			// ones propagate to the constructor.
			bool create = false;
			bool unauthorized = false;
			try
			{
				//Try to open the handle
				resetEvent = EventWaitHandle.OpenExisting(ewhName);
			}
			catch (WaitHandleCannotBeOpenedException)
			{
				LANDETROLog.LogEntry(LANDETROLogType.Debug, "Named event does not exist.");
				create = true;
			}
			catch (UnauthorizedAccessException ex)
			{
				LANDETROLog.LogEntry(LANDETROLogType.Debug, "Unauthorized access: {0}", ex.Message);
				unauthorized = true;
			}
			//if the command was unsuccesfull because the event does not exist,
			//create the event and grant all users modify and synchronize rights
			if (create) 
			{
				//Use SID because enum rpc error occurs on win2003
				SecurityIdentifier sid = new SecurityIdentifier("S-1-1-0");
				EventWaitHandleSecurity ewhSec = new EventWaitHandleSecurity();
				// The new event's rules deny everyone reading and changing its permissions and
				// allow everyone to signal and wait on it (Modify and Synchronize).
				EventWaitHandleAccessRule ewhAccRule = new EventWaitHandleAccessRule(sid, EventWaitHandleRights.ReadPermissions | EventWaitHandleRights.ChangePermissions, AccessControlType.Deny);
				ewhSec.AddAccessRule(ewhAccRule);
				ewhAccRule = new EventWaitHandleAccessRule(sid, EventWaitHandleRights.Modify | EventWaitHandleRights.Synchronize, AccessControlType.Allow);
				ewhSec.AddAccessRule(ewhAccRule);
				// Auto-reset and initially unsignaled. create is reused as the out flag and is
				// false if another process created the same name between the failed open and this
				// call; the existing event is then returned.
				resetEvent = new EventWaitHandle(false, EventResetMode.AutoReset, ewhName, out create, ewhSec);
				if (create)
				{
					LANDETROLog.LogEntry(LANDETROLogType.Debug, "Created the named event.");
				}
				else
					LANDETROLog.LogEntry(LANDETROLogType.Debug, "Unable to create the event.");
			}
			//if we cannot open the existing event due to an unauthorized access, change the security property of the event
			else if (unauthorized) 
			{
				try 
				{
					//Open the handle for just reading and changing permissions
					resetEvent = EventWaitHandle.OpenExisting(ewhName, EventWaitHandleRights.ReadPermissions | EventWaitHandleRights.ChangePermissions);
					//Get the security settings
					EventWaitHandleSecurity ewhSec = resetEvent.GetAccessControl();
					//Use SID because enum rpc error occurs on win2003
					SecurityIdentifier sid = new SecurityIdentifier("S-1-1-0");
					//Create a new access rule granting everyone modify and synchronize rights
					EventWaitHandleAccessRule ewhAccRule = new EventWaitHandleAccessRule(sid, EventWaitHandleRights.Modify | EventWaitHandleRights.Synchronize, AccessControlType.Allow);
					ewhSec.AddAccessRule(ewhAccRule);
					resetEvent.SetAccessControl(ewhSec);
					LANDETROLog.LogEntry(LANDETROLogType.Debug, "Updated event security.");

					//Open the handle aggain in full mode
					resetEvent = EventWaitHandle.OpenExisting(ewhName);
					LANDETROLog.LogEntry(LANDETROLogType.Debug, "Opened existing reset event");
				}
				catch (UnauthorizedAccessException ex)
				{
					LANDETROLog.LogEntry(LANDETROLogType.ErrorLog, "Unable to change permissions to the reset event: {0}", ex.Message);
				}
			}
		}

		/// <summary>
		/// Event handler for maintenance timer elapsed event
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public void MaintenanceTimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			//check if maintenance is allowed at this time of day
			if (!(bool)lstMaintenanceHours[DateTime.Now.Hour])
			{
                // Example: with t2_3 set to No, a firing at 02:40 only logs and returns, and the
                // next attempt comes one full interval later.
                LANDETROLog.LogEntry( LANDETROLogType.Debug, "Database maintenance not allowed now {0}", DateTime.Now.ToString() );
                return;
			}

            LANDETROLog.LogEntry( LANDETROLogType.Debug, "Performing database maintenance..." );
            try
            {
                // Sends a PerformDatabaseMaintenance request under its type name with a fixed
                // string payload. The following log only means the request was handed over, and
                // anything ProcessData throws is logged at debug level.
                serviceProvider.ProcessData( typeof ( DBEngineDataProtocols.PerformDatabaseMaintenance ).Name, "x", false, "Main", false );
				LANDETROLog.LogEntry( LANDETROLogType.Debug, "Database maintenance successfully triggered" );
            }
            catch ( Exception ex )
            {
                LANDETROLog.LogEntry( LANDETROLogType.Debug, "ERROR performing database maintenance {0}", ex.Message );
            }

		}

		/// <summary>
		/// Event handler for timer elapsed event
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public void TimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			// A pending closure is handled before the lock and outside the try, so the finally
			// that re-arms the timer never runs and no further passes follow Stop.
			if (serviceClosing)
			{	
				if (licenseMessage.Length > 0)
				{
					System.Windows.Forms.MessageBox.Show(licenseMessage + " Service will stop. Please contact sales at www.landetro.example for a new license.", "EventsManager Processor Service", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Stop, System.Windows.Forms.MessageBoxDefaultButton.Button1, System.Windows.Forms.MessageBoxOptions.ServiceNotification);
				}
				service.Stop();
				return;
			}
			DateTime now;
			try 
			{
				//Try to acquire writer lock with a 1 second timeout in order to avoid 
				//overlapping of the scheduled guard checks
				if (syncLock.IsWriterLockHeld)
				{
					return ;
				}
				try
				{
					syncLock.AcquireWriterLock(1000);
				}
				catch (Exception ex)
				{
					LANDETROLog.LogEntry(LANDETROLogType.Information, ex.Message);
					return;
				}
				
				//check that the writer lock was acquired before proceeding
				if (!syncLock.IsWriterLockHeld)
				{
					LANDETROLog.LogEntry(LANDETROLogType.Debug, "Lock not held");
					return;
				}
					
				// A null argument marks a direct scan-now call rather than a timer firing. The
				// year-one check date forces the reload below, and reset.dat is read into the
				// scan-now list first.
				if (e != null) 
				{
					now = e.SignalTime;
				}	
				else
				{
					now = DateTime.Now;				
					lastCRMICheck = new DateTime(1,1,1);
					FillComputersToScanNow();
					LANDETROLog.LogEntry(LANDETROLogType.Debug, "SCAN NOW CALLED");
				}

				//See if the CheckCRMI interval has passed
				timeInterval = now - lastCRMICheck;
				// Example: a last check at 10:00:00 and now at 10:00:20 gives 20 s, so there is no
				// reload; at 10:00:35 the reload runs and the check time moves to now.
				if (timeInterval.TotalSeconds >= INTERVAL_OF_CRMI_CHECK) 
				{
					lastCRMICheck = now;
					LANDETROLog.LogEntry(LANDETROLogType.Debug, "CHECKING CRMI...");
					CheckCRMIValues();
				}
				lstComputerIDsToScanNow.Clear();
				/*
				Now see for which group of computers the scanning guard has expired
				*/

				//the service provider cannot be null at this point
				if (serviceProvider == null)
				{
					LANDETROLog.LogEntry(LANDETROLogType.Information, "NULL SP");
					serviceClosing = true;
					return;
				}
			
				// A group is due once the current time passes its nextScan. Its Windows and W3C
				// orders are walked in step by one index, and each round sends the next order from
				// each list that still has one. Example: three Windows orders and one W3C order
				// send both at index 0, only Windows at 1 and 2, and stop at 3.
				foreach (ScheduleGroup sg in orderSchedule) 
				{
					// If scan interval for Windows events has passed
					if (DateTime.Now > sg.nextScan) 
					{
						try
						{
							bool Wfinished = false;
							bool W3finished = false;
							int index = 0;
							IEnumerator enm = sg.scanOrders.Values.GetEnumerator();
							enm.Reset();
							IEnumerator enmW3C = sg.scanW3COrders.Values.GetEnumerator();
							enmW3C.Reset();
							while (!W3finished || !Wfinished) 
							{
								if (index >= sg.scanOrders.Values.Count)
								{
									Wfinished = true;
								}
								else
								{
									enm.MoveNext();
									ScanOrder order = (ScanOrder) enm.Current;
									
									string firstJobID = (order.JobIDs.Count > 0) ? (string) order.JobIDs[0] : "N/A"; 
									LANDETROLog.LogEntry(LANDETROLogType.Debug, "Start processing win events for {0}, first jobID {1}", order.MachineName, firstJobID);
									//the molecular scan order which wil be scattered over the processing chain
									ScanOrder molecularOrder = new ScanOrder();
									molecularOrder.MachineName = order.MachineName;
									molecularOrder.NumberOfEventsToCollect = order.NumberOfEventsToCollect;
									molecularOrder.ArchiveAll = order.ArchiveAll;
									molecularOrder.DeleteEventAfterCollection = order.DeleteEventAfterCollection;
									molecularOrder.ResumeFromTheLastCollectedEvent = true;
									
									//add logs which must be scanned
									molecularOrder.ScanLogs = new ArrayList();
									molecularOrder.JobIDs = new ArrayList();
									for (int j=0; j<order.ScanLogs.Count; j++)
									{
										molecularOrder.ScanLogs.Add(order.ScanLogs[j]);
										MonitorData.JobInfo job = new MonitorData.JobInfo();
										// The job id is the hash of a new GUID string in hex, up
										// to eight digits. The same value goes into the order and
										// into the JobInfo registered for monitoring, with one id
										// per log in ScanLogs order.
										molecularOrder.JobIDs.Add(job.JobId = Guid.NewGuid().ToString().GetHashCode().ToString("X"));
										job.Progress = 0;
										job.Started	= false;
										job.StartTime = DateTime.Now;
										job.TargetComputer = order.MachineName;
										job.TargetLog = (String)order.ScanLogs[j];
										MonitorDataManager.AddNotificationObject(job);
									}
									serviceProvider.ProcessData(typeof(ScanOrder).Name, molecularOrder, false, "Main", false);
								}
							
								if (index >= sg.scanW3COrders.Values.Count)
								{
									W3finished = true;
								}
								else
								{
									enmW3C.MoveNext();
									W3celffScanStart w3cScanOrder = (W3celffScanStart)enmW3C.Current;
									// The copy carries only chunk size, computer name and a new
									// job id.
									W3celffScanStart newW3cScanOrder = new W3celffScanStart();
									newW3cScanOrder.ChunkSize = w3cScanOrder.ChunkSize;
									newW3cScanOrder.ComputerName = w3cScanOrder.ComputerName;
									LANDETROLog.LogEntry(LANDETROLogType.Debug, "Start processing W3C events for {0}", w3cScanOrder.ComputerName);

									MonitorData.JobInfo job = new MonitorData.JobInfo();
									newW3cScanOrder.JobId = job.JobId = Guid.NewGuid().ToString().GetHashCode().ToString("X");
									job.Progress = 0;
									job.Started	= false;
									job.StartTime = DateTime.Now;
									job.TargetComputer = w3cScanOrder.ComputerName;
									job.TargetLog = "W3C";
									MonitorDataManager.AddNotificationObject(job);

									serviceProvider.ProcessData(typeof(W3celffScanStart).Name, newW3cScanOrder, false, "Main", false);
								}
								index++;
							}
						}
						finally
						{
							// Runs even if dispatching throws, so a failing group is pushed back
							// by scanInterval seconds rather than retried on every pass. Only
							// intervals above five seconds are written back through compManager;
							// shorter ones stay in memory and restart at the current time on each
							// reload.
							sg.nextScan = DateTime.Now.AddSeconds(sg.scanInterval);
							sg.computerGroup.NextScan = sg.nextScan;
							if (sg.scanInterval > 5)
							{
								compManager.UpdateGroup(sg.computerGroup);
							}
						}
					}// if interval passed
				}// foreach
			}//try
			finally
			{
				LANDETROLog.LogEntry(LANDETROLogType.Debug, "Releasing lock, held {0}", syncLock.IsWriterLockHeld ? "Yes":"No");
				if (syncLock.IsWriterLockHeld)
					syncLock.ReleaseWriterLock();//RELEASE LOCK
				// Setting Interval on a stopped one-shot System.Timers.Timer restarts it. The next
				// pass is therefore scheduled five seconds after this one ends, including after
				// the early returns inside the try.
				timer.Interval = 5 * 1000;
			}
			
		}

		/// <summary>
		/// Get last modification time of the CRMI from CRMI itself
		/// </summary>
		private void CheckCRMIValues()
		{
			// counter records the last step reached and is logged with any exception as a rough
			// position of failure. The configuration is reloaded only when the UI module's change
			// date differs from the last one seen or scan-now ids are pending; otherwise the
			// method returns and the existing schedule stays.
			long counter = 1;
			long compCounter = 0;
			try
			{
				DateTime crmiModTime = ConfigurationChanges.GetLastChangeDateForModule(UI_MODULE_NAME);
				//CRMI has not changed and the scan now flag is not set so do not read the collector setting
				if (crmiModTime == lastCRMIModification)
				{
					if (lstComputerIDsToScanNow.Count > 0) 
					{
						LANDETROLog.LogEntry(LANDETROLogType.Debug, "ONLY COMPUTERS TO SCAN NOW DETECTED");
					}
					else
						return ;
				}
				else
				{
					LANDETROLog.LogEntry(LANDETROLogType.Debug, "CRMI CHANGE DETECTED");
				}

				counter = 2;
				// The new date is stored before the rebuild. A rebuild that fails partway is not
				// retried until the date changes again or a scan-now arrives, and the partial
				// schedule stays in use.
				lastCRMIModification = crmiModTime;
				ResStrings resStr = new ResStrings();
				resStr.SetModule("selmcrmi");

				//check license
				counter = 3;
				CheckLicense();

				ConfigNVPs cfg = new selmcrmi.ConfigNVPs();
				// The indexers below throw if the enabled or port entry is missing. That lands in
				// the outer catch before the schedule is cleared, so the previous schedule stays
				// in use.
				Dictionary<string, string> cfgs = cfg.GetConfigNVPsForModule("syslogConfiguration");
				// Syslog transitions: if the server is running and is now disabled or unlicensed,
				// it is stopped; if it is running on a different port, it is restarted; if it is
				// stopped and is now enabled and licensed, it is started. A port change while
				// stopped is picked up at the next start.
				if (syslogServerStarted  == true)
				{
					if (cfgs["enabled"] == "0" || licenseValidator.HasSyslog == false)
					{
						LANDETROLog.LogEntry(LANDETROLogType.Debug, "Stopping syslog server");
						serviceProvider.ProcessData(typeof(SyslogStopServer).Name, "x", false, "Main", false);
						syslogServerStarted = false;
					}
					else if (syslogPort != cfgs["port"] ) 
					{
						// The stop waits for the server to end, so the start that follows makes the only one.
						serviceProvider.ProcessData(typeof(SyslogStopServer).Name, "x", false, "Main", true);
						serviceProvider.ProcessData(typeof(SyslogStartServer).Name, "x", false, "Main", false);
						syslogPort = cfgs["port"];
						LANDETROLog.LogEntry(LANDETROLogType.Debug, "Restarted syslog server on port {0}", syslogPort);
					}					
				}
				else
				{
					if (cfgs["enabled"] == "1" && licenseValidator.HasSyslog)
					{
						syslogPort = cfgs["port"];
						LANDETROLog.LogEntry(LANDETROLogType.Debug, "Starting syslog server on port {0}", syslogPort);
						serviceProvider.ProcessData(typeof(SyslogStartServer).Name, "x", false, "Main", false);
						syslogServerStarted = true;
					}
				}
			
				orderSchedule.Clear();
				counter = 4;
				new RulesSettings.RulesManager();
				foreach (ComputersSettings.ComputerGroupInfo compGroup in compManager.GetComputersGroups(0))
				{
					if (!compGroup.Enabled) 
					{
						LANDETROLog.LogEntry(LANDETROLogType.Debug, "Group {0} is DISABLED", compGroup.Name);
						continue;
					}
					counter = 5;
					ScheduleGroup item = new ScheduleGroup();
					item.scanInterval = compGroup.ScanFrequency;
					// Groups with a frequency of five seconds or less are due right after a
					// reload. Longer intervals continue from the group's stored NextScan, which
					// TimerElapsed writes back through compManager.
					if (compGroup.ScanFrequency <= 5) 
					{
						item.nextScan = DateTime.Now;
					}
					else
						item.nextScan = compGroup.NextScan;
					counter = 6;

					List<ComputersSettings.ComputerInfo> comps;
					item.computerGroup = compGroup;
					comps = compManager.GetComputers(compGroup.Id);
					counter = 7;
					new ProfilesSettings.ProfilesManager();
					counter = 8;
					foreach (ComputersSettings.ComputerInfo comp in comps) 
					{
						counter = 9;
						if(comp.Enabled)
						{
							//check if the license limit is exceeded
							++compCounter;
							// compCounter counts enabled computers across all groups in turn.
							// Example: with ComputersAllowed at 10, the eleventh enabled computer
							// sets serviceClosing and returns at once; the group being built is
							// not added, and the next pass stops the service.
							if (compCounter > licenseValidator.ComputersAllowed)
							{
								LANDETROLog.LogEntry(LANDETROLogType.Information, "Computer limit ({0})reached; no further computer will be scanned", licenseValidator.ComputersAllowed);
								licenseMessage = "Number of computers allowed to be scanned (" + licenseValidator.ComputersAllowed + ") exceeded.";
								serviceClosing = true;
								return;
							}
							counter=10;
							LANDETROLog.LogEntry(LANDETROLogType.Debug, "COMPUTER {0}", comp.Name);
							ScanOrder order = new ScanOrder();
							order.DeleteEventAfterCollection = comp.WindowsPurgeEvents;
							order.MachineName = comp.Name;
							order.ScanLogs = new ArrayList();
							order.JobIDs = new ArrayList();
							order.ArchiveAll = comp.WindowsArchiveAllEvents;
							List<int> logIds = comp.WindowsEventsLogs;
							counter=11;
							List<string> w3cList = comp.W3CFolders;
							counter=12;
				
							// Inheritance is decided separately for each kind. Windows settings
							// (purge, archive, log list) may come from the group while W3C folders
							// come from the computer, or the reverse.
							if (comp.WindowsEventsInheritSettings)
							{
								order.DeleteEventAfterCollection = compGroup.WindowsPurgeEvents;
								order.ArchiveAll = compGroup.WindowsArchiveAllEvents;
								logIds = compGroup.WindowsEventsLogs;
							}
							counter=13;
							if (comp.W3cInheritSettings)
							{
								w3cList = compGroup.W3CFolders;
							}
							counter=14;
							order.ResumeFromTheLastCollectedEvent = true;

							string currLogToScan = "";
							foreach (int id in logIds)
							{
								counter=15;
								// Double-checked lookup: the outer test avoids locking for cached
								// ids, and the inner one avoids a second Add if the id was cached
								// while waiting for the lock.
								if (!logCorrespondenceTable.ContainsKey(id))
								{
									lock (this)
									{
										if (!logCorrespondenceTable.ContainsKey(id))
										{
											if (dbInfo == null)
											{
												LANDETROLog.LogEntry(LANDETROLogType.ErrorLog, "NULL dbInfo");
											}
											else
												currLogToScan = dbInfo.GetLogNameFromId(id);
											logCorrespondenceTable.Add(id, currLogToScan);
										}
									}
								}
								currLogToScan = (String)logCorrespondenceTable[id];
								// A log name is added once per order, with its job id at the same
								// index, so ScanLogs and JobIDs stay parallel; several ids that
								// map to one name collapse into one entry.
								if (order.ScanLogs.IndexOf(currLogToScan) == -1)
								{
									counter=16;
									order.ScanLogs.Add(currLogToScan);
									order.JobIDs.Add(Guid.NewGuid().ToString().GetHashCode().ToString("X"));
									counter=17;
								}
							}

							counter=18;
							if (w3cList.Count > 0 && licenseValidator.HasW3CLogs)
							{
								LANDETROLog.LogEntry(LANDETROLogType.Debug, "W3C list count {0}", w3cList.Count);
								// Only the first computer of a given name in the group gets a W3C
								// order, and W3C is skipped entirely when the license lacks it or
								// no folders are set.
								if (!item.scanW3COrders.ContainsKey(comp.Name))
								{
									W3celffScanStart w3cOrder = new W3celffScanStart();
									w3cOrder.StopScanIfRunning = true;
									w3cOrder.ComputerName = comp.Name;
									w3cOrder.JobId = Guid.NewGuid().ToString().GetHashCode().ToString("X");
									item.scanW3COrders.Add(comp.Name, w3cOrder);
									LANDETROLog.LogEntry(LANDETROLogType.Debug, "W3C ORDER FOR MACHINE {0} SCHEDULED TO RUN AT {1} {2}", comp.Name, item.nextScan.ToShortDateString(), item.nextScan.ToLongTimeString());
									//check scan now flag
									if (lstComputerIDsToScanNow.ContainsKey(comp.Id))
									{
										LANDETROLog.LogEntry(LANDETROLogType.Debug, "Start processing W3C events for {0}", w3cOrder.ComputerName);

										MonitorData.JobInfo job = new MonitorData.JobInfo();
										job.JobId = w3cOrder.JobId;
										job.Progress = 0;
										job.Started	= false;
										job.StartTime = DateTime.Now;
										job.TargetComputer = w3cOrder.ComputerName;
										job.TargetLog = "W3C";
										MonitorDataManager.AddNotificationObject(job);
										LANDETROLog.LogEntry(LANDETROLogType.Debug, "SCAN NOW : Start processing W3C events for {0}, job id {1}", w3cOrder.ComputerName, job.JobId);
										serviceProvider.ProcessData(typeof(W3celffScanStart).Name, w3cOrder, false, "Main", false);
									}

								}
							}
							counter=19;
							//If there are logs to scan
							if (order.ScanLogs.Count > 0)
							{
								item.scanOrders.Add(comp.Name, order);
								LANDETROLog.LogEntry(LANDETROLogType.Debug, "EVT ORDER FOR MACHINE {0} SCHEDULED TO RUN AT {1} {2}", comp.Name, item.nextScan.ToShortDateString(), item.nextScan.ToLongTimeString());

								//check scan now flag
								if (lstComputerIDsToScanNow.ContainsKey(comp.Id))
								{
									// Scan-now registers a JobInfo for each log using the stored
									// order's job ids and then sends the stored order itself.
									for (int j=0; j<order.ScanLogs.Count; j++)
									{
										MonitorData.JobInfo job = new MonitorData.JobInfo();
										job.JobId = (String)order.JobIDs[j];
										job.Progress = 0;
										job.Started	= false;
										job.StartTime = DateTime.Now;
										job.TargetComputer = order.MachineName;
										job.TargetLog = (String)order.ScanLogs[j];
										MonitorDataManager.AddNotificationObject(job);
									}
									// This change stays on the stored order, but scheduled runs
									// are unaffected because their copies always set resume to
									// true.
									if ((char)lstComputerIDsToScanNow[comp.Id] == 'r')
										order.ResumeFromTheLastCollectedEvent = false;
									serviceProvider.ProcessData(typeof(ScanOrder).Name, order, false, "Main", false);
									LANDETROLog.LogEntry(LANDETROLogType.Debug, "SCAN NOW : Start processing win events for {0}, first job id {1}", order.MachineName, order.JobIDs[0]);
								}
							}
							counter=20;
						}
						else
						{
							LANDETROLog.LogEntry(LANDETROLogType.Debug, "Computer {0} is DISABLED", comp.Name);
						}
					}
					// The group is added even with no orders, so its next scan time keeps
					// advancing and being written back.
					orderSchedule.Add(item);
				}
			}
			catch (Exception ex)
			{
				LANDETROLog.LogEntry(LANDETROLogType.ErrorLog, "Unexpected error checking CRMI values {0}, error check {1}", ex.ToString(), counter);
			}
		}
	}
}

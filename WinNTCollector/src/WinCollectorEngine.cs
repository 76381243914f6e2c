using System;
using System.Collections;
using System.Data;
using System.Runtime.InteropServices;
using System.IO;
using System.Runtime.Serialization.Formatters.Soap;
using System.Diagnostics;
using System.Text;
using System.Threading;

using SELMInterfaces;
using GarreNo;

using selmcrmi;
using selmcrmi.DbStructure;
using selmcrmi.ProfilesSettings;
using selmcrmi.ComputersSettings;
using monitorop;
using MonitorData = monitorop.MonitorData;


public class WinCollectorEngine
{
		
	protected IPluginInterface sp; //internal service provider
	protected ConfigurationObject configurator; //the configuration object

	protected bool isInstanceClosing; // local var to check if instance should exit the process function
	protected Hashtable currentScannedMachines; //local copy storing the info about machines that are under scan
	protected Hashtable logCorrespondenceTable;

	[DllImport("kernel32.dll", SetLastError=true)]
	static extern IntPtr LocalFree(IntPtr hMem);

	// A managed  library declaration for accessing string resources from the monitor DLL
	[DllImport("EvtExtractor.dll",CharSet=CharSet.Unicode,SetLastError=true)]
	static extern int GetStringValues(ref IntPtr p_strValueName,string p_strValue);

	// A managed  library declaration for setting options for extractor
	[DllImport("EvtExtractor.dll",CharSet=CharSet.Unicode,SetLastError=true)]
	static extern int SetExtractorState(string p_strParams,int p_dwDebugEnabled,int p_dwMemoryLimit);

	// A managed  library declaration for freeing memory allocated from unmanaged code
	[DllImport("EvtExtractor.dll",CharSet=CharSet.Unicode,SetLastError=true)]
	static extern void LMLocalFree(IntPtr p_pPointer);
	
	// A managed  library declaration for starting the scan of a machine
	[DllImport("EvtExtractor.dll",CharSet=CharSet.Unicode,SetLastError=true)]
	static extern uint InitScanMachine(string p_strInitParams);

	// A managed  library declaration for ending the scan of a machine
	[DllImport("EvtExtractor.dll",CharSet=CharSet.Unicode,SetLastError=true)]
	static extern void UnInitScanMachine(string p_strInitParams);

	// A managed  library declaration for getting the events recorded (in CSV format) 
	// that match
	[DllImport("EvtExtractor.dll",CharSet=CharSet.Unicode,SetLastError=true)]
	static extern IntPtr GetScannedEvents(uint p_dwScanKey,uint p_dwEventsCount,
									ref IntPtr p_pstrNotificationMessage);


	[DllImport("EvtLogic.dll",CharSet=CharSet.Unicode,SetLastError=true)]
	static extern void LMLocalLogicFree(IntPtr p_pPointer);

	//the assembly name 
	protected string implementorName =
				"Collector";

	//local intance used to read resources' info from the resource DLL
	protected ResStrings resStrings = new ResStrings();

	//local copy of the last N events read option
	protected uint lastEventsNo; //LastNEvents
	//local flag showing whether the extractor is initialized
	protected bool isExtractorInitialized;
	protected string debugFolder;
	protected GlobalConfig config;
	protected DbStructureInfo dbInfo;

	public void ReadConfiguration()
		{
		}

	/// <summary>
	/// Read only name of the assembly - uniquely identify the component type
	/// </summary>
	public string ImplementorName
	{
		get
		{	return implementorName;		}
	}

		/// <summary>
		/// Function used to initialize the plugin, called by the Controller object
		/// Receives as parameter an initializeObject that must be converted to a 
		/// ConfiguratorObject, from which it should extract the ServiceProvider object.
		/// Returns 0 if initialization was succesful, otherwise it returns
		/// a non zero value
		/// </summary>
		public ulong Initialize(Object initializeObject)
		{
			ulong rez = 0;
			string resValue;  				// resultset for resource return

			if(initializeObject == null)	// verify parameter
				return((ulong)ErrorCode.ERR_INVALID_PARAM);

			try
			{
				configurator = (ConfigurationObject)initializeObject;
				sp = configurator.ServiceProvider;

				logCorrespondenceTable = new Hashtable();
				
				//load the string resources from monitor DLL used for extracting specified event types
				IntPtr pRsValue = IntPtr.Zero;
				string retValName = "";

				resStrings.SetModule("monitor");

				while ( GetStringValues(ref pRsValue,retValName) == 1 )
				{
					resValue = Marshal.PtrToStringAuto(pRsValue);
					retValName = resStrings.GetString(resValue);
				}
			
			
				Settings pSettings;
				try
				{
					pSettings = new Settings();
					pSettings.SetModule("evtextractor");

					lastEventsNo = (uint)System.Convert.ToInt32(pSettings.GetString("LastNEvents"));
				}
				catch(Exception)
				{}
				

				config = new GlobalConfig();
				debugFolder = config.DebugFolder; 

				rez = (ulong)SetExtractorState
					(debugFolder, // folder to store debug info in
					 (config.Debug)? 1 : 0,	   // debug mode
					 (320 * 1024) * 1024); // a memory limit of 320MB


				isExtractorInitialized = (rez == (ulong)ErrorCode.ERR_SUCCESS);

				currentScannedMachines = new Hashtable();

				LANDETROLog.LogEntry(LANDETROLogType.gfiltINFORMATION, "Collector initialized");

				//load the database info
				dbInfo = new DbStructureInfo();
			}
			catch(Exception uninitializedPluginError)
			{
				LANDETROLog.LogEntry(LANDETROLogType.gfiltERROR, "Unexpected error : {0}", uninitializedPluginError.ToString());
				return((ulong)ErrorCode.ERR_FAILURE);
			}

			return rez;
		} // Initialize()


		/// <summary>
		/// Uninitializes the plugin and resets the extractor
		/// </summary>
		public ulong UnInitialize(Object uninitializeObject)
		{
			ulong rez = 0;
			
			try
			{
				isInstanceClosing = true;

				// reset the global config keys
				SetExtractorState
					(null , // no special folder to store debug info in
					0,	   // debug mode
					0); 

			}
			catch(Exception uninitializedPluginError)
			{
				LANDETROLog.LogEntry(LANDETROLogType.gfiltERROR, "Unexpected error : {0}", uninitializedPluginError.ToString());
				return((ulong)ErrorCode.ERR_FAILURE);
			}
			
			return rez;
		} // Uninitialize()


		/// <summary>
		/// Processes incomming and outgoing data - specific to each plugin type
		/// </summary>
		public Object ProcessData(string dataProtocol, Object inputObject, bool expectResults, string senderName, bool sync)
		{
			if(inputObject == null || isInstanceClosing)	// verify parameter
				return((ulong)ErrorCode.ERR_INVALID_PARAM);

			// see if we need to reinitialize extractor extractor
			
			if(isExtractorInitialized || null != inputObject)
			{
				if(!isExtractorInitialized)
				{
					lock(this)
					{
						if(!isExtractorInitialized)
						{
							LANDETROLog.LogEntry(LANDETROLogType.gfiltINFORMATION, "Reinitializing the extractor...");
							
							ulong iret = (ulong)SetExtractorState
								(debugFolder, // folder to store debug info in
								(config.Debug)? 1 : 0,	   // debug mode
								(320 * 1024) * 1024); //320MB
							
							isExtractorInitialized = (iret == 0);

							if(!isExtractorInitialized)
							{
								LANDETROLog.LogEntry(LANDETROLogType.gfiltINFORMATION, "Reinitializing failed");
								return ((ulong)ErrorCode.ERR_INVALID_PARAM);
							}
							else
							{
								LANDETROLog.LogEntry(LANDETROLogType.gfiltINFORMATION, "Reinitializing succeeded");
							}

						}
					}
				}

			}

			try
				{
			if(((ScanOrder)inputObject).JobIDs.Count == 0)
			{
				LANDETROLog.LogEntry(LANDETROLogType.gfiltINFORMATION, "No job in  this task for machine {0} to finish",((ScanOrder)inputObject).MachineName);
				return null;
			}

					//always load the last setting read with settings manager
					// in order to pick up changes made during the previous execution of
					// this handler((( like updating the collected machines' scan status info
					
				lock(this)
					{
						ReadConfiguration();
					}
				
				string machineName;  

				machineName = ((ScanOrder)inputObject).MachineName;

				int i = 0, j;

				if(currentScannedMachines.ContainsKey(machineName))
				{ 

					bool ok = false;

					if(!((ScanOrder)inputObject).ResumeFromTheLastCollectedEvent)
					{
						lock(this)
						{
							//alternatively if the current machine has an active scan
							//than wait for it to finish and update the current machine
							if(currentScannedMachines.ContainsKey(machineName))
							{
							
								if(currentScannedMachines[machineName] == null)
								{
									currentScannedMachines[machineName] = ((ScanOrder)inputObject).JobIDs[0];
								}
								else
								{
									ok = true;
								}
							}
						}
						if(ok == false)
						{
							LANDETROLog.LogEntry(LANDETROLogType.gfiltINFORMATION, "Waiting for the previous task on machine {0} to finish",machineName);
							while(((ok)== false ) && currentScannedMachines.ContainsKey(machineName) && i < 60)
							{							
								if(currentScannedMachines[machineName] != ((ScanOrder)inputObject).JobIDs[0])
								{
									LANDETROLog.LogEntry(LANDETROLogType.gfiltINFORMATION, "Machine {0} already under a reset scan",machineName);
									return null;
								}
								if(isInstanceClosing)
									return null;
								Thread.Sleep(1000);
								i++;
							}
						}
						else
							LANDETROLog.LogEntry(LANDETROLogType.gfiltINFORMATION, "Previous reset task already pending on machine {0} ",machineName);
						
					}

			
				}
				lock(this)
				{
					if(!currentScannedMachines.ContainsKey(machineName))
					{
						currentScannedMachines.Add(machineName,null);
						LANDETROLog.LogEntry(LANDETROLogType.gfiltINFORMATION, "Previous task finished, adding a new scan task for machine {0}",machineName);
					}
					else
					{
						// this machine is still under scan( this is an error state because we waited for it to finish)
						// need to end this jobs immediately and warn the user
						ScanOrder orderInfo = (ScanOrder)inputObject;

						LANDETROLog.LogEntry(LANDETROLogType.gfiltINFORMATION, "Machine {0} already under scan", orderInfo.MachineName);


						MonitorData.JobInfo modified_job;
						for ( i = 0;i<orderInfo.JobIDs.Count ; i++ )
						{
							modified_job = new MonitorData.JobInfo();

							// job id
							modified_job.JobId = (string)orderInfo.JobIDs[i];
							modified_job.Progress = 100;  // 100% done

							// flag: the job has been started
							modified_job.Started = true;	
							modified_job.StartTime = DateTime.Now;
							modified_job.TargetComputer = orderInfo.MachineName; // machine name
							modified_job.TargetLog = (string)orderInfo.ScanLogs[i]; // log

							MonitorDataManager.AddNotificationObject(modified_job);
						}


						return null;

					}
				}

				object result = ScanMachine((ScanOrder)inputObject);

				if(result == null)
				{
					//end any pending jobs
					
					ScanOrder orderInfo = (ScanOrder)inputObject;

					MonitorData.JobInfo modified_job;
					for ( j = 0;j<orderInfo.JobIDs.Count ; j++ )
					{
						modified_job = new MonitorData.JobInfo();

						// job id
						modified_job.JobId = (string)orderInfo.JobIDs[j];
						modified_job.Progress = 100;  // 100% done

						// flag: the job has been started
						modified_job.Started = true;	
						modified_job.StartTime = DateTime.Now;
						modified_job.TargetComputer = orderInfo.MachineName; // machine name
						modified_job.TargetLog = (string)orderInfo.ScanLogs[j]; // log

						MonitorDataManager.AddNotificationObject(modified_job);
					}

					LANDETROLog.LogEntry(LANDETROLogType.gfiltINFORMATION, "Ended the jobs for machine {0}",machineName);
				}
				else
				{
					if((ulong)result == (ulong)ErrorCode.ERR_NOTHING_TODO)
					{
						result = (ulong)ErrorCode.ERR_SUCCESS;
					}
					else
						if((ulong)result == (ulong)ErrorCode.ERR_CRITICAL)
						{
							lock(this)
							{
								LANDETROLog.LogEntry(LANDETROLogType.gfiltINFORMATION, "Reseting the extractor");
								if(isExtractorInitialized)
								{
									SetExtractorState
										(null , // no special folder to store debug info in
										0,	   // debug mode
										0); 
									
									isExtractorInitialized = false;
								}
							}

							LANDETROLog.LogEntry(LANDETROLogType.gfiltWARNING,	"Critical error detected while processing events; the extractor is closed");
						}
				}

				lock(this)
					{
							//exit the machine from the 'acting collection' list
							if(currentScannedMachines.ContainsKey(machineName))
								currentScannedMachines.Remove(machineName);
					}			
			}
			catch (Exception errorProcess)
			{
				LANDETROLog.LogEntry(LANDETROLogType.gfiltERROR,	"Unexpected error : {0}",errorProcess.ToString());
				return((ulong)ErrorCode.ERR_FAILURE);
			}

			return((ulong)ErrorCode.ERR_SUCCESS);
		}//ProcessData

	public void ParseAndSendResults(string strResults)
	{
		int no = 0;

		try
		{
			sp.ProcessData("TextSendAlert",strResults,false,ImplementorName,false);
		}
		catch(Exception)
		{
			LANDETROLog.LogEntry(LANDETROLogType.gfiltINFORMATION, "Number of alerts {0}",no);
		}
	}//ParseAndSendResults


	protected object ScanMachine(ScanOrder scanOrder)
	{
		object rez = (ulong)ErrorCode.ERR_NOTHING_TODO;
		MemoryStream ms = new MemoryStream();
		SoapFormatter sf = new SoapFormatter();
		ScanState scanState = null;
		uint no = 0;
		uint ignoredEvents = 0;

		MonitorData.JobInfo monEvt;

		// computers manager object used to read the computers settings
		ComputersManager pComputersManager = new ComputersManager();
		
		ComputerInfo pComputerInfo = null;

		DateTime timeStart = DateTime.Now;

		try
		{
			pComputerInfo = pComputersManager.GetComputerByName(scanOrder.MachineName);

			string logName;

			if(Object.ReferenceEquals(pComputerInfo,null))
			{
				LANDETROLog.LogEntry(LANDETROLogType.gfiltWARNING, "Could not get settings for machine {0}" ,scanOrder.MachineName);
				return null;
			}

			if(!(pComputerInfo.Enabled && scanOrder.ScanLogs.Count > 0))
			{
				LANDETROLog.LogEntry(LANDETROLogType.gfiltWARNING, "Win events scanning on machine {0} is disabled " ,scanOrder.MachineName);
				return null;
			}

			//fill in the last scan result
			if(pComputerInfo.ScanInfo != null && pComputerInfo.ScanInfo.Length > 0)
			{
				ms.SetLength(0);
				ms.Seek(0,SeekOrigin.Begin);
				
				StreamWriter txWr = new StreamWriter(ms);

				txWr.Write(pComputerInfo.ScanInfo);
				txWr.Flush();

				ms.Seek(0,SeekOrigin.Begin);
				scanState = (ScanState)sf.Deserialize(ms);
			}
			else
			{
				scanState = new ScanState();
			}
			
			int currentIndex;

			AlertingOptions pAlerts = new AlertingOptions();

			StringBuilder options = new StringBuilder();

			pAlerts.MoveFirstMailServer();

			options.AppendFormat("{0}~!{1}~!{2}~!{3}~!{4}~!{5}~!",
				pAlerts.GetMailServerProperty("SenderEmail"),
				pAlerts.GetProperty("WinEmailSubject"),
				pAlerts.GetProperty("WinEmailMessage"),
				pAlerts.GetProperty("WinEmailHTMLFormat"),
				pAlerts.GetProperty("WinNetMessage"),
				pAlerts.GetProperty("WinSMSMessage"));

			string alertOptions = options.ToString();

			LANDETROLog.LogEntry(LANDETROLogType.gfiltINFORMATION, "Alerting options {0}",alertOptions);

			ProfilesManager profilesManager = new ProfilesManager();
			ActionProfile unclassifiedAction = profilesManager.GetActionProfileByName("<!Unclassified!>");

			LANDETROLog.LogEntry(LANDETROLogType.gfiltINFORMATION, "Archive unclassified {0}",(unclassifiedAction.Archive)? "Yes":"No");
			

			//scan each event log
			for(currentIndex = 0; currentIndex < scanOrder.ScanLogs.Count ; currentIndex++ )
			{

				//check if the extractor service is stopped, if yes leave doing
				// rest
				if(isInstanceClosing == true)
				{
					break;
				}


				logName = (string)scanOrder.ScanLogs[currentIndex];
				string jobId = (string)scanOrder.JobIDs[currentIndex];
				no = 0;
				uint lastScannedEventNo = 0;
				
		
				if(scanOrder.ResumeFromTheLastCollectedEvent == true && currentScannedMachines[scanOrder.MachineName] != null)
				{
					// if the scanner should process one job per dispatch
					LANDETROLog.LogEntry(LANDETROLogType.gfiltINFORMATION, "Aborting task {0} on log {1}, machine {2}",jobId,logName,scanOrder.MachineName);
 
					monEvt = new MonitorData.JobInfo();

					monEvt.JobId = jobId;

					//say that we have completed the job
					monEvt.Progress = 100;  // 100% done

					// flag: the job has been started
					monEvt.Started = true;	

					monEvt.StartTime = DateTime.Now;

					monEvt.TargetComputer = scanOrder.MachineName;// machine name

					monEvt.TargetLog = logName; // log

					//add the job info in the notification system
					MonitorDataManager.AddNotificationObject(monEvt);

					continue;
				}


				// the last scanned event no will be 0 if the resume flag is not set


				if(scanOrder.ResumeFromTheLastCollectedEvent)
				{
					if(scanState.LastScannedEventOnLog.ContainsKey(logName))
					{
						lastScannedEventNo = (UInt32)(scanState.LastScannedEventOnLog[logName]);
					}
				}
				else
				{
					LANDETROLog.LogEntry(LANDETROLogType.gfiltINFORMATION, "Resetting scan..");
					lastScannedEventNo = 0;

					//insure update to the new job id on dispatchers too
					lock(this)
					{
						if(currentScannedMachines.ContainsKey(scanOrder.MachineName))
						{
							currentScannedMachines[scanOrder.MachineName] = scanOrder.JobIDs[0];
						}
					}
				}

				try
				{
					//now call the extractor that is working with this dll to init it
					//access to extractor is through singleton inside the component
					LANDETROLog.LogEntry(LANDETROLogType.gfiltINFORMATION, "Beginning scanning from last event time {0} for log {1}, jobid {2}",lastScannedEventNo,logName,jobId);

					//database index of the log
					int logIndex = -1;
					//look into the local hash for the corresponding database for this log
					if(!logCorrespondenceTable.ContainsKey(logName))
					{
						lock(this)
						{
							if(!logCorrespondenceTable.ContainsKey(logName))
							{
								//get the database that will match the given log
								logIndex = (Int32)dbInfo.GetLogIdFromName(logName);	
								logCorrespondenceTable.Add(logName,logIndex);
							}
						}
					}

					logIndex = (int)logCorrespondenceTable[logName];

					string scanParams = scanOrder.MachineName + '\n' +
						logName + '\n' +
						jobId + '\n' +
						pComputersManager.GetGroup(pComputerInfo.GroupId).NormalOperationTime + '\n' +
						((scanOrder.ArchiveAll == true)? "1" : "0") + '\n' +
						((scanOrder.DeleteEventAfterCollection == true)? "Y" : "N") + '\n' +
						lastScannedEventNo.ToString() + '\n';

					if(pComputerInfo.InheritCredentials == false)
					{
						scanParams += pComputerInfo.UserName + ';' + pComputerInfo.Password + '\n';
					}
					else
					{
						ComputerGroupInfo  gr = pComputersManager.GetGroup(pComputerInfo.GroupId);
						scanParams += gr.UserName + ';' + gr.Password + '\n';
					}

					scanParams += lastEventsNo.ToString() + '\n' +   // LastNEvents
						logIndex.ToString() + '\n' +  // databaseName
						((unclassifiedAction.Archive == true)? "Y":"N")+ '\n' +					
						alertOptions;

					uint iret = InitScanMachine(scanParams); 


					if(iret == (uint)ErrorCode.ERR_FAILURE)
					{
						LANDETROLog.LogEntry(LANDETROLogType.gfiltINFORMATION, "LOG already under scanning \n ");
						continue;
					}


					IntPtr pEvents = System.IntPtr.Zero;

					IntPtr pResult = IntPtr.Zero;

					string resultString = "";

					timeStart = DateTime.Now;

					// read events until the extractor reports that nothing is left to convert
					while((pEvents = GetScannedEvents(iret,1000,ref pResult)).ToInt64() != (long)ErrorCode.ERR_NOTHING_TODO)
					{
						if(pResult != System.IntPtr.Zero)
						{
							resultString = Marshal.PtrToStringAuto(pResult);
							LMLocalFree(pResult);
							pResult = System.IntPtr.Zero;
						}

						LANDETROLog.LogEntry(LANDETROLogType.gfiltINFORMATION, "Returned result {0:X}" ,pEvents.ToInt32() );					
						if((uint)pEvents.ToInt32() == (uint)ErrorCode.ERR_CRITICAL)
						{
							LANDETROLog.LogEntry(LANDETROLogType.gfiltERROR, "Scan failed with critical error");
							return((ulong)ErrorCode.ERR_CRITICAL);
						}
						else 
							if(pEvents != System.IntPtr.Zero)
							{
								string strEvents = Marshal.PtrToStringAuto(pEvents);

								LMLocalLogicFree(pEvents);

								pEvents = System.IntPtr.Zero;

								ParseAndSendResults(strEvents);							
							}
					}

					if(resultString.Length > 0)
					{
						string [] results;

						string tokens = "\n";
						
						results = null;
						
						results = resultString.Split(tokens.ToCharArray());


						if(results.Length > 0)
						{
							try
							{
								lastScannedEventNo = Convert.ToUInt32(results[0]);
							}catch(Exception exc)
							{
								LANDETROLog.LogEntry(LANDETROLogType.gfiltERROR, "Error getting last event time from {0} on machine {1}, error {2}",results[0],scanOrder.MachineName,exc.ToString());
							}
						}
						
						if(results.Length > 2)
						{
							try
							{
								no = Convert.ToUInt32(results[1]);
								ignoredEvents = Convert.ToUInt32(results[2]);
							}catch(Exception exc)
							{
								LANDETROLog.LogEntry(LANDETROLogType.gfiltERROR, "Error getting last event numbers on machine {0}, error {1}",scanOrder.MachineName,exc.ToString());
							}
						}

						LANDETROLog.LogEntry(LANDETROLogType.gfiltINFORMATION, "Log {0} total events {1}, ignored events {2}",logName,no,ignoredEvents);

			
					}
					else
					{
						LANDETROLog.LogEntry(LANDETROLogType.gfiltWARNING, "Could not get message for scanned events for log {0}",logName);
					}

					ms.Close();

					ms = new MemoryStream();

					pComputerInfo = pComputersManager.GetComputerByName(scanOrder.MachineName);

					if(Object.ReferenceEquals(pComputerInfo,null))
					{
						LANDETROLog.LogEntry(LANDETROLogType.gfiltWARNING, "After collection: could not get settings for machine {0}" ,scanOrder.MachineName);
						return null;
					}
								

					//fill in the last scan result

					if(pComputerInfo.ScanInfo != null && pComputerInfo.ScanInfo.Length > 0)
					{
						ms.SetLength(0);
						ms.Seek(0,SeekOrigin.Begin);
				
						StreamWriter txWr = new StreamWriter(ms);

						txWr.Write(pComputerInfo.ScanInfo);
						txWr.Flush();

						ms.Seek(0,SeekOrigin.Begin);
						scanState = (ScanState)sf.Deserialize(ms);
						LANDETROLog.LogEntry(LANDETROLogType.gfiltINFORMATION, "After collection: reread settings for machine {0}" ,scanOrder.MachineName);
					}
					else
					{
						scanState = new ScanState();
					}


									
					if(scanState.LastScannedEventOnLog.ContainsKey(logName)== false )
					{
						scanState.LastScannedEventOnLog.Add(logName,lastScannedEventNo);
					}
					else
					{
						scanState.LastScannedEventOnLog[logName] = lastScannedEventNo;
					}
					
					LANDETROLog.LogEntry(LANDETROLogType.gfiltINFORMATION, "Last event time {0} for log {1}" ,((UInt32)scanState.LastScannedEventOnLog[logName]),logName);

					//fill in the last scan result

					ms.Close();

					ms = new MemoryStream();
					
					ms.Seek(0,SeekOrigin.Begin);

					sf.Serialize(ms,scanState);

					ms.Flush();

					ms.Seek(0,SeekOrigin.Begin);

					StreamReader rdrSeq = new StreamReader(ms);

					pComputerInfo.ScanInfo = rdrSeq.ReadToEnd();
	
					pComputersManager.UpdateComputer(pComputerInfo);
	
					ms.Close();

					LANDETROLog.LogEntry(LANDETROLogType.gfiltWARNING, "After collection: updated settings for machine {0}" ,scanOrder.MachineName);

					TimeSpan result = DateTime.Now - timeStart;

					LANDETROLog.LogEntry(LANDETROLogType.gfiltINFORMATION, "Machine: " + scanOrder.MachineName + " Log: " + logName + "  no ev in total: " + no.ToString() + " ignored : " + ignoredEvents.ToString() + " Duration Min : " + result.Minutes.ToString() + " sec: " + result.Seconds);
				}
				catch(Exception exc)
				{
					LANDETROLog.LogEntry(LANDETROLogType.gfiltERROR, "Error scanning machine " + scanOrder.MachineName + " error: " + exc.ToString());
					exc.ToString();
				}
				finally
				{
					//the log is done: say that we have completed the job
					monEvt = new MonitorData.JobInfo();
					monEvt.JobId = jobId;
					monEvt.Progress = 100;  // 100% done
					monEvt.Started = true;
					monEvt.StartTime = timeStart;
					monEvt.TargetComputer = scanOrder.MachineName;// machine name
					monEvt.TargetLog = logName; // log
					MonitorDataManager.AddNotificationObject(monEvt);
				}
			}

 			UnInitScanMachine(scanOrder.MachineName);
			LANDETROLog.LogEntry(LANDETROLogType.gfiltINFORMATION, "Scan ENDED" );

		}
		catch(Exception exc)
		{
			LANDETROLog.LogEntry(LANDETROLogType.gfiltERROR, exc.ToString());

			rez = (ulong)ErrorCode.ERR_FAILURE;
		}

		
		return rez;
	}//ScanMachine

}

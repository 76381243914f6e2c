/*
 * Routes plug-in requests by protocol name to database sessions and to a per-instance backup
 * manager. ProcessData is the entry point: for session-based protocols it casts the input to
 * SessionBasedData and looks the session up in a SessionManager shared by every instance. It
 * refuses to go on until Initialize has run, then hands off to InternalProcessData, which compares
 * the protocol against each known name and forwards to Session, DatabaseManager or SQLBackup.
 * Results come back either as a reply object or as a boxed DBEngineErrors code. Backup requests
 * must arrive in order: BACKUP_INIT, then BACKUP_RUN_STEP calls or BACKUP_ABORT.
 */
using System;
using System.Collections;

namespace DbEngine
{
	/// <summary>
	/// Database plug-in that implements the communication protocol
	/// methods.
	/// </summary>
	public class DbEngine : IPluginInterface 
	{
		#region Constants
		private const string IMPLEMENTOR_NAME = "Database Plug-in";
		#endregion

		#region Member variables
		/// <summary>
		/// Static, so a session created through one DbEngine instance can be looked up through any
		/// other instance.
		/// </summary>
		private static SessionManager m_sessionManager = new SessionManager();
		/// <summary>
		/// Also static; Initialize fills it from the configuration's protocol list, and it decides
		/// which protocols are session based and which names exist at all.
		/// </summary>
		private static DbEngineBase.DataProtocols m_dataProtocols = new DbEngineBase.DataProtocols();
		/// <summary>
		/// Keeps one backup run's connections, record sets and step counts between the BACKUP_INIT,
		/// BACKUP_RUN_STEP and BACKUP_ABORT calls, so one instance carries one backup at a time.
		/// </summary>
		private DatabaseManager m_databaseManager = null;
		/// <summary>
		/// Gates ProcessData: every request fails with GENERAL_ERROR while this is false.
		/// </summary>
		private bool m_isInitialized = false;
		private IPluginInterface m_sp = null;
		#endregion

		#region Constructor/Destructor
		public DbEngine()
		{
			m_databaseManager = new DatabaseManager();
		}
		#endregion
		
		#region IPluginInterface Members

		/// <summary>
		/// Returns SUCCESS without doing anything when already initialized. A wrong input type
		/// throws inside the try before the flag is set, so it is logged, GENERAL_ERROR is
		/// returned, and a later call can try again.
		/// </summary>
		public ulong Initialize(object initializeObject)
		{
			ulong result = DBEngineErrors.SUCCESS;
			ConfigurationObject data;

			GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.LANDETRO_LOGOTHER, "Initializing plug-in");

			// Only do the initialize stuff if the plug-in
			// hasn't already been initialized, this is to
			// avoid the injector from calling it multiple
			// points.
			if(m_isInitialized == false)
			{
				// Try to initialize the object, if
				// an exception occures return error.
				try
				{
					// Pull out the initialize data.
					data = (ConfigurationObject) initializeObject;
				
					// Add the data protocols
					if(data.DataProtocols != null)
					{
						// A null protocol list skips registration but still lets initialization
						// succeed.
						m_dataProtocols.GetDataProtocols((ArrayList) data.DataProtocols);
					}

					m_sp = data.ServiceProvider;

					m_isInitialized = true;
				}
				catch(Exception e)
				{
					GarreNo.LANDETROLog.LogEntry(
						GarreNo.LANDETROLogType.LANDETRO_LOGERROR, 
						"Initialization exception : {0}",
						e.Message);

					result = DBEngineErrors.GENERAL_ERROR;
				}
			}

			return result;
		}

		public ulong UnInitialize(object uninitializeObject)
		{
			ulong result = DBEngineErrors.SUCCESS;

			try
			{
				// Only clears the flag; sessions, protocols and the service provider are kept, and
				// ProcessData is refused until Initialize runs again.
				m_isInitialized = false;
			}
			catch(Exception e)
			{
				GarreNo.LANDETROLog.LogEntry(
					GarreNo.LANDETROLogType.LANDETRO_LOGERROR, 
					"UnIntialization exception : ", 
					e.Message);

				result = DBEngineErrors.GENERAL_ERROR;
			}

			return result;
		}

		public object ProcessData(string dataProtocol, object inputObject, bool expectResults, string senderName, bool sync)
		{
			object result = DBEngineErrors.SUCCESS;

			try
			{
				GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.LANDETRO_LOGOTHER, "Executing ProcessData.");
				Session session = null;

				// Check if the session needs
				// to be looked up.
				if(m_dataProtocols.IsSessionBased(dataProtocol))
				{
					GarreNo.LANDETROLog.LogEntry(
						GarreNo.LANDETROLogType.LANDETRO_LOGOTHER, 
						"Session based protocol. Attempting to lookup session.");

					// Every session-based protocol's input must cast to SessionBasedData; any
					// other type throws here and ends in GENERAL_ERROR through the outer catch.
					DBEngineDataProtocols.SessionBasedData sessionData = (DBEngineDataProtocols.SessionBasedData) inputObject;

					// Lookup the session for the
					// specified session id.
					session = m_sessionManager.LookupSession(sessionData.SessionId);
					if(session == null)
					{
						result = DBEngineErrors.GENERAL_ERROR;
						GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.LANDETRO_LOGERROR, "Session not found. Failing.");
					}
					else
					{
						GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.LANDETRO_LOGOTHER, "Session found.");
					}
				}

				GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.LANDETRO_LOGOTHER, "Check if the plug-in its initialized.");
				// A failed session lookup and an uninitialized plug-in both land in the else
				// branch. For protocols that are not session based, session stays null and is
				// passed on as null.
				if(this.m_isInitialized == true && (ulong)result == DBEngineErrors.SUCCESS)
				{
					GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.LANDETRO_LOGOTHER, "Plug-in is initialized. Calling InternalProcessData.");
					// Do our work.
					result = InternalProcessData(session, dataProtocol, inputObject, expectResults);
				}
				else
				{
					result = DBEngineErrors.GENERAL_ERROR;
					GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.LANDETRO_LOGERROR, "Plug-in is not initialized or session not found. Failing.");
				}
			}
			catch(Exception e)
			{
				GarreNo.LANDETROLog.LogEntry(
					GarreNo.LANDETROLogType.LANDETRO_LOGERROR, 
					"Unexpected exception when process data : {0}", 
					e.Message);

				result = DBEngineErrors.GENERAL_ERROR;
			}

			return result;
		}

		#endregion

		// Does the actual work of the module
		private object InternalProcessData(Session session, string dataProtocol, object inputObject, bool expectResults)
		{
			// funcResult carries the status code and result carries the reply object; the end of
			// the method decides which of them is returned.
			ulong funcResult = DBEngineErrors.SUCCESS;
			object result = null;

			try
			{
				GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.LANDETRO_LOGOTHER, "Executing InternalProcessData.");

				// Each block below is a separate if that compares the protocol with a name in
				// m_dataProtocols by string equality. A matching block casts the input to its
				// request type, and a wrong type throws into the catch at the end.
				if(dataProtocol == m_dataProtocols.CREATE_SESSION)
				{
					GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.LANDETRO_LOGOTHER, "Attempting to create session.");

					DBEngineDataProtocols.CreateSession data = (DBEngineDataProtocols.CreateSession) inputObject;
					DBEngineDataProtocols.CreateSessionReturn returnData = new DBEngineDataProtocols.CreateSessionReturn();

					// Create the session (database connection) and
					// store the id of the session for future
					// communication when talking to DbEngine
					returnData.SessionId = m_sessionManager.CreateSession(data.UseBackupDatabase);

					// Connection failure is found by reading IsConnected on the new session,
					// because Session's constructor calls Connect but reports nothing back.
					Session newSession = m_sessionManager.LookupSession(returnData.SessionId);
					if(newSession.IsConnected == false)
					{
						// Bail out, destroy the sesion and return error
						m_sessionManager.DestroySession(returnData.SessionId);
						funcResult = DBEngineErrors.GENERAL_ERROR;
						// The caller gets Guid.Empty instead of the id of a session that no longer
						// exists. With GENERAL_ERROR set, the reply object is not returned anyway.
						returnData.SessionId = Guid.Empty;
						GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.LANDETRO_LOGERROR, "No connection");
					}

					if(funcResult == DBEngineErrors.SUCCESS)
					{
						GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.LANDETRO_LOGOTHER, "Session created.");
						if(expectResults == true)
						{
							result = returnData;
							GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.LANDETRO_LOGOTHER, "Results expected, returning data.");
						}
						else
						{
							GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.LANDETRO_LOGOTHER, "Results not expected, returning result code.");
						}
					}
					else
					{
						GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.LANDETRO_LOGOTHER, "Session created.");
					}
				}

				if(dataProtocol == m_dataProtocols.DESTROY_SESSION)
				{
					GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.LANDETRO_LOGOTHER, "Attempting to destroy session.");

					DBEngineDataProtocols.DestroySession data = (DBEngineDataProtocols.DestroySession) inputObject;
					m_sessionManager.DestroySession(data.SessionId);
				}

				// The GET_DATA, GET_COUNT, INIT_DATA_ACCESS, UPDATE_DATA and INSERT_DATA blocks
				// share one shape: build an empty reply, let the session fill it, and expose it
				// only when the session reports SUCCESS and the caller asked for results. They
				// call session directly, so these protocols must be registered as session based;
				// otherwise session is null, the call throws, and the catch returns GENERAL_ERROR.
				if(dataProtocol == m_dataProtocols.GET_DATA)
				{
					GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.LANDETRO_LOGOTHER, "Attempting to get data.");

					DBEngineDataProtocols.GetData data = (DBEngineDataProtocols.GetData) inputObject;
					DBEngineDataProtocols.GetDataReturn returnData = new DBEngineDataProtocols.GetDataReturn();

					funcResult = session.GetData(data, returnData);
					if(funcResult == DBEngineErrors.SUCCESS)
					{
						GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.LANDETRO_LOGOTHER, "Get data successfully.");

						if(expectResults == true)
						{
							result = returnData;
							GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.LANDETRO_LOGOTHER, "Data expected, returning object.");
						}
						else
						{
							GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.LANDETRO_LOGOTHER, "Data not expected.");
						}
					}
					else
					{
						GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.LANDETRO_LOGWARNING, "Get data failed.");
					}
				}

				if(dataProtocol == m_dataProtocols.GET_COUNT)
				{
					GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.LANDETRO_LOGOTHER, "Attempting to get count.");
					DBEngineDataProtocols.GetCount data = (DBEngineDataProtocols.GetCount) inputObject;
					DBEngineDataProtocols.GetCountReturn returnData = new DBEngineDataProtocols.GetCountReturn();

					funcResult = session.GetCount(data, returnData);
					if(funcResult == DBEngineErrors.SUCCESS)
					{
						GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.LANDETRO_LOGOTHER, "Get count successfully.");

						if(expectResults == true)
						{
							result = returnData;
							GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.LANDETRO_LOGOTHER, "Data expected, returning object.");
						}
						else
						{
							GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.LANDETRO_LOGOTHER, "Data not expected.");
						}
					}
					else
					{
						GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.LANDETRO_LOGWARNING, "Get count failed.");
					}
				}

				// Configures the session's DataAccess with the table, filter, order, query and
				// read-only flag, and replies with the derived SQL clauses and row count.
				if(dataProtocol == m_dataProtocols.INIT_DATA_ACCESS)
				{
					GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.LANDETRO_LOGOTHER, "Attempting to initialize data access.");

					DBEngineDataProtocols.InitDataAccess data = (DBEngineDataProtocols.InitDataAccess) inputObject;
					DBEngineDataProtocols.InitDataAccessReturn returnData = new DBEngineDataProtocols.InitDataAccessReturn();

					funcResult = session.SetDataAccessParameters(data, returnData);

					if(funcResult == DBEngineErrors.SUCCESS)
					{
						GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.LANDETRO_LOGOTHER, "Init data access completed successfully.");

						if(expectResults == true)
						{
							GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.LANDETRO_LOGOTHER, "Data expected, returning object.");
							result = returnData;
						}
						else
						{
							GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.LANDETRO_LOGOTHER, "Data not expected.");
						}
					}
					else
					{
						GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.LANDETRO_LOGWARNING, "Init data access failed.");
					}
				}

				if(dataProtocol == m_dataProtocols.UPDATE_DATA)
				{
					GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.LANDETRO_LOGOTHER, "Attempting to update data.");

					DBEngineDataProtocols.UpdateData data = (DBEngineDataProtocols.UpdateData) inputObject;
					DBEngineDataProtocols.UpdateDataReturn returnData = new DBEngineDataProtocols.UpdateDataReturn();

					funcResult = session.UpdateData(data, returnData);

					if(funcResult == DBEngineErrors.SUCCESS)
					{
						GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.LANDETRO_LOGOTHER, "Update data completed successfully.");

						if(expectResults == true)
						{
							GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.LANDETRO_LOGOTHER, "Data expected, returning object.");
							result = returnData;
						}
						else
						{
							GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.LANDETRO_LOGOTHER, "Data not expected.");
						}
					}
					else
					{
						GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.LANDETRO_LOGWARNING, "Update data failed.");
					}
				}

				if(dataProtocol == m_dataProtocols.INSERT_DATA)
				{
					GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.LANDETRO_LOGOTHER, "Attempting to insert data.");

					DBEngineDataProtocols.InsertData data = (DBEngineDataProtocols.InsertData) inputObject;
					DBEngineDataProtocols.InsertDataReturn returnData = new DBEngineDataProtocols.InsertDataReturn();

					funcResult = session.InsertData(data, returnData);

					if(funcResult == DBEngineErrors.SUCCESS)
					{
						GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.LANDETRO_LOGOTHER, "Insert data completed successfully.");

						if(expectResults == true)
						{
							GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.LANDETRO_LOGOTHER, "Data expected, returning object.");
							result = returnData;
						}
						else
						{
							GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.LANDETRO_LOGWARNING, "Data not expected.");
						}
					}
					else
					{
						GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.LANDETRO_LOGOTHER, "Insert data failed.");
					}
				}

				// DELETE_DATA has no reply object, so a successful call with expectResults true
				// returns null rather than a code. The same holds for DESTROY_SESSION,
				// BACKUP_RUN_STEP, BACKUP_ABORT and PERFORM_DATABASE_MAINTENANCE.
				if(dataProtocol == m_dataProtocols.DELETE_DATA)
				{
					GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.LANDETRO_LOGOTHER, "Attempting to delete data.");

					DBEngineDataProtocols.DeleteData data = (DBEngineDataProtocols.DeleteData) inputObject;

					funcResult = session.DeleteData(data);

					if(funcResult == DBEngineErrors.SUCCESS)
					{
						GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.LANDETRO_LOGOTHER, "Delete data completed successfully.");
					}
					else
					{

						GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.LANDETRO_LOGWARNING, "Delete data failed.");
					}
				}

				// The step count comes back in the reply. With 2500 matching rows and 1000 per
				// step, 2500/1000 gives 2, and 2*1000 differs from 2500, so NumSteps is 3. A
				// NumRecordsPerStep of -1 leaves NumSteps unset in the reply and runs everything
				// as one step.
				if(dataProtocol == m_dataProtocols.BACKUP_INIT)
				{
					GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.LANDETRO_LOGOTHER, "Attempting to backup database.");

					DBEngineDataProtocols.BackupInit data = (DBEngineDataProtocols.BackupInit) inputObject;
					DBEngineDataProtocols.BackupInitReturn returnData = new DBEngineDataProtocols.BackupInitReturn();

					funcResult = m_databaseManager.BackupInit(data, returnData);

					if(funcResult == DBEngineErrors.SUCCESS)
					{
						GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.LANDETRO_LOGOTHER, "Backup init completed successfully.");
						// Assigned whatever expectResults is, but the final check still returns
						// only the code when the caller did not ask for results.
						result = returnData;
					}
					else
					{
						GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.LANDETRO_LOGWARNING, "Backup init failed.");
					}
				}

				// Callers send StepNo 0 to NumSteps-1 to copy batches into the backup database.
				// One more call with StepNo equal to NumSteps commits the copy, copies missing
				// tags, deletes the copied rows from the main database and releases the
				// connections. In the 3-step example that is steps 0, 1 and 2, then 3.
				if(dataProtocol == m_dataProtocols.BACKUP_RUN_STEP)
				{
					GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.LANDETRO_LOGOTHER, "Attempting to backup database.");

					DBEngineDataProtocols.BackupRunStep data = (DBEngineDataProtocols.BackupRunStep) inputObject;

					// BackupRunStep has no try of its own, so fetch or insert exceptions reach the
					// catch below and become GENERAL_ERROR.
					funcResult = m_databaseManager.BackupRunStep(data);

					if(funcResult == DBEngineErrors.SUCCESS)
					{
						GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.LANDETRO_LOGOTHER, "Backup run step completed successfully.");
					}
					else
					{
						GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.LANDETRO_LOGWARNING, "Backup run step failed.");
					}
				}

				if(dataProtocol == m_dataProtocols.BACKUP_ABORT)
				{
					GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.LANDETRO_LOGOTHER, "Attempting to backup database.");

					DBEngineDataProtocols.BackupAbort data = (DBEngineDataProtocols.BackupAbort) inputObject;

					// Passing true makes the cleanup end the backup connection's transactions with
					// false before disconnecting, where BackupFinish passes true.
					m_databaseManager.BackupCleanup(true);

					GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.LANDETRO_LOGOTHER, "Backup run step completed successfully.");
				}
				if(dataProtocol == m_dataProtocols.PERFORM_DATABASE_MAINTENANCE)
				{
					GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.LANDETRO_LOGOTHER, "Attempting to perform database maintenace.");
					
					// Uses the service provider stored by Initialize. PerformBackup returns no
					// status, so this block leaves funcResult at SUCCESS unless it throws.
					SQLBackup.PerformBackup(m_sp);

					GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.LANDETRO_LOGOTHER, "Database maintenance completed successfully.");
				}

				// Checked after the dispatch. A name not registered in m_dataProtocols matches no
				// block above and is reported here; a registered name with no block above still
				// returns SUCCESS.
				if(m_dataProtocols.ProtocolExists(dataProtocol) == false)
				{
					GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.LANDETRO_LOGWARNING, "Invalid data protocol specified.");
					funcResult = DBEngineErrors.GENERAL_ERROR;
				}
			}
			catch(Exception e)
			{
				// Covers wrong input types, a null session and exceptions from Session,
				// DatabaseManager or SQLBackup. Any reply object is dropped because funcResult is
				// no longer SUCCESS.
				GarreNo.LANDETROLog.LogEntry(
					GarreNo.LANDETROLogType.LANDETRO_LOGWARNING, 
					"Unhanded exception in InternalProcessData : {0}",
					e.Message);

				funcResult = DBEngineErrors.GENERAL_ERROR;
			}

			// The reply object is returned only for a successful call that asked for results.
			// Every other case returns the ulong code, so callers must check the type of the
			// returned object.
			if(funcResult == DBEngineErrors.SUCCESS)
			{
				if(expectResults == true)
				{
					return result;
				}
			}

			return funcResult;
		}


		#region Public Properties

		public string ImplementorName
		{
			get
			{
				return DbEngine.IMPLEMENTOR_NAME;
			}
		}

		#endregion

	}
}

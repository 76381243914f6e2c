/*
 * Wraps one DataAccess connection per client session, identified by a GUID made at construction.
 * The constructor connects at once, and callers learn whether that worked through IsConnected.
 * SetDataAccessParameters configures the DataAccess and reports the SQL it derived. The data
 * methods forward to DataAccess and turn any exception into GENERAL_ERROR, and FreeResources
 * disconnects.
 */
using System;

namespace DbEngine
{
	/// <summary>
	/// The session class manages includes a DataAccess object to
	/// itself. This means that for a channel based client connection
	/// we need/have a DataAccess object.
	/// </summary>
	public class Session
	{
		#region Member variables
		private Guid m_sessionId;
		private DataAccess m_dataAccess;
		#endregion

		/// <summary>
		/// Constructor
		/// </summary>
		public Session(bool useBackupDatabase)
		{
			GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.LANDETRO_LOGOTHER, "Constructing session object.");

			// The flag is passed to DataAccess once. m_dataAccess is never replaced, so the
			// session keeps that choice for its whole life.
			m_dataAccess = new DataAccess(useBackupDatabase);

			// Connect's outcome is not checked here; DbEngine reads IsConnected right after
			// creating a session and destroys the session when it is false.
			m_dataAccess.Connect();
			
			// Create a new guid as session id
			m_sessionId = Guid.NewGuid();
		}

		public ulong SetDataAccessParameters(DBEngineDataProtocols.InitDataAccess data, DBEngineDataProtocols.InitDataAccessReturn returnData)
		{
			ulong result = DBEngineErrors.SUCCESS;

			try
			{
				GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.LANDETRO_LOGOTHER, "Executing SetDataAccessParameters");

				// Set the SQL string
				m_dataAccess.WhereClause = DbEngineBase.SqlHelper.ConvertFilterLines(data.Lines, '%');

				// Construct the order by clause
				m_dataAccess.OrderByClause = DbEngineBase.SqlHelper.ConstructOrderByClause(data.OrderByFields);

				// Set the table name
				m_dataAccess.TableName = data.TableName;
				// The query, the query flag and the read-only flag are copied without checks;
				// InitDataAccess decides how they combine with the table and clauses.
				m_dataAccess.SqlQuery = data.SqlQuery;
				m_dataAccess.UseQuery = data.UseQuery;
				m_dataAccess.ReadOnly = data.ReadOnly;

				// The clauses are echoed back before InitDataAccess runs, so the caller sees them
				// even when initialization fails.
				returnData.SqlOrderByClause = m_dataAccess.OrderByClause;
				returnData.SqlWhereClause = m_dataAccess.WhereClause;
		
				GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.LANDETRO_LOGOTHER, "Initializing data access.");
				result = m_dataAccess.InitDataAccess();

				// SqlQuery and RowCount are read after InitDataAccess, so the reply shows the
				// DataAccess state it leaves behind. They are filled even when it returns an error
				// code.
				returnData.SqlQuery = m_dataAccess.SqlQuery;

				GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.LANDETRO_LOGOTHER, "Getting row count.");
				returnData.RowCount = m_dataAccess.RowCount;
			}
			catch(Exception e)
			{
				GarreNo.LANDETROLog.LogEntry(
					GarreNo.LANDETROLogType.LANDETRO_LOGERROR, 
					"Unhanded exception when setting data access parameters: {0}",
					e.Message);

				result = DBEngineErrors.GENERAL_ERROR;
			}

			return result;
		}

		public ulong GetData(DBEngineDataProtocols.GetData data, DBEngineDataProtocols.GetDataReturn returnData)
		{
			ulong result = DBEngineErrors.SUCCESS;

			try
			{
				GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.LANDETRO_LOGOTHER, "Executing GetData");
				// Get data from the database
				GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.LANDETRO_LOGOTHER, "Attempting to GetData");
				// DataAccess fills returnData itself, and the ulong it returns is passed through
				// unchanged.
				result = m_dataAccess.GetData(data, returnData);
			}
			catch(Exception e)
			{
				GarreNo.LANDETROLog.LogEntry(
					GarreNo.LANDETROLogType.LANDETRO_LOGERROR,
					"Unexpected exception in GetData : {0}",
					e.Message);

				result = DBEngineErrors.GENERAL_ERROR;
			}

			return result;
		}

		public ulong GetCount(DBEngineDataProtocols.GetCount data, DBEngineDataProtocols.GetCountReturn returnData)
		{
			ulong result = DBEngineErrors.SUCCESS;

			try
			{
				GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.LANDETRO_LOGOTHER, "Executing GetCount");
				// Get count from the database
				result = m_dataAccess.GetCount(data, returnData);
			}
			catch(Exception e)
			{
				GarreNo.LANDETROLog.LogEntry(
					GarreNo.LANDETROLogType.LANDETRO_LOGERROR,
					"Unexpected exception in GetCount : {0}",
					e.Message);

				result = DBEngineErrors.GENERAL_ERROR;
			}

			return result;
		}

		public ulong UpdateData(DBEngineDataProtocols.UpdateData data, DBEngineDataProtocols.UpdateDataReturn returnData)
		{
			ulong result = DBEngineErrors.SUCCESS;

			GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.LANDETRO_LOGOTHER, "Executing UpdateData");
			result = DBEngineErrors.SUCCESS;

			try
			{
				GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.LANDETRO_LOGOTHER, "Attempting to update data.");
				result = m_dataAccess.UpdateData(data, returnData);
			}
			catch(Exception e)
			{
				GarreNo.LANDETROLog.LogEntry(
					GarreNo.LANDETROLogType.LANDETRO_LOGERROR, 
					"Unexpected exception in UpdateData : {0}", 
					e.Message);

				result = DBEngineErrors.GENERAL_ERROR;
			}

			return result;
		}

		public ulong InsertData(DBEngineDataProtocols.InsertData data, DBEngineDataProtocols.InsertDataReturn returnData)
		{
			ulong result = DBEngineErrors.SUCCESS;

			GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.LANDETRO_LOGOTHER, "Executing InsertData");

			try
			{
				GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.LANDETRO_LOGOTHER, "Attempting to InsertData");

				result = m_dataAccess.InsertData(data, returnData);
				// Hands the request's RowSet back in the reply. This is done even when InsertData
				// returns a failure code, but skipped if it throws.
				returnData.RowSet = data.RowSet;
			}
			catch(Exception e)
			{
				GarreNo.LANDETROLog.LogEntry(
					GarreNo.LANDETROLogType.LANDETRO_LOGERROR,
					"Unexpected exception in InsertData : {0}", 
					e.Message);

				result = DBEngineErrors.GENERAL_ERROR;
			}

			return result;
		}

		public ulong DeleteData(DBEngineDataProtocols.DeleteData data)
		{
			ulong result = DBEngineErrors.SUCCESS;

			try
			{
				GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.LANDETRO_LOGOTHER, "Executing DeleteData");

				GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.LANDETRO_LOGOTHER, "Attempting to delete data.");
				result = m_dataAccess.DeleteData(data);
			}
			catch(Exception e)
			{
				GarreNo.LANDETROLog.LogEntry(
					GarreNo.LANDETROLogType.LANDETRO_LOGERROR, 
					"Exception in DeleteData : {0}",
					e.Message);

				result = DBEngineErrors.GENERAL_ERROR;
			}

			return result;
		}

		// Frees up allocated resources on this object
		public void FreeResources()
		{
			GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.LANDETRO_LOGOTHER, "Executing FreeResources");
			GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.LANDETRO_LOGOTHER, "Attempting to disconnect from database.");
			// Only disconnects; the session object and its id stay as they are.
			m_dataAccess.Disconnect();
		}

		#region Public Properties

		public Guid SessionId
		{
			get
			{
				return m_sessionId;
			}
			set
			{
				m_sessionId = value;
			}
		}

		/// <summary>
		/// Reads through to DataAccess on each call, so it gives the connection state at that
		/// moment, not only the state just after construction.
		/// </summary>
		public bool IsConnected
		{
			get
			{
				return m_dataAccess.IsConnected;
			}
		}

		#endregion

	}
}

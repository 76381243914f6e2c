/*
 * Keeps the names of the engine's data protocols and a table that flags each name as returning
 * data and as session based. Each name is the simple type name of a class nested in
 * DBEngineDataProtocols. The constructor fills the names first and then keys the flag table by
 * them. GetDataProtocols copies the same names into a caller's list, and ProtocolExists,
 * ReturnsData and IsSessionBased look a name up in the table.
 */
using System.Collections;

namespace DbEngineBase
{
	public class DataProtocols
	{
		#region Protocol names...

		/// <summary>
		/// Public fields set once by InitProtocolNames; a caller may overwrite them, but the flag
		/// table keeps the keys it got when the constructor ran.
		/// </summary>
		public string CREATE_SESSION;												//Session
		public string DESTROY_SESSION;
		public string INIT_DATA_ACCESS;												//Non Session
		public string GET_DATA;
		public string GET_COUNT;
		public string UPDATE_DATA;
		public string DELETE_DATA;
		public string INSERT_DATA;
		public string BACKUP_INIT;														//Maintenance
		public string BACKUP_RUN_STEP;
		public string BACKUP_ABORT;
		public string PERFORM_DATABASE_MAINTENANCE;

		#endregion

		/// <summary>
		/// Immutable pair of flags for one protocol, stored as a value in m_protocolFlags.
		/// </summary>
		private class ProtocolFlags
		{
			private bool m_returnsData;
			private bool m_sessionBased;

			#region Constructor...

			public ProtocolFlags(bool returnsData, bool sessionBased)
			{
				m_returnsData = returnsData;
				m_sessionBased = sessionBased;
			}

			#endregion
			#region Public members...

			public bool ReturnsData
			{
				get{return m_returnsData;}
			}

			public bool IsSessionBased
			{
				get{return m_sessionBased;}
			}

			#endregion
		}

		/// <summary>
		/// Maps a protocol name string to its ProtocolFlags; the twelve names below are its only
		/// keys, so any other name is reported as absent.
		/// </summary>
		private Hashtable	m_protocolFlags;


		private void InitProtocolNames()
		{
			// typeof(...).Name gives the simple class name without namespace or enclosing type, so
			// GET_DATA becomes "GetData".
			CREATE_SESSION = typeof(DBEngineDataProtocols.CreateSession).Name;
			DESTROY_SESSION = typeof(DBEngineDataProtocols.DestroySession).Name;
			INIT_DATA_ACCESS = typeof(DBEngineDataProtocols.InitDataAccess).Name;
			GET_DATA = typeof(DBEngineDataProtocols.GetData).Name;
			GET_COUNT = typeof(DBEngineDataProtocols.GetCount).Name;
			UPDATE_DATA = typeof(DBEngineDataProtocols.UpdateData).Name;
			INSERT_DATA = typeof(DBEngineDataProtocols.InsertData).Name;
			DELETE_DATA = typeof(DBEngineDataProtocols.DeleteData).Name;
			BACKUP_INIT = typeof(DBEngineDataProtocols.BackupInit).Name;
			BACKUP_RUN_STEP = typeof(DBEngineDataProtocols.BackupRunStep).Name;
			BACKUP_ABORT = typeof(DBEngineDataProtocols.BackupAbort).Name;
			PERFORM_DATABASE_MAINTENANCE = typeof(DBEngineDataProtocols.PerformDatabaseMaintenance).Name;
		}


		/// <summary>
		/// Appends the twelve names in a fixed order without clearing the list first, so calling it
		/// twice on one list adds each name twice.
		/// </summary>
		public void GetDataProtocols(ArrayList protocolList)
		{
			protocolList.Add(CREATE_SESSION);
			protocolList.Add(DESTROY_SESSION);
			protocolList.Add(INIT_DATA_ACCESS);
			protocolList.Add(GET_DATA);
			protocolList.Add(GET_COUNT);
			protocolList.Add(UPDATE_DATA);
			protocolList.Add(INSERT_DATA);
			protocolList.Add(DELETE_DATA);
			protocolList.Add(BACKUP_INIT);
			protocolList.Add(BACKUP_RUN_STEP);
			protocolList.Add(BACKUP_ABORT);
			protocolList.Add(PERFORM_DATABASE_MAINTENANCE);
		}


		#region Constructor...

		public DataProtocols()
		{
			// Must run before the table is filled: the names are the keys, and while they are
			// still null Hashtable would reject them.
			InitProtocolNames();
			// Each entry is ProtocolFlags(returnsData, sessionBased): seven names return data, and
			// only the six from INIT_DATA_ACCESS to DELETE_DATA are session based.
			m_protocolFlags = new Hashtable();
			//Session...
			m_protocolFlags[CREATE_SESSION]				= new ProtocolFlags(true, false);
			m_protocolFlags[DESTROY_SESSION]			= new ProtocolFlags(false, false);
			//Non Session...
			m_protocolFlags[INIT_DATA_ACCESS]			= new ProtocolFlags(true, true);
			m_protocolFlags[GET_DATA]					= new ProtocolFlags(true, true);
			m_protocolFlags[GET_COUNT]					= new ProtocolFlags(true, true);
			m_protocolFlags[UPDATE_DATA]				= new ProtocolFlags(true, true);
			m_protocolFlags[INSERT_DATA]				= new ProtocolFlags(true, true);
			m_protocolFlags[DELETE_DATA]				= new ProtocolFlags(false, true);
			//Non Session Maintenance...
			m_protocolFlags[BACKUP_INIT]				= new ProtocolFlags(true, false);
			m_protocolFlags[BACKUP_RUN_STEP]			= new ProtocolFlags(false, false);
			m_protocolFlags[BACKUP_ABORT]				= new ProtocolFlags(false, false);
			m_protocolFlags[PERFORM_DATABASE_MAINTENANCE]= new ProtocolFlags(false, false);
		}

		#endregion
		#region Public members...

		/// <summary>
		/// A null protocolName throws ArgumentNullException, since Hashtable.ContainsKey rejects
		/// null keys; the same holds for the two lookups below.
		/// </summary>
		public bool ProtocolExists(string protocolName)
		{
			return m_protocolFlags.ContainsKey(protocolName);
		}

		/// <summary>
		/// An unknown name yields false rather than an error, so false alone does not tell a
		/// missing protocol from one that returns no data; ProtocolExists separates the two cases.
		/// </summary>
		public bool ReturnsData(string protocolName)
		{
			bool returnsData = false;

			if(m_protocolFlags.ContainsKey(protocolName))
			{
				ProtocolFlags pf = (ProtocolFlags)m_protocolFlags[protocolName];
				returnsData = pf.ReturnsData;
			}

			return returnsData;
		}

		public bool IsSessionBased(string protocolName)
		{
			bool isSessionBased = false;

			if(m_protocolFlags.ContainsKey(protocolName))
			{
				ProtocolFlags pf = (ProtocolFlags)m_protocolFlags[protocolName];
				isSessionBased = pf.IsSessionBased;
			}

			return isSessionBased;
		}

		#endregion 
	}
}

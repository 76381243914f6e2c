using System;
using ODBCModuleWrapper;

namespace DbEngine
{
	/// <summary>
	/// The database manager class manages all the database stuff.
	/// It can be used for example during the database backup process.
	/// </summary>
	public class DatabaseManager
	{
		// Constants
		private const string BACKUP_EXT_TAGS=
			"INSERT INTO {1}.dbo.tags "+
			"SELECT TAG_ID, NAME FROM {0}.dbo.tags "+
			"WHERE (TAG_ID NOT IN "+
			"(SELECT tag_ID FROM {1}.dbo.tags))";

		// Members		
		private DBAccessWr m_dbAccess = null;
		private DBAccessWr m_dbAccessBk = null;
		private ODBCRecordSetWr m_recordset = null;
		private ODBCRecordSetWr m_recordsetBk = null;
		private long m_numSteps = 0;
		private long m_numRecsPerStep = 0;
		private string m_deleteQuery = null;

		public ulong BackupInit(DBEngineDataProtocols.BackupInit data, DBEngineDataProtocols.BackupInitReturn returnData)
		{
			ulong result = DBEngineErrors.SUCCESS;

			try
			{
				m_dbAccess = new DBAccessWr();
				m_dbAccess.Connect();

				m_dbAccessBk = new DBAccessWr();
				m_dbAccessBk.SetConnectionString(DbEngineBase.Settings.ODBCBackupConnectionString);
				m_dbAccessBk.Connect();

				// Set transaction mode
				m_dbAccessBk.SetTransactionMode(true);


				string filterString = null;

				filterString = DbEngineBase.SqlHelper.ConvertFilterLines(data.Lines, '%');

				string query = string.Format("select * from {0}", data.TableName);
				m_deleteQuery = string.Format("delete from {0}", data.TableName);
				
				m_recordsetBk = m_dbAccessBk.CreateRecordSet(query);
				
				if(filterString.Length != 0)
				{
					query += string.Format(" where {0}", filterString);
					m_deleteQuery += string.Format(" where {0}", filterString);
				}

				m_recordset = m_dbAccess.CreateRecordSet(query);
					
				// Check if we got the number of steps we requested
				// in case put it to one and just run it in one step.
				if(-1 != data.NumRecordsPerStep)
				{
					m_numRecsPerStep = data.NumRecordsPerStep;
					m_numSteps = m_recordset.GetRecordCount();
					m_numSteps = m_numSteps / data.NumRecordsPerStep;

					if((m_numSteps * data.NumRecordsPerStep) != m_recordset.GetRecordCount())
					{
						m_numSteps++;
					}

					returnData.NumSteps = m_numSteps;
				}
				else
				{
					m_numSteps = 1;
					m_numRecsPerStep = m_recordset.GetRecordCount();
				}
			}
			catch(System.Exception e)
			{
				GarreNo.LANDETROLog.LogEntry(
					GarreNo.LANDETROLogType.LANDETRO_LOGERROR,
					"Unexpected exception when performing database backup init : {0}", 
					e.Message);

				result = DBEngineErrors.GENERAL_ERROR;
			}

			return result;
		}

		// Deletes the copied records
		private void BackupDeleteRecords()
		{
			if(m_dbAccess != null)
			{
				bool result = false;
				result = m_dbAccess.ExecuteQuery(m_deleteQuery);
				if(result == false)
				{
					GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.LANDETRO_LOGWARNING, "Error when deleting records.");
				}
			}
		}

		private void BackupCopyExtTags()
		{
			if(m_dbAccess != null)
			{
				bool result = false;

				string query = string.Format(
					BACKUP_EXT_TAGS,
					DbEngineBase.Settings.DbName,
					DbEngineBase.Settings.BackupDatabaseName);

				result = m_dbAccess.ExecuteQuery(query);
				if(result == false)
				{
					GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.LANDETRO_LOGWARNING, "Error when performing backup on ext tags.");
				}

			}
		}

		public void BackupCleanup(bool abort)
		{
			try
			{
				if(abort == true)
				{
					m_dbAccessBk.EndTransactions(false);
				}
				else
				{
					m_dbAccessBk.EndTransactions(true);
				}

				m_dbAccessBk.SetTransactionMode(false);

				m_recordset = null;
				m_recordsetBk = null;
				m_dbAccess.Disconnect();
				m_dbAccessBk.Disconnect();
				m_dbAccess = null;
				m_dbAccessBk = null;
				m_numSteps = 0;
				m_numRecsPerStep = 0;
				m_deleteQuery = "";
			}
			catch(System.Exception e)
			{
				GarreNo.LANDETROLog.LogEntry(
					GarreNo.LANDETROLogType.LANDETRO_LOGERROR,
					"Unexpected exception when cleaning up after backup : {0}", 
					e.Message);
			}
		}

		private void BackupFinish()
		{
			// The copied rows are committed before they are deleted from the main database
			m_dbAccessBk.EndTransactions(true);
			BackupCopyExtTags();
			BackupDeleteRecords();
			BackupCleanup(false);
		}

		public ulong BackupRunStep(DBEngineDataProtocols.BackupRunStep data)
		{
			ulong result = DBEngineErrors.SUCCESS;

			// If we have reached the last step
			// clean up.
			if(m_numSteps == data.StepNo)
			{
				BackupFinish();
			}
			else
			{
				int startIndex = (int)(data.StepNo * m_numRecsPerStep);
				int length = (int)m_numRecsPerStep;
				
				// Calculate the last record position
				int to = 0;
				if((startIndex + m_numRecsPerStep) < m_recordset.GetRecordCount())
				{
					to = (int)(startIndex + m_numRecsPerStep);
				}
				else
				{
					to = m_recordset.GetRecordCount();
				}

				// Check if we actually have enough records to fetch.
				if((to - startIndex) < length)
				{
					length = to - startIndex;
				}
				
				// If the length is greater than 1000, split up the fetch since
				// it doesn't seem like a length greater than 5k actually works
				if(length > 1000)
				{
					to = startIndex + length;
					length = 1000;
				}

				do
				{
					if((to - startIndex) < length )
					{
						length = to - startIndex;
					}
					
					ODBCRowSetWr rowSet = m_recordset.CreateRowSet();
					
					// Fetch a row set
					m_recordset.Fetch(rowSet, startIndex, length);

					// Update the index
					startIndex += length;

					// Insert all fetched data
					m_recordsetBk.Insert(rowSet);
				}
				while(startIndex < to);
			}
			return result;
		}

	}
}

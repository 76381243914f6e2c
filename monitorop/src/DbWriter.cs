/*
 * Persists monitoring data to a database through an ODBC wrapper, using one background thread.
 * Callers pass Message and MachineStats objects to AddMessage, which queues them under lock(this).
 * Every 200 ms the writer thread moves the queue into local lists and writes them in batches to
 * MESSAGES and LOG_STATS_RT. It also merges each stats object into a running per-machine, per-log
 * total that is kept in memory and in LOG_STATS. ShutDown and FlushData only set flags that the
 * thread reads on its next pass, and delete queries trim old rows after writes.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using ODBCModuleWrapper;
using GarreNo;

namespace monitorop
{
	internal class DbWriter
	{
		/// <summary>
		/// Read by the writer thread under lock(this) once per pass; after ShutDown clears it, the
		/// thread finishes the pass that sees false, with a final flush, and exits.
		/// </summary>
		private bool m_runThread;
		private System.Threading.Thread m_dbWrittingThread;
		/// <summary>
		/// Untyped hand-off between AddMessage callers and the writer thread, only touched under
		/// lock(this); objects that are neither Message nor MachineStats are dequeued and dropped.
		/// </summary>
		private Queue m_messages;
		DBAccessWr m_dbAccess;
		/// <summary>
		/// Each record set is tested with IsNull before use, and a null one turns off the writing
		/// that depends on it.
		/// </summary>
		ODBCRecordSetWr m_messagesRS;
		ODBCRecordSetWr m_logStatsRS;
		ODBCRecordSetWr m_logStatsRTRS;
		/// <summary>
		/// Cache of the current LOG_STATS row per machine and log, keyed by lowercase
		/// "machine_logname"; filled by LoadInitialData and then updated only by WriteMachineStats
		/// on the writer thread.
		/// </summary>
		Hashtable m_logStats;
		/// <summary>
		/// Set by FlushData and cleared by the writer thread, both under lock(this); it forces a
		/// write on the next pass.
		/// </summary>
		bool m_flushData;

		public DbWriter()
		{
			// Any exception is logged and swallowed and the remaining steps are skipped, so if it
			// comes before Start no writer thread runs.
			try
			{
				m_flushData = false;

				LANDETROLog.LogEntry(LANDETROLogType.DevelopmentDebugging, "Creating database writer");
				m_dbAccess = new DBAccessWr();
				m_dbAccess.Connect();
				m_messagesRS = m_dbAccess.CreateRecordSet(
					"SELECT TOP 1 * FROM MESSAGES");
				m_logStatsRS = m_dbAccess.CreateRecordSet(
					"SELECT * FROM LOG_STATS");
				m_logStatsRTRS = m_dbAccess.CreateRecordSet(
					"SELECT TOP 1 * FROM LOG_STATS_RT");

				// LoadInitialData needs m_logStatsRS, so it runs after the record sets exist; the
				// queue and m_runThread are set before Start because the thread reads both on its
				// first pass.
				LoadInitialData();

				m_messages = new Queue();
				
				m_runThread = true;
				m_dbWrittingThread = new System.Threading.Thread(new System.Threading.ThreadStart(DatabaseWrittingThread));
				m_dbWrittingThread.Start();
			}
			catch(Exception ex)
			{
				LANDETROLog.LogEntry(LANDETROLogType.ErrorLog, "Unhandled exception: {0}", ex.Message);
			}
		}

		/// <summary>
		/// Only clears the flag and does not wait: the thread notices within about 200 ms plus any
		/// write in progress.
		/// </summary>
		public void ShutDown()
		{
			lock(this)
			{
				m_runThread = false;
			}
		}

		/// <summary>
		/// Doubles single quotes so the value can sit inside a '...' SQL literal, e.g. it's becomes
		/// it''s; null stays null, which String.Format then renders as an empty string.
		/// </summary>
		private static string SqlEscape(string value)
		{
			return value == null ? null : value.Replace("'", "''");
		}

		/// <summary>
		/// Reads every LOG_STATS row into m_logStats; when the record set is null it returns before
		/// creating the table, and WriteMachineStats uses the same IsNull test before touching it.
		/// </summary>
		private void LoadInitialData()
		{
			try
			{
				if(m_logStatsRS.IsNull())
					return;

				LANDETROLog.LogEntry(LANDETROLogType.DevelopmentDebugging, "Begin loading inital data ...");
				m_logStats = new Hashtable();

				ODBCRowSetWr rowSet = m_logStatsRS.CreateRowSet();
				m_logStatsRS.Fetch(rowSet, 0, m_logStatsRS.GetRecordCount());

				LANDETROLog.LogEntry(LANDETROLogType.DevelopmentDebugging, "For each row ...");
				for(int index = 0; index < rowSet.RowCount(); ++index)
				{
					LANDETROLog.LogEntry(LANDETROLogType.DevelopmentDebugging, "Getting row ...");
					ODBCRowWr row = rowSet.GetRowAt(index);

					LANDETROLog.LogEntry(LANDETROLogType.DevelopmentDebugging, "Converting row ...");
					MonitorData.MachineStats stats = this.MachineStatsFromRow(row);

					// Same key rule as WriteMachineStats: machine "SRV1" with log "Security" gives
					// "srv1_security", so lookups ignore case.
					string key = String.Format("{0}_{1}", stats.Machine, stats.LogName);
					key = key.ToLower();

					LANDETROLog.LogEntry(LANDETROLogType.DevelopmentDebugging, "Adding row to hashtable...");
					// Indexer assignment, so a later row with the same key replaces an earlier
					// one.
					m_logStats[key] = stats;
				}
			}
			catch(Exception ex)
			{
				LANDETROLog.LogEntry(LANDETROLogType.ErrorLog, "Unhandled exception: {0}", ex.Message);
			}
		}

		/// <summary>
		/// If a field read or cast throws, the error is logged and the object comes back holding
		/// only the fields read before the failure.
		/// </summary>
		private MonitorData.MachineStats MachineStatsFromRow(ODBCRowWr row)
		{
			MonitorData.MachineStats machineStats = new MonitorData.MachineStats();

			try
			{
				machineStats.CriticalSecMessages= 
					(int)row.GetFieldObject("CRITICAL_SEC_MSGS", FieldTypeWr.INTEGERTYPE);
				machineStats.HighSecMessages= 
					(int)row.GetFieldObject("HIGH_SEC_MSGS", FieldTypeWr.INTEGERTYPE);
				machineStats.MediumSecMessages= 
					(int)row.GetFieldObject("MEDIUM_SEC_MSGS", FieldTypeWr.INTEGERTYPE);
				machineStats.LowSecMessages= 
					(int)row.GetFieldObject("LOW_SEC_MSGS", FieldTypeWr.INTEGERTYPE);
				machineStats.UnclassifiedMessages = 
					(int)row.GetFieldObject("UNCLASSIFIED_MSGS", FieldTypeWr.INTEGERTYPE);
				// Only the value 1 maps to true; 0 and any other number give false.
				machineStats.IsScanning = 
					((int)row.GetFieldObject("IS_SCANNING", FieldTypeWr.INTEGERTYPE) == 1);
				machineStats.LastScanDate= 
					(DateTime)row.GetFieldObject("LAST_SCAN_DATE", FieldTypeWr.DATETYPE);
				machineStats.LastScanSucceded= 
					((int)row.GetFieldObject("LAST_SCAN_SUCCEDED", FieldTypeWr.INTEGERTYPE) == 1);
				machineStats.LogName= 
					(string)row.GetFieldObject("LOG_NAME", FieldTypeWr.STRINGTYPE);
				machineStats.Machine= 
					(string)row.GetFieldObject("MACHINE", FieldTypeWr.STRINGTYPE);
				machineStats.NoFailedScans= 
					(int)row.GetFieldObject("NO_FAILED_SCANS", FieldTypeWr.INTEGERTYPE);
				machineStats.ScannedMessages= 
					(int)row.GetFieldObject("SCANNED_MESSAGES", FieldTypeWr.INTEGERTYPE);
				machineStats.TimeStamp= 
					(DateTime)row.GetFieldObject("TIME_STAMP", FieldTypeWr.DATETYPE);
				machineStats.NoiseMessages= 
					(int)row.GetFieldObject("NOISE_MSGS", FieldTypeWr.INTEGERTYPE);
			}
			catch(Exception ex)
			{
				LANDETROLog.LogEntry(LANDETROLogType.ErrorLog, "Unhandled exception: {0}", ex.Message);
			}
			return machineStats;
		}

		/// <summary>
		/// Inverse of MachineStatsFromRow, with booleans stored as 1 or 0; on failure it logs and
		/// returns the row with the fields set so far.
		/// </summary>
		private ODBCRowWr RowFromMachineStats(MonitorData.MachineStats stats, ODBCRowWr row)
		{
			try
			{
				row.SetFieldObject("CRITICAL_SEC_MSGS", FieldTypeWr.INTEGERTYPE, 
					stats.CriticalSecMessages);
				row.SetFieldObject("HIGH_SEC_MSGS", FieldTypeWr.INTEGERTYPE, 
					stats.HighSecMessages);
				row.SetFieldObject("MEDIUM_SEC_MSGS", FieldTypeWr.INTEGERTYPE, 
					stats.MediumSecMessages);
				row.SetFieldObject("LOW_SEC_MSGS", FieldTypeWr.INTEGERTYPE, 
					stats.LowSecMessages);
				row.SetFieldObject("UNCLASSIFIED_MSGS", FieldTypeWr.INTEGERTYPE, 
					stats.UnclassifiedMessages);
				row.SetFieldObject("IS_SCANNING", FieldTypeWr.INTEGERTYPE, 
					stats.IsScanning ? 1 : 0 );
				row.SetFieldObject("LAST_SCAN_DATE", FieldTypeWr.DATETYPE, 
					stats.LastScanDate);
				row.SetFieldObject("LAST_SCAN_SUCCEDED", FieldTypeWr.INTEGERTYPE, 
					stats.LastScanSucceded? 1 : 0);
				row.SetFieldObject("LOG_NAME", FieldTypeWr.STRINGTYPE, 
					stats.LogName);
				row.SetFieldObject("MACHINE", FieldTypeWr.STRINGTYPE, 
					stats.Machine);
				row.SetFieldObject("NO_FAILED_SCANS", FieldTypeWr.INTEGERTYPE, 
					stats.NoFailedScans);
				row.SetFieldObject("SCANNED_MESSAGES", FieldTypeWr.INTEGERTYPE, 
					stats.ScannedMessages);
				row.SetFieldObject("TIME_STAMP", FieldTypeWr.DATETYPE, 
					stats.TimeStamp);
				row.SetFieldObject("NOISE_MSGS", FieldTypeWr.INTEGERTYPE, 
					stats.NoiseMessages);
			}
			catch(Exception ex)
			{
				LANDETROLog.LogEntry(LANDETROLogType.ErrorLog, "Unhandled exception: {0}", ex.Message);
			}
			return row;
		}

		/// <summary>
		/// Enum values are stored as their integer codes; unlike RowFromMachineStats it returns
		/// null when a set fails.
		/// </summary>
		public ODBCRowWr RowFromMessage(MonitorData.Message message, ODBCRowWr row)
		{
			try
			{
				row.SetFieldObject("TYPE", FieldTypeWr.INTEGERTYPE, 
					(int)message.Type);
				row.SetFieldObject("SOURCE", FieldTypeWr.INTEGERTYPE, 
					(int)message.Source);
				row.SetFieldObject("MESSAGE", FieldTypeWr.STRINGTYPE, 
					message.MessageText);
				row.SetFieldObject("MACHINE", FieldTypeWr.STRINGTYPE, 
					message.Machine);
				row.SetFieldObject("TIMESTAMP", FieldTypeWr.DATETYPE, 
					message.TimeStamp);
				row.SetFieldObject("LOGNAME", FieldTypeWr.STRINGTYPE, 
					message.LogName);
				row.SetFieldObject("JOBID", FieldTypeWr.STRINGTYPE, 
					message.JobId);
				return row;
			}
			catch(Exception ex)
			{
				LANDETROLog.LogEntry(LANDETROLogType.ErrorLog, "Unhandled exception: {0}", ex.Message);
				return null;
			}
		}

		/// <summary>
		/// Keeps LOG_STATS holding one cumulative row per machine and log, by deleting the old row
		/// and inserting the merged one.
		/// </summary>
		private void WriteMachineStats(MonitorData.MachineStats stats)
		{
			try
			{
				// Runs once per stats object in a batch, so a batch of 150 spends at least 1.5 s
				// sleeping here.
				System.Threading.Thread.Sleep(10);

				if(!m_logStatsRS.IsNull())
				{
					string key = String.Format("{0}_{1}", stats.Machine, stats.LogName);
					key = key.ToLower();
					// Known key: the incoming stats are combined into the cached object through
					// its Add method, and that merged object becomes what gets written.
					if(m_logStats.ContainsKey(key))
					{
						MonitorData.MachineStats updatedStats = (MonitorData.MachineStats)m_logStats[key];
						updatedStats.Add(stats);
						stats = updatedStats;

						m_logStats[key] = updatedStats;
						
						// The delete goes first so that the insert below leaves a single row for
						// this machine and log.
						string sqlQuery = String.Format(
							@"delete from LOG_STATS where machine = '{0}' and log_name = '{1}'",
							SqlEscape(stats.Machine), SqlEscape(stats.LogName));
						m_dbAccess.ExecuteQuery(sqlQuery);
					}
					else
					{
						// First sighting: cached as is, with no delete because no row exists yet
						// in the cache.
						m_logStats[key] = stats;
					}

					ODBCRowSetWr rowSet = m_logStatsRS.CreateRowSet();
					rowSet.AddRow();
					ODBCRowWr row = rowSet.GetRowAt(0);

					row = RowFromMachineStats(stats, row);

					m_logStatsRS.Insert(rowSet);

					// Keeps rowSet reachable until Insert has returned, so the garbage collector
					// cannot reclaim it while Insert still uses it.
					GC.KeepAlive(rowSet);
				}
			}
			catch(Exception ex)
			{
				LANDETROLog.LogEntry(LANDETROLogType.ErrorLog, "Unhandled exception: {0}", ex.Message);
			}
		}
	
		/// <summary>
		/// Runs three separate deletes in order; if one throws, the later tables keep this
		/// machine's rows.
		/// </summary>
		public void ResetMachineStats(string machine)
		{
			try
			{
				string sqlQuery = String.Format(
					@"delete from MESSAGES where machine='{0}'", SqlEscape(machine));
				m_dbAccess.ExecuteQuery(sqlQuery);

				sqlQuery = String.Format(
					@"delete from LOG_STATS where machine='{0}'", SqlEscape(machine));
				m_dbAccess.ExecuteQuery(sqlQuery);
				
				sqlQuery = String.Format(
					@"delete from LOG_STATS_RT where machine='{0}'", SqlEscape(machine));
				m_dbAccess.ExecuteQuery(sqlQuery);
			}
			catch(Exception ex)
			{
				LANDETROLog.LogEntry(LANDETROLogType.ErrorLog, "Unhandled exception: {0}", ex.Message);
			}
		}

		private void CleanupLogStatsRt()
		{
			try
			{
				DateTime dateTime = DateTime.Now;
				// Days since 1900-01-01, as SQL Server casts a datetime to a number.
				double dblDate = (dateTime - new DateTime(1900, 1, 1)).TotalDays;
				
				dblDate -= 2; // stats for the last 2 days are enough !
				
				// Truncation drops the fraction, e.g. 45000.6 days minus 2 is 44998.6, becoming
				// 44998, so rows before the start of that day are deleted.
				int intDate = (int)dblDate;

				string sqlQuery = String.Format(
					@"delete from LOG_STATS_RT where ( CAST( [TIME_STAMP] as DECIMAL( 20, 7 ) )< {0} )",
					intDate);

				m_dbAccess.ExecuteQuery(sqlQuery);
			}
			catch(Exception ex)
			{
				LANDETROLog.LogEntry(LANDETROLogType.ErrorLog, "Unhandled exception: {0}", ex.Message);
			}
		}

		/// <summary>
		/// Keeps only the 3000 rows with the highest ids and deletes the rest.
		/// </summary>
		private void CleanupMessages()
		{
			try
			{
				string sqlQuery = 
@"DELETE FROM messages WHERE (ID NOT IN (SELECT TOP 3000 id FROM messages ORDER BY id DESC))";
				m_dbAccess.ExecuteQuery(sqlQuery);
			}
			catch(Exception ex)
			{
				LANDETROLog.LogEntry(LANDETROLogType.ErrorLog, "Unhandled exception: {0}", ex.Message);
			}
		}

		/// <summary>
		/// Keeps only the 20 rows with the highest ids in critical_rules.
		/// </summary>
		private void CleanupCriticalRules()
		{
			try
			{
				string sqlQuery = 
@"DELETE FROM critical_rules WHERE (ID NOT IN (SELECT TOP 20 id FROM critical_rules ORDER BY id DESC))";
				m_dbAccess.ExecuteQuery(sqlQuery);
			}
			catch(Exception ex)
			{
				LANDETROLog.LogEntry(LANDETROLogType.ErrorLog, "Unhandled exception: {0}", ex.Message);
			}
		}

		/// <summary>
		/// The writer thread consumes the flag on its next pass, resets it, and writes everything
		/// it has gathered.
		/// </summary>
		public void FlushData()
		{
			lock(this)
			{
				m_flushData = true;
			}
		}

		/// <summary>
		/// Any exception from Enqueue is swallowed and that message is lost; the debug log entry is
		/// written outside the lock.
		/// </summary>
		public void AddMessage(object message)
		{
			LANDETROLog.LogEntry(LANDETROLogType.DevelopmentDebugging, "Adding message");
			lock(this)
			{
				try
				{
					m_messages.Enqueue(message);
				}
				catch
				{
				}
			}
		}

		private void DatabaseWrittingThread()
		{
			try
			{
				LANDETROLog.LogEntry(LANDETROLogType.DevelopmentDebugging, "Starting database writting thread.");
				bool run = true;

				List<MonitorData.Message> messages = new List<MonitorData.Message>();
				List<MonitorData.MachineStats> machines = new List<MonitorData.MachineStats>();

				// Counts 200 ms passes, so reaching 1000 takes at least about 200 s; that forces a
				// write even for small batches.
				int flushCount = 0;
				while(run)
				{
					flushCount ++;
					System.Threading.Thread.Sleep(200);
					// The queue is drained into local lists under the lock, and database work
					// happens after it is released, so AddMessage callers are not blocked by
					// writes.
					lock(this)
					{
						if(m_messages.Count > 0)
						{
							LANDETROLog.LogEntry(LANDETROLogType.DevelopmentDebugging,
								"{0} messages enqued for db writting", m_messages.Count);
						}
						while(m_messages.Count > 0)
						{
							object message = m_messages.Dequeue();
							if(message is MonitorData.Message)
							{
								messages.Add((MonitorData.Message)message);
							}

							if(message is MonitorData.MachineStats)
							{
								machines.Add((MonitorData.MachineStats)message);
							}
						}
						
						run = m_runThread;
						if(!run)
						{
							// final flush!
							flushCount = 1001;
						}
						
						// Manual flush !
						if(m_flushData)
						{
							m_flushData = false;
							// 1001 rather than 1000 satisfies the >= 1000 tests below on this same
							// pass.
							flushCount = 1001;
						}
					}
					// A failure anywhere in this block discards both gathered lists, so that batch
					// is never written.
					try
					{
					// When the messages record set is null, the else branch clears the list on
					// every pass so messages do not pile up.
					if(!m_messagesRS.IsNull())
					{
						// A batch is written once it holds 101 or more items or when a timed,
						// manual or final flush is due.
						if(messages.Count > 100 || (flushCount >= 1000))
						{
							ODBCRowSetWr rowSet = m_messagesRS.CreateRowSet();
							foreach(MonitorData.Message message in messages)
							{
								rowSet.AddRow();
								
								// The row just added is the last one, at index RowCount() - 1.
								ODBCRowWr row = rowSet.GetRowAt(
									rowSet.RowCount() - 1); 

								GC.KeepAlive(row);
								
								row = RowFromMessage(message, row);
							}

							// After the insert, CleanupMessages trims MESSAGES back to its newest
							// 3000 rows.
							m_messagesRS.Insert(rowSet);

							GC.KeepAlive(rowSet);
						
							// Cleanup !
							CleanupMessages();

							messages.Clear();
						}
					}
					else
						messages.Clear();

					if(!m_logStatsRTRS.IsNull())
					{
						// Runs on every pass while the LOG_STATS_RT set exists, not only when a
						// batch is written.
						CleanupLogStatsRt();
						if(machines.Count > 100 || (flushCount >= 1000))
						{
							ODBCRowSetWr rowSet = m_logStatsRTRS.CreateRowSet();
							foreach(MonitorData.MachineStats stats in machines)
							{
								rowSet.AddRow();
								ODBCRowWr row = rowSet.GetRowAt(
									rowSet.RowCount() - 1); 

								row = RowFromMachineStats(stats, row);

								// Each stats object goes both into the LOG_STATS_RT batch and,
								// through WriteMachineStats, into its own LOG_STATS delete and
								// insert.
								WriteMachineStats(stats);
							}

							m_logStatsRTRS.Insert(rowSet);
							
							GC.KeepAlive(rowSet);

							machines.Clear();
						}
					}
					else
						machines.Clear();
					}
					catch(Exception ex)
					{
						LANDETROLog.LogEntry(LANDETROLogType.ErrorLog, "Unhandled exception: {0}", ex.Message);
						messages.Clear();
						machines.Clear();
					}

					// Resetting here restarts the 1000-pass interval after any flush, whether
					// timed, manual or final.
					if(flushCount >= 1000)
						flushCount = 0;
				}
			}
			catch(Exception ex)
			{
				// Reaching this catch ends the thread, and queued data is no longer written.
				LANDETROLog.LogEntry(LANDETROLogType.ErrorLog, "Unhandled exception: {0}", ex.Message);
			}
		}
	}
}

/*
 * Talks to a database engine through a shared ServiceProvider by sending named requests
 * (CreateSession, InitDataAccess, GetData and others) and reading the first element of each
 * ArrayList reply. A caller constructs a gateway, which opens a session, then sets TableName,
 * Filter and sort options or supplies SQL text, and calls GetTable or ExecuteSql to learn the row
 * count and fetch a window of rows. Rows are then addressed by absolute index: EnsureItemExist
 * moves that window over the index before values are read, and positions inside the window are the
 * index minus firstRecordIndex. The provider, the instance count, the connection flag and the
 * reconnect timestamp are static and shared by all gateways. Most methods catch exceptions, log
 * them, and return a default such as null, -1, 0 or false instead of throwing.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using ODBCModuleWrapper;
using selmcrmi;
using GarreNo;


namespace LogBrowsersUtils
{
	/// <summary>
	/// Holds one engine session per instance and a cached window of rows from its last query.
	/// </summary>
	public class DatabaseGateway : IDisposable
	{
		/// <summary>
		/// Counts live gateways. Dispose releases the shared provider when this count reaches zero.
		/// </summary>
		private static int instanceCount;
		/// <summary>
		/// One provider shared by all instances; it is created lazily by the first Initialize or
		/// RefreshConnection and is created again after the last Dispose uninitializes it.
		/// </summary>
		private static ServiceProvider serviceProvider;
        /// <summary>
        /// Guid.Empty until CreateSession succeeds. TryConnect checks for this value to decide
        /// whether a connected gateway still needs its own session.
        /// </summary>
        private Guid sessionID;
		/// <summary>
		/// The rows fetched for firstRecordIndex..lastRecordIndex. Row positions in it are
		/// relative, so absolute item N is at N - firstRecordIndex.
		/// </summary>
		private ODBCRowSetWr odbcRowSet;
		/// <summary>
		/// The row selected by the last EnsureItemExist(int). GetFieldValue reads from it.
		/// </summary>
		private ODBCRowWr odbcRow;
		/// <summary>
		/// Together with lastRecordIndex, bounds the window sent as FirstRecord and LastRecord in
		/// GetData. The starting bounds 0..200 match two times refreshIndex.
		/// </summary>
		private int firstRecordIndex;
		private int lastRecordIndex = 200;
		/// <summary>
		/// Total rows the server reports for the current query, not the size of the window.
		/// </summary>
		private int itemCount;
		private string tableName;
		private FiltersSettings.Filter filter;
		/// <summary>
		/// Number of leading filter lines inherited from a parent filter. Lines from this index to
		/// the end are the filter's own, and GetTable and ExecuteSql bracket them as a group.
		/// </summary>
		private int parentLinesCount = 0;
		
		/// <summary>
		/// Half the width of the row window. EnsureItemExist centres or aligns a 2 * refreshIndex
		/// window on the requested item.
		/// </summary>
		private int refreshIndex = 100;
		/// <summary>
		/// isSorted, sortAscending and sortingColumn feed the OrderByFields list used by GetTable.
		/// </summary>
		private bool isSorted;
		private bool sortAscending = true;
		private string sortingColumn;
		/// <summary>
		/// The "Act" sort settings are used only by the parameterless ExecuteSql, which writes them
		/// as a literal ORDER BY clause.
		/// </summary>
		private bool isAltSorted;
		private bool sortActAscending = true;
		private string sortingActColumn;
        private string idColumnName = "ID";
	    /// <summary>
	    /// When set, each sort field is marked as an extended tag, and extTagField names the column
	    /// holding the tags.
	    /// </summary>
	    private bool sortExtendedField;
	    private bool useBackupDatabase;
	    private string usedInPlugin = "";
	    private string extTagField = "REL_EXT_TAGS";
        /// <summary>
        /// Base SELECT text kept by ExecuteSql(string) so that ExecuteSql() can rebuild the query
        /// with the current filter and sort.
        /// </summary>
        private string sqlStatement;
        /// <summary>
        /// Time of the last reconnect attempt made by TryConnect. It starts at DateTime.MinValue,
        /// so the first attempt is never delayed.
        /// </summary>
        private static DateTime dateTime;
        /// <summary>
        /// Static, so each constructor that connects overwrites the value seen by every gateway.
        /// </summary>
        private static bool isConnected;
        private GlobalConfig globalConfig = new GlobalConfig();

        public int FirstRecordIndex
        {
            get { return firstRecordIndex; }
            set { firstRecordIndex = value; }
        }

        public int LastRecordIndex
        {
            get { return lastRecordIndex; }
            set { lastRecordIndex = value; }
        }

        public string TableName
        {
            get { return tableName; }
            set { tableName = value; }
        }

        public FiltersSettings.Filter Filter
        {
            get { return filter; }
            set { filter = value; }
        }

        /// <summary>
        /// Read-only; set by GetTable, GetItemCount, ExecuteSql, GetOdbcRowSet and DeleteRow, and
        /// reset by TryConnect.
        /// </summary>
        public int ItemCount
        {
            get { return itemCount; }
        }

        public bool IsSorted
        {
            get { return isSorted; }
            set { isSorted = value; }
        }

        public bool SortAscending
        {
            get { return sortAscending; }
            set { sortAscending = value; }
        }

        public string SortingColumn
        {
            get { return sortingColumn; }
            set { sortingColumn = value; }
        }

        public bool IsAltSorted
        {
            get { return isAltSorted; }
            set { isAltSorted = value; }
        }

        public bool SortActAscending
        {
            get { return sortActAscending; }
            set { sortActAscending = value; }
        }

        public string SortingActColumn
        {
            get { return sortingActColumn; }
            set { sortingActColumn = value; }
        }

        public string IdColumnName
        {
            get { return idColumnName; }
            set { idColumnName = value; }
        }

        public bool SortExtendedField
        {
            get { return sortExtendedField; }
            set { sortExtendedField = value; }
        }

        public bool IsBackupDatabase
        {
            get { return useBackupDatabase; }
            set { useBackupDatabase = value; }
        }

        public int ParentLinesCount
        {
            get { return parentLinesCount; }
            set { parentLinesCount = value; }
        }

        public string SqlStatement
        {
            get { return sqlStatement; }
            set { sqlStatement = value; }
        }

        /// <summary>
        /// Shared by all instances, like the field behind it.
        /// </summary>
        public static bool IsConnected
        {
            get { return isConnected; }
            set { isConnected = value; }
        }

	    public string ExtTagField
	    {
	        get { return extTagField; }
	        set { extTagField = value; }
	    }

	    /// <summary>
	    /// Opens a session on the main database and records the outcome in the shared IsConnected
	    /// flag.
	    /// </summary>
	    public DatabaseGateway()
		{
			try
			{
				useBackupDatabase = false;
				isConnected = Initialize(useBackupDatabase);
				instanceCount++;
			}
			catch(Exception e)
			{
				GarreNo.LANDETROLog.LogEntry(LANDETROLogType.logError, "Exception: {0}", e.Message);
			}
		}

	    /// <summary>
	    /// Same as the default constructor but lets the caller choose the backup database. The
	    /// choice is kept for later session re-creation.
	    /// </summary>
	    public DatabaseGateway(bool useBackupDatabase)
		{
			try
			{
				this.useBackupDatabase = useBackupDatabase;
				isConnected = Initialize(useBackupDatabase);
				instanceCount++;
			}
			catch(Exception e)
			{
				GarreNo.LANDETROLog.LogEntry(LANDETROLogType.logError, "Exception: {0}", e.Message);
			}
		}

        /// <summary>
        /// When tryConnect is false, no session is opened and sessionID stays Guid.Empty until
        /// TryConnect or RefreshConnection creates one. IsConnected is not touched in either case.
        /// </summary>
        public DatabaseGateway(bool useBackupDatabase, bool tryConnect)
		{
			try
			{
                this.useBackupDatabase = useBackupDatabase;
			    if (tryConnect)
			    {
			        Initialize(useBackupDatabase);
			    }
			    // The count is raised even when Initialize was skipped, so every constructed
			    // gateway must be disposed.
			    instanceCount++;
			}
			catch(Exception e)
			{
				GarreNo.LANDETROLog.LogEntry(LANDETROLogType.logError, "Exception: {0}", e.Message);
			}
		}
        
        /// <summary>
        /// Releases only the shared provider, and only for the last gateway. This gateway's session
        /// is not destroyed here, and DestroySession is the separate call for that.
        /// </summary>
        public void Dispose()
		{
			instanceCount--;
			if ( instanceCount == 0 )
			{
				serviceProvider.UnInitialize(null);
				serviceProvider = null;
			}
		}

		#region Read methods

        /// <summary>
        /// Creates the shared provider on first use from the dependency file in the configured data
        /// folder, then requests a new session. It returns true only when a CreateSessionReturn
        /// arrives. A failed session request is logged at trace level and returns false, leaving
        /// sessionID unchanged.
        /// </summary>
        private bool Initialize(bool useBackupDatabase)
        {
            try
            {
                if (serviceProvider == null)
                {
                    string depFileName = globalConfig.DataFolder + "\\toolcfg_uispdependencies.dep";
                    serviceProvider = new ServiceProvider();
                    serviceProvider.Initialize(depFileName);
                }

                var createSession = new DBEngineDataProtocols.CreateSession();
                createSession.UseBackupDatabase = useBackupDatabase;
                try
                {
                    object result = serviceProvider.ProcessData("CreateSession", createSession, true,
                        usedInPlugin, true);
                    // Replies come back as an ArrayList whose first element carries the typed
                    // result.
                    var createSessionRes = (DBEngineDataProtocols.CreateSessionReturn) ((ArrayList) result)[0];
                    sessionID = createSessionRes.SessionId;
                }
                catch (Exception ex)
                {
                    LANDETROLog.LogEntry(LANDETROLogType.logDetailedReportingTrace, "Exception: {0}", ex.Message);
                    return false;
                }
                return true;
            }
            catch (Exception e)
            {
                GarreNo.LANDETROLog.LogEntry(LANDETROLogType.logError, "Exception: {0}", e.Message);
            }
            return false;
        }

        /// <summary>
        /// Turns sortingColumn into OrderByFieldDefinition entries, one per comma-separated name,
        /// all with the same direction and extended-tag setting. For example, "TIME,SOURCE" with
        /// ascending order gives two ascending fields, TIME then SOURCE. When not sorted it returns
        /// an empty list, and it returns null if building the list throws.
        /// </summary>
        private ArrayList GetOrderByFieldsList()
        {
            try
            {
                ArrayList orderByFieldsList = new ArrayList();
                if (isSorted)
                {
                    if (!sortingColumn.Contains(","))
                    {
                        var fieldDef = new DBEngineDataProtocols.OrderByFieldDefinition();
                        fieldDef.FieldName = sortingColumn;
                        fieldDef.OrderAscending = sortAscending;
                        fieldDef.IsExtTag = sortExtendedField;
                        if (fieldDef.IsExtTag)
                        {
                            fieldDef.ExtTagsField = extTagField;
                        }
                        orderByFieldsList.Add(fieldDef);
                    }
                    else
                    {
                        // Consumes the string from the left: each pass takes the text before the
                        // first comma and drops it together with the comma, and the last name ends
                        // the loop by emptying sortCol.
                        string sortCol = sortingColumn;
                        while (sortCol.Length > 0)
                        {
                            var fieldDef = new DBEngineDataProtocols.OrderByFieldDefinition();
                            if (sortCol.Contains(","))
                            {
                                fieldDef.FieldName = sortCol.Substring(0, sortCol.IndexOf(","));
                                sortCol = sortCol.Substring(sortCol.IndexOf(",") + 1);
                            }
                            else
                            {
                                fieldDef.FieldName = sortCol;
                                sortCol = "";
                            }
                            fieldDef.OrderAscending = sortAscending;
                            fieldDef.IsExtTag = sortExtendedField;
                            if (fieldDef.IsExtTag)
                            {
                                fieldDef.ExtTagsField = extTagField;
                            }
                            orderByFieldsList.Add(fieldDef);
                        }
                    }
                }
                return orderByFieldsList;
            }
            catch (Exception e)
            {
                GarreNo.LANDETROLog.LogEntry(LANDETROLogType.logError, "Exception: {0}", e.Message);
                return null;
            }
        }

        /// <summary>
        /// Fetches the rows between the current window bounds for this session into odbcRowSet and
        /// refreshes itemCount from the reply's total. It needs a prior InitDataAccess on the same
        /// session (GetTable or ExecuteSql) to define what is read.
        /// </summary>
        private void GetOdbcRowSet()
		{
			try
			{
                // Forces a garbage collection before a new row set is requested and the old one is
                // replaced.
                GC.Collect();
				var getData = new DBEngineDataProtocols.GetData();
				getData.FirstRecord = firstRecordIndex;
				getData.LastRecord = lastRecordIndex;
                getData.SessionId = sessionID;
				
				DBEngineDataProtocols.GetDataReturn dtRes;
                object result = serviceProvider.ProcessData("GetData", getData, true,
                    usedInPlugin, true);
			    // If the reply is not the expected GetDataReturn, this catch swallows the error,
			    // so itemCount and the previous row set stay as they were.
			    try
                {
                    dtRes = ((DBEngineDataProtocols.GetDataReturn)((ArrayList)result)[0]);
                    itemCount = dtRes.TotalRecordCount;
                    odbcRowSet = dtRes.RowSet;
			    }
			    catch
			    {
			    }
			}
			catch(Exception e)
			{
				GarreNo.LANDETROLog.LogEntry(LANDETROLogType.logError, "Exception: {0}", e.Message);
			}
		}

        /// <summary>
        /// Replaces this gateway's session with a new one on the same database, first recreating
        /// the provider if the last Dispose released it. Returns false if any step throws. The
        /// query setup of the old session is not replayed, so GetTable or ExecuteSql must run again
        /// afterwards.
        /// </summary>
        public bool RefreshConnection()
        {
            try
            {
                if (serviceProvider == null)
                {
                    string depFileName = globalConfig.DataFolder + "\\toolcfg_uispdependencies.dep";
                    serviceProvider = new ServiceProvider();
                    serviceProvider.Initialize(depFileName);
                }

                var destroySession = new DBEngineDataProtocols.DestroySession();
                destroySession.SessionId = sessionID;
                object result = serviceProvider.ProcessData("DestroySession", destroySession, true,
                    usedInPlugin, true);
                var createSession = new DBEngineDataProtocols.CreateSession();
                createSession.UseBackupDatabase = useBackupDatabase;
                result = serviceProvider.ProcessData("CreateSession", createSession, true,
                    usedInPlugin, true);
                var createSessionRes = (DBEngineDataProtocols.CreateSessionReturn)((ArrayList)result)[0];
                sessionID = createSessionRes.SessionId;
                return true;
            }
            catch (Exception e)
            {
                GarreNo.LANDETROLog.LogEntry(LANDETROLogType.logError, "Exception: {0}", e.Message);
            }
            return false;
        }

        /// <summary>
        /// Ends the current session on the server. sessionID keeps its value afterwards.
        /// </summary>
        public void DestroySession()
	    {
            try
            {
                var destroySession = new DBEngineDataProtocols.DestroySession();
                destroySession.SessionId = sessionID;
                serviceProvider.ProcessData("DestroySession", destroySession, true, usedInPlugin, true);
            }
            catch (Exception e)
            {
                GarreNo.LANDETROLog.LogEntry(LANDETROLogType.logError, "Exception: {0}", e.Message);
            }
	    }

        /// <summary>
        /// Reconnection is throttled: while disconnected, a new Initialize happens at most once
        /// every 30 seconds, and calls 20 seconds after the last attempt just return false. When
        /// already connected but without a session, it opens one without changing the flag.
        /// itemCount is cleared first in every case.
        /// </summary>
        public bool TryConnect()
        {
            try
            {
                itemCount = 0;
                if (!isConnected)
                {
                    if ((DateTime.Now - dateTime).TotalSeconds >= 30)
                    {
                        isConnected = Initialize(useBackupDatabase);
                        // The timestamp is taken after the attempt, so the 30-second wait counts
                        // from when the attempt ended.
                        dateTime = DateTime.Now;
                    }
                }
                else
                {
                    if (sessionID == Guid.Empty)
                    {
                        Initialize(useBackupDatabase);
                    }
                }
            }
            catch (Exception e)
            {
                GarreNo.LANDETROLog.LogEntry(LANDETROLogType.logError, "Exception: {0}", e.Message);
            }
            return isConnected;
        }
	    
        /// <summary>
        /// Builds a new gateway on the same database, copies the filter, window bounds, id column,
        /// basic sort settings and parent-line count, and loads its data with a writable
        /// GetTable(false). It returns null if anything throws.
        /// </summary>
        public DatabaseGateway Clone()
		{
			try
			{
                var databaseGateway = new DatabaseGateway(useBackupDatabase);
				databaseGateway.Filter = filter;
				databaseGateway.FirstRecordIndex = firstRecordIndex;
				databaseGateway.IdColumnName = idColumnName;
				databaseGateway.IsSorted = isSorted;
				databaseGateway.LastRecordIndex = lastRecordIndex;
				databaseGateway.SortAscending = sortAscending;
				databaseGateway.SortingColumn = sortingColumn;
				databaseGateway.TableName = tableName;
                databaseGateway.ParentLinesCount = parentLinesCount;
				databaseGateway.GetTable(false);
				instanceCount++;
				return databaseGateway;
			}
			catch(Exception e)
			{
				GarreNo.LANDETROLog.LogEntry(LANDETROLogType.logError, "Exception: {0}", e.Message);
				return null;
			}
		}
              
        /// <summary>
        /// Asks the server only for the row count of the table under the current filter. No
        /// ordering is sent and no rows are fetched.
        /// </summary>
        public void GetItemCount()
		{
			try
			{
				var initConfig = new DBEngineDataProtocols.InitDataAccess();
				initConfig.TableName = tableName;
                initConfig.SessionId = sessionID;
				if(filter != null)
					initConfig.Lines = filter.Lines;

                object result = serviceProvider.ProcessData("InitDataAccess", initConfig, true,
				    usedInPlugin, true);
                var initRes = (DBEngineDataProtocols.InitDataAccessReturn)((ArrayList)result)[0];
				itemCount = initRes.RowCount;
			}
			catch(Exception e)
			{
				GarreNo.LANDETROLog.LogEntry(LANDETROLogType.logError, "Exception: {0}", e.Message);
			}
		}

        /// <summary>
        /// Read-only load: sends table, session, order fields and filter to InitDataAccess, stores
        /// the row count, and fetches the current window only when the count is non-zero. Any
        /// exception leaves itemCount at 0.
        /// </summary>
        public void GetTable()
		{
			try
			{
				var initConfig = new DBEngineDataProtocols.InitDataAccess();
				initConfig.ReadOnly = true;
				initConfig.TableName = tableName;
                initConfig.SessionId = sessionID;

				initConfig.OrderByFields.AddRange(GetOrderByFieldsList());

				if (filter != null)
				{
				    initConfig.Lines = filter.Lines;
                    if (initConfig.Lines.Count > 0 && parentLinesCount > 0)
                    {
                        initConfig.Lines.Lines[parentLinesCount].OpenBracketsCount += 1;
                        initConfig.Lines.Lines[initConfig.Lines.Count - 1].ClosedBracketsCount += 1;
                    }
				}
                DBEngineDataProtocols.InitDataAccessReturn initRes;
                try
                {
                    object result = serviceProvider.ProcessData("InitDataAccess", initConfig, true,
                        usedInPlugin, true);
                    initRes = (DBEngineDataProtocols.InitDataAccessReturn)((ArrayList)result)[0];
                }
                finally
                {
                    if (initConfig.Lines.Count > 0 && parentLinesCount > 0)
                    {
                        initConfig.Lines.Lines[parentLinesCount].OpenBracketsCount -= 1;
                        initConfig.Lines.Lines[initConfig.Lines.Count - 1].ClosedBracketsCount -= 1;
                    }
                }

                itemCount = initRes.RowCount;
				if(itemCount != 0)
					GetOdbcRowSet();
			}
			catch(Exception e)
			{
				GarreNo.LANDETROLog.LogEntry(LANDETROLogType.logError, "Exception: {0}", e.Message);
				itemCount = 0;
			}
		}

        /// <summary>
        /// Like GetTable(), with the read-only flag chosen by the caller. It brackets the inherited
        /// and own filter lines as two separate groups.
        /// </summary>
        public void GetTable(bool readOnly)
		{
			try
			{
                var initConfig = new DBEngineDataProtocols.InitDataAccess();
				initConfig.TableName = tableName;
			    initConfig.SessionId = sessionID;
			    initConfig.ReadOnly = readOnly;

				initConfig.OrderByFields.AddRange(GetOrderByFieldsList());

				if(filter != null)
				{
					initConfig.Lines = filter.Lines;
				    if (initConfig.Lines.Count > 0 && parentLinesCount > 0)
				    {
				        initConfig.Lines.Lines[0].OpenBracketsCount += 1;
				        initConfig.Lines.Lines[parentLinesCount - 1].ClosedBracketsCount += 1;
				        initConfig.Lines.Lines[parentLinesCount].OpenBracketsCount += 1;
				        initConfig.Lines.Lines[initConfig.Lines.Count - 1].ClosedBracketsCount += 1;
				    }
				}
				DBEngineDataProtocols.InitDataAccessReturn initRes;
				try
				{

                object result = serviceProvider.ProcessData("InitDataAccess", initConfig, true,
				    usedInPlugin, true);
                initRes = (DBEngineDataProtocols.InitDataAccessReturn)((ArrayList) result)[0];
				}
				finally
				{
				// Undoes exactly the four bracket changes made above, whether or not the request
				// succeeded.
				if (initConfig.Lines.Count > 0 && parentLinesCount > 0)
				{
					initConfig.Lines.Lines[0].OpenBracketsCount -= 1;
					initConfig.Lines.Lines[parentLinesCount - 1].ClosedBracketsCount -= 1;
					initConfig.Lines.Lines[parentLinesCount].OpenBracketsCount -= 1;
					initConfig.Lines.Lines[initConfig.Lines.Count - 1].ClosedBracketsCount -= 1;
				}
				}

				itemCount = initRes.RowCount;
				if(itemCount != 0)
					GetOdbcRowSet();
			}
			catch(Exception e)
			{
				GarreNo.LANDETROLog.LogEntry(LANDETROLogType.logError, "Exception: {0}", e.Message);
				itemCount = 0;
			}
		}
        #endregion

        #region Delete methods

        /// <summary>
        /// Asks the server to delete the table's rows that match the current filter. A null filter
        /// leaves the request's Lines at their default value. The cached row set and itemCount are
        /// not changed.
        /// </summary>
        public void DeleteRecords()
		{
			try
			{
				var deleteConfig = new DBEngineDataProtocols.DeleteData();
			    deleteConfig.SessionId = sessionID;
				deleteConfig.TableName = tableName;
				if(filter != null)
					deleteConfig.Lines = filter.Lines;

                serviceProvider.ProcessData("DeleteData", deleteConfig, false, "Event Viewer", true);
			}
			catch(Exception e)
			{
				GarreNo.LANDETROLog.LogEntry(LANDETROLogType.logError, "Exception: {0}", e.Message);
			}
		}

        /// <summary>
        /// Removes a row from the cached window by absolute index: with firstRecordIndex 400, item
        /// 450 removes window row 50. Only the local count drops by one. UpdateData is the method
        /// that sends the row set back to the server.
        /// </summary>
        public void DeleteRow(int item)
		{
			try
			{
				odbcRowSet.DeleteRow(item - firstRecordIndex);
				itemCount--;
			}
			catch(Exception e)
			{
				GarreNo.LANDETROLog.LogEntry(LANDETROLogType.logError, "Exception: {0}", e.Message);
			}
		}
        #endregion

        #region GetMethods
        
		/// <summary>
		/// Reads a column of odbcRow, the row chosen by the last EnsureItemExist(int), using the
		/// column's own type for the conversion. Returns null on failure.
		/// </summary>
		public object GetFieldValue(int item, int subitem)
		{
			try
			{
				return odbcRow.GetFieldObject(subitem, odbcRow.GetFieldType(subitem));
			}
			catch(Exception e)
			{
				GarreNo.LANDETROLog.LogEntry(LANDETROLogType.logError, "Exception: {0}", e.Message);
				return null;
			}
		}
        
		/// <summary>
		/// Same as the index form, but the column is found by name.
		/// </summary>
		public object GetFieldValue(int item, string fieldName)
		{
			try
			{
				return odbcRow.GetFieldObject(fieldName, odbcRow.GetFieldType(fieldName));
			}
			catch(Exception e)
			{
				GarreNo.LANDETROLog.LogEntry(LANDETROLogType.logError, "Exception: {0}", e.Message);
				return null;
			}
		}
        
		/// <summary>
		/// Moves the window cursor to the item and reads an integer column. The -1 returned on
		/// failure cannot be told apart from a stored -1.
		/// </summary>
		public int GetIntValue(int item, int subitem)
		{
			try
			{
				odbcRowSet.MoveTo(item - firstRecordIndex);
				var row = odbcRowSet.GetCurrentRow();
				return row.GetIntField(subitem);
			}
			catch(Exception e)
			{
				GarreNo.LANDETROLog.LogEntry(LANDETROLogType.logError, "Exception: {0}", e.Message);
				return -1;
			}
		}

		public int GetIntValue(int item, string fieldName)
		{
			try
			{
				odbcRowSet.MoveTo(item - firstRecordIndex);
                var row = odbcRowSet.GetCurrentRow();
				return row.GetIntField(fieldName);
			}
			catch(Exception e)
			{
				GarreNo.LANDETROLog.LogEntry(LANDETROLogType.logError, "Exception: {0}", e.Message);
				return -1;
			}
		}

		/// <summary>
		/// Returns -1 on failure, like GetIntValue.
		/// </summary>
		public double GetDoubleValue(int item, int subitem)
		{
			try
			{
				odbcRowSet.MoveTo(item - firstRecordIndex);
				var row = odbcRowSet.GetCurrentRow();
				return row.GetDoubleField(subitem);
			}
			catch(Exception e)
			{
				GarreNo.LANDETROLog.LogEntry(LANDETROLogType.logError, "Exception: {0}", e.Message);
				return -1;
			}
		}
		
        /// <summary>
        /// Returns the row at an absolute index from the cached window, moving the cursor. Returns
        /// null when the index is outside the window or no rows are loaded.
        /// </summary>
        public ODBCRowWr GetRowAt(int item)
		{
			try
			{
				odbcRowSet.MoveTo(item - firstRecordIndex);
				return odbcRowSet.GetCurrentRow();
			}
			catch(Exception e)
			{
				GarreNo.LANDETROLog.LogEntry(LANDETROLogType.logError, "Exception: {0}", e.Message);
				return null;
			}
		}
        #endregion
		#region Retrieve data methods
		/// <summary>
		/// Makes the item readable and selects it into odbcRow. It returns true when the window had
		/// to be reloaded. With refreshIndex 100 and 1000 rows, item 500 below a window 0..200
		/// gives 400..600. Item 950 gives 800..1000, and item 50 below a window starting at 300
		/// gives 0..200.
		/// </summary>
		public bool EnsureItemExist(int item)
		{
			try
			{
				//if item is less than the firstRecordIndex then data is updated
				//so that the firstRecordIndex - item <= refreshindex (data to the left)
				if( item < firstRecordIndex )
				{
					if( item - refreshIndex > 0 )
					{
						firstRecordIndex = item - refreshIndex;
						lastRecordIndex = item + refreshIndex;
					}
					else
					{
						firstRecordIndex = 0;
						lastRecordIndex = 2 * refreshIndex;
					}
					GetOdbcRowSet();
					odbcRowSet.MoveTo(item - firstRecordIndex);
					odbcRow = odbcRowSet.GetCurrentRow();
					return true;
				}
				else
				{
					//if item is greater or equal than lastRecordIndex then data is updated
					//so that item - lastRecordIndex <= refreshindex (data to the right)
					if( item >= lastRecordIndex )
					{
						// Near the end the window is pinned to the last 2 * refreshIndex rows.
						// With fewer than 200 rows this start becomes negative.
						if( item + refreshIndex < itemCount )
						{
							firstRecordIndex = item - refreshIndex;
							lastRecordIndex = item + refreshIndex;
						}
						else
						{
							firstRecordIndex = itemCount - 2 * refreshIndex;
							lastRecordIndex = itemCount;
						}
						GetOdbcRowSet();
						odbcRowSet.MoveTo(item - firstRecordIndex);
						odbcRow = odbcRowSet.GetCurrentRow();
						return true;
					}
					else
					{
						// Already inside the window: only the cursor moves, so no server call is
						// made.
						odbcRowSet.MoveTo(item - firstRecordIndex);
						odbcRow = odbcRowSet.GetCurrentRow();
						return false;
					}
				}
			}
			catch(Exception e)
			{
				GarreNo.LANDETROLog.LogEntry(LANDETROLogType.logError, "Exception: {0}", e.Message);
				return false;
			}
		}

        /// <summary>
        /// Reloads by a whole window width, without centring, and does not select a row into
        /// odbcRow. Moving right from item 500 of 1000 gives 500..700. Moving left from item 300
        /// gives 100..300. When updateData is true, pending row edits are sent before the window is
        /// replaced. It returns false when the item is already inside the window.
        /// </summary>
        public bool EnsureItemExist(int item, bool updateData)
		{
			try
			{
				//if item is less than the firstRecordIndex then data is updated
				//so that the firstRecordIndex - item <= refreshindex (data to the left)
				if( item < firstRecordIndex )
				{
					if( item - (2 * refreshIndex) > 0 )
					{
						firstRecordIndex = item - 2 * refreshIndex;
						lastRecordIndex = item;
					}
					else
					{
						firstRecordIndex = 0;
						// Clamped to itemCount so a short result does not ask for rows past its
						// end.
						lastRecordIndex = 2 * refreshIndex <= itemCount ? 2 * refreshIndex : itemCount;
					}

					// UpdateData must run before GetOdbcRowSet, because the fetch replaces
					// odbcRowSet and any edits in it would no longer be sent.
					if (updateData)
					{
					    UpdateData();
					}
				    GetOdbcRowSet();
					return true;
				}
				else
				{
					//if item is greater or equal than lastRecordIndex then data is updated
					//so that item - lastRecordIndex <= refreshindex (data to the right)
					if( item >= lastRecordIndex )
					{
						if( item + (2 * refreshIndex) < itemCount )
						{
							firstRecordIndex = item;
							lastRecordIndex = item + 2 * refreshIndex;
						}
						else
						{
							// Keeps the start at 0 or above when the result has fewer than 2 *
							// refreshIndex rows.
							firstRecordIndex = itemCount - 2 * refreshIndex > 0 ? itemCount - 2 * refreshIndex : 0;
							lastRecordIndex = itemCount;
						}

						if (updateData)
						{
						    UpdateData();
						}
					    GetOdbcRowSet();
						return true;
					}
				}
				return false;
			}
			catch(Exception e)
			{
				GarreNo.LANDETROLog.LogEntry(LANDETROLogType.logError, "Exception: {0}", e.Message);
				return false;
			}
		}

        /// <summary>
        /// Runs a SELECT DISTINCT on the CATEGORY column of tableName and fetches every resulting
        /// row into odbcRowSet. itemCount is left unchanged, and on failure odbcRowSet becomes
        /// null, so later reads from it fail and return their defaults.
        /// </summary>
        public void GetDistinctValuesFromTable()
        {
            try
            {
                var initLookupTableConfig = new DBEngineDataProtocols.InitDataAccess();
                initLookupTableConfig.SessionId = sessionID;
                initLookupTableConfig.UseQuery = true;
                initLookupTableConfig.TableName = tableName;
                initLookupTableConfig.SqlQuery = "SELECT DISTINCT CATEGORY FROM " + tableName;
                
                object result = serviceProvider.ProcessData("InitDataAccess", initLookupTableConfig, true,
                    usedInPlugin, true);
                var initRes = (DBEngineDataProtocols.InitDataAccessReturn)((ArrayList)result)[0];

                var getDataConfig = new DBEngineDataProtocols.GetData();
                getDataConfig.SessionId = sessionID;
                getDataConfig.FirstRecord = 0;
                getDataConfig.LastRecord = initRes.RowCount;
                result = serviceProvider.ProcessData("GetData", getDataConfig, true,
                    "Event Viewer", true);
                var getDataRes = (DBEngineDataProtocols.GetDataReturn)((ArrayList)result)[0];

                odbcRowSet = getDataRes.RowSet;
            }
            catch (Exception e)
            {
                GarreNo.LANDETROLog.LogEntry(LANDETROLogType.logError, "Exception: {0}", e.Message);
                odbcRowSet = null;
            }
        }

        /// <summary>
        /// Starts a backup of the table's rows, optionally limited by filter lines, split into
        /// steps of 1000 records. It returns the step count that the caller then runs through with
        /// BackupEventsStep, or 0 on failure.
        /// </summary>
        public int BackupEvents(FiltersSettings.FilterLineCollection filterLineCollection)
        {
            try
            {
                var backupInit = new DBEngineDataProtocols.BackupInit();
                backupInit.TableName = tableName;
                if (filterLineCollection != null)
                    backupInit.Lines = filterLineCollection;
                backupInit.NumRecordsPerStep = 1000;
                
                object result = serviceProvider.ProcessData("BackupInit", backupInit, true,
                    usedInPlugin, true);
                var backupInitRes = (DBEngineDataProtocols.BackupInitReturn)((ArrayList)result)[0];
                return (int) backupInitRes.NumSteps;
            }
            catch (Exception e)
            {
                GarreNo.LANDETROLog.LogEntry(LANDETROLogType.logError, "Exception: {0}", e.Message);
                return 0;
            }
        }

        /// <summary>
        /// Runs one backup step by number after BackupEvents. Errors are only logged, so the caller
        /// cannot tell that a step failed.
        /// </summary>
        public void BackupEventsStep(int step)
        {
            try
            {
                var backupRunStep = new DBEngineDataProtocols.BackupRunStep();
                backupRunStep.StepNo = step;
                serviceProvider.ProcessData("BackupRunStep", backupRunStep, false,
                    "Event Viewer", true);
            }
            catch (Exception e)
            {
                GarreNo.LANDETROLog.LogEntry(LANDETROLogType.logError, "Exception: {0}", e.Message);
            }
        }

        /// <summary>
        /// Asks the server to stop the backup that is in progress.
        /// </summary>
        public void AbortBackup()
        {
            try
            {
                var backupAbort = new DBEngineDataProtocols.BackupAbort();
                serviceProvider.ProcessData("BackupAbort", backupAbort, false,
                    usedInPlugin, true);
            }
            catch (Exception e)
            {
                GarreNo.LANDETROLog.LogEntry(LANDETROLogType.logError, "Exception: {0}", e.Message);
            }
        }

        /// <summary>
        /// Sends the cached row set with this session to the server, then marks its changes as
        /// accepted locally. If the send throws, AcceptChanges is skipped, so the edits stay
        /// pending.
        /// </summary>
        public void UpdateData()
        {
            try
            {
                var updateData = new DBEngineDataProtocols.UpdateData();
                updateData.RowSet = odbcRowSet;
                updateData.SessionId = sessionID;
                serviceProvider.ProcessData("UpdateData", updateData, false,
                    usedInPlugin, true);
                odbcRowSet.AcceptChanges();
            }
            catch (Exception e)
            {
                GarreNo.LANDETROLog.LogEntry(LANDETROLogType.logError, "Exception: {0}", e.Message);
            }
        }

        /// <summary>
        /// Moves this gateway between the main and backup databases by ending the current session
        /// and opening one with the opposite flag. The flag is kept, so later RefreshConnection and
        /// TryConnect calls reuse the new choice.
        /// </summary>
        public void SwitchDatabase()
        {
            try
            {
                var destroySession = new DBEngineDataProtocols.DestroySession();
                destroySession.SessionId = sessionID;
                serviceProvider.ProcessData("DestroySession", destroySession, false,
                    usedInPlugin, true);

                var createSession = new DBEngineDataProtocols.CreateSession();
                useBackupDatabase = !useBackupDatabase;
                createSession.UseBackupDatabase = useBackupDatabase;
                object result = serviceProvider.ProcessData("CreateSession", createSession, true,
                    usedInPlugin, true);
                var createSessionResult = (DBEngineDataProtocols.CreateSessionReturn) ((ArrayList) result)[0];
                sessionID = createSessionResult.SessionId;
            }
            catch (Exception e)
            {
                GarreNo.LANDETROLog.LogEntry(LANDETROLogType.logError, "Exception: {0}", e.Message);
            }
        }

        /// <summary>
        /// Runs raw SQL in place of a table load and keeps the text for ExecuteSql(). Rows are
        /// fetched only when the count is non-zero. Any exception leaves itemCount at 0.
        /// </summary>
        public void ExecuteSql(string sqlStatement)
        {
            try
            {
                this.sqlStatement = sqlStatement;
                var initConfig = new DBEngineDataProtocols.InitDataAccess();
                initConfig.SessionId = sessionID;
                initConfig.UseQuery = true;
                initConfig.SqlQuery = sqlStatement;
                object result = serviceProvider.ProcessData("InitDataAccess", initConfig, true,
                    usedInPlugin, true);
                var initRes = (DBEngineDataProtocols.InitDataAccessReturn)((ArrayList)result)[0];
                itemCount = initRes.RowCount;
                if (itemCount != 0)
                    GetOdbcRowSet();
            }
            catch (Exception e)
            {
                GarreNo.LANDETROLog.LogEntry(LANDETROLogType.logError, "Exception: {0}", e.Message);
                itemCount = 0;
            }
        }

        /// <summary>
        /// Rebuilds the stored SQL with the current filter and alternate sort, then loads it like
        /// ExecuteSql(string). The filter is appended as " AND ( ... )", so the stored statement
        /// must already end in a WHERE condition.
        /// </summary>
        public void ExecuteSql()
        {
            try
            {
                string sqlString = sqlStatement;
                if (filter != null && filter.Lines.Count > 0)
                {
                    // As in GetTable, the filter's own lines (from parentLinesCount on) are grouped
                    // apart from the inherited ones, for the conversion only.
                    if (parentLinesCount > 0)
                    {
                        filter.Lines.Lines[parentLinesCount].OpenBracketsCount += 1;
                        filter.Lines.Lines[filter.Lines.Count - 1].ClosedBracketsCount += 1;
                    }
                    var converter = new DbEngineBase.FilterConverter();
                    converter.Init(filter.Lines);
                    converter.Convert(false);
                    if (parentLinesCount > 0)
                    {
                        filter.Lines.Lines[parentLinesCount].OpenBracketsCount -= 1;
                        filter.Lines.Lines[filter.Lines.Count - 1].ClosedBracketsCount -= 1;
                    }
                    // Null characters in the converted conditions are replaced with '%' before the
                    // text is appended.
                    sqlString = sqlString + " AND ( " + converter.SqlConditions.Replace('\0', '%') + " )";
                }

                // Every column gets the same direction: "A,B" ascending produces " ORDER BY A ASC
                // ,B ASC ".
                if (isAltSorted)
                {
                    sqlString += " ORDER BY ";
                    string sqlSortString = sortingActColumn;
                    while (sqlSortString.Contains(","))
                    {
                        sqlString += sqlSortString.Substring(0, sqlSortString.IndexOf(","));
                        sqlSortString = sqlSortString.Substring(sqlSortString.IndexOf(",") + 1);
                        sqlString += sortActAscending ? " ASC " : " DESC ";
                        sqlString += ",";
                    }
                    sqlString += sqlSortString;
                    sqlString += sortActAscending ? " ASC " : " DESC ";
                }
                var initConfig = new DBEngineDataProtocols.InitDataAccess();
                initConfig.SessionId = sessionID;
                initConfig.UseQuery = true;
                initConfig.SqlQuery = sqlString;
                object result = serviceProvider.ProcessData("InitDataAccess", initConfig, true,
                    usedInPlugin, true);
                var initRes = (DBEngineDataProtocols.InitDataAccessReturn) ((ArrayList) result)[0];
                itemCount = initRes.RowCount;
                if (itemCount != 0)
                    GetOdbcRowSet();
            }
            catch (Exception e)
            {
                GarreNo.LANDETROLog.LogEntry(LANDETROLogType.logError, "Exception: {0}", e.Message);
                itemCount = 0;
            }
        }

        /// <summary>
        /// Opens its own direct connection, outside the session and provider, and runs each
        /// statement in order. Exceptions reach the caller.
        /// </summary>
        public void ExecuteNonquery(string[] sqlStatements)
		{
			var dataAccess = new DBAccessWr();
			dataAccess.Connect();
			foreach (string sqlStatement in sqlStatements)
			{
				dataAccess.ExecuteQuery(sqlStatement);
			}
			dataAccess.Disconnect();
		}

		/// <summary>
		/// Static form of ExecuteNonquery that logs exceptions instead. Statements after a failing
		/// one are not run.
		/// </summary>
		public static void ExecuteNonquerySql(string[] sqlStatements)
        {
            try
            {
                var dataAccess = new DBAccessWr();
                dataAccess.Connect();
                foreach (String sqlStatement in sqlStatements)
                {
                    dataAccess.ExecuteQuery(sqlStatement);
                }
                dataAccess.Disconnect();
            }
            catch (Exception e)
            {
                GarreNo.LANDETROLog.LogEntry(LANDETROLogType.logError, "Exception: {0}", e.Message);
            }
        }
        
        /// <summary>
        /// Converts filter lines to their SQL condition text and shows it in a message box. No
        /// query is run.
        /// </summary>
        public void Interpret(FiltersSettings.FilterLineCollection filterLineCollection)
        {
            var converter = new DbEngineBase.FilterConverter();
            converter.Init(filterLineCollection);
            converter.Convert(false);
            MessageBox.Show(converter.SqlConditions);
        }

		
		#endregion
	}
}

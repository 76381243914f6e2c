/*
 * DataAccess sits on top of an ODBC wrapper object and uses it to read, count, insert, update and
 * delete rows. Most operations report a ulong status: 0 on success, INF_CriticalError on failure,
 * with exceptions logged. The usual order of calls is: construct, set either
 * TableName/WhereClause/OrderByClause or UseQuery plus SqlQuery, set ReadOnly, Connect, then
 * InitDataAccess. After that, RowCount, GetData and UpdateData all work on the recordset that
 * InitDataAccess stores in m_odbcRecordSet. Disconnect clears that recordset, and ReadOnly blocks
 * the insert, delete and update paths.
 */
using System;
using ODBCModuleWrapper;
using DBEngineDataProtocols;
using System.Collections;


namespace DbEngine
{
    public class DataAccess
    {
        #region constants

        private const string SQL_QUERY_SELECT_COUNT = "select count(*) from {0}";
        /// <summary>
        /// Each {0} placeholder is filled with string.Format and the results are joined into one
        /// statement. That is why the WHERE and ORDER BY fragments begin with a space.
        /// </summary>
        private const string SQL_QUERY_SELECT = "select * from {0}";
        private const string SQL_QUERY_WHERE = " where {0}";
        private const string SQL_QUERY_ORDER = " order by {0}";
        private const string SQL_QUERY_DELETE = "delete from {0}";

        /// <summary>
        /// Status value returned when an operation fails or is refused because of ReadOnly. Success
        /// is reported as 0.
        /// </summary>
        private const ulong INF_CriticalError = 0xFFFFFFFF;

        #endregion

        #region public methods
        
        /// <summary>
        /// Constructor - will create a dbaccess object
        /// </summary>
        public DataAccess(bool useBakcupDatabase)
        {
            GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.logDEBUG, "Executing DataAccess constructor.");
            this.m_dbAccess = new DBAccessWr();
            // The wrapper keeps its own default connection string unless the caller asks for the
            // backup database. In that case the backup ODBC connection string from
            // DbEngineBase.Settings replaces it before any Connect call.
            if (useBakcupDatabase)
            {
                this.m_dbAccess.SetConnectionString(DbEngineBase.Settings.ODBCBackupConnectionString);
            }
        }

        /// <summary>
        /// Connect to the db.
        /// </summary>
        public bool Connect()
        {
            bool retValue = true;
            // Locking on the type object serializes Connect across every DataAccess instance in
            // the process, not just this one. A failed connect is logged and reported as false
            // instead of being thrown.
            lock (typeof(DataAccess))
            {
                try
                {
                    GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.logDEBUG, "Executing Connect.");
                    m_dbAccess.Connect();
                }
                catch (Exception e)
                {
                    GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.logERROR, "Exception when connecting to database: {0}", e.Message);
                    retValue = false;
                }
            }
            return retValue;
        }
		
        /// <summary>
        /// Disconnect from the db
        /// </summary>
        public ulong Disconnect() 
        {
            ulong retValue = 0;
            GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.logDEBUG, "Executing Disconnect.");

            // disconnect from the database
            m_dbAccess.Disconnect();
            // Dropping the cached recordset means RowCount, UpdateData and GetData without
            // RefreshData have nothing to work on until InitDataAccess runs again.
            m_odbcRecordSet = null;

            // Disconnect reports 0 whatever the wrapper did.
            return retValue;
        }
		
        /// <summary>
        /// Insert data to the table
        /// </summary>
        /// <param name="data">The insert data interface</param>
        /// <returns>Returning value</returns>
        public ulong InsertData(InsertData data, InsertDataReturn retData)
        {
            // A read-only instance refuses the insert before touching the database.
            if (ReadOnly) { return INF_CriticalError; }

            ulong retValue = 0;
            try
            {
                if (IsConnected)
                {
                    //-------------------------------------------------------------
                    string sql = string.Format(SQL_QUERY_SELECT, data.TableName);
                    // An updatable recordset over the whole table ("select * from T") is opened
                    // only to insert the supplied rows into it. This local recordset does not
                    // replace m_odbcRecordSet, and retData is not written by this method.
                    ODBCRecordSetWr odbcRecordSet = m_dbAccess.CreateRecordSet(sql);

                    odbcRecordSet.Insert(data.RowSet);
                }
                else
                {
                    retValue = INF_CriticalError;
                }
            }
            catch (Exception e)
            {
                GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.logERROR, "Exception when inserting records: {0}", e.Message);
                retValue = INF_CriticalError;
            }
            return retValue;
        }

        /// <summary>
        /// Deletes a number of rows as specified by some filters.
        /// </summary>
        /// <param name="data">A DeleteData object containing filter info</param>
        /// <returns>Status code</returns>
		public ulong DeleteData(DeleteData data)
        {
            if (ReadOnly ) { return INF_CriticalError; }

            ulong retValue = 0;
			    
            try
            {
                GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.logDEBUG, "Executing DeleteData.");
                GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.logDEBUG, "Attempting to connect to database.");

                if (IsConnected)
                {
                    // Create query
                    string sql = string.Format(SQL_QUERY_DELETE, data.TableName);
  
                    // The filter lines are turned into a WHERE body, with '%' passed to the helper
                    // as its second argument. When the helper returns null or an empty string, no
                    // WHERE is appended, so the statement deletes every row of the table. For
                    // example, table "events" with clause "id = 5" gives "delete from events where
                    // id = 5".
                    string whereClause = DbEngineBase.SqlHelper.ConvertFilterLines(data.Lines, '%');
                    if (whereClause != null && whereClause.Length > 0)
                    {
                        sql = sql + string.Format(SQL_QUERY_WHERE, whereClause);
                    }
                    
                    // The delete is run as a plain statement through the wrapper; a false result
                    // from ExecuteQuery becomes INF_CriticalError.
                    if (!m_dbAccess.ExecuteQuery(sql))
                    {
                        // Failed to execute the query
                        retValue = INF_CriticalError;
                    }
                }
                else
                {
                    retValue = INF_CriticalError;
                }
            }
            catch (Exception e)  
            {  
					GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.logERROR, "Unexpected exception when deleting data :{0}", e.Message);
					retValue = INF_CriticalError;
            }

            return retValue;
        }

        /// <summary>
        /// Update the data
        /// </summary>
        /// <param name="data">The updata data interface</param>
        /// <returns>Returning value</returns>
		public ulong UpdateData(UpdateData data, UpdateDataReturn returnData)
        {
            // Changes are committed through m_odbcRecordSet, so InitDataAccess must first have
            // built an updatable recordset with ReadOnly false. No connection check is made here.
            // A missing recordset shows up as an exception that is caught below and reported as
            // INF_CriticalError. returnData is not written.
            if (ReadOnly) { return INF_CriticalError; }

            ulong retValue = 0;

            GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.logDEBUG, "Update data.");
            try
            {
                m_odbcRecordSet.CommitChanges(data.RowSet);
            }
            catch (Exception e)
            {
                GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.logERROR, "Unexpected exception : {0} when updating table data", e.Message);
                retValue = INF_CriticalError;
            }

            return retValue;
        }
		
        #endregion

        #region public functions

        /// <summary>
        /// Init the data access. Creates a dataset based on the query.
        /// </summary>
        /// <returns>Returning status code</returns>	
        public ulong InitDataAccess()
        {
            ulong retValue = 0;

            try
            {
                GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.logDEBUG, "Executing InitDataAccess.");

                // Use external query if set.
                string sql = null;
                // With UseQuery set, SqlQuery is used exactly as given. Otherwise the statement is
                // built from TableName, WhereClause and OrderByClause and saved into m_sqlQuery,
                // so a later GetData with RefreshData reruns the same statement. Example: table
                // "syslog_messages", where "severity < 3", order "time" gives "select * from
                // syslog_messages where severity < 3 order by time".
                if (m_useQuery)
                {
                    sql = this.m_sqlQuery;
                }
                else
                //build query from parameters
                {
                    sql = string.Format(SQL_QUERY_SELECT, this.m_tableName);
                    if ((this.m_sqlWhereClause != null) && (m_sqlWhereClause.Length != 0))
                    {
                        sql = sql + string.Format(SQL_QUERY_WHERE, this.m_sqlWhereClause);
                    }
                    if ((m_orderByClause != null) && (m_orderByClause.Length != 0))
                    {
                        sql = sql + string.Format(SQL_QUERY_ORDER, this.m_orderByClause);
                    }
                    this.m_sqlQuery = sql;
                }

                //-------------------------------------------------------------
                GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.logDEBUG, "Creating ODBC recordset. SQL query is : {0}", sql);
                // ReadOnly also decides which kind of recordset is cached, and so whether
                // UpdateData can commit through it later.
                if (ReadOnly)
                {
                    this.m_odbcRecordSet = m_dbAccess.CreateReadOnlyRecordSet(m_sqlQuery);
                }
                else
                {
                    this.m_odbcRecordSet = m_dbAccess.CreateRecordSet(m_sqlQuery);
                }

                //--------------- required processing for display values -------------------------
                int columnsCount = m_odbcRecordSet.GetColumnCount();
                // Display texts are attached only when the query was built from TableName. With a
                // custom query the table is unknown and this step is skipped.
                if (!m_useQuery)
                {
                    // The lowercased name is written back through the property, so TableName stays
                    // lowercased after this call. The comparisons below rely on it being
                    // lowercase.
                    TableName = TableName.ToLower();
                    //for events logs convert more values to some meaningful texts
                    if (TableName.Contains("events") || TableName == "custom_logs")
                    {
                        // For a table whose name contains "events" anywhere, or is exactly
                        // "custom_logs", each column is looked up as "events.<column>". For
                        // example, column "severity" is looked up as "events.severity". Each
                        // returned text is added to column i with its list position j as the third
                        // argument.
                        selmcrmi.FieldValuesInfo fieldValuesInfo = new selmcrmi.FieldValuesInfo();
                        for (int i = 0; i < columnsCount; i++)
                        {
                            string columnName = m_odbcRecordSet.GetColumnName(i);
                            ArrayList texts = fieldValuesInfo.GetTexts("events."+columnName);
                            for (int j = 0; j < texts.Count; j++)
                            {
                                string text = (string)texts[j];
                                m_odbcRecordSet.AddColumnDisplayValue(i, text, j);
                            }
                        }
                    }

                    //w3c processing
                    if (TableName == "w3celf_entries") 
                    {
                        // The same per-column lookup as above, using the "w3c." prefix, and only
                        // when the name matches exactly.
                        selmcrmi.FieldValuesInfo fieldValuesInfo = new selmcrmi.FieldValuesInfo();
                        for (int i = 0; i < columnsCount; i++)
                        {
                            string columnName = m_odbcRecordSet.GetColumnName(i);
                            ArrayList texts = fieldValuesInfo.GetTexts("w3c."+columnName);
                            for (int j = 0; j < texts.Count; j++)
                            {
                                string text = (string)texts[j];
                                m_odbcRecordSet.AddColumnDisplayValue(i, text, j);
                            }
                        }
                    }
                    //Syslog processing
                    if (TableName == "syslog_messages")
                    {
                        // The same again with the "syslog." prefix. The three checks are separate
                        // ifs, so each one is tested on its own.
                        selmcrmi.FieldValuesInfo fieldValuesInfo = new selmcrmi.FieldValuesInfo();
                        for (int i = 0; i < columnsCount; i++)
                        {
                            string columnName = m_odbcRecordSet.GetColumnName(i);
                            ArrayList texts = fieldValuesInfo.GetTexts("syslog." + columnName);
                            for (int j = 0; j < texts.Count; j++)
                            {
                                string text = (string)texts[j];
                                m_odbcRecordSet.AddColumnDisplayValue(i, text, j);
                            }
                        }
                    }
                }
                //-------------------------------------------------------------
            } 
            catch (Exception e)
            {
                GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.logERROR, "Unhanded exception in InitDataAccess : {0}", e.Message);
                retValue = INF_CriticalError;
            }
            //-------------------------------------------------------------	

            return retValue;
        }
		
        /// <summary>
        /// Get the number of rows
        /// </summary>
        public int RowCount
        {
            // This reads from the recordset cached by InitDataAccess or GetData, so one of them
            // must have run first.
            get { return m_odbcRecordSet.GetRecordCount(); }
        }
		
        /// <summary>
        /// Returns the number of collected rows for a table/query/filter.
        /// </summary>
        /// <param name="data">The input filter arguments</param>
        /// <param name="returnData">The object containing the result</param>        
		public ulong GetCount(GetCount data, GetCountReturn returnData)
        {
            ulong retValue = 0;

            // GetCount builds its own statement from the request and ignores the configured
            // TableName, WhereClause and ReadOnly. It always opens a read-only recordset. There is
            // no try/catch here, so any exception reaches the caller, and the return value is 0
            // whenever the method returns normally.
            string whereClause = DbEngineBase.SqlHelper.ConvertFilterLines(data.Lines, '%');
            string query = string.Format("SELECT Count(*) AS count FROM {0}", data.TableName);
            if( whereClause!=null && whereClause.Length > 0 )
            {
                query = query+" WHERE " + whereClause;
            }

            GarreNo.LANDETROLog.LogEntry( GarreNo.LANDETROLogType.logDEBUG, "Sql for get count is : {0}", query );

            //-------------------------------------------------------------
            ODBCRecordSetWr odbcRecordSet = m_dbAccess.CreateReadOnlyRecordSet(query);
            ODBCRowSetWr odbcRowSet = odbcRecordSet.CreateRowSet();
            // The count query yields a single row, so only row 0 is fetched and its "count"
            // column, named by the AS alias, is read as an int.
            odbcRecordSet.Fetch(odbcRowSet, 0, 1);
            odbcRowSet.MoveFirst();
            returnData.Count = odbcRowSet.GetCurrentRow().GetIntField("count");
            //-------------------------------------------------------------
            return retValue;
        }

        /// <summary>
        /// Gets the rows specified by the filter arguments, using the object GetData
        /// </summary>
        /// <param name="data">The input filter arguments</param>
        /// <param name="returnData">The object used to return the result</param>
        /// <returns>Returning value</returns>
        public ulong GetData(GetData data, GetDataReturn returnData)
        {
            ulong retValue = 0;

            GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.logDEBUG, "Executing GetData.");
            try
            {
                //-------------------------------------------------------------
                if (data.RefreshData)
                {
                    // RefreshData re-executes m_sqlQuery, the last statement built or set, so
                    // current database contents are picked up. Without it, the recordset from the
                    // earlier InitDataAccess or refresh is reused.
                    if (ReadOnly)
                    {
                        this.m_odbcRecordSet = m_dbAccess.CreateReadOnlyRecordSet(m_sqlQuery);
                    }
                    else
                    {
                        this.m_odbcRecordSet = m_dbAccess.CreateRecordSet(m_sqlQuery);
                    }
                }

                //-------------------------------------------------------------
                if (data.FirstRecord >= m_odbcRecordSet.GetRecordCount())
                {
                    data.FirstRecord = m_odbcRecordSet.GetRecordCount() - 1;
                }
                if (data.LastRecord >= m_odbcRecordSet.GetRecordCount())
                {
                    data.LastRecord = m_odbcRecordSet.GetRecordCount() - 1;
                }
                //-------------------------------------------------------------

                //Fetch the data to the rowset
                ODBCRowSetWr odbcRowSet = m_odbcRecordSet.CreateRowSet();
                // Both bounds are inclusive, so the fetch length is 1 + last - first. FirstRecord
                // 10 and LastRecord 19 fetch 10 rows.
                m_odbcRecordSet.Fetch(odbcRowSet, data.FirstRecord, 1 + data.LastRecord - data.FirstRecord);
                returnData.RowSet = odbcRowSet;

                returnData.FirstRecord = data.FirstRecord;
                returnData.LastRecord = data.LastRecord;
                // RecordCount is the number of rows actually fetched into this page, while
                // TotalRecordCount is the size of the whole recordset.
                returnData.RecordCount = odbcRowSet.RowCount();
                returnData.TotalRecordCount = m_odbcRecordSet.GetRecordCount();
            }
            catch (Exception e)  
            {  
                GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.logERROR, "Unexpected exception when getting data : {0}", e.Message);
                retValue = INF_CriticalError;
            }

            return retValue;
        }
        #endregion
		
        #region properties

        /// <summary>
        /// Set the WherClause (without the 'Where')
        /// </summary>
        public string WhereClause
        {
            // This text is placed after " where " unchanged. It is read only by InitDataAccess,
            // and only when UseQuery is false.
            get { return this.m_sqlWhereClause; }
            set { this.m_sqlWhereClause = value; }
        }

        /// <summary>
        /// Set the OrderByClause (without the 'Order By')
        /// </summary>
        public string OrderByClause
        {
            // The same as WhereClause, but for the text after " order by ".
            get { return this.m_orderByClause; }
            set { this.m_orderByClause = value; }
        }
        
        /// <summary>
        /// Returns true if connected to db.
        /// </summary>
        public bool IsConnected
        {
            // Asks the wrapper each time rather than caching a flag. InsertData and DeleteData
            // check it before building their statements.
            get { return this.m_dbAccess.IsConnected();}
        }
		
        /// <summary>
        /// Sets/gets the table name
        /// </summary>
        public string TableName
        {
            get { return m_tableName; }
            set { m_tableName = value; }
        }
        
        /// <summary>
        /// Set/Get use query
        /// </summary>
        public bool UseQuery
        {
            get { return m_useQuery; }
            // This value is read by InitDataAccess to choose between SqlQuery and the statement
            // built from the table settings.
            set { m_useQuery = value; }
        }

        /// <summary>
        /// Set/Get Sql Query
        /// </summary>
        public string SqlQuery
        {
            get { return this.m_sqlQuery; }
            // InitDataAccess overwrites this with the statement it builds whenever UseQuery is
            // false.
            set { this.m_sqlQuery = value; }
        }
        
        /// <summary>
        /// Set/Get ReadOnly
        /// </summary>
        public bool ReadOnly
        {
            get { return this.m_readOnly; }
            // When true, InsertData, DeleteData and UpdateData return INF_CriticalError at once,
            // and InitDataAccess and GetData open read-only recordsets.
            set { this.m_readOnly = value; }
        }

        #endregion
		
        #region private memebers
        
        //The where and order parameters
        private string m_sqlWhereClause;
        private string m_orderByClause;

        private string m_tableName;
        private bool m_useQuery;
        private string m_sqlQuery;
        /// <summary>
        /// The cursor shared by InitDataAccess, GetData, RowCount and UpdateData. Disconnect sets
        /// it to null.
        /// </summary>
        private ODBCRecordSetWr m_odbcRecordSet;
        private DBAccessWr m_dbAccess;
        private bool m_readOnly;       
        
        #endregion     
    }
}

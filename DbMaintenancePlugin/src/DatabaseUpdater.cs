using System;
using System.Collections;
using System.Data.SqlClient;
using System.Text;
using GarreNo;
using selmcrmi;
using selmcrmi.DbStructure;


namespace DbMaintenancePlugin
{
    /// <summary>
    /// Provides functions for doing database maintenance.
    /// </summary>
    public class DatabaseUpdater
    {
        //Definitions
        const string SQL_QUERY_CREATE_INDEX = "create index {1}_index on {0} ( {1} )";
        const string SQL_QUERY_CREATE_DATABASE = "create database [{0}] COLLATE sql_latin1_general_cp1_ci_as";
        const string SQL_QUERY_GET_EVENTS_TABLES = "select TABLE_NAME from INFORMATION_SCHEMA.TABLES where TABLE_TYPE='BASE TABLE' and TABLE_NAME like '%EVENTS'";
        const string SQL_QUERY_GET_TABLE = "select TABLE_NAME from INFORMATION_SCHEMA.TABLES where TABLE_TYPE='BASE TABLE' and TABLE_NAME = '{0}'";
        const string SQL_QUERY_SHRINK_DATABASE = "DBCC SHRINKDATABASE ([{0}])";
        const string SQL_QUERY_SET_SIMPLE_RECOVERY = "ALTER DATABASE [{0}] SET RECOVERY Simple";

        //Variables
        Hashtable m_xmlToSqlTypeMap;
        readonly Hashtable m_scripts;
        SqlConnection m_connection;

        /// <summary>
        /// Initializes the DatabaseUpdater instance
        /// </summary>
        public DatabaseUpdater()
        {
            InitXmlToSqlTypeMap();

            //Load default tables
            var loader = new SqlScriptsManager();
            var scripts = loader.LoadSqlScripts();
            m_scripts = new Hashtable();
            foreach (var script in scripts)
            {
                // A later script with the same name overwrites an earlier one. CreateTable looks
                // scripts up by the lower-cased table name, so script names must be lower-case to
                // match.
                m_scripts[script.Name] = script.Sql;
            }
        }

        /// <summary>
        /// Initialize the conversion table
        /// </summary>
        void InitXmlToSqlTypeMap()
        {
            //Load default tables
            var settings = new Settings();
            // The module name is spelled "dbmaintenace"; the UnicodeDatabase setting is read under
            // that exact key.
            settings.SetModule("dbmaintenace");
            // Only the exact string "1" turns on Unicode types; any other value, or a missing one,
            // gives varchar and text.
            bool unicode = settings.GetString("UnicodeDatabase") == "1";

            m_xmlToSqlTypeMap = new Hashtable();
            m_xmlToSqlTypeMap["ID"] = "int";
            m_xmlToSqlTypeMap["int"] = "int";
            // Both "int" and "long" schema types map to a 32-bit SQL int.
            m_xmlToSqlTypeMap["long"] = "int";
            m_xmlToSqlTypeMap["date"] = "datetime";
            m_xmlToSqlTypeMap["time"] = "datetime";
            m_xmlToSqlTypeMap["dateTime"] = "datetime";

            // This choice fixes column types only for tables and columns created later; existing
            // columns keep their type.
            if (unicode)
            {
                m_xmlToSqlTypeMap["ShortString"] = "nvarchar";
                m_xmlToSqlTypeMap["LongString"] = "ntext";
            }
            else
            {
                m_xmlToSqlTypeMap["ShortString"] = "varchar";
                m_xmlToSqlTypeMap["LongString"] = "text";
            }
        }

        /// <summary>
        /// Escapes a name for use inside a bracketed SQL identifier
        /// </summary>
        static string EscapeIdentifier(string name)
        {
            // Doubling a closing bracket keeps a name such as "a]b" inside one bracketed
            // identifier, written as [a]]b]. A null name becomes empty.
            return (name ?? string.Empty).Replace("]", "]]");
        }

        /// <summary>
        /// Creates connection string for the desired database, based on settings
        /// </summary>
        string CreateConnectionString(DbMaintenanceDataProtocols.MaintenanceDPBase data)
        {
            string connStr;
            if (data.AuthenticationType == DbMaintenanceDataProtocols.AuthenticationType.Sql)
            {
                // Format index 1 (the database name) is passed but not placed in the string, so
                // the connection opens on the login's default database; UseDatabase selects the
                // target afterwards.
                connStr = string.Format("Data Source={0};User ID={2};Password={3}",
                                        data.ServerName, data.DatabaseName, data.UserName, data.Password);
            }
            else
            {
                // Windows authentication uses the identity of the process that hosts the plug-in.
                connStr = string.Format("Data Source={0};Integrated Security=SSPI;",
                                        data.ServerName, data.DatabaseName);
            }
            return connStr;
        }

        /// <summary>
        /// Opens a connection to a MS Sql Server
        /// </summary>
        /// <returns>
        /// True if the operation was successful, false otherwise
        /// </returns>
        public bool ConnectToServer(DbMaintenanceDataProtocols.MaintenanceDPBase data)
        {
            bool success = true;
            try
            {
                m_connection = new SqlConnection(CreateConnectionString(data));
                m_connection.Open();
            }
            catch (Exception e)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Fatal, "Unhandled exception: {0}", e.Message);
                success = false;
            }

            return success;
        }

        /// <summary>
        /// Closes the connection to the server
        /// </summary>
        public void DisconnectFromServer()
        {
            // Throws if ConnectToServer was never called, because m_connection is still null.
            m_connection.Close();
        }

        /// <summary>
        /// Specified the database used in the next database queries
        /// </summary>
        public void UseDatabase(string databaseName)
        {
            // A "use" statement changes the database for the whole connection, so every later
            // command on m_connection runs against this database.
            string query = string.Format("use [{0}]", EscapeIdentifier(databaseName));
            var command = new SqlCommand(query, m_connection);
            command.ExecuteNonQuery();
        }

        /// <summary>
        /// Remove database
        /// </summary>
        /// <returns>
        /// True if the opration was successful, false otherwise
        /// </returns>
        public bool DeleteDatabase(string databaseName)
        {
            bool success = true;
            try
            {
                string query = string.Format("DROP DATABASE [{0}]", EscapeIdentifier(databaseName));
                var command = new SqlCommand(query, m_connection);
                command.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Fatal, "Unhandled exception:{0}", e.Message);
                success = false;
            }
            return success;
        }

        /// <summary>
        /// Detect if the database with the specified name, exists
        /// </summary>
        /// <returns>
        /// True if the database exists, false otherwise
        /// </returns>
        public bool CheckIfDatabaseExists(string databaseName)
        {
            //Return value
            bool dbExists = false;
            try
            {
                // Names are compared case-insensitively by lower-casing both sides with the
                // current culture.
                databaseName = databaseName.ToLower();
                //First parameter should be sent as empty, since sqlserver 2000 and sqlserver 7.0
                //fail to return all the databases, when a likeString is specified
                var query = new SqlCommand("sp_databases", m_connection);
                query.CommandType = System.Data.CommandType.StoredProcedure;
                var queryResults = query.ExecuteReader();

                while (queryResults.Read())
                {
                    if (queryResults.GetString(0).ToLower() == databaseName)
                    {
                        dbExists = true;
                        break;
                    }
                }
                // The reader is closed here only when no exception occurs; a leftover open reader
                // would block further commands on this connection.
                queryResults.Close();
                if (!dbExists)
                    LANDETROLog.LogEntry(LANDETROLogType.Warning, "Database does not exist");
            }
            catch (Exception e)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Fatal, "Unexpected exception : {0}" , e.Message);
                dbExists = false;
            }
            return dbExists;
        }

        /// <summary>
        /// Detach a database
        /// </summary>
        /// <returns></returns>
        public bool DetachDatabase(string databaseName)
        {
            bool success = true;
            try
            {
                var command = new SqlCommand("sp_detach_db", m_connection);
                command.CommandType = System.Data.CommandType.StoredProcedure;
                command.Parameters.AddWithValue("@dbname", databaseName ?? string.Empty);
                command.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Fatal, "Unexpected exception : {0}", e.Message);
                success = false;
            }
            return success;
        }

        /// <summary>
        /// Rename a database
        /// </summary>
        /// <returns></returns>
        public bool RenameDatabase(string databaseName, string newName)
        {
            bool success = true;
            try
            {
                var command = new SqlCommand("sp_renamedb", m_connection);
                command.CommandType = System.Data.CommandType.StoredProcedure;
                command.Parameters.AddWithValue("@dbname", databaseName ?? string.Empty);
                command.Parameters.AddWithValue("@newname", newName ?? string.Empty);
                command.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Fatal, "Unexpected exception : {0}", e.Message);
                success = false;
            }
            return success;
        }


        /// <summary>
        /// Detect if the specified table, exists
        /// </summary>
        /// <returns>
        /// True if the table exists, false otherwise
        /// </returns>
        public bool CheckIfTableExists(string tableName)
        {
            //Return value
            bool tableExists = false;
            try
            {
                var command = new SqlCommand("sp_tables", m_connection);
                command.CommandType = System.Data.CommandType.StoredProcedure;
                command.Parameters.AddWithValue("@table_name", tableName ?? string.Empty);
                var queryResults = command.ExecuteReader();
                // sp_tables searches the current database, so UseDatabase must run first. Any
                // returned row counts as existing, and an exception also yields false.
                tableExists = queryResults.Read();
                if (!tableExists)
                    LANDETROLog.LogEntry(LANDETROLogType.Warning, "Table {0} not exist", tableName);
                queryResults.Close();
            }
            catch (Exception e)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Fatal, "Unhandled exception: {0}" , e.Message);
            }

            return tableExists;
        }

        /// <summary>
        /// Detect if the specified column exists
        /// </summary>
        /// <returns>
        /// True if the column exists, false otherwise
        /// </returns>
        public bool CheckIfColumnExists(string tableName, string columnName)
        {
            //Return value
            bool columnExists = false;

            try
            {
                var command = new SqlCommand("sp_columns", m_connection);
                command.CommandType = System.Data.CommandType.StoredProcedure;
                command.Parameters.AddWithValue("@table_name", tableName ?? string.Empty);
                command.Parameters.AddWithValue("@column_name", columnName ?? string.Empty);
                var queryResults = command.ExecuteReader();
                // A column is reported missing when the table itself is missing as well, since
                // sp_columns then returns no rows.
                columnExists = queryResults.Read();
                if (!columnExists)
                    LANDETROLog.LogEntry(LANDETROLogType.Warning, "Column {0} not exist", columnName);
                queryResults.Close();
            }
            catch (Exception e)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Fatal, "Unhandled exception: {0}", e.Message);
            }

            return columnExists;
        }

        /// <summary>
        /// Parses the log database schema,
        /// and verifies that the database structure it's valid 
        /// </summary>
        /// <returns>
        /// True if the database structure is valid, false otherwise
        /// </returns>
        public bool CheckDatabaseStructure()
        {
            bool databaseValid = true;

            try
            {
                var parser = new SchemaParser();
                parser.Parse(SchemaLoader.LogDatabaseSchema);

                // Checking stops at the first missing table or column, so the log names only the
                // first gap.
                foreach (TableDefinition tableDefinition in parser.Tables)
                {
                    if (!CheckIfTableExists(tableDefinition.Name))
                    {
                        databaseValid = false;
                        break;
                    }
                    foreach (ColumnDefinition column in tableDefinition.Columns)
                    {
                        if (!CheckIfColumnExists(tableDefinition.Name, column.Name))
                        {
                            databaseValid = false;
                            break;
                        }
                    }
                    if (!databaseValid)
                        break;
                }
            }
            catch (Exception ex)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Warning, "Unhanded exception when checking database structure: {0}",
                                ex.Message);
                databaseValid = false;
            }
            return databaseValid;
        }

        /// <summary>
        /// Post process the columnDefinition
        /// </summary>
        /// <param name="columnDefinition">Column definition read from the xml definition file</param>
        void AdjustColumnDefinition(ColumnDefinition columnDefinition)
        {
            // A schema type not in the map gives a null type code, and the generated SQL then has
            // no type for that column.
            string sqlServerType = (string) m_xmlToSqlTypeMap[columnDefinition.SchemaTypeName];
            columnDefinition.StringTypeCode = sqlServerType;
        }

        /// <summary>
        /// Build the create table string, to be used in SQL queries
        /// </summary>
        /// <param name="tableDefinition">Table description object</param>
        /// <returns>The CREATE TABLE part of a query</returns>
        string BuildCreateTableQuery(TableDefinition tableDefinition)
        {
            var createTableQuery = new StringBuilder();
            createTableQuery.Append("create table ");
            // The table name is inserted without brackets, unlike the column names, so it must be
            // a plain identifier.
            createTableQuery.Append(tableDefinition.Name);
            createTableQuery.Append(" (");

            for (int j = 0; j < tableDefinition.Columns.Count; j++)
            {
                var column = (ColumnDefinition) tableDefinition.Columns[j];
                AdjustColumnDefinition(column);

                createTableQuery.Append("[");
                createTableQuery.Append(column.Name);
                createTableQuery.Append("]");
                createTableQuery.Append(" ");

                // In create statements only ShortString columns get a length, for example
                // nvarchar(255).
                if (column.HasLength && column.SchemaTypeName == "ShortString")
                {
                    createTableQuery.Append(string.Format("{0}({1}) ", column.StringTypeCode, column.Length));
                }
                else
                {
                    createTableQuery.Append(column.StringTypeCode);
                    createTableQuery.Append(" ");
                }

                if (column.IsPrimaryKey)
                {
                    createTableQuery.Append("primary key ");
                }

                if (column.AutoIncrement)
                {
                    createTableQuery.Append(string.Format("identity({0},{1}) ",
                                                          column.AutoIncrementSeed, column.AutoIncrementStep));
                }

                if (column.SupportsNullValues)
                {
                    createTableQuery.Append("null ");
                }
                else
                {
                    createTableQuery.Append("not null ");
                }

                // The comma is written between columns only, so no trailing comma needs removing
                // here.
                if (j < tableDefinition.Columns.Count - 1)
                {
                    createTableQuery.Append(",");
                }
            }

            createTableQuery.Append(")");

            return createTableQuery.ToString();
        }

        /// <summary>
        /// Build the update table string, to be used in SQL queries
        /// </summary>
        /// <param name="tableDefinition">Table description object</param>
        /// <param name="runQuery">Check if query should be executed</param>
        /// <returns>The ALTER TABLE part of a query</returns>
        string BuildUpdateTableQuery(TableDefinition tableDefinition, out bool runQuery)
        {
            var updateTableQuery = new StringBuilder();
            updateTableQuery.Append("alter table ");
            // One ALTER TABLE adds all missing columns at once, so one bad column fails the whole
            // table.
            updateTableQuery.Append(tableDefinition.Name + " add ");

            runQuery = false;

            for (int j = 0; j < tableDefinition.Columns.Count; j++)
            {
                var column = (ColumnDefinition) tableDefinition.Columns[j];
                if (!CheckIfColumnExists(tableDefinition.Name, column.Name))
                {
                    runQuery = true;
                    AdjustColumnDefinition(column);
                    updateTableQuery.Append("[");
                    updateTableQuery.Append(column.Name);
                    updateTableQuery.Append("]");
                    updateTableQuery.Append(" ");

                    // As in the create statement, only ShortString columns get a length, for
                    // example nvarchar(255).
                    if (column.HasLength && column.SchemaTypeName == "ShortString")
                    {
                        updateTableQuery.Append(string.Format("{0}({1}) ", column.StringTypeCode, column.Length));
                    }
                    else
                    {
                        updateTableQuery.Append(column.StringTypeCode);
                        updateTableQuery.Append(" ");
                    }

                    if (column.IsPrimaryKey)
                    {
                        updateTableQuery.Append("primary key ");
                    }

                    if (column.AutoIncrement)
                    {
                        updateTableQuery.Append(string.Format("identity({0},{1}) ",
                                                              column.AutoIncrementSeed, column.AutoIncrementStep));
                    }

                    if (column.SupportsNullValues)
                    {
                        updateTableQuery.Append("null ");
                    }
                    else
                    {
                        updateTableQuery.Append("not null ");
                    }

                    // Every added column ends with a comma, and the last one is removed below.
                    // With no missing column the removed character is the space after "add", and
                    // runQuery stays false so that text is never run.
                    updateTableQuery.Append(",");
                }
            }

            updateTableQuery.Remove(updateTableQuery.Length - 1, 1);

            return updateTableQuery.ToString();
        }

        /// <summary>
        /// Create one of the tables found in the table definition files
        /// </summary>
        /// <param name="tableDefinition">Table definition, from the xml files </param>
        /// <returns>
        /// True if the table was created, false otherwise
        /// </returns>
        bool CreateTable(TableDefinition tableDefinition)
        {
            try
            {
                string tableQuery = BuildCreateTableQuery(tableDefinition);
                var tableAction = new SqlCommand(tableQuery, m_connection);
                tableAction.ExecuteNonQuery();

                //Create indexes
                foreach (ColumnDefinition column in tableDefinition.Columns)
                {
                    if (column.Index)
                    {
                        // The index name is the column name plus "_index", for example
                        // EventID_index; two tables indexing a column of the same name need
                        // separate schemas or the second create fails.
                        tableQuery = string.Format(SQL_QUERY_CREATE_INDEX, tableDefinition.Name, column.Name);
                        tableAction = new SqlCommand(tableQuery, m_connection);
                        tableAction.ExecuteNonQuery();
                    }
                }

                string tableName = tableDefinition.Name.ToLower();
                // An extra script for the table runs after the table and its indexes exist, on the
                // same connection.
                if (m_scripts.ContainsKey(tableName))
                {
                    //Check if the table needs additional parameters, aka indexes
                    var parameters = (string)m_scripts[tableName];
                    var parametersAction = new SqlCommand(parameters, m_connection);
                    parametersAction.ExecuteNonQuery();
                }
                
                // A failure in any step after the table is made returns false but leaves the table
                // in place.
                return true;
            }
            catch (Exception ex)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Fatal, "Error creating table {0} : {1}." , tableDefinition.Name ,
                                ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Update one of the tables found in the table definition files
        /// </summary>
        /// <param name="tableDefinition">Table definition, from the xml files </param>
        /// <returns>
        /// True if the table was updated, false otherwise
        /// </returns>
        bool UpdateTable(TableDefinition tableDefinition)
        {
            try
            {
                bool runQuery;
                string tableQuery = BuildUpdateTableQuery(tableDefinition, out runQuery);

                if (runQuery)
                {
                    //Run the query only if there are columns to be added
                    LANDETROLog.LogEntry(LANDETROLogType.Information, "Running update table query: {0}", tableQuery);
                    var stableAction = new SqlCommand(tableQuery, m_connection);
                    stableAction.ExecuteNonQuery();
                }

                return true;
            }
            catch (Exception ex)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Fatal, "Error updating table {0} : {1}." , tableDefinition.Name ,
                                ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Create a new database
        /// </summary>
        /// <returns>
        /// 0 = Success, 0xffffffff = Failed
        /// </returns>
        public ulong CreateDatabase(string databaseName)
        {
            ulong returnValue = 0;
            try
            {
                // The database name is bracketed, while the collation is fixed to a
                // case-insensitive Latin1 collation whatever the server default is.
                string query = string.Format(SQL_QUERY_CREATE_DATABASE, EscapeIdentifier(databaseName));
                var sAction = new SqlCommand(query, m_connection);
                sAction.ExecuteNonQuery();
                //Set database to be simple recovery..
                //This is done to minimize log sizes....
                query = string.Format(SQL_QUERY_SET_SIMPLE_RECOVERY, EscapeIdentifier(databaseName));
                sAction = new SqlCommand(query, m_connection);
                sAction.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Warning, "Error when creating database");
                LANDETROLog.LogEntry(LANDETROLogType.Warning, ex.Message);
                returnValue = 0xffffffff;
            }
            return returnValue;
        }

        /// <summary>
        /// Create a new database, based on the log database table description to be found in the
        /// LogDatabase.xml file
        /// </summary>
        /// <returns>
        /// 0 = Success, 0xffffffff = Failed
        /// </returns>
        public ulong CreateDatabaseStructure(string databaseName)
        {
            ulong returnValue = 0;
            try
            {
                var parser = new SchemaParser();
                parser.Parse(SchemaLoader.LogDatabaseSchema);

                foreach (TableDefinition table in parser.Tables)
                {
                    // The result of each CreateTable call is ignored, so this returns success even
                    // when tables were not made; only parse errors give 0xffffffff.
                    CreateTable(table);
                }
            }
            catch (Exception ex)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Warning, "Unhanded exception when creating description tables: {0}",
                                ex.Message);
                returnValue = 0xffffffff;
            }
            return returnValue;
        }

        /// <summary>
        /// Retrieve a list of event tables prefixes, found in a Sql Server database
        /// </summary>
        /// <returns>List with available event table prefixes</returns>
        ArrayList GetEventsTablePrefixes()
        {
            //Find all the Event Tables that exists
            string query = SQL_QUERY_GET_EVENTS_TABLES;
            var action = new SqlCommand(query, m_connection);
            var reader = action.ExecuteReader();
            var prefixes = new ArrayList();
            while (reader.Read())
            {
                string tableName = reader.GetString(0);
                // Every "EVENTS" in the name is removed and then every underscore, for example
                // "FW_EVENTS" gives "FW", and a table named just "EVENTS" gives an empty prefix.
                tableName = tableName.Replace("EVENTS", "");
                if (tableName.Length != 0)
                {
                    tableName = tableName.Replace("_", "");
                }
                prefixes.Add(tableName);
            }
            reader.Close();
            return prefixes;
        }

        /// <summary>
        /// Compact(shrink) the database
        /// </summary>
        /// <returns>
        /// True if the operation was successfull, false otherwise
        /// </returns>
        public bool CompactDatabase(string databaseName)
        {
            bool success = true;
            try
            {
                // Shrinking runs against the named database whatever database the connection is
                // using.
                string query = string.Format(SQL_QUERY_SHRINK_DATABASE, EscapeIdentifier(databaseName));
                var action = new SqlCommand(query, m_connection);
                action.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Warning, "Unexpected exception when compacting database: {0}",
                                ex.Message);
                success = false;
            }
            return success;
        }

        /// <summary>
        /// Parses the xml database definition files and verifies that the structure of the current database,
        /// contains all the tables and columns found in the xml definition files.
        /// </summary>
        /// <returns>
        /// True if the operation was successfull, false otherwise
        /// </returns>
        public bool UpdateDatabaseStructure(string databaseName)
        {
            bool success = true;
            try
            {
                var parser = new SchemaParser();
                parser.Parse(SchemaLoader.LogDatabaseSchema);

                foreach (TableDefinition table in parser.Tables)
                {
                    // Existing tables only gain missing columns; columns whose type differs from
                    // the schema are left unchanged.
                    if (CheckIfTableExists(table.Name))
                    {
                        // The first table that fails stops the run, so tables later in the schema
                        // stay unchecked.
                        success = UpdateTable(table);
                        if (!success)
                            break;
                    }
                    else
                    {
                        success = CreateTable(table);
                        if (!success)
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Warning, "Unhanded exception when creating description tables: {0}",
                                ex.Message);
                success = false;
            }

            return success;
        }
    }
}

using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Text;
using GarreNo;
using selmcrmi;

namespace EventsManagerStatus.DatabaseModel
{
    /// <summary>
    /// Wraps one SqlConnection for the reports database and an OLE DB connection for the Access
    /// configuration file. The SQL connection string is held in static fields and shared by every
    /// instance.
    /// </summary>
    class DatabaseGateway
    {

        private const string oleDbConnectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=\"{0}\"";


        /// <summary>
        /// Upper limit applied by GetItemCount. It does not limit the queries themselves.
        /// </summary>
        private int recordsToShow = 3000;

        /// <summary>
        /// These fields are set only by GetDatabaseConnectionString, so they reflect the most
        /// recent load for all instances.
        /// </summary>
        private static string serverName;
        private static string databaseName;
        private static bool isDatabaseConfigured;

        // sql (reports db)
        SqlConnection sqlConnection;
        SqlCommand sqlCommand;
        private string cmdText;
        private string countCmdText;
        private int itemCount;
        /// <summary>
        /// Stays empty after a failed load, so the next constructor tries to read the settings
        /// again.
        /// </summary>
        private static string sqlConnectionString;

        // ole (cfg db)
        OleDbConnection oleDbConnection;
        OleDbCommand oleDbCommand;

        // Get database password
        private static string passPhrase = "<PASS_PHRASE>";
        private static string saltValue = "<SALT_VALUE>";
        private static string hashAlgorithm = "SHA1";
        private static int passwordIterations = 5;
        private static string initVector = "0123456789012345";
        private static int keySize = 256;

        private static string sqlConnectionStringConst = "Data Source={0};Initial Catalog={1};Integrated Security=True";
        private static string sqlConnectionStringPassConst = "Data Source={0};Initial Catalog={1};User ID={2};Password={3}";

        /// <summary>
        /// Gets database connection string for SQL database from EventsManager configuration
        /// </summary>
        /// <returns>Returns connection string of empty string</returns>
        static string GetDatabaseConnectionString()
        {
            selmcrmi.DatabaseSettings ds = new DatabaseSettings();

            // The names are reset first so that a failed read leaves them empty instead of stale.
            serverName = ""; databaseName = ""; string userName = "";
            isDatabaseConfigured = true;
            try
            {
                serverName = ds.GetProperty("ServerName");
                userName = ds.GetProperty("Username");
                databaseName = ds.GetProperty("DatabaseName");
                string password = ds.GetProperty("Password");

                // Every stored setting is decrypted with the same key parameters, including the
                // user name and password.
                serverName = selmcrmi.StockEx.GetData(serverName, passPhrase, saltValue, hashAlgorithm, passwordIterations, initVector, keySize);
                userName = selmcrmi.StockEx.GetData(userName, passPhrase, saltValue, hashAlgorithm, passwordIterations, initVector, keySize);
                databaseName = selmcrmi.StockEx.GetData(databaseName, passPhrase, saltValue, hashAlgorithm, passwordIterations, initVector, keySize);
                password = selmcrmi.StockEx.GetData(password, passPhrase, saltValue, hashAlgorithm, passwordIterations, initVector, keySize);

                // Only the server and the database decide whether the database is configured. A
                // connection string is still returned when either is blank.
                if (serverName.Trim().Length == 0 || databaseName.Trim().Length == 0)
                {
                    isDatabaseConfigured = false;
                }
                // An empty user name selects integrated Windows security, and the stored password
                // is then not used.
                if (userName.Length == 0)
                {
                    return string.Format(sqlConnectionStringConst, serverName, databaseName);
                }
                return string.Format(sqlConnectionStringPassConst, serverName, databaseName, userName, password);
            }
            catch
            {
                // Just pass the return string.Empty
            }
            // Reached only when reading or decrypting a setting throws.
            return string.Empty;
        }

        /// <summary>
        /// Gets a database connection string for OLE/Access database (selmcfg6.mdb)
        /// </summary>
        /// <returns>Returns connection string or empty string in case it fails for some reason</returns>
        string GetCfgDatabaseConnectionString()
        {
            selmcrmi.GlobalConfig conf = new GlobalConfig();
            // The format quotes Data Source, so a data folder containing spaces still forms a
            // valid string.
            string cfg_file = conf.DataFolder + @"\selmcfg6.mdb";
            return string.Format(oleDbConnectionString, cfg_file);
        }

        /// <summary>
        /// Constructs a DatabaseGateway object
        /// </summary>
        public DatabaseGateway()
        {
            // The settings are read only while no connection string is cached. Later instances
            // reuse the cached string.
            if (string.IsNullOrEmpty(sqlConnectionString))
            {
                sqlConnectionString = GetDatabaseConnectionString();
            }

            // The connection is not opened here.
            sqlConnection = new SqlConnection(sqlConnectionString);
            sqlCommand = new SqlCommand("", sqlConnection);              
        }

        /// <summary>
        /// Database server name
        /// </summary>
        public static string ServerName
        {
            get { return serverName; }
        }

        /// <summary>
        /// Database name
        /// </summary>
        public static string DatabaseName
        {
            get { return databaseName; }
        }

        /// <summary>
        /// Get a flag determining wether the database is configured
        /// </summary>
        public static bool IsDatabaseConfigured
        {
            get { return isDatabaseConfigured; }
        }

        /// <summary>
        /// Gets or sets the command text for the current DatabaseGataway object
        /// </summary>
        public string CmdText
        {
            get { return cmdText; }
            set { cmdText = value; }
        }

        /// <summary>
        /// Gets or sets the command text for the count query of the current DatabaseGataway object
        /// </summary>
        public string CountCmdText
        {
            get { return countCmdText; }
            set { countCmdText = value; }
        }

        /// <summary>
        /// Gets the item count of the current DatabaseGataway object, iff GetCount was called previously
        /// The iten count may be restircted by a given RecordsToShow limitation, that is checked when counting.
        /// </summary>
        public int ItemCount
        {
            get { return itemCount; }
        }

        /// <summary>
        /// Gets or sets the recordsToShow attribute of the DatabaseGateway object
        /// The maximum amount of records to retrieve from db. Especially relevant for remote connections.
        /// </summary>
        public int RecordsToShow
        {
            get { return recordsToShow; }
            set { recordsToShow = value; }
        }

        /// <summary>
        /// Gets the item count using the current count command text.
        /// </summary>
        public int GetItemCount()
        {
            try
            {
                sqlCommand.CommandText = countCmdText;
                // The connection must already be open. It is closed here, so GetData reopens it.
                // The count query must return a non-null int. Any other result throws, is logged,
                // and leaves itemCount at its previous value.
                itemCount = (int)sqlCommand.ExecuteScalar();
                sqlConnection.Close();
            }
            catch (Exception ex) { LANDETROLog.LogEntry(LANDETROLogType.error, "Exception: {0}", new Object[] { ex.Message }); }

            // RecordsToShow is set lower if connected remotely
            if (itemCount >= recordsToShow)
            {
                // ItemCount keeps the raw value. For example, with 5000 rows and a limit of 3000,
                // this returns 3000 but ItemCount reports 5000.
                return recordsToShow;
            }
            return itemCount;
        }

        /// <summary>
        /// Gets database data using current commandText-attribute.
        /// !!! Opens DB connection.
        /// </summary>
        /// <returns>Returns the result set</returns>
        public SqlDataReader GetData()
        {
            // The connection is opened only when it is fully Closed.
            if (sqlConnection.State == System.Data.ConnectionState.Closed)
            {
                sqlConnection.Open();
            }
            sqlCommand.CommandText = cmdText;
            LANDETROLog.LogInfo("Executing query {0}", cmdText);
            // Closing the returned reader also closes the connection. Callers must close the
            // reader to release the connection.
            return sqlCommand.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
        }

        /// <summary>
        /// Opens the DB connection for the sqlConnection
        /// </summary>
        /// <returns>Returns True if the connection was opened successfully, False if not.</returns>
        public bool OpenConnection()
        {
            try
            {
                // An open connection is closed first, because Open throws on a connection that is
                // not closed.
                if (sqlConnection.State != System.Data.ConnectionState.Closed)
                {
                    sqlConnection.Close();
                }
                sqlConnection.Open();
                return true;
            }
            catch (Exception ex) { LANDETROLog.LogEntry(LANDETROLogType.error, "Exception: {0}", new Object[] { ex.Message }); }

            return false;
        }

        /// <summary>
        /// Closes the DB connection for sqlConnection
        /// </summary>
        /// <returns>Returns true on success, false otherwise.</returns>
        public bool CloseConnection()
        {
            try
            {
                if (sqlConnection.State != System.Data.ConnectionState.Closed)
                {
                    sqlConnection.Close();
                }
                return true;
            }
            catch (Exception ex) { LANDETROLog.LogEntry(LANDETROLogType.error, "Exception: {0}", new Object[] { ex.Message }); }

            return false;
        }

        /// <summary>
        /// Sets the connection string too the sqlConnection and closes the connection if not already closed.
        /// The connection string is loaded from the database settings
        /// </summary>
        public void SetConnectionString()
        {
            if (sqlConnection.State != System.Data.ConnectionState.Closed)
                sqlConnection.Close();
            // Uses the cached string and does not reread the settings. Call GetNewConnectionString
            // first to pick up changes.
            sqlConnection.ConnectionString = sqlConnectionString;
        }

        /// <summary>
        /// Executes DELETE sql statements for clearing the tables log_stats and log_stats_rt.
        /// </summary>
        /// <returns>Returns true if it succeeds, false otherwise</returns>
        public bool ClearStatistics(string machine)
        {
            bool returnValue = true;
            // Open and BeginTransaction sit outside the try, so their failures reach the caller
            // instead of returning false.
            if (sqlConnection.State == System.Data.ConnectionState.Closed)
                sqlConnection.Open();

            // Both deletes share one transaction, so either both tables are cleared or neither is.
            SqlTransaction sqlTransaction = sqlConnection.BeginTransaction();
            SqlCommand localCommand = new SqlCommand("", sqlConnection, sqlTransaction);

            try
            {
                localCommand.CommandText = "DELETE FROM log_stats";
                // A null or empty machine clears the rows for all machines.
                if (!string.IsNullOrEmpty(machine))
                {
                    localCommand.CommandText += " WHERE MACHINE = @machine";
                    localCommand.Parameters.AddWithValue("@machine", machine);
                }
                LANDETROLog.LogInfo("Executing query {0}", localCommand.CommandText);
                localCommand.ExecuteNonQuery();

                localCommand.CommandText = "DELETE FROM log_stats_rt";
                if (!string.IsNullOrEmpty(machine))
                {
                    // The @machine parameter added for the first statement is still attached to
                    // the command and is reused here.
                    localCommand.CommandText += " WHERE MACHINE = @machine";
                }
                LANDETROLog.LogInfo("Executing query {0}", localCommand.CommandText);
                localCommand.ExecuteNonQuery();

                sqlTransaction.Commit();
            }
            catch (Exception)
            {
                sqlTransaction.Rollback();
                returnValue = false;
            }


            // Runs after either commit or rollback.
            sqlConnection.Close();
            return returnValue;
        }

        /// <summary>
        /// This method clears logs 
        /// </summary>
        /// <returns>Flag indicating if the delete process succeeded</returns>
        public bool ClearMessages()
        {
            bool returnValue = true;
            // ensure connection is opened
            if (sqlConnection.State == System.Data.ConnectionState.Closed)
                sqlConnection.Open();

            // create transaction for whole process
            SqlTransaction sqlTransaction = sqlConnection.BeginTransaction();
            SqlCommand localCommand = new SqlCommand("", sqlConnection, sqlTransaction);

            try
            {
                // Deletes every message. There is no filter.
                localCommand.CommandText = "DELETE FROM messages";
                LANDETROLog.LogInfo("Executing query {0}", localCommand.CommandText);
                localCommand.ExecuteNonQuery();
                sqlTransaction.Commit();
            }
            catch (Exception)
            {
                sqlTransaction.Rollback();
                returnValue = false;
            }
            sqlConnection.Close();
            return returnValue;
        }

        /// <summary>
        /// Tries to connect to the EventsManager database using the database host and credentials
        /// </summary>
        /// <returns>Returns True if it succeeds, False otherwise</returns>
        public bool TryConnect()
        {
            bool success = false;
            try
            {

                // Uses a separate connection so the state of the shared sqlConnection is left
                // untouched.
                using (SqlConnection newSqlConnection = new SqlConnection(sqlConnectionString))
                {
                    try
                    {
                        newSqlConnection.Open();

                        SqlCommand testCommand = new SqlCommand("select * from log_stats", newSqlConnection);
                        // Success requires both a reachable server and a readable log_stats table.
                        testCommand.ExecuteNonQuery();
                        success = true;
                    }
                    catch (Exception ex)
                    {
                        success = false;
                        LANDETROLog.LogInfo("Exception occured while connecting to the database backend: {0}", ex.Message);
                    }
                    finally
                    {
                        if (newSqlConnection.State != System.Data.ConnectionState.Closed)
                        {
                            newSqlConnection.Close();
                        }
                    }
                }
            }
            catch (Exception ex) { LANDETROLog.LogEntry(LANDETROLogType.error, "Exception: {0}", new Object[] { ex.Message }); }
            return success;
        }

        /// <summary>
        /// Reloads the connection string from the database settings
        /// </summary>
        public static void GetNewConnectionString()
        {
            // Instances that already exist keep their old string until SetConnectionString or
            // RefreshConnection is called.
            sqlConnectionString = GetDatabaseConnectionString();
        }


        /// <summary>
        /// Gets the machine name of computers that are in Selm.cfg/computersettings/name
        /// </summary>
        /// <returns>Returns the list of computers found in the Selm.cfg else an empty list</returns>
        public List<string> GetComputersList()
        {
            List<string> list = new List<string>();
            try
            {
                // The OLE DB objects are created on the first call and reused afterwards. The file
                // path is resolved only once per instance.
                if (oleDbConnection == null)
                {
                    // Without the file there are no computers, and OLE DB is not asked: Mono's
                    // OleDbConnection throws even from its finalizer, which ends the process.
                    if (!System.IO.File.Exists(new GlobalConfig().DataFolder + @"\selmcfg6.mdb"))
                    {
                        return list;
                    }
                    oleDbConnection = new OleDbConnection(this.GetCfgDatabaseConnectionString());
                    oleDbCommand = new OleDbCommand("SELECT NAME FROM COMPUTERSSETTINGS ORDER BY NAME", oleDbConnection);
                }
                if (oleDbConnection.State == System.Data.ConnectionState.Closed)
                {
                    oleDbConnection.Open();
                }
                // Closing the reader closes the connection, so the Close call below has nothing
                // left to close.
                OleDbDataReader reader = oleDbCommand.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
                while (reader.Read())
                {
                    // Rows whose NAME is null are skipped. The rest come back sorted by name.
                    if (!reader.IsDBNull(0))
                    {
                        list.Add(reader.GetString(0));
                    }
                }
                reader.Close();
                oleDbConnection.Close();
            }
            catch (Exception ex)
            {
                LANDETROLog.LogEntry(LANDETROLogType.error, "Exception: {0}", new Object[] { ex.Message });
            }

            return list;
        }

        /// <summary>
        /// Resfreshes the connection, in case configuration has been changed
        /// </summary>
        public void RefreshConnection()
        {
            if (sqlConnection.State != System.Data.ConnectionState.Closed)
                sqlConnection.Close();
            // Clears the pool for the old string before the new one is assigned, so pooled
            // connections made with the old settings are discarded.
            SqlConnection.ClearPool(sqlConnection);
            sqlConnection.ConnectionString = sqlConnectionString;
        }
    }
}

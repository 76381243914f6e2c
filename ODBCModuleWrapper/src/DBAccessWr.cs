using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using GarreNo;

namespace ODBCModuleWrapper
{
    /// <summary>
    /// One connection to the SQL Server database. The ODBC connection string given to
    /// SetConnectionString (server, database, user and password, or Windows authentication) is
    /// opened through System.Data.SqlClient; without one, Connect opens the main database of the
    /// database settings (DbEngineBase.Settings.ODBCConnectionString). In manual-commit mode the
    /// statements run in one transaction until EndTransactions.
    /// </summary>
    public class DBAccessWr
    {
        private string connectionString;
        private SqlConnection connection;
        private SqlTransaction transaction;
        private bool manualCommit;

        public void SetConnectionString(string odbcConnectionString)
        {
            connectionString = odbcConnectionString;
        }

        /// <summary>
        /// Opens the connection; throws when the server or the database can't be reached.
        /// </summary>
        public void Connect()
        {
            Disconnect();
            SqlConnection opened = new SqlConnection(ToSqlClient(connectionString ?? DefaultConnectionString()));
            opened.Open();
            connection = opened;
        }

        /// <summary>
        /// Closes the connection; an uncommitted transaction is rolled back.
        /// </summary>
        public void Disconnect()
        {
            if (connection != null)
            {
                connection.Close();
                connection = null;
                transaction = null;
            }
        }

        public bool IsConnected()
        {
            return connection != null && connection.State == ConnectionState.Open;
        }

        /// <summary>
        /// true: manual commit (the statements wait for EndTransactions); false: every statement
        /// commits itself, and the pending work is committed.
        /// </summary>
        public void SetTransactionMode(bool manual)
        {
            if (!manual)
                EndTransactions(true);
            manualCommit = manual;
        }

        /// <summary>
        /// Commits or rolls back the work done since the last end.
        /// </summary>
        public void EndTransactions(bool commit)
        {
            if (transaction == null)
                return;
            if (commit)
                transaction.Commit();
            else
                transaction.Rollback();
            transaction = null;
        }

        /// <summary>
        /// An updatable cursor over the rows of a query.
        /// </summary>
        public ODBCRecordSetWr CreateRecordSet(string sql)
        {
            return new ODBCRecordSetWr(this, sql, false);
        }

        public ODBCRecordSetWr CreateReadOnlyRecordSet(string sql)
        {
            return new ODBCRecordSetWr(this, sql, true);
        }

        /// <summary>
        /// Runs a statement that returns no rows; false when it fails.
        /// </summary>
        public bool ExecuteQuery(string sql)
        {
            try
            {
                Command(sql).ExecuteNonQuery();
                return true;
            }
            catch (Exception e)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Error, "Query failed: {0} ({1})", e.Message, sql);
                return false;
            }
        }

        /// <summary>
        /// A command on this connection, inside the transaction in manual-commit mode.
        /// </summary>
        internal SqlCommand Command(string sql)
        {
            if (!IsConnected())
                throw new InvalidOperationException("Not connected to the database.");
            if (manualCommit && transaction == null)
                transaction = connection.BeginTransaction();
            SqlCommand command = new SqlCommand(sql, connection, transaction);
            command.CommandTimeout = 0;
            return command;
        }

        /// <summary>
        /// The main database of the settings. DbEngineBase refers to this assembly through the data
        /// protocols, so its Settings is found at run time.
        /// </summary>
        private static string DefaultConnectionString()
        {
            Type settings = Type.GetType("DbEngineBase.Settings, DbEngineBase", true);
            return (string)settings.GetProperty("ODBCConnectionString").GetValue(null, null);
        }

        /// <summary>
        /// "Driver=…;Server=s;Database=d;Uid=u;Pwd=p" (or Integrated Security / Trusted_Connection)
        /// as a SqlClient connection string.
        /// </summary>
        private static string ToSqlClient(string odbc)
        {
            DbConnectionStringBuilder parts = new DbConnectionStringBuilder(true);
            parts.ConnectionString = odbc;
            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
            builder.DataSource = Part(parts, "Server");
            builder.InitialCatalog = Part(parts, "Database");
            string user = Part(parts, "Uid");
            if (user.Length > 0)
            {
                builder.UserID = user;
                builder.Password = Part(parts, "Pwd");
            }
            else
            {
                builder.IntegratedSecurity = true;
            }
            return builder.ConnectionString;
        }

        private static string Part(DbConnectionStringBuilder parts, string key)
        {
            object value;
            return parts.TryGetValue(key, out value) ? value.ToString() : "";
        }
    }
}

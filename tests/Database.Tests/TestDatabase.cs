/*
 * Gives each database test its own copy of the Data folder under a temporary home. It points
 * GlobalConfig.IniFile at a generated settings file naming that folder and writes encrypted
 * connection settings for a new database name and its Bkp twin. Derived tests call Maintain with
 * requests filled by Request and check the results with Sql and Query over direct SqlClient
 * connections. Dispose restores the previous IniFile and removes the temporary folder. Because
 * GlobalConfig.IniFile is static, the assembly turns off parallel test runs.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using DbMaintenanceDataProtocols;
using selmcrmi;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Database.Tests
{
    /// <summary>
    /// A copy of the shipped Data folder whose database settings name the SQL Server stand-in
    /// (SQL authentication) and a main database of a new name, with its "Bkp" twin.
    /// </summary>
    public abstract class TestDatabase : IDisposable
    {
        /// <summary>
        /// The local address plus a port from an environment variable, in SqlClient's host,port
        /// form; when the variable is unset the port part is empty.
        /// </summary>
        protected static readonly string Server = "127.0.0.1," + Environment.GetEnvironmentVariable("SQLSERVER_STUB_PORT");
        /// <summary>
        /// The N format gives 32 hex digits without dashes, and with the leading T the name starts
        /// with a letter.
        /// </summary>
        protected readonly string Name = "T" + Guid.NewGuid().ToString("N");
        protected readonly string DataFolder;
        private readonly string home = Path.Combine(Path.GetTempPath(), "dbtests-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// This initializer runs before the constructor body changes GlobalConfig.IniFile, so it
        /// captures the old value for Dispose to restore.
        /// </summary>
        private readonly string iniFile = GlobalConfig.IniFile;

        protected TestDatabase()
        {
            DataFolder = Path.Combine(home, "Data");
            Directory.CreateDirectory(DataFolder);
            // Only the top-level files of the build output's Data folder are copied, not its
            // subfolders.
            foreach (string file in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data")))
                File.Copy(file, Path.Combine(DataFolder, Path.GetFileName(file)));
            GlobalConfig.IniFile = Path.Combine(home, "crmiini.xml");
            // The generated ini file holds just the DataFolder element, set to the copied folder.
            File.WriteAllText(GlobalConfig.IniFile, "<Initialization><DataFolder>" + DataFolder + "</DataFolder></Initialization>");
            // Each value is stored through Encrypt, and SaveUpdates writes them out. The backup
            // database name is the main name plus Bkp.
            DatabaseSettings settings = new DatabaseSettings();
            settings.SetProperty("ServerName", Encrypt(Server));
            settings.SetProperty("DatabaseName", Encrypt(Name));
            settings.SetProperty("BackupDatabaseName", Encrypt(Name + "Bkp"));
            settings.SetProperty("Username", Encrypt("sa"));
            settings.SetProperty("Password", Encrypt("x"));
            settings.SaveUpdates();
        }

        protected static string Encrypt(string value)
        {
            return StockEx.SetData(value, "<PASS_PHRASE>", "<SALT_VALUE>", "SHA1", 5, "0123456789012345", 256);
        }

        /// <summary>
        /// A maintenance request for the stand-in, as the Database page sends it.
        /// </summary>
        protected static T Request<T>(T request, string database) where T : MaintenanceDPBase
        {
            // The request is filled in place and the same object is returned, so a new protocol
            // object can be built and passed in one expression.
            request.ServerName = Server;
            request.AuthenticationType = AuthenticationType.SQLServer;
            request.UserName = "sa";
            request.Password = "x";
            request.DatabaseName = database;
            return request;
        }

        protected static object Maintain(string protocol, MaintenanceDPBase request)
        {
            // A new plugin is created for each call, and the reply comes back as object, so
            // callers cast it to the reply type of the protocol they named.
            return new DbMaintenancePlugin.DbMaintenancePlugin().ProcessData(protocol, request, true, "dbConfig", false);
        }

        /// <summary>
        /// Runs SQL with values @p0, @p1… on a database; the first value of the first row.
        /// </summary>
        protected static object Sql(string database, string sql, params object[] values)
        {
            using (SqlConnection connection = new SqlConnection("Data Source=" + Server + ";Initial Catalog=" + database + ";User ID=sa;Password=x"))
            {
                connection.Open();
                SqlCommand command = new SqlCommand(sql, connection);
                // ExecuteScalar returns null when the result has no rows, and the using block
                // closes the connection even when the command throws.
                for (int i = 0; i < values.Length; i++)
                    command.Parameters.AddWithValue("@p" + i, values[i]);
                return command.ExecuteScalar();
            }
        }

        /// <summary>
        /// The rows of a query on a database, each as its values.
        /// </summary>
        protected static List<object[]> Query(string database, string sql)
        {
            List<object[]> rows = new List<object[]>();
            using (SqlConnection connection = new SqlConnection("Data Source=" + Server + ";Initial Catalog=" + database + ";User ID=sa;Password=x"))
            {
                connection.Open();
                using (SqlDataReader reader = new SqlCommand(sql, connection).ExecuteReader())
                {
                    while (reader.Read())
                    {
                        object[] values = new object[reader.FieldCount];
                        // Each row gets a new array, because GetValues fills the array it is
                        // given; reusing one array would make every list entry the same values.
                        reader.GetValues(values);
                        rows.Add(values);
                    }
                }
            }
            return rows;
        }

        public void Dispose()
        {
            GlobalConfig.IniFile = iniFile;
            // Deletion errors are swallowed, so a file still held open leaves the folder behind
            // instead of failing the test.
            try { Directory.Delete(home, true); } catch { }
        }
    }
}

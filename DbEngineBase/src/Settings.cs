/*
 * Reads the database connection settings and builds SQL Server ODBC connection strings from them.
 * Each property creates a new DatabaseSettings, reads one stored key and passes the raw value
 * through StockEx.GetData with the fixed parameters declared at the top. Every read therefore goes
 * back to the store, and nothing is cached. CreateODBCConnectionString chooses server
 * authentication when the user name is non-empty and Windows authentication otherwise. The two
 * ODBC properties apply it to the main and backup database names.
 */
using System;
using selmcrmi;
using GarreNo;

namespace DbEngineBase
{
	/// <summary>
	/// Contains access methods to the DB! settings.
	/// </summary>
	public sealed class Settings
	{
		/// <summary>
		/// Fixed parameter set, passed unchanged and in this order to StockEx.GetData by every
		/// property that reads a stored value.
		/// </summary>
		private const string		passPhrase            = "<PASS_PHRASE>";
		private const string		saltValue             = "<SALT_VALUE>"; // can be any string
		private const string		hashAlgorithm         = "SHA1"; // can be "MD5"
		private const int			passwordIterations    = 5; // can be any number
		private const string		initVector            = "0123456789012345"; // must be 16 bytes
		private const int			keySize               = 256; 

		/// <summary>
		/// Doubled braces survive string.Format as single ones, giving Driver={SQL Server}; {0} to
		/// {3} are server, database, user and password, inserted as they are.
		/// </summary>
		private const string		ODBC_SQL_SERVER_CONNECTION_STRING_SERVER_AUTH = "Driver={{SQL Server}};Server={0};Database={1};Uid={2};Pwd={3}";
		/// <summary>
		/// Integrated Security=SSPI signs in with the running process's Windows identity, so only
		/// server and database are filled in.
		/// </summary>
		private const string        ODBC_SQL_SERVER_CONNECTION_STRING_WINDOWS_AUTH = "Driver={{SQL Server}};Server={0};Database={1};Integrated Security=SSPI;";
		#region Private constructor, which makes it impossible to create an instance of the class...

		/// <summary>
		/// Private, so the class is used only through its static members.
		/// </summary>
		private Settings()
		{
		}
		#endregion

		#region Public properties...

		public static string BackupDatabaseName 
		{
			get
			{	
				string s;

				
				// A fresh DatabaseSettings on each access means every property read repeats both
				// the lookup and the StockEx.GetData call.
				DatabaseSettings db = new DatabaseSettings();
				s = db.GetProperty("BackupDatabaseName");
				s = StockEx.GetData ( s, passPhrase, saltValue, hashAlgorithm, passwordIterations, initVector, keySize);

				return s;
			}
		}

		public static string DbName 
		{
			get
			{	
				string s;

				DatabaseSettings db = new DatabaseSettings();
				s = db.GetProperty("DatabaseName");
				s = StockEx.GetData ( s, passPhrase, saltValue, hashAlgorithm, passwordIterations, initVector, keySize);

				return s;
			}
		}
		public static string User 
		{
			get
			{	
				string s;

				DatabaseSettings db = new DatabaseSettings();
				s = db.GetProperty("Username");
				s = StockEx.GetData ( s, passPhrase, saltValue, hashAlgorithm, passwordIterations, initVector, keySize);

				return s;
			}
		}
		public static string Pass 
		{
			get
			{	
				string s;
				DatabaseSettings db = new DatabaseSettings();
				s = db.GetProperty("Password");
				s = StockEx.GetData ( s, passPhrase, saltValue, hashAlgorithm, passwordIterations, initVector, keySize);

				return s;
			}
		}
		public static string Server 
		{
			get
			{	
				string s;
				DatabaseSettings db = new DatabaseSettings();
				s = db.GetProperty("ServerName");
				s = StockEx.GetData ( s, passPhrase, saltValue, hashAlgorithm, passwordIterations, initVector, keySize);

				return s;
			}
		}

		public static string CreateODBCConnectionString(string databaseName)
		{
			string connectionString;
			// User is read once for this test and again for the string, and Server and Pass each
			// cause their own read; a zero-length user name switches to Windows authentication,
			// and Pass is then never read.
			string username = User;
			if (username.Length > 0)
			{
				//Server auth, user and password...
				connectionString = string.Format(
					ODBC_SQL_SERVER_CONNECTION_STRING_SERVER_AUTH, 
					Server, databaseName, User, Pass
				);
			}
			else
			{
				//Windows authentication...
				connectionString = String.Format(
					ODBC_SQL_SERVER_CONNECTION_STRING_WINDOWS_AUTH,
					Server, databaseName
				);
			}

			return connectionString;
		}

		//Returns the databse active connection string...
		public static string ODBCConnectionString
		{
			// Rebuilt from the stored settings on every access, so a change to the stored values
			// shows up on the next read.
			get { return CreateODBCConnectionString(DbName); }
		}

		//Returns the databse active connection string...
		public static string ODBCBackupConnectionString
		{
			// Same as ODBCConnectionString but with the stored backup database name, so server and
			// credentials are shared.
			get { return CreateODBCConnectionString(BackupDatabaseName); }
		}
		#endregion  
	}
}

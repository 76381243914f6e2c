using System;

namespace DbMaintenanceDataProtocols
{
    /// <summary>
    /// Stores the locator parameters for a database. Some classes may inherit 
    /// this class to take database being processed. 
    /// </summary>
    [Serializable]
    public class MaintenanceDPBase
    {
        /// <summary>
        /// Stores the server root of the Database. database root is an SQL Server's
        /// instance available from the specified machine.
        /// </summary>
        private string m_serverName;
        /// <summary>
        /// Stores the authentication type to use when connection to the database
        /// </summary>
        private AuthenticationType m_authenticationType;
        /// <summary>
        /// Stores the database user name which will be used to access the 
        /// database.
        /// </summary>
        private string m_userName;
        /// <summary>
        /// Stores the database password which will be used to access the 
        /// database.
        /// </summary>
        private string m_password;
        /// <summary>
        /// Stores database name
        /// </summary>
        private string m_databaseName;
        
        /// <summary>
        /// Gets or sets the value indicatin the server name
        /// </summary>
        public string ServerName
        {
            // No check is made here; null or empty is stored as given and any validation is left
            // to the code that connects.
            get { return m_serverName; }
            set { m_serverName = value; }
        }

        /// <summary>
        /// Gets or sets the value indicating the authentication type to be used
        /// to connect to the database.
        /// </summary>
        public AuthenticationType AuthenticationType
        {
            // Left unset, this holds the enum default None, so a request must choose SQLServer or
            // Windows explicitly.
            get { return m_authenticationType; }
            set { m_authenticationType = value; }
        }

        /// <summary>
        /// Gets or sets the value indicatin the database user name.
        /// </summary>
        public string UserName
        {
            // The user name and password are kept as set whatever the AuthenticationType, even
            // when they play no part in the login.
            get { return m_userName; }
            set { m_userName = value; }
        }

        /// <summary>
        /// Gets or sets password to use when accessing the database.
        /// </summary>
        public string Password
        {
            // The password is held as a plain string field of a serializable type, so it travels
            // with every serialized copy of the request.
            get { return m_password; }
            set { m_password = value; }
        }

        /// <summary>
        /// Gets or sets the database name.
        /// </summary>
        public string DatabaseName
        {
            // Every derived request names its target through this value, including RenameDatabase,
            // where it is the current name.
            get { return m_databaseName; }
            set { m_databaseName = value; }
        }

        /// <summary>
        /// Creates a new instance of the MaintenanceDPBase class.
        /// </summary>
        public MaintenanceDPBase()
        {
        }
	}
}

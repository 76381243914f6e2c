using System;

namespace DbMaintenanceDataProtocols
{
    /// <summary>
    /// Serves as an argument to the RenameDatabase method call. Holds informaion about 
    /// a database that will be renamed.
    /// </summary>
    [Serializable]
    public class RenameDatabase : MaintenanceDPBase
    {
        /// <summary>
        /// Stores a new database name which will be set when the database is renamed.
        /// </summary>
        private string m_newName;

        /// <summary>
        /// Gets or sets a new database name which will be set when the database is renamed.
        /// </summary>
        public string NewName
        {
            // DatabaseName names the database before the rename and this holds the name after;
            // nothing here requires the two to differ or this to be non-null.
            get { return m_newName; }
            set { m_newName = value; }
        }

    	/// <summary>
        /// Creates a new instance of the RenameDatabase class.
        /// </summary>
        public RenameDatabase()
        {
        }
    }
}

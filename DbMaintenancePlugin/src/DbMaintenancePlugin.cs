using System;
using System.Collections;
using GarreNo;

namespace DbMaintenancePlugin
{
    /// <summary>
    /// Used to process messages and provide logging functionality.
    /// </summary>
    public class DbMaintenancePlugin : IPluginInterface
    {
        readonly DataProtocols m_dataProtocols;
        readonly DatabaseManager m_databaseManager;

        /// <summary>
        /// Create instance of the plug-in
        /// </summary>
        public DbMaintenancePlugin()
        {
            m_dataProtocols = new DataProtocols();
            m_databaseManager = new DatabaseManager();
        }

        #region "IPluginInterface methods"

        /// <summary>
        /// DB Maintenance name
        /// </summary>
        public string ImplementorName
        {
            get
            {
                return "Database Maintenance plug-in";
            }
        }

        /// <summary>
        /// Executes on loading the DbMaintenance.dll.
        /// Registers the data protocols handled by the plug-in.
        /// </summary>
        public ulong Initialize(object initializeObject)
        {
            var obj = (ConfigurationObject)initializeObject;
            // Every protocol name that ProcessData dispatches is registered here.
            obj.DataProtocols.Add(typeof (DbMaintenanceDataProtocols.CheckDatabase).Name);
            obj.DataProtocols.Add(typeof (DbMaintenanceDataProtocols.CreateDatabase).Name);
            obj.DataProtocols.Add(typeof (DbMaintenanceDataProtocols.UpdateDatabase).Name);
            obj.DataProtocols.Add(typeof (DbMaintenanceDataProtocols.DeleteDatabase).Name);
            obj.DataProtocols.Add(typeof (DbMaintenanceDataProtocols.CompactDatabase).Name);
            return 0;
        }

        /// <summary>
        /// Processing of data sent from client applications.
        /// </summary>
        public object ProcessData(string dataProtocol, object inputObject, bool expectResults, string senderName,
                                  bool sync)
        {
            try
            {
                object returnObject = null;

                // Protocol names are the short type names of the request classes, so renaming one
                // of those classes changes the string a client must send.
                if (dataProtocol == m_dataProtocols.CHECK_DATABASE)
                {
                    // A mismatched input object throws InvalidCastException, which the catch below
                    // turns into the failure code.
                    var data = (DbMaintenanceDataProtocols.CheckDatabase) inputObject;
                    returnObject = m_databaseManager.CheckDatabase(data);
                }

                if (dataProtocol == m_dataProtocols.CREATE_DATABASE)
                {
                    var data = (DbMaintenanceDataProtocols.CreateDatabase) inputObject;
                    returnObject = m_databaseManager.CreateDatabase(data);
                }

                if (dataProtocol == m_dataProtocols.UPDATE_DATABASE)
                {
                    var data = (DbMaintenanceDataProtocols.UpdateDatabase) inputObject;
                    returnObject = m_databaseManager.UpdateDatabase(data);
                }

                if (dataProtocol == m_dataProtocols.DELETE_DATABASE)
                {
                    var data = (DbMaintenanceDataProtocols.DeleteDatabase) inputObject;
                    returnObject = m_databaseManager.DeleteDatabase(data);
                }

                if (dataProtocol == m_dataProtocols.COMPACT_DATABASE)
                {
                    var data = (DbMaintenanceDataProtocols.CompactDatabase) inputObject;
                    returnObject = m_databaseManager.CompactDatabase(data);
                }

                // An unknown protocol name matches no branch and returns null rather than the
                // failure code.
                return returnObject;
            }
            catch (Exception ex)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Fatal, "Unhandled exception: {0}", ex.Message);
                // The all-ones value is the plug-in's failure code, the same value DatabaseUpdater
                // uses for a failed create; callers cannot tell which protocol failed.
                return 0xffffffffUL;
            }
        }

        /// <summary>
        /// Executes when the DbMaintenance.dll is unloaded.
        /// </summary>
        public ulong UnInitialize(object uninitializeObject)
        {
            LANDETROLog.LogEntry(LANDETROLogType.Information, "{0} shutdown.", ImplementorName);
            return 0;
        }

        #endregion
    }

    /// <summary>
    /// Contains information about the data protocols used in DB Maintenance plug-in.
    /// </summary>
    class DataProtocols
    {
        /// <summary>
        /// Starts database maintenance to check the database.
        /// </summary>
        public string CHECK_DATABASE;

        /// <summary>
        /// Starts database maintenance to create a new database.
        /// </summary>
        public string CREATE_DATABASE;

        /// <summary>
        /// Starts database maintenance to update an existing database.
        /// </summary>
        public string UPDATE_DATABASE;

        /// <summary>
        /// Starts database maintenance to delete an existing database.
        /// </summary>
        public string DELETE_DATABASE;

        /// <summary>
        /// Starts database maintenance to compress the database.
        /// </summary>
        public string COMPACT_DATABASE;

        /// <summary>
        /// Retrieve the used data protocols.
        /// </summary>
        public DataProtocols()
        {
            // Each protocol string is the type's Name without namespace, so two request types with
            // the same short name would collide.
            CHECK_DATABASE = typeof (DbMaintenanceDataProtocols.CheckDatabase).Name;
            CREATE_DATABASE = typeof (DbMaintenanceDataProtocols.CreateDatabase).Name;
            UPDATE_DATABASE = typeof (DbMaintenanceDataProtocols.UpdateDatabase).Name;
            DELETE_DATABASE = typeof (DbMaintenanceDataProtocols.DeleteDatabase).Name;
            COMPACT_DATABASE = typeof (DbMaintenanceDataProtocols.CompactDatabase).Name;
        }

        /// <summary>
        /// Returns a data protocol.
        /// </summary>
        public void GetDataProtocols(ArrayList protocols)
        {
            // A null list is ignored rather than treated as an error.
            if (protocols == null) return;

            protocols.Add(CHECK_DATABASE);
            protocols.Add(CREATE_DATABASE);
            protocols.Add(UPDATE_DATABASE);
            protocols.Add(DELETE_DATABASE);
            protocols.Add(COMPACT_DATABASE);
        }
    }
}

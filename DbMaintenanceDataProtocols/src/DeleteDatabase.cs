using System;

namespace DbMaintenanceDataProtocols
{
    /// <summary>
    /// Serves as an argument to the DeleteDatabase method call. Holds information about
    /// a database that will be deleted.
    /// </summary>
    [Serializable]
    public class DeleteDatabase : MaintenanceDPBase
    {
        /// <summary>
        /// Creates a new instance of the DeleteDatabase class.
        /// </summary>
        public DeleteDatabase()
        {
        }
    }
}

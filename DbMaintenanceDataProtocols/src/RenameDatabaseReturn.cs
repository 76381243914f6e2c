using System;

namespace DbMaintenanceDataProtocols
{
    /// <summary>
    /// Stores the return value of the RenameDatabase method.
    /// </summary>
    [Serializable]
    public class RenameDatabaseReturn : MaintenanceDPReturnBase
    {
        /// <summary>
        /// Creates a new instance of the RenameDatabaseReturn class.
        /// </summary>
        public RenameDatabaseReturn()
        {
        }
    }
}

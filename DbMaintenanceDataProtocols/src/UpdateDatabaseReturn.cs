using System;

namespace DbMaintenanceDataProtocols
{
    /// <summary>
    /// Stores the return value of the UpdateDatabase method.
    /// </summary>
    [Serializable]
    public class UpdateDatabaseReturn : MaintenanceDPReturnBase
    {
        /// <summary>
        /// Creates a new instance of the UpdateDatabaseReturn class.
        /// </summary>
        public UpdateDatabaseReturn()
        {
        }
    }
}

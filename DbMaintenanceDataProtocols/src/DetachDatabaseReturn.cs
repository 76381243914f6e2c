using System;

namespace DbMaintenanceDataProtocols
{
    /// <summary>
    /// Stores the return value of the DetachDatabase method.
    /// </summary>
    [Serializable]
    public class DetachDatabaseReturn : MaintenanceDPReturnBase
    {
        /// <summary>
        /// Creates a new instance of the DetachDatabaseReturn class.
        /// </summary>
        public DetachDatabaseReturn()
        {
        }
    }
}

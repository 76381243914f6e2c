using System;

namespace DbMaintenanceDataProtocols
{
    /// <summary>
    /// Stores the return value of the CreateDatabase method.
    /// </summary>
    [Serializable]
    public class CreateDatabaseReturn : MaintenanceDPReturnBase
    {
        /// <summary>
        /// Creates a new instance of the CreateDatabaseReturn class.
        /// </summary>
        public CreateDatabaseReturn()
        {
        }
    }
}

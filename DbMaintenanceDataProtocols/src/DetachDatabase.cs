using System;

namespace DbMaintenanceDataProtocols
{
    /// <summary>
    /// Serves as argument to the DetachDatabase method call.
    /// </summary>
    [Serializable]
    public class DetachDatabase : MaintenanceDPBase
    {
        /// <summary>
        /// Creates a new instance of the DetachDatabase class
        /// </summary>
        public DetachDatabase()
        {
        }
    }
}

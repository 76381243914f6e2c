using System;

namespace DbMaintenanceDataProtocols
{
    /// <summary>
    /// Represents the base class of the result value of a service call.
    /// </summary>
    [Serializable]
    public class MaintenanceDPReturnBase
    {
        /// <summary>
        /// Indicates whether or not an error occurred duing the execution of the 
        /// Service method.
        /// </summary>
        private bool m_errorEncountered;
        /// <summary>
        /// In case an error occurred in the process of an evaluated function,
        /// this field stores the type of the error.
        /// </summary>
        private ErrorType m_errorType;

        /// <summary>
        /// Creates a new instance of the MaintenanceDPReturnBase class.
        /// </summary>
        public MaintenanceDPReturnBase()
        {
            // ErrorType is not set here, so a fresh result holds the enum default,
            // CannotConnectToServer; read ErrorType only when ErrorEncountered is true.
            m_errorEncountered = false;
        }

        /// <summary>
        /// Gets or sets whether an error occurred 
        /// </summary>
        public bool ErrorEncountered
        {
            get { return m_errorEncountered; }
            // Setting this does not change ErrorType, so a caller reporting a failure must set
            // both properties.
            set { m_errorEncountered = value; }
        }
        
        /// <summary>
        /// Gets or sets the type of the error (if any)
        /// </summary>
        public ErrorType ErrorType
        {
            get { return m_errorType; }
            // The value is kept even when ErrorEncountered is false, so a stale type can remain
            // after the flag is cleared.
            set { m_errorType = value; }
        }
    }
}

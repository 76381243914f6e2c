using System;

namespace DbMaintenanceDataProtocols
{
	/// <summary>
	/// Serves as an argument to the CompactDatabase method call.
    /// Holds information about a database that will be compacted.
	/// </summary>
	[Serializable]
	public class CompactDatabase : MaintenanceDPBase
	{
		/// <summary>
		/// Creates a new instance of the CompactDatabase class
		/// </summary>
		public CompactDatabase()
		{
		}
	}
}

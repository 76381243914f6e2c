using System;

namespace DbMaintenanceDataProtocols
{
	/// <summary>
	/// Stores the result value of the CompactDatabase method.
	/// </summary>
	[Serializable]
	public class CompactDatabaseReturn : MaintenanceDPReturnBase
	{
		/// <summary>
		/// Creates a new instance of the CompactDatabaseReturn class.
		/// </summary>
		public CompactDatabaseReturn()
		{
		}
	}
}

using System;

namespace DbMaintenanceDataProtocols
{
	/// <summary>
	/// Serves as an argument to the UpdateDatabase method call. Holds information about
	/// a database that will be updated.
	/// </summary>
	[Serializable]
	public class UpdateDatabase : MaintenanceDPBase
	{
		/// <summary>
		/// Creates a new instance of the UpdateDatabase class
		/// </summary>
		public UpdateDatabase()
		{
		}
	}
}

using System;

namespace DbMaintenanceDataProtocols
{
	/// <summary>
	/// Serves as an argument to the CreateDatabase method call. Holds information about
	/// a database that will be created.
	/// </summary>
	[Serializable]
	public class CreateDatabase : MaintenanceDPBase
	{
		/// <summary>
		/// Creates a new instance of the CreateDatabase class
		/// </summary>
		public CreateDatabase()
		{
		}
	}
}

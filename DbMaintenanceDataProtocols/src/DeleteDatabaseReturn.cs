using System;

namespace DbMaintenanceDataProtocols
{
	/// <summary>
	/// Stores the return value of the DeleteDatabase method.
	/// </summary>
	[Serializable]
	public class DeleteDatabaseReturn : MaintenanceDPReturnBase
	{
		/// <summary>
		/// Creates a new instance of the DeleteDatabaseReturn class
		/// </summary>
		public DeleteDatabaseReturn()
		{
		}
	}
}

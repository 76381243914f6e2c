namespace DbMaintenanceDataProtocols
{
	/// <summary>
	/// Serves as an argument to the CheckDatabase method call.
    /// Holds information about a database that will be checked.
	/// </summary>
	public class CheckDatabase : MaintenanceDPBase
	{
		/// <summary>
		/// Creates a new instance of the CheckDatabase class
		/// </summary>
		public CheckDatabase()
		{
		}
	}
}

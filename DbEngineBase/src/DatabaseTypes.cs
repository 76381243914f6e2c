namespace DbEngineBase
{
	/// <summary>
	/// Defines the various types of databases available.
	/// </summary>
	public enum DatabaseTypes
	{
		/// <summary>
		/// Member order fixes the underlying values: MSAccess is 0 and MSSqlServer is 1.
		/// </summary>
		MSAccess,
		MSSqlServer
	}	
}

namespace DbMaintenanceDataProtocols
{
	/// <summary>
	/// Lists available authentication types to use when connecting to the database.
	/// </summary>
	public enum AuthenticationType
	{
		/// <summary>
		/// Represents inavailable authentication type
		/// </summary>
		None,
		/// <summary>
		/// Authentication using the SQL Server built in functionality
		/// a the SQL Server acccounts are used to authenticate the user
		/// </summary>
		SQLServer,
		/// <summary>
		/// Authentication using Windows Active Directory functionality. The
		/// Windows accounts are used to authenticate the user.
		/// </summary>
		Windows,

		// Names the callers use for the same authentication types
		Sql = SQLServer,
		SqlAuthentication = SQLServer,
		DB_SERVER = SQLServer,
		IntegratedSecurity = Windows,
		WINDOWS = Windows
	}
}

namespace DbMaintenanceDataProtocols
{
	/// <summary>
	/// Stores the return value of the CheckDatabase method.
	/// </summary>
	public class CheckDatabaseReturn : MaintenanceDPReturnBase
	{
		/// <summary>
		/// Indicates whether or not the database exists.
		/// </summary>
		private bool m_databaseExists;
		/// <summary>
		/// Indicates whether or not the database structre is OK.
		/// </summary>
		private bool m_structureOk;

		/// <summary>
		/// Gets or sets whether or not the database exists.
		/// </summary>
		public bool DatabaseExists
		{
			// Both flags default to false, so a result that is never filled reads as a missing
			// database with a bad structure.
			get { return m_databaseExists; }
			set { m_databaseExists = value; }
		}

		/// <summary>
		/// Gets or sets whether or not te database structure is OK.
		/// </summary>
		public bool StructureOk
		{
			// StructureOk is set independently of DatabaseExists; nothing here keeps it false when
			// the database does not exist.
			get { return m_structureOk; }
			set { m_structureOk = value; }
		}

		/// <summary>
		/// Creates a new instance of the CheckDatabaseReturn class.
		/// </summary>
		public CheckDatabaseReturn()
		{
		}
	}
}

using System;

namespace DBEngineDataProtocols
{
	/// <summary>
	/// Summary description for PerformDatabaseMaintenance.
	/// </summary>
	[Serializable]
	public class PerformDatabaseMaintenance
	{
		/// <summary>
		/// Has no fields, so the request itself is the whole message and any session is not part of
		/// it.
		/// </summary>
		public PerformDatabaseMaintenance ()
		{
		}
	}
}

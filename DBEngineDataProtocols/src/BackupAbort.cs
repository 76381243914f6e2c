namespace DBEngineDataProtocols
{
	/// <summary>
	/// Summary description for BackupAbort.
	/// </summary>
	public class BackupAbort
	{
		/// <summary>
		/// Has no fields and no session, so the request carries nothing about which backup it ends.
		/// </summary>
		public BackupAbort()
		{
		}
	}
}

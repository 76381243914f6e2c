using System;

namespace DBEngineDataProtocols
{
	/// <summary>
	/// Summary description for DestroySession.
	/// </summary>
	[Serializable]
	public class DestroySession : SessionBasedData
	{
		/// <summary>
		/// Carries only the inherited SessionId, which names the session to close.
		/// </summary>
		public DestroySession()
		{
		}
	}
}

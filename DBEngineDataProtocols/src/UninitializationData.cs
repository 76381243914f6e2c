using System;

namespace DBEngineDataProtocols
{
	/// <summary>
	/// Summary description for UninitializationData.
	/// </summary>
	[Serializable]
	public class UninitializationData
	{
		/// <summary>
		/// Has no fields; the request on its own is the whole message.
		/// </summary>
		public UninitializationData()
		{
		}
	}
}

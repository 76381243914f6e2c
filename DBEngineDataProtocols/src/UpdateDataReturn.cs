using System;

namespace DBEngineDataProtocols
{
	/// <summary>
	/// Summary description for UpdateDataReturn.
	/// </summary>
	[Serializable]
	public class UpdateDataReturn
	{
		/// <summary>
		/// Has no fields; receiving the reply is the only result of an update.
		/// </summary>
		public UpdateDataReturn()
		{
		}
	}
}

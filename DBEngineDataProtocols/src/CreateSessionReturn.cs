/*
 * Serializable reply carrying only the session id inherited from SessionBasedData.
 */
using System;
namespace DBEngineDataProtocols
{
	[Serializable]
	public class CreateSessionReturn : SessionBasedData
	{
		public CreateSessionReturn()
		{
		}
	}
}

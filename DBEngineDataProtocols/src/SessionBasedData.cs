/*
 * Serializable base class whose only state is a Guid session id, inherited by the session request
 * and reply types such as CreateSession and DeleteData.
 */
using System;

namespace DBEngineDataProtocols
{
	/// <summary>
	/// Summary description for SessionBasedData.
	/// </summary>
	[Serializable]
	public class SessionBasedData
	{
		protected Guid m_sessionId;

		public Guid SessionId
		{
			get
			{ return m_sessionId; }
			set
			{ m_sessionId = value; }
		}

		public SessionBasedData ()
		{
		}
	}
}

/*
 * Serializable session request that adds one flag, UseBackupDatabase, which defaults to false, to
 * the session id inherited from SessionBasedData.
 */
using System;

namespace DBEngineDataProtocols
{
	/// <summary>
	/// Summary description for CreateSession.
	/// </summary>
	[Serializable]
	public class CreateSession : SessionBasedData
  {
    private bool m_useBackupDatabase = false;
    public bool UseBackupDatabase
    {
      get
      { return m_useBackupDatabase; }
      set
      { m_useBackupDatabase = value; }
    }

    public CreateSession ()
		{
		}
	}
}

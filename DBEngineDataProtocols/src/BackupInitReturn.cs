namespace DBEngineDataProtocols
{
	/// <summary>
	/// Summary description for BackupInitReturn.
	/// </summary>
	public class BackupInitReturn
	{
		private long m_numSteps;
		public BackupInitReturn ()
		{
			// Starts at 1, so a reply with no count set still reports a single backup step.
			m_numSteps = 1;
		}

		public long NumSteps
		{
			get
			{ return m_numSteps;	}
			set
			{	m_numSteps = value; }
		}
	}
}

/*
 * Serializable session request describing a record window by first and last record numbers, plus a
 * refresh flag.
 */
using System;

namespace DBEngineDataProtocols
{
	/// <summary>
	/// Summary description for GetData.
	/// </summary>
	[Serializable]
	public class  GetData : SessionBasedData
	{
		/// <summary>
		/// All three fields start at 0, 0 and false, since the constructor sets none of them.
		/// </summary>
		private int m_nFirstRecord;
		private int m_nLastRecord;
		private bool m_bRefreshData;

		public GetData ()
		{
		}

		public bool RefreshData
		{
			get
			{
				return m_bRefreshData;
			}
			set
			{
				m_bRefreshData = value;
			}
		}

		public int LastRecord
		{
			get
			{
				return m_nLastRecord;
			}
			set
			{
				m_nLastRecord = value;
			}
		}

		public int FirstRecord
		{
			get
			{
				return m_nFirstRecord;
			}
			set
			{
				m_nFirstRecord = value;
			}
		}
	}
}

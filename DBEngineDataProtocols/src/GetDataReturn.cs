/*
 * Serializable reply holding a record window (first and last record), two separate counts, an
 * ArrayList of ids and an ODBC row set from ODBCModuleWrapper.
 */
using System;
using ODBCModuleWrapper;
using System.Collections;

namespace DBEngineDataProtocols
{
	/// <summary>
	/// Summary description for GetDataReturn.
	/// </summary>
	[Serializable]
	public class GetDataReturn
	{
    /// <summary>
    /// RecordCount and TotalRecordCount are set independently by callers; this class does not
    /// derive one from the other.
    /// </summary>
    private int m_nRecordCount;
    private int m_nTotalRecordCount;
		private int m_nFirstRecord;
		private int m_nLastRecord;
		private ArrayList m_idArray;
    
		public GetDataReturn ()
		{
			m_idArray = new ArrayList ();
		}

		public int LastRecord
		{
			get
			{ return m_nLastRecord; }
			set
			{ m_nLastRecord = value; }
		}

		public int FirstRecord
		{
			get
			{ return m_nFirstRecord; }
			set
			{ m_nFirstRecord = value; }
		}

		public int RecordCount
		{
			get
			{
				return m_nRecordCount;
			}
			set
			{
				m_nRecordCount = value;
			}
		}

    public int TotalRecordCount
    {
      get
      {
        return m_nTotalRecordCount;
      }
      set
      {
        m_nTotalRecordCount = value;
      }
    }

		/// <summary>
		/// IdArray has no setter, so callers fill the list created in the constructor in place, and
		/// it is never null.
		/// </summary>
		public ArrayList IdArray
		{
			get
			{
				return m_idArray;
			}
		}
    
    ODBCRowSetWr m_rowSet;
    public ODBCRowSetWr RowSet
    {
      get
      {
        return m_rowSet;
      }
      set
      {
        m_rowSet = value;
      }
    }
	}
}

/*
 * Serializable session request carrying one ODBC row set; the constructor sets it to null
 * explicitly, matching its default.
 */
using System;

using ODBCModuleWrapper;

namespace DBEngineDataProtocols
{
	/// <summary>
	/// Summary description for UpdateData.
	/// </summary>
	[Serializable]
	public class UpdateData : SessionBasedData
	{
		ODBCRowSetWr m_rowSet;

		public UpdateData ()
		{
			m_rowSet = null;
		}

		public ODBCRowSetWr RowSet
		{
			get
			{ return m_rowSet; }
			set
			{ m_rowSet = value; }
		}
	}
}

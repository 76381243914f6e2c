/*
 * Serializable reply carrying one ODBC row set from ODBCModuleWrapper, which stays null until a
 * caller assigns it.
 */
using System;

using ODBCModuleWrapper;

namespace DBEngineDataProtocols
{
	/// <summary>
	/// Summary description for InsertDataReturn.
	/// </summary>
	[Serializable]
	public class InsertDataReturn
	{
		private ODBCRowSetWr m_rowSet;
		public ODBCRowSetWr RowSet
		{
			get
			{ return m_rowSet;	}
			set
			{	m_rowSet = value; }
		}
		public InsertDataReturn ()
		{
		}
	}
}

/*
 * Serializable session request pairing a target table name with an ODBC row set from
 * ODBCModuleWrapper, plus the inherited session id.
 */
using System;

using ODBCModuleWrapper;
using static selmcrmi.FiltersSettings;

namespace DBEngineDataProtocols
{
	/// <summary>
	/// Summary description for InsertData.
	/// </summary>
	[Serializable]
	public class InsertData : SessionBasedData
	{
		private ODBCRowSetWr m_rowSet;
		private string m_tableName;
		public ODBCModuleWrapper.ODBCRowSetWr RowSet
		{
			get
			{ return m_rowSet; }
			set
			{ m_rowSet = value; }
		}

		public string TableName
		{
			get
			{ return m_tableName; }
			set
			{ m_tableName = value; }
		}
		

		/// <summary>
		/// Both RowSet and TableName start null until assigned.
		/// </summary>
		public InsertData ()
		{
		}
	}
}

/*
 * Serializable reply holding three SQL strings (order-by clause, where clause, query) and a row
 * count, all plain get/set values with no validation.
 */
using System;

namespace DBEngineDataProtocols
{
	/// <summary>
	/// Return data object for InitDataAccess
	/// </summary>
	[Serializable]
	public class InitDataAccessReturn
	{

		//required output data
		private string m_sqlOrderByClause;
		private string m_sqlWhereClause;
		private string m_sqlQuery;

		private int    m_rowCount;

		public string SqlOrderByClause
		{
			get
			{	return m_sqlOrderByClause;	}
			set
			{	m_sqlOrderByClause = value;	}
		}
		public string SqlWhereClause
		{
			get
			{	return m_sqlWhereClause;	}
			set
			{	m_sqlWhereClause = value;	}
		}

		public string SqlQuery
		{
			get
			{	return m_sqlQuery;	}
			set
			{	m_sqlQuery = value;	}
		}

		public int RowCount
		{
			get
			{	return m_rowCount;	}
			set
			{	m_rowCount = value;	}
		}
		/// <summary>
		/// The constructor sets nothing, so the strings start null and RowCount starts at 0.
		/// </summary>
		public InitDataAccessReturn ()
		{
		}
	}
}

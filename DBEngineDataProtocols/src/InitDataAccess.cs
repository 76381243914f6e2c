/*
 * Serializable session request carrying a table name, a SQL query string with a UseQuery flag,
 * filter lines, a list of order-by fields and a read-only flag.
 */
using System;
using System.Collections;
using static selmcrmi.FiltersSettings;

namespace DBEngineDataProtocols
{
	/// <summary>
	/// Summary description for InitDataAccess.
	/// </summary>
	[Serializable]
	public class InitDataAccess : SessionBasedData
	{
		/// <summary>
		/// No setter: callers add to the list built in the constructor, so it is never null; the
		/// untyped ArrayList does not enforce element type.
		/// </summary>
		private ArrayList m_OrderByFields;
		public ArrayList OrderByFields
		{
			get
			{
				return m_OrderByFields;
			}
		}

		private string m_strTableName;
		public string TableName
		{
			get
			{
				return m_strTableName;
			}
			set
			{
				m_strTableName = value;
			}
		}

		private string m_strSqlQuery;
		public string SqlQuery
		{
			get
			{
				return m_strSqlQuery;
			}
			set
			{
				m_strSqlQuery = value;
			}
		}

		private bool m_bUseQuery;
		public bool UseQuery
		{
			get
			{
				return m_bUseQuery;
			}
			set
			{
				m_bUseQuery = value;
			}
		}

		private FilterLineCollection m_lines;
		public FilterLineCollection Lines
		{
			get
			{
				return m_lines;
			}
			set
			{
				m_lines = value;
			}
		}

    private bool m_readOnly;
		public bool ReadOnly
		{
			get
			{
				return m_readOnly;
			}
			set
			{
				m_readOnly = value;
			}
		}
		public InitDataAccess ()
		{
			m_OrderByFields = new ArrayList ();
			m_lines = new FilterLineCollection ();
      // ReadOnly starts as true, so callers must set it to false explicitly to change that.
      m_readOnly = true;
		}
	}
}

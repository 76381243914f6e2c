/*
 * Serializable description of one ordering column: a field name, an ascending/descending flag, and
 * an IsExtTag flag with an associated ExtTagsField name.
 */
using System;

namespace DBEngineDataProtocols
{
	/// <summary>
	/// Summary description for OrderByFieldDefinition.
	/// </summary>
	[Serializable]
	public class OrderByFieldDefinition
	{
		private bool m_orderAscending;
		private bool m_isExtTag;
		private string m_fieldName;
		private string m_extTagsField;
		/// <summary>
		/// Defaults are ascending order and an empty, non-null field name, while IsExtTag starts
		/// false and ExtTagsField starts null.
		/// </summary>
		public OrderByFieldDefinition()
		{
			m_orderAscending = true;
			m_fieldName = "";
		}

		public bool OrderAscending
		{
			get
			{  return m_orderAscending;  }
			set
			{ m_orderAscending = value; }
		}

		public string FieldName
		{
			get
			{  return m_fieldName;  }
			set
			{ m_fieldName = value; }
		}

		public bool IsExtTag
		{
			get
			{ return m_isExtTag;  }
			set
			{ m_isExtTag = value;  }
		}

		public string ExtTagsField
		{
			get
			{ return m_extTagsField;	}
			set
			{ m_extTagsField = value; }
		}
	}
}

using System;
using System.Text;
using System.Collections;
using selmcrmi;
using GarreNo;


namespace DbEngineBase
{
	/// <summary>
	/// Class used to work with SQL connections.
	/// </summary>
	public sealed class SqlHelper
	{
		// Since this class provides only static methods, make the default constructor private to prevent 
		//     instances from being created with "new SqlHelper()". 
		private SqlHelper()
		{
		}
		
		/// <summary>
		/// Matched against the upper-cased field name, so any casing counts.
		/// </summary>
		private static string[] SPECIAL_FIELDS  =  {"RAW_MESSAGE", "MESSAGE"};

		#region Private methods...

		//Check if special field name.
		private static bool IsSpecialField(string name)
		{
			name = name.ToUpper();

			foreach(string fname in SPECIAL_FIELDS)
			{
				if(name == fname)
				{
					return true;
				}
			}
			return false;
		}
		
		//Returns the extended tags SQL accessor...
		private static string GetExtTagAccessor(string extTag, string extTagsFieldName)
		{
			string substrFormat = //substring template...
			   @" SUBSTRING( " + extTagsFieldName + ", ( {0} ), ( {1} ) ) ";

			string beginTag = string.Format("@{0}@", extTag);
			string endTag = string.Format("~{0}~", extTag);
			string fieldFrom = string.Format(" CHARINDEX( '{0}', " + extTagsFieldName + @" ) + {1} ", beginTag.Replace("'", "''"), beginTag.Length);
			// For tag "Foo" the begin tag is 5 characters long. If neither tag is present, both
			// CHARINDEX calls give 0, so the length is 0 - (0 + 5) = -5. The text REPLACE turns
			// that into 0, giving SUBSTRING a zero length.
			string	fieldLength = 
					string.Format(  @"CAST(REPLACE(CAST( " +
									@"( CHARINDEX( '{0}', " + extTagsFieldName + @" ) - ( {1} ) ) AS char" +
									@"), '-{2}', '0') AS int)",
									endTag.Replace("'", "''"),
									fieldFrom,
									beginTag.Length);

			string result = string.Format(substrFormat, fieldFrom, fieldLength);

			return result;
		}
		#endregion
		
		#region Public methods...

		/// <summary>
		/// Returns only the comma-separated terms, without the ORDER BY keyword. An empty list
		/// gives an empty string. Each element must be an OrderByFieldDefinition or the cast
		/// throws.
		/// </summary>
		public static string ConstructOrderByClause(ArrayList orderByFieldDefinitions)
		{
			if(orderByFieldDefinitions == null)
			{
				throw new ArgumentNullException("orderByFieldDefinitions",
					"ConstructOrderByClause method must receive a " +
					"non null list of OrderByFieldDefinition objects.");
			}
		
			StringBuilder	orderByClause = new StringBuilder();

			for(int i = 0; i<orderByFieldDefinitions.Count; i++)
			{
				DBEngineDataProtocols.OrderByFieldDefinition od 
					= (DBEngineDataProtocols.OrderByFieldDefinition)orderByFieldDefinitions[i];

				if(od.IsExtTag)
				{
					orderByClause.Append(GetExtTagAccessor(od.FieldName, od.ExtTagsField));
					orderByClause.Append(" ");
				}
				else if(IsSpecialField(od.FieldName))
				{
					orderByClause.Append("SUBSTRING([" + od.FieldName.Replace("]", "]]") + "], 0, 8000) ");
				}
				else
				{
					// Doubling "]" keeps the name inside the bracket quoting.
					orderByClause.Append("[" + od.FieldName.Replace("]", "]]") + "] ");
				}

				if(od.OrderAscending)
				{
					orderByClause.Append("ASC");
				}
				else
				{
					orderByClause.Append("DESC");
				}
				
				// A comma goes between terms but never after the last one.
				if(i <orderByFieldDefinitions.Count-1)
				{
					orderByClause.Append(",");
				}
			}

			return orderByClause.ToString();
		}
		/// <summary>
		/// Converts the filter lines to the equivalent SQL conditions.
		/// </summary>
		/// <param name="filterLines">The filter lines.</param>
		/// <param name="sqlWildcard">The wild-card character used with LIKE SQL operator.</param>
		/// <returns>The SQL conditions.</returns>
		public static string ConvertFilterLines(FiltersSettings.FilterLineCollection filterLines, char sqlWildcard)
		{
			// Conversion errors never reach the caller. They are logged and replaced by a
			// condition.
			try
			{
				FilterConverter converter = new FilterConverter();
				converter.SqlWildcard = sqlWildcard;
				converter.Init(filterLines);
				converter.Convert();

				return converter.SqlConditions;
			}
			catch(Exception ex)
			{
				LANDETROLog.LogEntry(LANDETROLogType.ERROR, "Unexpected exception : {0}", ex.Message);

				/*
				 * Return something syntactically valid that returns 
				 * zero records.
				 * */
				return "FALSE";
			}
		}
		#endregion
	}
}

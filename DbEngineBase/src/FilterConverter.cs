/*
 * Turns a list of filter lines into one SQL condition string. Init copies the lines, and
 * SqlWildcard must be set before Convert, because the wildcard is written into every LIKE pattern.
 * Convert walks the lines in order, wraps each generated condition in its open and close brackets
 * and optional NOT, and joins the lines with their link operators; the result is read from
 * SqlConditions. Ordinary fields go through GenerateConditionForField or its unbracketed twin,
 * while extended lines become LIKE patterns over a tag column built from per-call templates. Parse
 * errors and unsupported extended operators surface as exceptions, which
 * SqlHelper.ConvertFilterLines catches before returning "FALSE".
 */
using System;
using System.Xml;
using System.Collections;
using System.Globalization;
using System.Text;
using selmcrmi;
using GarreNo;

namespace DbEngineBase
{
	/// <summary>
	/// Converts the FiltersSettings to the equivalent SQL conditions.
	/// </summary>
	public class FilterConverter
	{
		#region Constants...

		/// <summary>
		/// Date half joined to a Time filter value before DateTime.Parse, so every time value is
		/// measured on this one day.
		/// </summary>
		private const string DefaultDateString = "1/1/1980";    // The default date.
		/// <summary>
		/// Time half joined to a Date filter value, so a date is taken as that day at noon.
		/// </summary>
		private const string DefaultTimeString = "12:00:00 PM";    // The default time.
		#endregion

		/// <summary>
		/// Result of the last Convert; it keeps its previous value when Convert returns early
		/// because there are no lines.
		/// </summary>
		private string				m_sqlConditions;
		/// <summary>
		/// Replaces '*' in Like values and is wrapped around Contains values and extended tag
		/// values; it is '\0' if never set.
		/// </summary>
		private char				m_sqlWildcard;
		private XmlNode				m_xmlFilter;
		/// <summary>
		/// Rebuilt by InitConditionTemplates for every extended tag condition; each holds the
		/// placeholders {0} tag, {1} value and {2} tag.
		/// </summary>
		private string              m_sqlEqualConditionTemplate;
		private string              m_sqlBeginsWithConditionTemplate;
		private string              m_sqlContainsConditionTemplate;
		/// <summary>
		/// Filled by Init; it stays null until then, and in that case Convert does nothing.
		/// </summary>
		private ArrayList           m_filterLines;


		/// <summary>
		/// Builds a LIKE test on the column holding all extended tags. fieldOperation is the text
		/// from FieldOperatorToString, so only "=", "LIKE" and "CONTAINS" succeed; "&gt;", "&lt;",
		/// "OCCURED DURING" or "" throw InvalidOperationException. The value arrives with its
		/// quotes already doubled by Convert.
		/// </summary>
		private string GenerateConditionForExtendedTag(	string extFieldName, 
														string tagNo,
														string fieldOperation, 
														string strValue)
		{
			// Rebuilds the templates for this column and the current wildcard before formatting,
			// so the templates never carry over a previous column.
			InitConditionTemplates(extFieldName);
			string condition = null;
			// Doubles quotes in the tag so it fits inside the N'...' literal; the column name is
			// inserted unchanged.
			tagNo = tagNo.Replace("'", "''");

			switch(fieldOperation)
			{
				case "=":
					// With wildcard '%', tag "7" and value "x", this gives Ext LIKE N'%@7@x~7~%',
					// an exact value between the tag markers.
					condition = string.Format(m_sqlEqualConditionTemplate, tagNo, strValue, tagNo);
					break;

				case "LIKE":
					// Begins-with puts a wildcard after the value, for example N'%@7@x%~7~%'.
					condition = string.Format(m_sqlBeginsWithConditionTemplate, tagNo, strValue, tagNo);
					break;

				case "CONTAINS":
					// Contains puts wildcards on both sides of the value, for example
					// N'%@7@%x%~7~%'.
					condition = string.Format(m_sqlContainsConditionTemplate, tagNo, strValue, tagNo);
					break;

				default:
					throw new System.InvalidOperationException("Unknown operation code");
			}

			return condition;
		}

		/// <summary>
		/// Maps only Equals, GreaterThan, GreaterThanOrEqual and LessThan; every other operator
		/// becomes an empty string, which leaves nothing between field and value.
		/// </summary>
		private static string FieldOperatorToSQLOperator(FiltersSettings.FieldOperator fieldOperator)
		{
			switch(fieldOperator)
			{
				case FiltersSettings.FieldOperator.Equals:
					return "=";

				case FiltersSettings.FieldOperator.GreaterThan:
					return ">";

				case FiltersSettings.FieldOperator.GreaterThanOrEqual:
					return ">=";

				case FiltersSettings.FieldOperator.LessThan:
					return "<";
				default:
					return "";
			}
		}

		// Returns the numeric value in a form that is safe to place in SQL.
		private static string ToSqlNumber(string strValue)
		{
			// NumberStyles.Float with the invariant culture accepts a sign, '.', an exponent and
			// surrounding spaces; other text throws FormatException. Only the re-printed decimal
			// reaches the SQL text, so " 42.50 " becomes "42.50".
			decimal number = decimal.Parse(strValue, NumberStyles.Float, CultureInfo.InvariantCulture);
			return number.ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Builds one condition with the field name in [ ]. Date-like comparisons cast the column
		/// to DECIMAL(20,7) and compare it with an OLE Automation day count minus 2, printed with
		/// seven decimals.
		/// </summary>
		private string GenerateConditionForField(FiltersSettings.FieldType fieldType, string fieldName, FiltersSettings.FieldOperator fieldOperator, string strValue)
		{
			string sqlCondition;
			// Doubling ']' keeps a name such as a]b inside its brackets as [a]]b].
			fieldName = fieldName.Replace("]", "]]");

			// Convert the date format to use to real double size
			string strSqlDate;
			// Group size 9 keeps day counts, which are far below a billion, free of group
			// separators, and seven decimals match DECIMAL(20,7); a count of 45000.5 prints as
			// "45000.5000000".
			int[] numberGroupSizes = {9};
			NumberFormatInfo decimalNumberProvider = new NumberFormatInfo();
			decimalNumberProvider.NumberGroupSizes = numberGroupSizes;
			decimalNumberProvider.NumberDecimalDigits = 7;		//The number of decimal digits to be passed

			switch(fieldOperator)
			{
				//Pre-defined date...
				case FiltersSettings.FieldOperator.OccuredDuring:
					{
						// The period name is matched case-insensitively; an unrecognised name
						// yields an empty condition, so Convert appends only the brackets and link
						// text for that line.
						switch(strValue.ToUpper())
						{
							case "TODAY":
								
								// Only a lower bound is set: today's midnight.
								DateTime today = DateTime.Now;
								today = today.Date;
								double TodaySqlDate = today.ToOADate() - 2;
								strSqlDate = TodaySqlDate.ToString("N", decimalNumberProvider);
								sqlCondition = string.Format(" ( CAST( [{0}] as DECIMAL( 20, 7 ) ) >= {1} ) ", fieldName, strSqlDate);
								break;

							case "YESTERDAY":

								// The variable yesterday holds today's midnight and
								// dayBeforeYesterday the midnight one day before, so the range
								// runs from the start of yesterday up to, but not including, the
								// start of today.
								DateTime yesterday = DateTime.Now;
								yesterday = yesterday.Date;
								DateTime dayBeforeYesterday = new DateTime();
								dayBeforeYesterday = yesterday;
								dayBeforeYesterday = dayBeforeYesterday - new TimeSpan(1, 0, 0, 0);
								double yesterdaySqlDate = yesterday.ToOADate() - 2;
								strSqlDate = yesterdaySqlDate.ToString("N", decimalNumberProvider);
								double dayBeforeYesterdaysqlDate = dayBeforeYesterday.ToOADate() - 2;
								string strDayBeforeYesterdaysqlDate = dayBeforeYesterdaysqlDate.ToString("N", decimalNumberProvider);
								sqlCondition = string.Format(" (CAST( [{0}] as DECIMAL( 20, 7 ) ) < {1}) AND (CAST( [{0}] as DECIMAL( 20, 7 ) ) >= {2}) ", fieldName, strSqlDate, strDayBeforeYesterdaysqlDate);
								break;

							case "LAST 30 DAYS":
								
								// Keeps the current time of day, so the bound lies exactly 30
								// times 24 hours back rather than at a midnight.
								DateTime thirtyDays = DateTime.Now;
								thirtyDays = thirtyDays - new TimeSpan(30, 0,0,0);
								double thirtyDaysSqlDate = thirtyDays.ToOADate() - 2;
								strSqlDate = thirtyDaysSqlDate.ToString("N", decimalNumberProvider);
								sqlCondition = string.Format(" (CAST( [{0}] as DECIMAL( 20, 7 ) ) >= {1}) ", fieldName, strSqlDate);
								break;

							case "THIS MONTH":

								// Subtracting the day number lands on the previous month's last
								// day, and adding one day gives this month's first day; on the
								// 15th, going back 15 days reaches the previous month's last day.
								DateTime firstDayOfMonth = DateTime.Now;
								firstDayOfMonth = firstDayOfMonth.Date;
								firstDayOfMonth = firstDayOfMonth - new TimeSpan(firstDayOfMonth.Day, 0, 0, 0);
								firstDayOfMonth = firstDayOfMonth + new TimeSpan(1, 0, 0, 0);
								double firstDayOfMonthSqlDate = firstDayOfMonth.ToOADate() - 2;
								strSqlDate = firstDayOfMonthSqlDate.ToString("N", decimalNumberProvider);
								sqlCondition = string.Format(" (CAST( [{0}] as DECIMAL( 20, 7 ) ) >= {1}) ", fieldName, strSqlDate);

								break;

							case "LAST MONTH":
								
								// After the first subtraction, firstDayOfCurrentMonth holds the
								// previous month's last day. Subtracting that day's number again
								// reaches the last day of the month before, and one more day gives
								// the previous month's first day, the lower bound. The upper bound
								// adds one day to the previous month's last day, so the range
								// covers exactly the previous month.
								DateTime firstDayOfCurrentMonth = DateTime.Now;
								firstDayOfCurrentMonth = firstDayOfCurrentMonth.Date;
								firstDayOfCurrentMonth = firstDayOfCurrentMonth - new TimeSpan(firstDayOfCurrentMonth.Day, 0, 0, 0);
								DateTime firstDayOfLastMonth = new DateTime();
								firstDayOfLastMonth = firstDayOfCurrentMonth;
								firstDayOfLastMonth = firstDayOfLastMonth - new TimeSpan(firstDayOfCurrentMonth.Day, 0, 0, 0);
								firstDayOfLastMonth = firstDayOfLastMonth + new TimeSpan(1, 0, 0, 0);
								double firstDayOfCurrentMonthSqlDate = (firstDayOfCurrentMonth + new TimeSpan(1, 0, 0, 0)).ToOADate() - 2;
								strSqlDate = firstDayOfCurrentMonthSqlDate.ToString("N", decimalNumberProvider);
								double firstDayOfLastMonthSqlDate = firstDayOfLastMonth.ToOADate() - 2;
								string strFirstDayOfLastMonthSqlDate = firstDayOfLastMonthSqlDate.ToString("N", decimalNumberProvider);
								sqlCondition = string.Format(" (CAST( [{0}] as DECIMAL( 20, 7 ) ) < {1}) AND (CAST( [{0}] as DECIMAL( 20, 7 ) ) >= {2}) ", fieldName, strSqlDate, strFirstDayOfLastMonthSqlDate);

								break;

							default:
								sqlCondition = "";
								break;
						}

						break;
					}

				case FiltersSettings.FieldOperator.Contains:
					// The value is only wrapped in wildcards; a '*' in it is not turned into a
					// wildcard here.
					strValue = $"{m_sqlWildcard}{strValue}{m_sqlWildcard}";
					sqlCondition = string.Format(" [{0}] LIKE N'{1}'", fieldName, strValue);
					break;
				case FiltersSettings.FieldOperator.Like:
					// Each '*' becomes the configured wildcard, so "ab*" becomes "ab%" with '%';
					// any other character passes through as typed.
					strValue = strValue.Replace("*", m_sqlWildcard.ToString());
					sqlCondition = string.Format(" [{0}] LIKE N'{1}'", fieldName, strValue);
					break;
				default://Equals, LessThan, GreaterThan:...
					{
						string fieldOp = FieldOperatorToSQLOperator(fieldOperator);

						// An empty value for any type other than String produces the text null
						// after the operator, for example [Amount] = null; an empty String
						// compares with N''.
						if(strValue.Length == 0 && fieldType != FiltersSettings.FieldType.String)
						{
							sqlCondition = string.Format(" [{0}] {1} {2} ", fieldName, fieldOp, "null");
						}
						else
						{
							switch(fieldType)
							{
								case FiltersSettings.FieldType.Number:
									// Number values go through ToSqlNumber, so a non-numeric value
									// throws instead of producing SQL.
									sqlCondition = string.Format(" [{0}] {1} {2} ", fieldName, fieldOp, ToSqlNumber(strValue));
									break;

								case FiltersSettings.FieldType.Date:
									// DateTime.Parse uses the current culture; the date is fixed
									// to noon before conversion.
									DateTime date = DateTime.Parse(strValue + " " + DefaultTimeString);
									double sqlDate = date.ToOADate() - 2;
									strSqlDate = sqlDate.ToString("N", decimalNumberProvider);
									sqlCondition = string.Format(" (CAST( [{0}] as DECIMAL( 20, 7 ) ) {1} {2}) ", fieldName, fieldOp, strSqlDate);
									break;

								case FiltersSettings.FieldType.Time:
									// Time values are placed on the fixed default date, so they
									// compare as day counts on that one day.
									DateTime time = DateTime.Parse(DefaultDateString + " " + strValue);
									strSqlDate = (time.ToOADate() - 2).ToString("N", decimalNumberProvider);
									sqlCondition = string.Format(" (CAST( [{0}] as DECIMAL( 20, 7 ) ) {1} {2}) ", fieldName, fieldOp, strSqlDate);
									break;

								default: // including FiltersSettings.FieldType.String
									// The value already has its quotes doubled by Convert; the N
									// prefix makes it a Unicode literal.
									sqlCondition = string.Format(" [{0}] {1} N'{2}' ", fieldName, fieldOp, strValue);
									break;
							}
						}
						break;
					}
			}

			return sqlCondition;
		}

		/// <summary>
		/// Same as GenerateConditionForField, but the field name is written as stored, so a
		/// qualified name or expression passes through unchanged. The Date and Time comparisons
		/// bracket it after doubling ']', and the OccuredDuring conditions bracket it without
		/// doubling.
		/// </summary>
		private string GenerateConditionForFieldWhithoutBrackets(FiltersSettings.FieldType fieldType, string fieldName, FiltersSettings.FieldOperator fieldOperator, string strValue)
		{
			string sqlCondition;

			// Convert the date format to use to real double size
			string strSqlDate;
			int[] numberGroupSizes = {9};
			NumberFormatInfo decimalNumberProvider = new NumberFormatInfo();
			decimalNumberProvider.NumberGroupSizes = numberGroupSizes;
			decimalNumberProvider.NumberDecimalDigits = 7;		//The number of decimal digits to be passed

			switch(fieldOperator)
			{
				//Pre-defined date...
				case FiltersSettings.FieldOperator.OccuredDuring:
				{
					switch(strValue.ToUpper())
					{
						case "TODAY":
								
							DateTime today = DateTime.Now;
							today = today.Date;
							double TodaySqlDate = today.ToOADate() - 2;
							strSqlDate = TodaySqlDate.ToString("N", decimalNumberProvider);
							sqlCondition = string.Format(" (CAST( [{0}] as DECIMAL( 20, 7 ) ) >= {1}) ", fieldName, strSqlDate);
							break;

						case "YESTERDAY":

							DateTime yesterday = DateTime.Now;
							yesterday = yesterday.Date;
							DateTime dayBeforeYesterday = new DateTime();
							dayBeforeYesterday = yesterday;
							dayBeforeYesterday = dayBeforeYesterday - new TimeSpan(1, 0, 0, 0);
							double yesterdaySqlDate = yesterday.ToOADate() - 2;
							strSqlDate = yesterdaySqlDate.ToString("N", decimalNumberProvider);
							double dayBeforeYesterdaysqlDate = dayBeforeYesterday.ToOADate() - 2;
							string strDayBeforeYesterdaysqlDate = dayBeforeYesterdaysqlDate.ToString("N", decimalNumberProvider);
							sqlCondition = string.Format(" (CAST( [{0}] as DECIMAL( 20, 7 ) ) < {1}) AND (CAST( [{0}] as DECIMAL( 20, 7 ) ) >= {2}) ", fieldName, strSqlDate, strDayBeforeYesterdaysqlDate);

							break;

						case "LAST 30 DAYS":
								
							DateTime thirtyDays = DateTime.Now;
							thirtyDays = thirtyDays - new TimeSpan(30, 0,0,0);
							double thirtyDaysSqlDate = thirtyDays.ToOADate() - 2;
							strSqlDate = thirtyDaysSqlDate.ToString("N", decimalNumberProvider);
							sqlCondition = string.Format(" (CAST( [{0}] as DECIMAL( 20, 7 ) ) >= {1}) ", fieldName, strSqlDate);
							break;

						case "THIS MONTH":

							DateTime firstDayOfMonth = DateTime.Now;
							firstDayOfMonth = firstDayOfMonth.Date;
							firstDayOfMonth = firstDayOfMonth - new TimeSpan(firstDayOfMonth.Day, 0, 0, 0);
							firstDayOfMonth = firstDayOfMonth + new TimeSpan(1, 0, 0, 0);
							double firstDayOfMonthSqlDate = firstDayOfMonth.ToOADate() - 2;
							strSqlDate = firstDayOfMonthSqlDate.ToString("N", decimalNumberProvider);
							sqlCondition = string.Format(" (CAST( [{0}] as DECIMAL( 20, 7 ) ) >= {1}) ", fieldName, strSqlDate);

							break;

						case "LAST MONTH":
								
							DateTime firstDayOfCurrentMonth = DateTime.Now;
							firstDayOfCurrentMonth = firstDayOfCurrentMonth.Date;
							firstDayOfCurrentMonth = firstDayOfCurrentMonth - new TimeSpan(firstDayOfCurrentMonth.Day, 0, 0, 0);
							DateTime firstDayOfLastMonth = new DateTime();
							firstDayOfLastMonth = firstDayOfCurrentMonth;
							firstDayOfLastMonth = firstDayOfLastMonth - new TimeSpan(firstDayOfCurrentMonth.Day, 0, 0, 0);
							firstDayOfLastMonth = firstDayOfLastMonth + new TimeSpan(1, 0, 0, 0);
							double firstDayOfCurrentMonthSqlDate = (firstDayOfCurrentMonth + new TimeSpan(1, 0, 0, 0)).ToOADate() - 2;
							strSqlDate = firstDayOfCurrentMonthSqlDate.ToString("N", decimalNumberProvider);
							double firstDayOfLastMonthSqlDate = firstDayOfLastMonth.ToOADate() - 2;
							string strFirstDayOfLastMonthSqlDate = firstDayOfLastMonthSqlDate.ToString("N", decimalNumberProvider);
							sqlCondition = string.Format(" (CAST( [{0}] as DECIMAL( 20, 7 ) ) < {1}) AND (CAST( [{0}] as DECIMAL( 20, 7 ) ) >= {2}) ", fieldName, strSqlDate, strFirstDayOfLastMonthSqlDate);

							break;

						default:
							sqlCondition = "";
							break;
					}

					break;
				}

				case FiltersSettings.FieldOperator.Contains:
					strValue = $"{m_sqlWildcard}{strValue}{m_sqlWildcard}";
					sqlCondition = string.Format(" {0} LIKE N'{1}'", fieldName, strValue);
					break;
				case FiltersSettings.FieldOperator.Like:
					strValue = strValue.Replace("*", m_sqlWildcard.ToString());
					sqlCondition = string.Format(" {0} LIKE N'{1}'", fieldName, strValue);
					break;
				default://Equals, LessThan, GreaterThan:...
				{
					string fieldOp = FieldOperatorToSQLOperator(fieldOperator);

					if(strValue.Length == 0 && fieldType != FiltersSettings.FieldType.String)
					{
						sqlCondition = string.Format(" {0} {1} {2} ", fieldName, fieldOp, "null");
					}
					else
					{
						switch(fieldType)
						{
							case FiltersSettings.FieldType.Number:
								sqlCondition = string.Format(" {0} {1} {2} ", fieldName, fieldOp, ToSqlNumber(strValue));
								break;

							case FiltersSettings.FieldType.Date:
								DateTime date = DateTime.Parse(strValue + " " + DefaultTimeString);
								double sqlDate = date.ToOADate() - 2;
								strSqlDate = sqlDate.ToString("N", decimalNumberProvider);
								// Unlike the other cases in this method, the name here is both
								// bracketed and escaped.
								sqlCondition = string.Format(" (CAST( [{0}] as DECIMAL( 20, 7 ) ) {1} {2}) ", fieldName.Replace("]", "]]"), fieldOp, strSqlDate);
								break;

							case FiltersSettings.FieldType.Time:
								DateTime time = DateTime.Parse(DefaultDateString + " " + strValue);
								strSqlDate = (time.ToOADate() - 2).ToString("N", decimalNumberProvider);
								sqlCondition = string.Format(" (CAST( [{0}] as DECIMAL( 20, 7 ) ) {1} {2}) ", fieldName.Replace("]", "]]"), fieldOp, strSqlDate);
								break;

							default: // including FiltersSettings.FieldType.String
								sqlCondition = string.Format(" {0} {1} N'{2}' ", fieldName, fieldOp, strValue);
								break;
						}
					}
					break;
				}
			}

			return sqlCondition;
		}

		/// <summary>
		/// Produces the operator text that GenerateConditionForExtendedTag switches on;
		/// GreaterThanOrEqual and any unlisted operator become an empty string.
		/// </summary>
		public string FieldOperatorToString(FiltersSettings.FieldOperator op)
		{
			string strOperator;

			switch(op)
			{
				case FiltersSettings.FieldOperator.Contains:
					strOperator = "CONTAINS";
					break;
				case FiltersSettings.FieldOperator.Equals:
					strOperator = "=";
					break;
				case FiltersSettings.FieldOperator.GreaterThan:
					strOperator = ">";
					break;
				case FiltersSettings.FieldOperator.LessThan:
					strOperator = "<";
					break;
				case FiltersSettings.FieldOperator.Like:
					strOperator = "LIKE";
					break;
				case FiltersSettings.FieldOperator.OccuredDuring:
					strOperator = "OCCURED DURING";
					break;
				default:
					strOperator = "";
					break;
			}

			return strOperator;
		}

		/// <summary>
		/// Converts the values from FiltersSettints into SQl conditions.
		/// </summary>
		public void Convert()
		{
			// Field names in brackets are the default.
			Convert(true);
		}

		/// <summary>
		/// Converts the values from FiltersSettings into SQl conditions. Allows to control whether to use
		/// brackets in the conditions.
		/// </summary>
		/// <param name="useBrackets">Indicates whether brackets should be used in field names.</param>
		public void Convert(bool useBrackets)
		{
			// Without a prior Init there are no lines, and SqlConditions keeps whatever it held
			// before.
			if (m_filterLines == null)
			{
				return;
			}

			// Calculate the SQL conditions
			StringBuilder sqlConditions = new StringBuilder();

			for (int line = 0; line < m_filterLines.Count; line++)
			{
				FiltersSettings.FilterLine filterLine = (FiltersSettings.FilterLine)m_filterLines[line];

				// Open brackets
				for (int i = 0; i < filterLine.OpenBracketsCount; i++)
				{
					sqlConditions.Append("(");
				}
				// Add the not operator
				if (filterLine.NotOperator)
				{
					sqlConditions.Append(" NOT ");
				}

				// Generate the condition
				string filterValue = filterLine.Value.Replace("'", "''");
				// The value was quote-doubled just above for every kind of line, so it's reaches
				// SQL as it''s and the generators must not double it again.
				if(false == filterLine.IsExtended)
				{
					if (useBrackets)
					{
						// useBrackets only chooses between the two generators for ordinary lines;
						// extended lines are built the same way either way.
						sqlConditions.Append(GenerateConditionForField(filterLine.FieldType, filterLine.SqlFieldName, filterLine.FieldOperator, filterValue));
					}
					else
					{
						sqlConditions.Append(GenerateConditionForFieldWhithoutBrackets(filterLine.FieldType, filterLine.SqlFieldName, filterLine.FieldOperator, filterValue));
					}
				}
				else //Extneded...
				{
					// For extended lines, SqlFieldName names the column holding all tags and
					// ExtendedFieldName is passed as the tag; the operator is passed as text from
					// FieldOperatorToString.
					sqlConditions.Append(GenerateConditionForExtendedTag(   filterLine.SqlFieldName, 
																			filterLine.ExtendedFieldName, 
																			FieldOperatorToString(filterLine.FieldOperator), 
																			filterValue)
					);
				}

				// Close brackets
				for (int i = 0; i < filterLine.ClosedBracketsCount; i++)
				{
					sqlConditions.Append(")");
				}

				// Add link operator
				if (line < m_filterLines.Count - 1)
				{
					// Link operators are written only between lines, so the last line's operator
					// is never used.
					switch (filterLine.LineLinkOperator)
					{
						case FiltersSettings.LineLinkOperator.And:
							sqlConditions.Append(" AND ");
							break;

						case FiltersSettings.LineLinkOperator.Or:
							sqlConditions.Append(" OR ");
							break;

						case FiltersSettings.LineLinkOperator.AndNot:
							sqlConditions.Append(" AND NOT ");
							break;

						case FiltersSettings.LineLinkOperator.OrNot:
							sqlConditions.Append(" OR NOT ");
							break;
					}
				}
			}

			// Replaces the previous result only when the loop finishes; an exception from any line
			// leaves the old SqlConditions in place.
			m_sqlConditions = sqlConditions.ToString();
		}


		/// <summary>
		/// Concatenates the column name and the wildcard into each template as written, so only
		/// {0}, {1} and {2} are left for string.Format.
		/// </summary>
		private void InitConditionTemplates(string extFieldsName)
		{
			m_sqlEqualConditionTemplate = 	extFieldsName + 
											@" LIKE N'" + 
											m_sqlWildcard.ToString() + 
											@"@{0}@{1}~{2}~" + 
											m_sqlWildcard.ToString() + 
											@"' "; //template for Equal...

			m_sqlBeginsWithConditionTemplate = 	extFieldsName + 
												@" LIKE N'" + 
												m_sqlWildcard.ToString() + 
												@"@{0}@{1}" +
												m_sqlWildcard.ToString() +
												@"~{2}~" + 
												m_sqlWildcard.ToString() + 
												@"' "; //template for Like...

			m_sqlContainsConditionTemplate = 	extFieldsName + 
												@" LIKE N'" + 
												m_sqlWildcard.ToString() + 
												@"@{0}@" +
												m_sqlWildcard.ToString() +
												"{1}" +
												m_sqlWildcard.ToString() +
												@"~{2}~" + 
												m_sqlWildcard.ToString() + 
												@"' "; //template for Contains...
		}

		#region Public property accesors...

		/// <summary>
		/// SQL conditions. Read-write.
		/// </summary>
		public string SqlConditions
		{
			get
			{
				return m_sqlConditions;
			}
			set
			{
				m_sqlConditions = value;
			}
		}

		/// <summary>
		/// SQL wildcard character. Read-write.
		/// </summary>
		public char SqlWildcard
		{
			get
			{
				return m_sqlWildcard;
			}
			set
			{
				// Takes effect on the next Convert; the stored SqlConditions is not rebuilt.
				m_sqlWildcard = value;
			}
		}

		/// <summary>
		/// The xml filter information. Read-write.
		/// </summary>
		public XmlNode XmlFilter
		{
			get
			{
				return m_xmlFilter;
			}
			set
			{
				m_xmlFilter = value;
			}
		}

		/// <summary>
		/// The filter lines. Read-only.
		/// </summary>
		public ArrayList FilterLines
		{
			get
			{
				// Returns the live list, so a caller's edits change what Convert processes.
				return m_filterLines;
			}
		}		
		
		/// <summary>
		/// Replaces any earlier lines with a new list of the collection's entries, so adding to or
		/// removing from the collection later does not reach Convert; a null collection throws
		/// NullReferenceException at lines.Count.
		/// </summary>
		public void Init(FiltersSettings.FilterLineCollection lines)
		{
			m_filterLines = new ArrayList();
			m_filterLines.Clear();
			for(int index = 0; index < lines.Count; index++)
			{
				m_filterLines.Add(lines.Lines[index]);
			}
		}
		#endregion
	}
}

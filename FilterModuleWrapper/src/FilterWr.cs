/*
 * Evaluates a stored filter against one fetched row in memory. IsMatch turns the lines into a
 * token list of brackets, NOT, each line's own result from Matches, and AND/OR links. It then
 * parses that list with a small recursive-descent parser, where Or calls And and And calls Not.
 * That gives NOT the tightest binding and AND precedence over OR. Matches reads the row's field in
 * the type the line needs and applies the line's operator. Like turns SQL LIKE patterns into
 * anchored, case-insensitive regular expressions.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using ODBCModuleWrapper;
using selmcrmi;
using static selmcrmi.FiltersSettings;

namespace FilterModuleWrapper
{
    /// <summary>
    /// Tells whether a row fetched from the database matches a stored filter (the colour filters of
    /// the log browsers), with the meaning FilterConverter gives the filter in SQL: the operators of
    /// each line, its brackets and NOT, and the AND / OR / AND NOT / OR NOT links (NOT binds before
    /// AND, AND before OR). Strings compare ignoring case, as the database does.
    /// </summary>
    public class FilterWr
    {
        /// <summary>
        /// The collection starts empty, so a filter that was never initialised matches every row.
        /// </summary>
        private FilterLineCollection lines = new FilterLineCollection();

        /// <summary>
        /// The caller's object kept with the filter (the stored Filter).
        /// </summary>
        public object Tag { get; set; }

        public void CreateNewFilter()
        {
            lines = new FilterLineCollection();
        }

        public void InitFilter(FiltersSettings.Filter filter)
        {
            // A stored filter without lines becomes an empty collection, never null, which IsMatch
            // relies on.
            lines = filter.Lines ?? new FilterLineCollection();
        }

        /// <summary>
        /// Whether the row matches; a filter without lines matches every row.
        /// </summary>
        public bool IsMatch(ODBCRowWr row)
        {
            // Example: take line A with one open bracket and link Or, line B with NOT, one closed
            // bracket and link AndNot, then line C. They give the tokens ( A OR NOT B ) AND NOT C.
            List<object> tokens = new List<object>();
            for (int i = 0; i < lines.Count; i++)
            {
                FilterLine line = lines.Lines[i];
                for (int j = 0; j < line.OpenBracketsCount; j++)
                    tokens.Add("(");
                if (line.NotOperator)
                    tokens.Add("NOT");
                tokens.Add(Matches(line, row));
                for (int j = 0; j < line.ClosedBracketsCount; j++)
                    tokens.Add(")");
                // The last line's link is not emitted, so the token list never ends on an
                // operator.
                if (i < lines.Count - 1)
                {
                    tokens.Add(line.LineLinkOperator == LineLinkOperator.Or || line.LineLinkOperator == LineLinkOperator.OrNot ? "OR" : "AND");
                    if (line.LineLinkOperator == LineLinkOperator.AndNot || line.LineLinkOperator == LineLinkOperator.OrNot)
                        tokens.Add("NOT");
                }
            }
            int position = 0;
            // Each line adds one boolean, so the list is empty only when there are no lines. A
            // missing ')' is tolerated. An extra ')' ends evaluation at that point and leaves the
            // tokens after it unread.
            return tokens.Count == 0 || Or(tokens, ref position);
        }

        private static bool Or(List<object> tokens, ref int position)
        {
            bool result = And(tokens, ref position);
            while (position < tokens.Count && "OR".Equals(tokens[position]))
            {
                position++;
                // The non-short-circuit | and & always parse the right operand, which keeps
                // position moving past it. || or && would skip that parse and leave position
                // behind. Example: with A and B true and C false, ( A OR NOT B ) AND NOT C gives
                // (true | false) & true, which is true.
                result = And(tokens, ref position) | result;
            }
            return result;
        }

        private static bool And(List<object> tokens, ref int position)
        {
            bool result = Not(tokens, ref position);
            while (position < tokens.Count && "AND".Equals(tokens[position]))
            {
                position++;
                result = Not(tokens, ref position) & result;
            }
            return result;
        }

        private static bool Not(List<object> tokens, ref int position)
        {
            // The token is consumed in every case. A NOT applies to the single operand or
            // bracketed group after it, and NOT NOT cancels out.
            object token = tokens[position++];
            if ("NOT".Equals(token))
                return !Not(tokens, ref position);
            if ("(".Equals(token))
            {
                bool result = Or(tokens, ref position);
                if (position < tokens.Count && ")".Equals(tokens[position]))
                    position++;
                return result;
            }
            // Any other token is one line's boolean result.
            return (bool)token;
        }

        /// <summary>
        /// The condition of one line for the row.
        /// </summary>
        private static bool Matches(FilterLine line, ODBCRowWr row)
        {
            string field = line.SqlFieldName;
            // A null value is treated as the empty string.
            string value = line.Value ?? "";
            if (line.IsExtended)
            {
                // Extended tags are kept in the field's text as @<no>@<value>~<no>~
                string tag = line.ExtendedFieldName;
                string tags = (string)row.GetFieldObject(field, FieldTypeWr.STRINGTYPE);
                switch (line.FieldOperator)
                {
                    case FieldOperator.Equal:
                        // Example: tag 7 with value x gives %@7@x~7~%. Equal needs exactly the
                        // value between the markers, Like lets anything follow the value, and
                        // Contains lets anything surround it.
                        return Like(tags, "%@" + tag + "@" + value + "~" + tag + "~%");
                    case FieldOperator.Like:
                        return Like(tags, "%@" + tag + "@" + value + "%~" + tag + "~%");
                    case FieldOperator.Contains:
                        return Like(tags, "%@" + tag + "@%" + value + "%~" + tag + "~%");
                    default:
                        // Other operators on an extended tag never match.
                        return false;
                }
            }

            switch (line.FieldOperator)
            {
                case FieldOperator.Occured:
                    return OccuredDuring((DateTime)row.GetFieldObject(field, FieldTypeWr.DATETYPE), value);
                case FieldOperator.Contains:
                    return Like((string)row.GetFieldObject(field, FieldTypeWr.STRINGTYPE), "%" + value + "%");
                case FieldOperator.Like:
                    // The user's * wildcard becomes %, and a _ in the value still matches any one
                    // character.
                    return Like((string)row.GetFieldObject(field, FieldTypeWr.STRINGTYPE), value.Replace("*", "%"));
            }

            // "= null" in SQL: no row matches
            if (value.Length == 0 && line.FieldType != FieldType.String)
                return false;
            // order holds the sign of the field compared with the value. The operator switch below
            // turns it into the answer, so each type needs only one comparison.
            int order;
            switch (line.FieldType)
            {
                case FieldType.Number:
                    // The value is parsed with the invariant culture, so "1.5" and "1e3" are read
                    // the same on every machine.
                    order = Convert.ToDecimal(row.GetFieldObject(field, FieldTypeWr.DOUBLETYPE)).CompareTo(
                        decimal.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture));
                    break;
                case FieldType.Date:
                    // A date value is compared with noon of that day. Equal therefore holds only
                    // for a field at exactly 12:00:00 PM, and GreaterThan holds for any later
                    // time. DateTime.Parse reads the text in the current culture.
                    order = ((DateTime)row.GetFieldObject(field, FieldTypeWr.DATETYPE)).CompareTo(DateTime.Parse(value + " 12:00:00 PM"));
                    break;
                case FieldType.Time:
                    // A time value is placed on 1/1/1980, so the comparison works by time alone
                    // only for fields that carry that date.
                    order = ((DateTime)row.GetFieldObject(field, FieldTypeWr.DATETYPE)).CompareTo(DateTime.Parse("1/1/1980 " + value));
                    break;
                default:
                    // Strings compare ordinally, ignoring case, and an empty value is compared as
                    // it is.
                    order = string.Compare((string)row.GetFieldObject(field, FieldTypeWr.STRINGTYPE), value, StringComparison.OrdinalIgnoreCase);
                    break;
            }
            switch (line.FieldOperator)
            {
                case FieldOperator.Equal:
                    return order == 0;
                case FieldOperator.GreaterThan:
                    return order > 0;
                case FieldOperator.LessThan:
                    return order < 0;
                // Contains, Like and Occured have already returned, so any other operator gives
                // false.
                default:
                    return false;
            }
        }

        /// <summary>
        /// The named periods: TODAY, YESTERDAY, LAST 30 DAYS, THIS MONTH, LAST MONTH.
        /// </summary>
        private static bool OccuredDuring(DateTime date, string period)
        {
            // LAST 30 DAYS counts back from the current moment, while the other periods use
            // calendar boundaries. TODAY and THIS MONTH have no upper bound. Example: on the 15th,
            // AddDays(1 - 15) gives midnight on the 1st. LAST MONTH then runs from the 1st of the
            // previous month up to that point.
            DateTime today = DateTime.Now.Date;
            DateTime firstOfMonth = today.AddDays(1 - today.Day);
            // ToUpper makes the period names case-insensitive, and an unknown name never matches.
            switch (period.ToUpper())
            {
                case "TODAY":
                    return date >= today;
                case "YESTERDAY":
                    return date >= today.AddDays(-1) && date < today;
                case "LAST 30 DAYS":
                    return date >= DateTime.Now.AddDays(-30);
                case "THIS MONTH":
                    return date >= firstOfMonth;
                case "LAST MONTH":
                    return date >= firstOfMonth.AddMonths(-1) && date < firstOfMonth;
                default:
                    return false;
            }
        }

        /// <summary>
        /// SQL LIKE: % any text, _ any character; ignoring case.
        /// </summary>
        private static bool Like(string text, string pattern)
        {
            // Every other character is escaped, so regex metacharacters in the pattern match
            // literally. ^ and $ anchor the whole text as LIKE does, and Singleline lets % span
            // line breaks. Example: a_c% becomes ^a.c.*$.
            StringBuilder regex = new StringBuilder("^");
            foreach (char c in pattern)
            {
                if (c == '%')
                    regex.Append(".*");
                else if (c == '_')
                    regex.Append('.');
                else
                    regex.Append(Regex.Escape(c.ToString()));
            }
            regex.Append('$');
            return Regex.IsMatch(text, regex.ToString(), RegexOptions.IgnoreCase | RegexOptions.Singleline);
        }
    }
}

using System;
using System.Collections.Generic;
using selmcrmi;

namespace ScanningProfiles
{
    /// <summary>
    /// Turns the fields of a Windows rule into the lines of a filter on the events table. Each
    /// field that is set gives one bracketed group of alternatives (joined by OR), and the groups
    /// are joined by AND, the extended lines last.
    /// </summary>
    public class WindowsEventsParser
    {
        /// <summary>
        /// The codes of the TYPE column (EVENTS.TYPE in fieldvalues.xml), in EventTypes order:
        /// Error, Warning, Information, Audit Success, Audit Failure.
        /// </summary>
        private static readonly int[] typeCodes = { 1, 2, 4, 8, 16 };

        private List<List<FiltersSettings.FilterLine>> groups = new List<List<FiltersSettings.FilterLine>>();
        private List<FiltersSettings.FilterLine> extended = new List<FiltersSettings.FilterLine>();

        /// <summary>
        /// Adds event ids separated by commas or semicolons, each a number or a range "from-to".
        /// Throws FormatException on anything else, or on a range whose end is below its start.
        /// </summary>
        public void AddEvents(string events)
        {
            List<FiltersSettings.FilterLine> group = new List<FiltersSettings.FilterLine>();
            foreach (string item in Split(events))
            {
                string[] range = item.Split('-');
                if (range.Length > 2)
                    throw new FormatException("Invalid event id: " + item);
                int from = UInt16.Parse(range[0].Trim());
                if (range.Length == 1)
                {
                    group.Add(Line("EVENTID", "Event ID", FiltersSettings.FieldType.Number, FiltersSettings.FieldOperator.Equal, from.ToString()));
                    continue;
                }
                int to = UInt16.Parse(range[1].Trim());
                if (to < from)
                    throw new FormatException("Invalid event range: " + item);
                // The filters know no ">=" or "<=": the range is kept as (id > from-1 AND id < to+1).
                FiltersSettings.FilterLine low = Line("EVENTID", "Event ID", FiltersSettings.FieldType.Number, FiltersSettings.FieldOperator.GreaterThan, (from - 1).ToString());
                FiltersSettings.FilterLine high = Line("EVENTID", "Event ID", FiltersSettings.FieldType.Number, FiltersSettings.FieldOperator.LessThan, (to + 1).ToString());
                low.OpenBracketsCount = 1;
                low.LineLinkOperator = FiltersSettings.LineLinkOperator.And;
                high.ClosedBracketsCount = 1;
                group.Add(low);
                group.Add(high);
            }
            AddGroup(group);
        }

        public void AddCategories(string categories)
        {
            AddTexts(categories, "CATEGORY", "Category");
        }

        public void AddSources(string sources)
        {
            AddTexts(sources, "SOURCE", "Source");
        }

        public void AddUsers(string users)
        {
            AddTexts(users, "USERNAME", "User");
        }

        /// <summary>
        /// Adds the checked event types. None or all checked does not restrict the type.
        /// </summary>
        public void AddEventTypes(EventTypes types)
        {
            bool[] flags = { types.IsError, types.IsWarning, types.IsInformation, types.IsSuccess, types.IsFailure };
            List<FiltersSettings.FilterLine> group = new List<FiltersSettings.FilterLine>();
            for (int i = 0; i < flags.Length; i++)
            {
                if (flags[i])
                    group.Add(Line("TYPE", "Type", FiltersSettings.FieldType.Number, FiltersSettings.FieldOperator.Equal, typeCodes[i].ToString()));
            }
            if (group.Count < flags.Length)
                AddGroup(group);
        }

        /// <summary>
        /// Adds the advanced lines as they are, with their own brackets, operators and links.
        /// </summary>
        public void AddExtended(List<WindowsFilterLine> lines)
        {
            if (lines == null)
                return;
            foreach (WindowsFilterLine line in lines)
            {
                FiltersSettings.FilterLine filterLine = Line(line.Field.IsExtended ? "EXT_TAGS" : line.Field.Name, line.Field.Name, FiltersSettings.FieldType.String, line.FieldOperator, line.Value);
                filterLine.IsExtended = line.Field.IsExtended;
                filterLine.ExtendedFieldName = line.Field.HashCode;
                filterLine.LineLinkOperator = line.LineOperator;
                filterLine.OpenBracketsCount = line.OpenBrackets;
                filterLine.ClosedBracketsCount = line.CloseBrackets;
                filterLine.NotOperator = line.Not;
                extended.Add(filterLine);
            }
        }

        /// <summary>
        /// The filter of the rule: the given one with its lines replaced, or a new one.
        /// </summary>
        public FiltersSettings.Filter GetFilter(FiltersSettings.Filter filter)
        {
            if (filter == null)
                filter = new FiltersSettings.Filter();
            filter.IsRule = true;
            filter.Lines = new FiltersSettings.FilterLineCollection();
            foreach (List<FiltersSettings.FilterLine> group in groups)
            {
                group[0].OpenBracketsCount++;
                group[group.Count - 1].ClosedBracketsCount++;
                foreach (FiltersSettings.FilterLine line in group)
                    filter.Lines.Add(line);
                group[group.Count - 1].LineLinkOperator = FiltersSettings.LineLinkOperator.And;
            }
            if (extended.Count > 0)
            {
                // The advanced lines form one bracketed group after the others.
                extended[0].OpenBracketsCount++;
                extended[extended.Count - 1].ClosedBracketsCount++;
                foreach (FiltersSettings.FilterLine line in extended)
                    filter.Lines.Add(line);
            }
            return filter;
        }

        private void AddTexts(string texts, string column, string name)
        {
            List<FiltersSettings.FilterLine> group = new List<FiltersSettings.FilterLine>();
            foreach (string text in Split(texts))
                group.Add(Line(column, name, FiltersSettings.FieldType.String, FiltersSettings.FieldOperator.Equal, text));
            AddGroup(group);
        }

        private void AddGroup(List<FiltersSettings.FilterLine> group)
        {
            if (group.Count > 0)
                groups.Add(group);
        }

        /// <summary>
        /// The items of a list separated by commas or semicolons, trimmed, empty ones left out.
        /// </summary>
        internal static List<string> Split(string text)
        {
            List<string> items = new List<string>();
            foreach (string item in (text ?? "").Split(',', ';'))
            {
                if (item.Trim().Length > 0)
                    items.Add(item.Trim());
            }
            return items;
        }

        /// <summary>
        /// A line that joins the next one with OR (the alternatives of one group).
        /// </summary>
        private static FiltersSettings.FilterLine Line(string column, string name, FiltersSettings.FieldType type, FiltersSettings.FieldOperator op, string value)
        {
            FiltersSettings.FilterLine line = new FiltersSettings.FilterLine();
            line.SqlFieldName = column;
            line.FieldName = name;
            line.FieldType = type;
            line.FieldOperator = op;
            line.Value = value;
            line.DisplayValue = value;
            line.LineLinkOperator = FiltersSettings.LineLinkOperator.Or;
            return line;
        }
    }
}

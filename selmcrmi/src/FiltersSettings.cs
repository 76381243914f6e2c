using System;
using System.Collections;
using System.Collections.Generic;

namespace selmcrmi
{
    /// <summary>
    /// Saved filters of the log browsers (colour filters, viewer filters in a tree by GroupId)
    /// with their lines (filters.xml). A class, not a namespace: files that import it use
    /// "using static selmcrmi.FiltersSettings;".
    /// </summary>
    public class FiltersSettings
    {
        private const string FiltersFile = "filters.xml";

        /// <summary>
        /// The colour filters of a group, by Index.
        /// </summary>
        public ArrayList GetColorFiltersByGroup(int groupId)
        {
            return FiltersOfGroup(groupId, delegate(Filter f) { return f.IsColor; });
        }

        /// <summary>
        /// The viewer filters under a group (a log or a parent filter), by Index.
        /// </summary>
        public ArrayList GetViewerFiltersByGroup(int groupId)
        {
            return FiltersOfGroup(groupId, delegate(Filter f) { return f.IsViewer; });
        }

        /// <summary>
        /// The filter of that id, or null.
        /// </summary>
        public Filter GetFilterById(int id)
        {
            return Store.ReadList<Filter>(FiltersFile).Find(delegate(Filter f) { return f.Id == id; });
        }

        /// <summary>
        /// The lines of a filter; empty for an unknown filter.
        /// </summary>
        public FilterLineCollection GetFilterLines(int filterId)
        {
            Filter filter = GetFilterById(filterId);
            return filter != null ? filter.Lines : new FilterLineCollection();
        }

        /// <summary>
        /// Stores a new filter with its lines under the next free id, which is also set on the given
        /// object.
        /// </summary>
        public void AddFilter(Filter filter)
        {
            Store.Update<Filter>(FiltersFile, delegate(List<Filter> filters)
            {
                filter.Id = Store.NextId(filters);
                NumberLines(filter.Lines, filter.Id);
                filters.Add(filter);
            });
        }

        public void UpdateFilter(Filter filter)
        {
            Store.Update<Filter>(FiltersFile, delegate(List<Filter> filters)
            {
                int index = filters.FindIndex(delegate(Filter f) { return f.Id == filter.Id; });
                if (index >= 0)
                {
                    NumberLines(filter.Lines, filter.Id);
                    filters[index] = filter;
                }
            });
        }

        public void DeleteFilter(Filter filter)
        {
            Store.Remove<Filter>(FiltersFile, filter.Id);
        }

        /// <summary>
        /// Replaces the lines of a filter.
        /// </summary>
        public void UpdateLines(FilterLineCollection lines, int filterId)
        {
            Store.Update<Filter>(FiltersFile, delegate(List<Filter> filters)
            {
                Filter filter = filters.Find(delegate(Filter f) { return f.Id == filterId; });
                if (filter != null)
                {
                    NumberLines(lines, filterId);
                    filter.Lines = lines;
                }
            });
        }

        private static ArrayList FiltersOfGroup(int groupId, Predicate<Filter> kind)
        {
            List<Filter> filters = Store.ReadList<Filter>(FiltersFile).FindAll(delegate(Filter f) { return f.GroupId == groupId && kind(f); });
            filters.Sort(delegate(Filter x, Filter y) { return x.Index.CompareTo(y.Index); });
            return new ArrayList(filters);
        }

        /// <summary>
        /// Lines belong to their filter and are numbered in order.
        /// </summary>
        private static void NumberLines(FilterLineCollection lines, int filterId)
        {
            if (lines == null)
                return;
            for (int i = 0; i < lines.Count; i++)
            {
                lines.Lines[i].IdFilter = filterId;
                lines.Lines[i].Index = i;
                lines.Lines[i].Id = filterId * 1000 + i;
            }
        }

        /// <summary>
        /// A saved filter: a colour rule, a viewer query or a scanning rule's condition.
        /// </summary>
        [Serializable]
        public class Filter : IStored
        {
            public int Id { get; set; }
            /// <summary>The log or parent filter it stands under.</summary>
            public int GroupId { get; set; }
            public int Index { get; set; }
            /// <summary>ARGB of a colour filter.</summary>
            public int Color { get; set; }
            public string Name { get; set; }
            public string Description { get; set; }
            public bool IsColor { get; set; }
            public bool IsViewer { get; set; }
            public bool IsRule { get; set; }
            public FilterLineCollection Lines { get; set; }

            public Filter()
            {
                Lines = new FilterLineCollection();
            }
        }

        /// <summary>
        /// One condition of a filter: field, operator, value, brackets and the link to the next line.
        /// </summary>
        [Serializable]
        public class FilterLine
        {
            public int Id { get; set; }
            public int IdFilter { get; set; }
            public int Index { get; set; }
            public int OpenBracketsCount { get; set; }
            public int ClosedBracketsCount { get; set; }
            public bool NotOperator { get; set; }
            public bool IsExtended { get; set; }
            public string Value { get; set; }
            public string DisplayValue { get; set; }
            public string SqlFieldName { get; set; }
            public string FieldName { get; set; }
            /// <summary>Two-digit number of an extended tag, e.g. "05".</summary>
            public string ExtendedFieldName { get; set; }
            public FieldType FieldType { get; set; }
            public FieldOperator FieldOperator { get; set; }
            public LineLinkOperator LineLinkOperator { get; set; }
        }

        [Serializable]
        public class FilterLineCollection
        {
            public List<FilterLine> Lines { get; set; }

            public FilterLineCollection()
            {
                Lines = new List<FilterLine>();
            }

            public int Count
            {
                get { return Lines.Count; }
            }

            public void Add(FilterLine line)
            {
                Lines.Add(line);
            }
        }

        /// <summary>
        /// Operators of a filter line; the second names are other spellings of the same operators.
        /// </summary>
        public enum FieldOperator
        {
            Equal = 0,
            Like = 1,
            Contains = 2,
            GreaterThan = 3,
            LessThan = 4,
            GreaterThanOrEqual = 5,
            Occured = 6,
            Equals = Equal,
            OccuredDuring = Occured
        }

        /// <summary>
        /// Types of the fields; Varchar is the same as String.
        /// </summary>
        public enum FieldType
        {
            String = 0,
            Number = 1,
            Date = 2,
            Time = 3,
            DateTime = 4,
            Varchar = String
        }

        /// <summary>
        /// How a line joins the next one; AND and OR are other spellings of And and Or.
        /// </summary>
        public enum LineLinkOperator
        {
            And = 0,
            Or = 1,
            AndNot = 2,
            OrNot = 3,
            AND = And,
            OR = Or
        }
    }
}

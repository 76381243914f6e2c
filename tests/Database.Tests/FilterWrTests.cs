/*
 * Checks the filter wrapper against one row fetched through the ODBC wrapper. The constructor
 * connects to master, opens a read-only record set over a literal SELECT and fetches its single
 * row into a row set block. Match builds a Filter from the given lines, loads it into a new
 * FilterWr and tests that fetched row, so each assertion is one full filter evaluation.
 */
using FilterModuleWrapper;
using ODBCModuleWrapper;
using Xunit;
using static selmcrmi.FiltersSettings;

namespace Database.Tests
{
    /// <summary>
    /// A colour filter matched against a row read from the database: NAME 'Alpha', N 5, extended
    /// tag 01 = 'xyz'.
    /// </summary>
    public class FilterWrTests : TestDatabase
    {
        private readonly ODBCRecordSetWr recordSet;
        private readonly ODBCRowSetWr block;

        public FilterWrTests()
        {
            var db = new DBAccessWr();
            db.SetConnectionString("Driver={SQL Server};Server=" + Server + ";Database=master;Uid=sa;Pwd=x");
            db.Connect();
            // The query needs no table: it returns one constant row, and TAGS carries extended tag
            // 01 with value xyz, which the extended-tag test reads.
            recordSet = db.CreateReadOnlyRecordSet("SELECT 'Alpha' AS NAME, 5 AS N, '@01@xyz~01~' AS TAGS");
            block = recordSet.CreateRowSet();
            // Fetching one row from position 0 puts that row at index 0 of block, where every
            // Match call reads it.
            recordSet.Fetch(block, 0, 1);
        }

        /// <summary>
        /// The defaults make a plain string line joined to the next one by AND, so callers pass
        /// only what differs.
        /// </summary>
        private static FilterLine Line(string field, FieldOperator op, string value, FieldType type = FieldType.String, LineLinkOperator link = LineLinkOperator.And)
        {
            return new FilterLine { SqlFieldName = field, FieldOperator = op, Value = value, FieldType = type, LineLinkOperator = link };
        }

        private bool Match(params FilterLine[] lines)
        {
            var filter = new Filter();
            foreach (FilterLine line in lines)
                filter.Lines.Add(line);
            var wrapper = new FilterWr();
            wrapper.CreateNewFilter();
            // CreateNewFilter runs before InitFilter loads the lines, on a new wrapper for each
            // call.
            wrapper.InitFilter(filter);
            return wrapper.IsMatch(block.GetRowAt(0));
        }

        [Fact]
        public void LinesCombineAsInSql()
        {
            FilterLine name = Line("NAME", FieldOperator.Equal, "alpha", link: LineLinkOperator.Or);
            FilterLine five = Line("N", FieldOperator.Equal, "5", FieldType.Number);
            FilterLine big = Line("N", FieldOperator.GreaterThan, "10", FieldType.Number);

            // With no brackets, NAME='alpha' OR N=5 AND N>10 gives true OR (true AND false), which
            // is true; 'alpha' matching 'Alpha' shows the compare ignores case.
            Assert.True(Match(name, five, big));
            name.OpenBracketsCount = 1;
            five.ClosedBracketsCount = 1;
            // Bracketing the first two lines gives (true OR true) AND false, which is false.
            Assert.False(Match(name, five, big));
            big.NotOperator = true;
            // NOT turns N>10 into true, so the bracketed pair AND true matches again.
            Assert.True(Match(name, five, big));
            Assert.True(Match(Line("NAME", FieldOperator.Like, "al*")));
            // Like treats * as a wildcard, so al* matches Alpha; Contains z fails because Alpha
            // has no z.
            Assert.False(Match(Line("NAME", FieldOperator.Contains, "z")));
        }

        [Fact]
        public void ExtendedTagsMatchInTheirField()
        {
            FilterLine tag = new FilterLine { IsExtended = true, SqlFieldName = "TAGS", ExtendedFieldName = "01", FieldOperator = FieldOperator.Equal, Value = "xyz" };
            Assert.True(Match(tag));
            tag.Value = "x";
            // Equal needs the whole tag value, so x no longer matches xyz, while Like with x does;
            // tag 02 is absent from TAGS and does not match.
            Assert.False(Match(tag));
            tag.FieldOperator = FieldOperator.Like;
            Assert.True(Match(tag));
            tag.ExtendedFieldName = "02";
            Assert.False(Match(tag));
        }

        [Fact]
        public void BlockPositionsBeforeTheFirstRowAreEmpty()
        {
            // Fetching three rows from position -2 fills slots 0 and 1, which lie before the first
            // row, with empty fields and puts the real row in slot 2.
            recordSet.Fetch(block, -2, 3);

            Assert.Equal(3, block.RowCount());
            Assert.Equal("", block.GetRowAt(0).GetFieldObject("NAME", FieldTypeWr.STRINGTYPE));
            // Fields can be read by name or by index; index 1 returns NAME, the first column, so
            // indexes start at 1.
            Assert.Equal("Alpha", block.GetRowAt(2).GetFieldObject(1, FieldTypeWr.STRINGTYPE));
        }
    }
}

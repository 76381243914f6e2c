/*
 * Drives the database plug-in through ServiceProvider.ProcessData, calling protocols by name
 * against a fresh test database and its Bkp twin. A session is created first, and InitDataAccess
 * binds it to a table, filter and order. GetData, UpdateData and DeleteData then work on that
 * session, while the backup protocols run separately, step by step. Each reply is the first
 * element of the ArrayList the provider returns.
 */
using System;
using System.Collections;
using System.IO;
using DBEngineDataProtocols;
using DbMaintenanceDataProtocols;
using ODBCModuleWrapper;
using Xunit;
using static selmcrmi.FiltersSettings;

namespace Database.Tests
{
    /// <summary>
    /// The database plug-in as the console reaches it: loaded by a ServiceProvider from
    /// toolcfg_uispdependencies.dep. EVENTS holds EVENTID 1-5, TYPE 0-4, computers A B A B A.
    /// </summary>
    public class DbEngineTests : TestDatabase
    {
        private readonly ServiceProvider host = new ServiceProvider();

        public DbEngineTests()
        {
            Maintain("CreateDatabase", Request(new CreateDatabase(), Name));
            Maintain("CreateDatabase", Request(new CreateDatabase(), Name + "Bkp"));
            // i = 0, 2, 4 give A, so A holds events 1, 3 and 5 and B holds 2 and 4.
            for (int i = 0; i < 5; i++)
                Sql(Name, "INSERT INTO EVENTS (EVENTID, TYPE, COMPUTER, EVENT_DATE) VALUES (@p0, @p1, @p2, @p3)", i + 1, i, i % 2 == 0 ? "A" : "B", DateTime.Today);
            host.Initialize(Path.Combine(DataFolder, "toolcfg_uispdependencies.dep"));
        }

        private object Call(string protocol, object input)
        {
            return ((ArrayList)host.ProcessData(protocol, input, true, "test", true))[0];
        }

        private Guid CreateSession()
        {
            return ((CreateSessionReturn)Call("CreateSession", new CreateSession())).SessionId;
        }

        private static FilterLineCollection Computer(string name)
        {
            var lines = new FilterLineCollection();
            // The tests pass lower-case "a" and still get three A rows, so this comparison is not
            // case-sensitive.
            lines.Add(new FilterLine { SqlFieldName = "COMPUTER", FieldType = FieldType.String, FieldOperator = FieldOperator.Equal, Value = name });
            return lines;
        }

        [Fact]
        public void FilteredSortedTableIsReadInPages()
        {
            Guid session = CreateSession();
            var init = new InitDataAccess { SessionId = session, TableName = "EVENTS", Lines = Computer("a") };
            init.OrderByFields.Add(new OrderByFieldDefinition { FieldName = "EVENTID", OrderAscending = false });

            var reply = (InitDataAccessReturn)Call("InitDataAccess", init);
            // FirstRecord and LastRecord are inclusive positions in the filtered, sorted result: 0
            // to 1 gives events 5 and 3.
            var first = (GetDataReturn)Call("GetData", new GetData { SessionId = session, FirstRecord = 0, LastRecord = 1 });
            // Asking past the end returns only what remains: 2 to 9 gives one row, event 1, with a
            // total of 3.
            var rest = (GetDataReturn)Call("GetData", new GetData { SessionId = session, FirstRecord = 2, LastRecord = 9 });

            Assert.Equal(3, reply.RowCount);
            ODBCRowWr row = first.RowSet.GetRowAt(0);
            Assert.Equal(new[] { 5, 3 }, new[] { row.GetIntField("EVENTID"), first.RowSet.GetRowAt(1).GetIntField("EVENTID") });
            Assert.Equal(new[] { 1, 1, 3 }, new[] { rest.RowSet.RowCount(), rest.RowSet.GetRowAt(0).GetIntField("EVENTID"), rest.TotalRecordCount });
            // A coded column is shown as its text and read as its code
            Assert.Equal(FieldTypeWr.STRINGTYPE, row.GetFieldType("TYPE"));
            Assert.Equal("Information", row.GetFieldObject("TYPE", FieldTypeWr.STRINGTYPE));
            // Event 5 has TYPE 4, read as an integer here while its string form is the text
            // asserted above.
            Assert.Equal(4, row.GetIntField("TYPE"));
        }

        [Fact]
        public void DeletedRowIsWrittenBackAndFilteredRowsAreDeleted()
        {
            Guid session = CreateSession();
            Call("InitDataAccess", new InitDataAccess { SessionId = session, TableName = "EVENTS", ReadOnly = false });
            ODBCRowSetWr rows = ((GetDataReturn)Call("GetData", new GetData { SessionId = session, FirstRecord = 0, LastRecord = 4 })).RowSet;
            // Row 0 of the unsorted set is event 1; after the filter also deletes B's 2 and 4, 15
            // - 1 - 2 - 4 leaves a sum of 8.
            rows.DeleteRow(0);

            Call("UpdateData", new UpdateData { SessionId = session, RowSet = rows });
            Call("DeleteData", new DeleteData { SessionId = session, TableName = "EVENTS", Lines = Computer("B") });

            Assert.Equal(8, Convert.ToInt32(Sql(Name, "SELECT SUM(EVENTID) FROM EVENTS")));
            // A read-only session and an unknown one change nothing
            Guid readOnly = CreateSession();
            Call("InitDataAccess", new InitDataAccess { SessionId = readOnly, TableName = "EVENTS" });
            // A session opened without ReadOnly = false cannot delete and gets GENERAL_ERROR.
            Assert.Equal(DbEngine.DBEngineErrors.GENERAL_ERROR, Call("DeleteData", new DeleteData { SessionId = readOnly, TableName = "EVENTS" }));
            Assert.Equal(DbEngine.DBEngineErrors.GENERAL_ERROR, Call("DeleteData", new DeleteData { SessionId = Guid.NewGuid(), TableName = "EVENTS" }));
            Assert.Equal(2, Convert.ToInt32(Sql(Name, "SELECT COUNT(*) FROM EVENTS")));
        }

        [Fact]
        public void BackupMovesTheFilteredRowsToTheBackupDatabase()
        {
            Sql(Name, "INSERT INTO TAGS (TAG_ID, NAME) VALUES ('h1', 'tag')");

            // Three A rows at two per step; NumSteps comes back as 2, and the loop runs steps 0 to
            // NumSteps inclusive.
            var init = (BackupInitReturn)Call("BackupInit", new BackupInit { TableName = "EVENTS", NumRecordsPerStep = 2, Lines = Computer("A") });
            for (long step = 0; step <= init.NumSteps; step++)
                Call("BackupRunStep", new BackupRunStep { StepNo = step });

            Assert.Equal(2, init.NumSteps);
            // Events 1, 3 and 5 sum to 9 in the backup, and 2 and 4, summing to 6, remain in the
            // source, so the backup moves rows rather than copying them.
            Assert.Equal(9, Convert.ToInt32(Sql(Name + "Bkp", "SELECT SUM(EVENTID) FROM EVENTS")));
            Assert.Equal(6, Convert.ToInt32(Sql(Name, "SELECT SUM(EVENTID) FROM EVENTS")));
            // The TAGS row inserted above is expected in the backup database too.
            Assert.Equal("tag", Sql(Name + "Bkp", "SELECT NAME FROM TAGS"));
        }
    }
}

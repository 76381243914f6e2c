/*
 * Runs the maintenance plugin's CheckDatabase, CreateDatabase and UpdateDatabase protocols against
 * a new, uniquely named database from the TestDatabase base, then inspects the server directly
 * over SqlClient. Check wraps the CheckDatabase call and returns its typed reply. Each test starts
 * from a different state: no database, a hand-built database with too little in it, or a database
 * left missing so that errors come back. After each maintenance call the test reads the reply's
 * flags and, where needed, the real table columns.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using DbMaintenanceDataProtocols;
using selmcrmi.DbStructure;
using Xunit;

namespace Database.Tests
{
    public class DbMaintenanceTests : TestDatabase
    {
        private CheckDatabaseReturn Check()
        {
            return (CheckDatabaseReturn)Maintain("CheckDatabase", Request(new CheckDatabase(), Name));
        }

        [Fact]
        public void CreatedDatabaseHoldsTheSchemaAndChecksCorrect()
        {
            // Name is a new GUID-based name for each test instance, so the database cannot exist
            // before CreateDatabase runs.
            Assert.False(Check().DatabaseExists);

            var created = (CreateDatabaseReturn)Maintain("CreateDatabase", Request(new CreateDatabase(), Name));

            Assert.False(created.ErrorEncountered);
            CheckDatabaseReturn check = Check();
            Assert.True(check.DatabaseExists && check.StructureOk);
            var parser = new SchemaParser();
            parser.Parse(SchemaLoader.LogDatabaseSchema);
            // Assert.Equal compares the two lists element by element, so each schema table must
            // have exactly its declared columns, in declared order.
            foreach (TableDefinition table in parser.Tables)
            {
                var expected = new List<string>();
                foreach (ColumnDefinition column in table.Columns)
                    expected.Add(column.Name);
                Assert.Equal(expected, Columns(table.Name));
            }
        }

        private List<string> Columns(string table)
        {
            var names = new List<string>();
            using (var connection = new SqlConnection("Data Source=" + Server + ";Initial Catalog=" + Name + ";User ID=sa;Password=x"))
            {
                connection.Open();
                // FieldCount and GetName come from the result's metadata, so the column names are
                // listed even when the table holds no rows.
                using (SqlDataReader reader = new SqlCommand("SELECT * FROM " + table, connection).ExecuteReader())
                {
                    for (int i = 0; i < reader.FieldCount; i++)
                        names.Add(reader.GetName(i));
                }
            }
            return names;
        }

        [Fact]
        public void UpdateAddsTheTablesAndColumnsAnOlderDatabaseLacks()
        {
            Sql("master", "create database [" + Name + "]");
            // A database holding only an EVENTS table with a single ID column is one that lacks
            // the other tables and columns of the schema.
            Sql(Name, "create table EVENTS ([ID] int null)");
            Assert.False(Check().StructureOk);

            var updated = (UpdateDatabaseReturn)Maintain("UpdateDatabase", Request(new UpdateDatabase(), Name));

            Assert.False(updated.ErrorEncountered);
            Assert.True(Check().StructureOk);
            // This query fails unless UpdateDatabase added REL_EXT_TAGS to the existing EVENTS
            // table, so getting a count at all shows the column was created.
            Assert.Equal(0, Convert.ToInt32(Sql(Name, "SELECT COUNT(*) FROM EVENTS WHERE REL_EXT_TAGS IS NOT NULL")));
        }

        [Fact]
        public void ErrorsAreReported()
        {
            var update = (UpdateDatabaseReturn)Maintain("UpdateDatabase", Request(new UpdateDatabase(), Name));

            Assert.True(update.ErrorEncountered);
            Assert.Equal(ErrorType.DatabaseNotFound, update.ErrorType);
            // An UpdateDatabase request handed to the CreateDatabase protocol yields 0xffffffff as
            // a ulong instead of a reply object.
            Assert.Equal(0xffffffffUL, Maintain("CreateDatabase", Request(new UpdateDatabase(), Name)));
        }
    }
}

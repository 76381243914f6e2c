using System;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using Xunit;

namespace SqlServerStub.Tests
{
    public class SqlServerStubTests
    {
        /// <summary>A connection to a new database holding an events table with an identity column.</summary>
        static SqlConnection Open()
        {
            string port = Environment.GetEnvironmentVariable("SQLSERVER_STUB_PORT")
                ?? throw new InvalidOperationException("SQLSERVER_STUB_PORT is not set: run the tests through stubs/sqlserver/with-stub.sh");
            var connection = new SqlConnection("Data Source=127.0.0.1," + port + ";User ID=sa;Password=x");
            connection.Open();
            string name = "T" + Guid.NewGuid().ToString("N");
            Execute(connection, "create database [" + name + "] COLLATE sql_latin1_general_cp1_ci_as");
            Execute(connection, "use [" + name + "]");
            Execute(connection, "create table events ([ID] int primary key identity(1,1) not null ,[NAME] nvarchar(50) null ,[EVENT_DATE] datetime null )");
            return connection;
        }

        static object Execute(SqlConnection connection, string sql, params object[] values)
        {
            var command = new SqlCommand(sql, connection);
            for (int i = 0; i < values.Length; i++)
                command.Parameters.AddWithValue("@p" + i, values[i]);
            return command.ExecuteScalar();
        }

        [Fact]
        public void IdentityParametersAndTopInSubQuery()
        {
            using (SqlConnection c = Open())
            {
                for (int i = 0; i < 3; i++)
                    Execute(c, "INSERT INTO events (NAME) VALUES (@p0)", "event" + i);
                int deleted = new SqlCommand("DELETE FROM events WHERE (ID NOT IN (SELECT TOP 2 id FROM events ORDER BY id DESC))", c).ExecuteNonQuery();

                Assert.Equal(1, deleted);
                Assert.Equal(2, Execute(c, "SELECT MIN(ID) FROM events WHERE NAME = N'EVENT1'"));
            }
        }

        [Fact]
        public void DatetimeRoundTripAndDecimalCast()
        {
            using (SqlConnection c = Open())
            {
                var date = new DateTime(2024, 5, 6, 7, 8, 9);
                Execute(c, "INSERT INTO events (EVENT_DATE) VALUES (@p0)", date);
                Func<DateTime, object> countFrom = from => Execute(c, string.Format(
                    "SELECT COUNT(*) FROM events WHERE CAST([EVENT_DATE] as DECIMAL( 20, 7 )) >= {0}",
                    (from.ToOADate() - 2).ToString("F7", CultureInfo.InvariantCulture)));

                Assert.Equal(date, Execute(c, "SELECT MAX(EVENT_DATE) AS LAST FROM events"));
                Assert.Equal(1, countFrom(date));
                Assert.Equal(0, countFrom(date.AddSeconds(1)));
            }
        }

        [Fact]
        public void SpTablesAndSpColumns()
        {
            using (SqlConnection c = Open())
            {
                Func<string, string, bool> exists = (procedure, column) =>
                {
                    var command = new SqlCommand(procedure, c) { CommandType = CommandType.StoredProcedure };
                    command.Parameters.AddWithValue("@table_name", "EVENTS");
                    if (column != null)
                        command.Parameters.AddWithValue("@column_name", column);
                    using (SqlDataReader reader = command.ExecuteReader())
                        return reader.Read();
                };

                Assert.True(exists("sp_tables", null));
                Assert.True(exists("sp_columns", "event_date"));
                Assert.False(exists("sp_columns", "NO_SUCH_COLUMN"));
            }
        }

        [Fact]
        public void BadStatementIsAnError()
        {
            using (SqlConnection c = Open())
                Assert.Throws<SqlException>(() => Execute(c, "SELECT * FROM no_such_table"));
        }
    }
}

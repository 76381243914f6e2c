// Stand-in for Microsoft SQL Server: the work of one login. Each database is the SQLite file
// <name>.sqlite in the data folder (names compared without case); statements run there after
// translation. Database statements (USE, CREATE/DROP/ALTER DATABASE, DBCC SHRINKDATABASE) and the
// stored procedures sp_executesql, sp_databases, sp_tables, sp_columns, sp_detach_db and sp_renamedb
// are done here. datetime values are kept as SQL Server day numbers since 1900-01-01.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Microsoft.Data.Sqlite;

namespace SqlServerStub
{
    class Session : IDisposable
    {
        public const string Extension = ".sqlite";

        readonly string m_folder;
        readonly HashSet<string> m_attached = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        SqliteConnection m_db;
        string m_database, m_loginDatabase;
        long m_transaction;

        public TokenWriter Tokens;

        public Session(string folder)
        {
            m_folder = folder;
        }

        public void Dispose()
        {
            m_db?.Dispose();
        }

        string FindFile(string name)
        {
            return Directory.GetFiles(m_folder, "*" + Extension).FirstOrDefault(
                f => string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase));
        }

        string RequireFile(string name)
        {
            return FindFile(name) ?? throw new StubError(911, "Database '" + name + "' does not exist. Make sure that the name is entered correctly.");
        }

        static SqliteConnection OpenFile(string path)
        {
            var connection = new SqliteConnection(new SqliteConnectionStringBuilder
            {
                DataSource = path,
                Mode = SqliteOpenMode.ReadWrite,
                Pooling = false
            }.ToString());
            connection.Open();
            connection.CreateFunction("charindex", (object find, object text) =>
                find is string f && text != null && !(text is DBNull)
                    ? (object)(long)(Convert.ToString(text, CultureInfo.InvariantCulture).IndexOf(f, StringComparison.OrdinalIgnoreCase) + 1)
                    : DBNull.Value);
            return connection;
        }

        void Use(string name, bool report)
        {
            string path = RequireFile(name);
            SqliteConnection connection = OpenFile(path);
            m_db?.Dispose();
            m_db = connection;
            m_attached.Clear();
            m_transaction = 0;
            string old = m_database ?? "master";
            m_database = Path.GetFileNameWithoutExtension(path);
            if (report)
                Tokens.EnvChange(1, m_database, old);
        }

        public void Login(string database)
        {
            Use(database, true);
            m_loginDatabase = m_database;
        }

        /// <summary>A pooled connection is reused: back to the login database, no transaction.</summary>
        public void Reset()
        {
            if (m_loginDatabase != null)
                Use(m_loginDatabase, false);
        }

        /// <summary>The SQLite schema name for a database named in a statement; attaches it when needed.</summary>
        public string Schema(string database)
        {
            if (string.Equals(database, m_database, StringComparison.OrdinalIgnoreCase))
                return "main";
            if (!m_attached.Contains(database))
            {
                Run("ATTACH DATABASE $path AS " + Translator.Quote(database), new[] { new KeyValuePair<string, object>("$path", RequireFile(database)) });
                m_attached.Add(database);
            }
            return Translator.Quote(database);
        }

        /// <summary>The columns other than the identity column, or null if the table has none.</summary>
        public string InsertColumns(string schema, string table)
        {
            var columns = new List<string>();
            bool identity = false;
            using (var command = m_db.CreateCommand())
            {
                command.CommandText = "PRAGMA " + schema + ".table_info(" + Translator.Quote(table) + ")";
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        if (reader.GetInt64(5) > 0 && reader.GetString(2).Equals("INTEGER", StringComparison.OrdinalIgnoreCase))
                            identity = true;
                        else
                            columns.Add(Translator.Quote(reader.GetString(1)));
                    }
                }
            }
            return identity ? string.Join(", ", columns) : null;
        }

        int Run(string sql, IEnumerable<KeyValuePair<string, object>> parameters = null)
        {
            using (var command = m_db.CreateCommand())
            {
                command.CommandText = sql;
                Bind(command, parameters);
                return command.ExecuteNonQuery();
            }
        }

        static void Bind(SqliteCommand command, IEnumerable<KeyValuePair<string, object>> parameters)
        {
            if (parameters == null)
                return;
            foreach (var p in parameters)
            {
                object value = p.Value;
                if (value is bool b)
                    value = b ? 1L : 0L;
                command.Parameters.AddWithValue(p.Key, value ?? DBNull.Value);
            }
        }

        public long Transaction(string statement)
        {
            Run(statement);
            if (statement == "BEGIN")
                return m_transaction = DateTime.UtcNow.Ticks;
            long descriptor = m_transaction;
            m_transaction = 0;
            return descriptor;
        }

        /// <summary>Runs a batch; inProc: its statements are those of a procedure (sp_executesql).</summary>
        public bool Batch(string sql, IList<KeyValuePair<string, object>> parameters, bool inProc)
        {
            byte done = inProc ? TokenWriter.DoneInProc : TokenWriter.Done;
            ushort status = 0;
            try
            {
                // The first statement that fails ends the whole batch here, whereas SQL Server
                // goes on with the next statement after most statement-level errors.
                foreach (List<string> statement in Translator.Split(sql))
                    Statement(statement, parameters, done);
            }
            catch (Exception e)
            {
                Tokens.ErrorToken(e is StubError s ? s.Number : 50000, e.Message);
                Tokens.DoneToken(done, TokenWriter.Error | TokenWriter.More, 0);
                status = TokenWriter.Error;
            }
            if (!inProc)
                Tokens.DoneToken(TokenWriter.Done, status, 0);
            return status == 0;
        }

        void Statement(List<string> t, IList<KeyValuePair<string, object>> parameters, byte done)
        {
            string name = t.Count > 2 ? Translator.Unquote(t[2]) : null;
            string first = t[0].ToUpperInvariant();
            string second = t.Count > 1 ? t[1].ToUpperInvariant() : "";
            if (first == "USE" && t.Count > 1)
                Use(Translator.Unquote(t[1]), true);
            else if (first == "SET")
            {
                // Session options (SET NOCOUNT, SET FMTONLY…) change nothing here
            }
            else if (first == "CREATE" && second == "DATABASE")
            {
                if (FindFile(name) != null)
                    throw new StubError(1801, "Database '" + name + "' already exists. Choose a different database name.");
                File.WriteAllBytes(Path.Combine(m_folder, name + Extension), new byte[0]);
            }
            else if (first == "DROP" && second == "DATABASE")
            {
                string path = RequireFile(name);
                // Only this session's own database counts as in use; SQL Server also refuses while
                // any other connection is using it.
                if (string.Equals(name, m_database, StringComparison.OrdinalIgnoreCase))
                    throw new StubError(3702, "Cannot drop database \"" + name + "\" because it is currently in use.");
                Detach(name);
                File.Delete(path);
            }
            else if (first == "ALTER" && second == "DATABASE")
                RequireFile(name);
            else if (first == "DBCC" && second == "SHRINKDATABASE")
            {
                // DBCC SHRINKDATABASE ([name]): SQLite's VACUUM gives the free pages back
                using (SqliteConnection connection = OpenFile(RequireFile(Translator.Unquote(t[3]))))
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = "VACUUM";
                    command.ExecuteNonQuery();
                }
            }
            else
            {
                Translated translated = Translator.ToSqlite(t, this);
                bool count = first == "INSERT" || first == "UPDATE" || first == "DELETE";
                Query(translated, parameters, done, count);
                return;
            }
            Tokens.DoneToken(done, TokenWriter.More, 0);
        }

        void Detach(string database)
        {
            if (m_attached.Remove(database))
                Run("DETACH DATABASE " + Translator.Quote(database));
        }

        /// <summary>Runs translated SQL and writes its result set or row count.</summary>
        void Query(Translated translated, IEnumerable<KeyValuePair<string, object>> parameters, byte done, bool count)
        {
            using (var command = m_db.CreateCommand())
            {
                command.CommandText = translated.Sql;
                Bind(command, parameters);
                using (var reader = command.ExecuteReader())
                {
                    if (reader.FieldCount == 0)
                    {
                        Tokens.DoneToken(done, (ushort)(TokenWriter.More | (count ? TokenWriter.Count : 0)), count ? reader.RecordsAffected : 0);
                        return;
                    }
                    var declared = new string[reader.FieldCount];
                    for (int i = 0; i < declared.Length; i++)
                        declared[i] = reader.GetDataTypeName(i).ToUpperInvariant();
                    var rows = new List<object[]>();
                    while (reader.Read())
                    {
                        var row = new object[reader.FieldCount];
                        reader.GetValues(row);
                        rows.Add(row);
                    }
                    var columns = new List<Column>();
                    for (int i = 0; i < declared.Length; i++)
                        columns.Add(new Column { Name = reader.GetName(i), Type = ColumnType(declared[i], translated, i, declared.Length, rows) });
                    // Written aside first, so that a value that does not convert leaves no half result behind
                    var result = new TokenWriter();
                    result.ColMetadata(columns);
                    foreach (object[] row in rows)
                        result.Row(columns, row);
                    result.DoneToken(done, TokenWriter.More | TokenWriter.Count, rows.Count);
                    Tokens.W.Write(result.Buffer.ToArray());
                }
            }
        }

        /// <summary>The SQL Server type of a result column: from its declared type, else from its values.</summary>
        ColType ColumnType(string declared, Translated translated, int index, int fieldCount, List<object[]> rows)
        {
            if ((declared == "BLOB" || declared == "REAL" || declared == "INTEGER" || declared == "TEXT") && translated.SelectItems.Count == fieldCount)
            {
                // SQLite names an expression after its first value: MAX(column) and MIN(column) take the
                // declared type of their column
                List<string> item = translated.SelectItems[index];
                int close = item.IndexOf(")");
                if (item.Count > 3 && item[1] == "(" && close > 2 && (Translator.Is(item[0], "MAX") || Translator.Is(item[0], "MIN")))
                    declared = DeclaredType(Translator.Unquote(item[close - 1])) ?? declared;
            }
            if (declared.Contains("DATE") || declared.Contains("TIME"))
                return ColType.DateTime;
            if (declared == "BIT")
                return ColType.Bit;
            if (declared.Contains("CHAR") || declared.Contains("TEXT"))
                return ColType.String;
            if (declared.Contains("FLOA") || declared.Contains("REAL") || declared.Contains("DOUB"))
                return ColType.Float;
            if (declared.Contains("DECIMAL") || declared.Contains("NUMERIC"))
                return ColType.Decimal;
            object sample = rows.Select(r => r[index]).FirstOrDefault(v => !(v is DBNull));
            if (declared == "BIGINT" || (declared.Contains("INT") || sample is long) &&
                rows.Any(r => r[index] is long n && (n > int.MaxValue || n < int.MinValue)))
                return ColType.BigInt;
            if (declared.Contains("INT") || sample is long)
                return ColType.Int;
            if (sample is double)
                return ColType.Float;
            return sample is byte[] ? ColType.Binary : ColType.String;
        }

        public string DeclaredType(string column)
        {
            using (var command = m_db.CreateCommand())
            {
                command.CommandText = "SELECT p.type FROM sqlite_master m JOIN pragma_table_info(m.name) p " +
                                      "WHERE m.type = 'table' AND p.name = $c COLLATE NOCASE LIMIT 1";
                command.Parameters.AddWithValue("$c", column);
                return (command.ExecuteScalar() as string)?.ToUpperInvariant();
            }
        }

        /// <summary>An RPC call: sp_executesql or one of the system procedures the product calls.</summary>
        public void Procedure(string name, List<KeyValuePair<string, object>> parameters)
        {
            name = name.Substring(name.LastIndexOf('.') + 1).Trim('[', ']').ToLowerInvariant();
            Func<string, object> arg = key => parameters.FirstOrDefault(p => Translator.Is(p.Key, key)).Value;
            const byte done = TokenWriter.DoneInProc;
            ushort status = 0;
            try
            {
                switch (name)
                {
                    case "sp_executesql":
                        if (!Batch(Convert.ToString(parameters[0].Value), parameters.Skip(2).ToList(), true))
                            status = TokenWriter.Error;
                        break;
                    case "sp_databases":
                        var columns = new[] { new Column { Name = "DATABASE_NAME", Type = ColType.String },
                                              new Column { Name = "DATABASE_SIZE", Type = ColType.Int },
                                              new Column { Name = "REMARKS", Type = ColType.String } };
                        Tokens.ColMetadata(columns);
                        string[] files = Directory.GetFiles(m_folder, "*" + Extension).OrderBy(f => f).ToArray();
                        foreach (string file in files)
                            Tokens.Row(columns, new object[] { Path.GetFileNameWithoutExtension(file), new FileInfo(file).Length / 1024, null });
                        Tokens.DoneToken(done, TokenWriter.More | TokenWriter.Count, files.Length);
                        break;
                    case "sp_tables":
                        // TABLE_OWNER is always 'dbo' here, whereas SQL Server reports each
                        // table's own schema.
                        Query(new Translated { Sql = "SELECT $db AS TABLE_QUALIFIER, 'dbo' AS TABLE_OWNER, name AS TABLE_NAME, " +
                                                     "CASE type WHEN 'view' THEN 'VIEW' ELSE 'TABLE' END AS TABLE_TYPE, NULL AS REMARKS " +
                                                     "FROM sqlite_master WHERE type IN ('table', 'view') AND name NOT LIKE 'sqlite%' " +
                                                     "AND name LIKE coalesce($table, '%') ORDER BY name" },
                              new[] { Arg("$db", m_database), Arg("$table", arg("@table_name")) }, done, false);
                        break;
                    case "sp_columns":
                        // Only seven of the columns that SQL Server's sp_columns returns are
                        // given. TYPE_NAME is the SQLite declared type in lower case rather than a
                        // SQL Server type name.
                        Query(new Translated { Sql = "SELECT $db AS TABLE_QUALIFIER, 'dbo' AS TABLE_OWNER, m.name AS TABLE_NAME, " +
                                                     "p.name AS COLUMN_NAME, CASE WHEN p.pk > 0 AND upper(p.type) = 'INTEGER' THEN 'int identity' " +
                                                     "ELSE lower(p.type) END AS TYPE_NAME, 1 - p.\"notnull\" AS NULLABLE, " +
                                                     "p.cid + 1 AS ORDINAL_POSITION FROM sqlite_master m JOIN pragma_table_info(m.name) p " +
                                                     "WHERE m.type = 'table' AND m.name LIKE $table AND p.name LIKE coalesce($column, '%') " +
                                                     "ORDER BY m.name, p.cid" },
                              new[] { Arg("$db", m_database), Arg("$table", arg("@table_name")), Arg("$column", arg("@column_name")) }, done, false);
                        break;
                    case "sp_detach_db":
                        {
                            // The file stays in the folder under another name, as a detached database's files stay on disk
                            string database = Convert.ToString(arg("@dbname"));
                            string path = RequireFile(database);
                            if (string.Equals(database, m_database, StringComparison.OrdinalIgnoreCase))
                                throw new StubError(3703, "Cannot detach the database '" + database + "' because it is currently in use.");
                            Detach(database);
                            File.Move(path, Path.ChangeExtension(path, ".detached"), true);
                            Tokens.DoneToken(done, TokenWriter.More, 0);
                            break;
                        }
                    case "sp_renamedb":
                        {
                            string database = Convert.ToString(arg("@dbname")), newName = Convert.ToString(arg("@newname"));
                            string path = RequireFile(database);
                            if (FindFile(newName) != null)
                                throw new StubError(1801, "Database '" + newName + "' already exists. Choose a different database name.");
                            Detach(database);
                            File.Move(path, Path.Combine(m_folder, newName + Extension));
                            if (string.Equals(database, m_database, StringComparison.OrdinalIgnoreCase))
                                m_database = newName;
                            Tokens.DoneToken(done, TokenWriter.More, 0);
                            break;
                        }
                    default:
                        throw new StubError(2812, "Could not find stored procedure '" + name + "'.");
                }
            }
            catch (Exception e)
            {
                Tokens.ErrorToken(e is StubError s ? s.Number : 50000, e.Message);
                status = TokenWriter.Error;
            }
            Tokens.ReturnStatus(status == 0 ? 0 : -6);
            Tokens.DoneToken(TokenWriter.DoneProc, status, 0);
        }

        static KeyValuePair<string, object> Arg(string key, object value)
        {
            return new KeyValuePair<string, object>(key, value);
        }
    }
}

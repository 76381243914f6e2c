using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using GarreNo;

namespace ODBCModuleWrapper
{
    /// <summary>
    /// A static cursor over the rows of a query, read when it is created. Rows are fetched in
    /// blocks by absolute position (from 0). An updatable cursor writes rows into the table its
    /// query reads ("… from T …"): Insert adds rows, CommitChanges writes back the deleted and
    /// changed rows of a block fetched from it.
    /// </summary>
    public class ODBCRecordSetWr
    {
        private readonly DBAccessWr dbAccess;
        private readonly bool readOnly;
        private readonly string tableName;
        private readonly ColumnSet columns;
        private readonly List<object[]> rows;
        private List<string> identityColumns;

        internal ODBCRecordSetWr(DBAccessWr dbAccess, string sql, bool readOnly)
        {
            this.dbAccess = dbAccess;
            this.readOnly = readOnly;
            Match from = Regex.Match(sql, @"\bfrom\s+(\[[^\]]+\]|[\w.#@$]+)", RegexOptions.IgnoreCase);
            tableName = from.Success ? from.Groups[1].Value.Trim('[', ']') : null;
            try
            {
                using (SqlDataReader reader = dbAccess.Command(sql).ExecuteReader())
                {
                    columns = new ColumnSet(reader);
                    rows = new List<object[]>();
                    while (reader.Read())
                    {
                        object[] values = new object[reader.FieldCount];
                        reader.GetValues(values);
                        rows.Add(values);
                    }
                }
            }
            catch (Exception e)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Error, "Query failed: {0} ({1})", e.Message, sql);
            }
        }

        /// <summary>
        /// True when the query failed: the record set holds nothing.
        /// </summary>
        public bool IsNull()
        {
            return rows == null;
        }

        public int GetRecordCount()
        {
            return rows.Count;
        }

        public int GetColumnCount()
        {
            return columns.Names.Length;
        }

        /// <summary>
        /// The name of a column, counted from 0.
        /// </summary>
        public string GetColumnName(int column)
        {
            return columns.Names[column];
        }

        /// <summary>
        /// The text shown for a stored code of a column (counted from 0).
        /// </summary>
        public void AddColumnDisplayValue(int column, string text, int value)
        {
            columns.DisplayTexts[column][value] = text;
        }

        /// <summary>
        /// An empty block of rows with the columns of this record set.
        /// </summary>
        public ODBCRowSetWr CreateRowSet()
        {
            return new ODBCRowSetWr(columns);
        }

        /// <summary>
        /// Fills the block with the rows at positions start … start+count-1. Row i of the block is
        /// position start+i: positions before the first row give empty rows.
        /// </summary>
        public void Fetch(ODBCRowSetWr rowSet, int start, int count)
        {
            rowSet.Rows.Clear();
            for (int position = start; position < start + count && position < rows.Count; position++)
            {
                if (position < 0)
                    rowSet.Rows.Add(new ODBCRowWr(columns, RowState.Empty));
                else
                    rowSet.Rows.Add(new ODBCRowWr(columns, (object[])rows[position].Clone(), RowState.Unchanged));
            }
        }

        /// <summary>
        /// Inserts the rows of a block into the table, by column name; the table fills its
        /// identity column itself.
        /// </summary>
        public void Insert(ODBCRowSetWr rowSet)
        {
            foreach (ODBCRowWr row in rowSet.Rows)
            {
                if (row.State != RowState.Deleted && row.State != RowState.Empty)
                    InsertRow(row);
            }
        }

        /// <summary>
        /// Deletes the rows marked deleted and updates the changed ones, found by the table's
        /// identity column (else its first column).
        /// </summary>
        public void CommitChanges(ODBCRowSetWr rowSet)
        {
            if (readOnly)
                throw new InvalidOperationException("The record set is read-only.");
            List<string> identity = IdentityColumns();
            string key = identity.Count > 0 ? identity[0] : columns.Names[0];
            foreach (ODBCRowWr row in rowSet.Rows)
            {
                SqlCommand command = dbAccess.Command("");
                command.Parameters.AddWithValue("@key", row.Value(key));
                if (row.State == RowState.Deleted)
                {
                    command.CommandText = "DELETE FROM " + Quote(tableName) + " WHERE " + Quote(key) + " = @key";
                }
                else if (row.State == RowState.Modified)
                {
                    List<string> sets = new List<string>();
                    foreach (string name in row.Columns.Names)
                    {
                        if (identity.Contains(name.ToUpperInvariant()) || string.Equals(name, key, StringComparison.OrdinalIgnoreCase))
                            continue;
                        sets.Add(Quote(name) + " = @p" + sets.Count);
                        command.Parameters.AddWithValue("@p" + (sets.Count - 1), row.Value(name));
                    }
                    command.CommandText = "UPDATE " + Quote(tableName) + " SET " + string.Join(", ", sets.ToArray()) + " WHERE " + Quote(key) + " = @key";
                }
                else if (row.State == RowState.Added)
                {
                    InsertRow(row);
                    continue;
                }
                else
                {
                    continue;
                }
                command.ExecuteNonQuery();
            }
        }

        private void InsertRow(ODBCRowWr row)
        {
            if (readOnly)
                throw new InvalidOperationException("The record set is read-only.");
            List<string> identity = IdentityColumns();
            List<string> names = new List<string>();
            List<string> values = new List<string>();
            SqlCommand command = dbAccess.Command("");
            foreach (string name in columns.Names)
            {
                if (identity.Contains(name.ToUpperInvariant()) || row.Columns.IndexOf(name) < 0)
                    continue;
                names.Add(Quote(name));
                values.Add("@p" + values.Count);
                command.Parameters.AddWithValue(values[values.Count - 1], row.Value(name));
            }
            command.CommandText = "INSERT INTO " + Quote(tableName) + " (" + string.Join(", ", names.ToArray()) +
                                  ") VALUES (" + string.Join(", ", values.ToArray()) + ")";
            command.ExecuteNonQuery();
        }

        /// <summary>
        /// The identity columns of the table (upper case), as sp_columns reports them ("int identity").
        /// </summary>
        private List<string> IdentityColumns()
        {
            if (identityColumns == null)
            {
                List<string> found = new List<string>();
                SqlCommand command = dbAccess.Command("sp_columns");
                command.CommandType = System.Data.CommandType.StoredProcedure;
                command.Parameters.AddWithValue("@table_name", tableName);
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        if (Convert.ToString(reader["TYPE_NAME"]).EndsWith("identity", StringComparison.OrdinalIgnoreCase))
                            found.Add(((string)reader["COLUMN_NAME"]).ToUpperInvariant());
                    }
                }
                identityColumns = found;
            }
            return identityColumns;
        }

        private static string Quote(string name)
        {
            return "[" + name.Replace("]", "]]") + "]";
        }
    }
}

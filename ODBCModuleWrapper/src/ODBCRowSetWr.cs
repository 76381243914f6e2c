using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace ODBCModuleWrapper
{
    /// <summary>
    /// A block of rows fetched from a record set (or added to it), with a current row. Deleting
    /// marks a row, so the indexes of the others stay; AcceptChanges drops the deleted rows and
    /// clears the marks once they were written. Travels in the data protocols.
    /// </summary>
    [Serializable]
    public class ODBCRowSetWr
    {
        private readonly ColumnSet columns;
        internal readonly List<ODBCRowWr> Rows = new List<ODBCRowWr>();
        private int current;

        internal ODBCRowSetWr(ColumnSet columns)
        {
            this.columns = columns;
        }

        public int RowCount()
        {
            return Rows.Count;
        }

        public void MoveFirst()
        {
            current = 0;
        }

        public void MoveTo(int index)
        {
            current = index;
        }

        public ODBCRowWr GetCurrentRow()
        {
            return Rows[current];
        }

        public ODBCRowWr GetRowAt(int index)
        {
            return Rows[index];
        }

        /// <summary>
        /// Adds a row whose fields are all null, to be filled and inserted.
        /// </summary>
        public void AddRow()
        {
            Rows.Add(new ODBCRowWr(columns, RowState.Added));
        }

        public void DeleteRow(int index)
        {
            Rows[index].State = RowState.Deleted;
        }

        public void AcceptChanges()
        {
            Rows.RemoveAll(delegate(ODBCRowWr row) { return row.State == RowState.Deleted; });
            foreach (ODBCRowWr row in Rows)
            {
                if (row.State != RowState.Empty)
                    row.State = RowState.Unchanged;
            }
        }
    }

    /// <summary>
    /// The kinds of field values a row hands out. Long is the same as INTEGERTYPE (a 32-bit int).
    /// </summary>
    public enum FieldTypeWr
    {
        INTEGERTYPE,
        DOUBLETYPE,
        DATETYPE,
        STRINGTYPE,
        Long = INTEGERTYPE
    }

    internal enum RowState
    {
        Unchanged,
        Added,
        Modified,
        Deleted,
        /// <summary>A position outside the rows of the query.</summary>
        Empty
    }

    /// <summary>
    /// The columns of a record set: names, kinds and the display texts of coded columns.
    /// </summary>
    [Serializable]
    internal class ColumnSet
    {
        public readonly string[] Names;
        public readonly FieldTypeWr[] Types;
        public readonly Dictionary<int, string>[] DisplayTexts;

        public ColumnSet(SqlDataReader reader)
        {
            Names = new string[reader.FieldCount];
            Types = new FieldTypeWr[reader.FieldCount];
            DisplayTexts = new Dictionary<int, string>[reader.FieldCount];
            for (int i = 0; i < Names.Length; i++)
            {
                Names[i] = reader.GetName(i);
                Types[i] = TypeOf(reader.GetFieldType(i));
                DisplayTexts[i] = new Dictionary<int, string>();
            }
        }

        /// <summary>
        /// The position of a column (name ignoring case), or -1.
        /// </summary>
        public int IndexOf(string name)
        {
            for (int i = 0; i < Names.Length; i++)
            {
                if (string.Equals(Names[i], name, StringComparison.OrdinalIgnoreCase))
                    return i;
            }
            return -1;
        }

        private static FieldTypeWr TypeOf(Type type)
        {
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Boolean:
                case TypeCode.Byte:
                case TypeCode.Int16:
                case TypeCode.Int32:
                case TypeCode.Int64:
                    return FieldTypeWr.INTEGERTYPE;
                case TypeCode.Single:
                case TypeCode.Double:
                case TypeCode.Decimal:
                    return FieldTypeWr.DOUBLETYPE;
                case TypeCode.DateTime:
                    return FieldTypeWr.DATETYPE;
                default:
                    return FieldTypeWr.STRINGTYPE;
            }
        }
    }
}

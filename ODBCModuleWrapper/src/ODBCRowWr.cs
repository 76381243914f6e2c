using System;
using System.Globalization;

namespace ODBCModuleWrapper
{
    /// <summary>
    /// One row of a block. Fields are found by name (ignoring case) or by position counted from 1.
    /// A field is handed out as the kind asked for; a null field gives 0, an empty string or
    /// DateTime.MinValue. A coded column that has display texts is a STRINGTYPE field whose string is
    /// the text of its code; asked for as a number it gives the code.
    /// </summary>
    [Serializable]
    public class ODBCRowWr
    {
        internal readonly ColumnSet Columns;
        private readonly object[] values;
        internal RowState State;

        internal ODBCRowWr(ColumnSet columns, RowState state)
            : this(columns, new object[columns.Names.Length], state)
        {
            for (int i = 0; i < values.Length; i++)
                values[i] = DBNull.Value;
        }

        internal ODBCRowWr(ColumnSet columns, object[] values, RowState state)
        {
            Columns = columns;
            this.values = values;
            State = state;
        }

        public int GetIntField(string name)
        {
            return (int)Get(Index(name), FieldTypeWr.INTEGERTYPE);
        }

        public int GetIntField(int column)
        {
            return (int)Get(column - 1, FieldTypeWr.INTEGERTYPE);
        }

        public double GetDoubleField(int column)
        {
            return (double)Get(column - 1, FieldTypeWr.DOUBLETYPE);
        }

        public object GetFieldObject(string name, FieldTypeWr type)
        {
            return Get(Index(name), type);
        }

        public object GetFieldObject(int column, FieldTypeWr type)
        {
            return Get(column - 1, type);
        }

        public FieldTypeWr GetFieldType(string name)
        {
            return TypeAt(Index(name));
        }

        public FieldTypeWr GetFieldType(int column)
        {
            return TypeAt(column - 1);
        }

        public void SetFieldObject(string name, FieldTypeWr type, object value)
        {
            values[Index(name)] = value ?? DBNull.Value;
            if (State == RowState.Unchanged)
                State = RowState.Modified;
        }

        /// <summary>
        /// The stored value of a field (DBNull for null).
        /// </summary>
        internal object Value(string name)
        {
            return values[Index(name)];
        }

        private int Index(string name)
        {
            int index = Columns.IndexOf(name);
            if (index < 0)
                throw new ArgumentException("No column " + name + " in the row.", "name");
            return index;
        }

        private FieldTypeWr TypeAt(int index)
        {
            return Columns.DisplayTexts[index].Count > 0 ? FieldTypeWr.STRINGTYPE : Columns.Types[index];
        }

        private object Get(int index, FieldTypeWr type)
        {
            object value = values[index];
            bool isNull = value is DBNull;
            switch (type)
            {
                case FieldTypeWr.INTEGERTYPE:
                    return isNull ? 0 : Convert.ToInt32(value, CultureInfo.InvariantCulture);
                case FieldTypeWr.DOUBLETYPE:
                    return isNull ? 0.0 : Convert.ToDouble(value, CultureInfo.InvariantCulture);
                case FieldTypeWr.DATETYPE:
                    return isNull ? DateTime.MinValue : Convert.ToDateTime(value, CultureInfo.InvariantCulture);
                default:
                    if (isNull)
                        return "";
                    string text;
                    if (Columns.DisplayTexts[index].Count > 0 && Columns.Types[index] == FieldTypeWr.INTEGERTYPE &&
                        Columns.DisplayTexts[index].TryGetValue(Convert.ToInt32(value), out text))
                        return text;
                    return Convert.ToString(value, CultureInfo.CurrentCulture);
            }
        }
    }
}

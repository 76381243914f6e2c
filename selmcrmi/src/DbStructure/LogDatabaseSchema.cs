using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using static selmcrmi.FiltersSettings;

namespace selmcrmi.DbStructure
{
    /// <summary>
    /// The schema of the log database (LogDatabase.xml): its tables with their columns, and the
    /// scripts run after a table is created.
    /// </summary>
    public static class SchemaLoader
    {
        public static XmlDocument LogDatabaseSchema
        {
            get
            {
                XmlDocument doc = new XmlDocument();
                lock (Store.Sync)
                    doc.Load(Store.PathOf("LogDatabase.xml"));
                return doc;
            }
        }
    }

    /// <summary>
    /// Reads the tables of a schema: &lt;Table name="T"&gt;&lt;Column name="C" type="…" length="n"
    /// key="1" identity="1" null="0" index="1"/&gt;…&lt;/Table&gt;. Types: ID, int, long, date, time,
    /// dateTime, ShortString (length 255 unless given), LongString. Columns take null values unless
    /// null="0".
    /// </summary>
    public class SchemaParser
    {
        public ArrayList Tables = new ArrayList();

        public void Parse(XmlDocument schema)
        {
            Tables.Clear();
            foreach (XmlElement table in schema.DocumentElement.SelectNodes("Table"))
            {
                TableDefinition definition = new TableDefinition();
                definition.Name = table.GetAttribute("name");
                foreach (XmlElement column in table.SelectNodes("Column"))
                {
                    ColumnDefinition c = new ColumnDefinition();
                    c.Name = column.GetAttribute("name");
                    c.DisplayName = c.Name;
                    c.SchemaTypeName = column.GetAttribute("type");
                    c.FieldType = FieldTypeOf(c.SchemaTypeName);
                    c.HasLength = c.SchemaTypeName == "ShortString";
                    c.Length = column.HasAttribute("length") ? int.Parse(column.GetAttribute("length")) : 255;
                    c.IsPrimaryKey = column.GetAttribute("key") == "1";
                    c.AutoIncrement = column.GetAttribute("identity") == "1";
                    c.AutoIncrementSeed = 1;
                    c.AutoIncrementStep = 1;
                    c.SupportsNullValues = column.GetAttribute("null") != "0";
                    c.Index = column.GetAttribute("index") == "1";
                    definition.Columns.Add(c);
                    definition.ColumnsNameHash[c.Name] = c;
                    definition.ColumnsDisplayHash[c.DisplayName] = c;
                }
                Tables.Add(definition);
            }
        }

        private static FieldType FieldTypeOf(string schemaType)
        {
            switch (schemaType)
            {
                case "ID":
                case "int":
                case "long":
                    return FieldType.Number;
                case "date":
                    return FieldType.Date;
                case "time":
                    return FieldType.Time;
                case "dateTime":
                    return FieldType.DateTime;
                default:
                    return FieldType.String;
            }
        }
    }

    /// <summary>
    /// The SQL run after a table is created (its indexes): &lt;Script table="t"&gt;sql&lt;/Script&gt; in
    /// the log database schema, named by the lower-case table name.
    /// </summary>
    public class SqlScriptsManager
    {
        public List<SqlScript> LoadSqlScripts()
        {
            List<SqlScript> scripts = new List<SqlScript>();
            foreach (XmlElement script in SchemaLoader.LogDatabaseSchema.DocumentElement.SelectNodes("Script"))
                scripts.Add(new SqlScript(script.GetAttribute("table").ToLower(), script.InnerText.Trim()));
            return scripts;
        }
    }

    public class SqlScript
    {
        public string Name;
        public string Sql;

        public SqlScript(string name, string sql)
        {
            Name = name;
            Sql = sql;
        }
    }
}

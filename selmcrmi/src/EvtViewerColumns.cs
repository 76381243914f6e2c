using System;
using System.Collections.Generic;
using System.Xml;

namespace selmcrmi
{
    /// <summary>
    /// The columns of the log browsers' lists, per column type (evtviewercolumns.xml:
    /// &lt;Column type="0" id="..." Visible="1" Index="0" Width="100"/&gt;), read through a cursor.
    /// Changes are kept until SaveUpdates.
    /// </summary>
    public class EvtViewerColumns
    {
        private XmlDocument document = new XmlDocument();
        private List<XmlElement> columns = new List<XmlElement>();
        private int current;

        public EvtViewerColumns()
        {
            lock (Store.Sync)
                document.Load(Store.PathOf("evtviewercolumns.xml"));
        }

        /// <summary>
        /// Goes to the first column of a type; returns its id, "" when the type has none.
        /// </summary>
        public string MoveFirstColumn(int columnType)
        {
            columns.Clear();
            foreach (XmlElement column in document.DocumentElement.SelectNodes("Column"))
                if (column.GetAttribute("type") == columnType.ToString())
                    columns.Add(column);
            current = 0;
            return CurrentId();
        }

        /// <summary>
        /// Goes to the next column; returns its id, "" past the last one.
        /// </summary>
        public string MoveNextColumn()
        {
            if (current < columns.Count)
                current++;
            return CurrentId();
        }

        public void MoveToColumnById(int columnType, string id)
        {
            string found = MoveFirstColumn(columnType);
            while (found != "" && found != id)
                found = MoveNextColumn();
        }

        /// <summary>
        /// A property of the current column; "" when there is none.
        /// </summary>
        public string GetProperty(string name)
        {
            return current < columns.Count ? columns[current].GetAttribute(name) : "";
        }

        public void SetProperty(string name, string value)
        {
            if (current < columns.Count)
                columns[current].SetAttribute(name, value);
        }

        public void SaveUpdates()
        {
            lock (Store.Sync)
                Store.Save(document, Store.PathOf("evtviewercolumns.xml"));
            ConfigurationChanges.UpdateLastChangeDateForModule();
        }

        private string CurrentId()
        {
            return current < columns.Count ? columns[current].GetAttribute("id") : "";
        }
    }
}

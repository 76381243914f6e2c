using System;
using System.Collections;
using System.Xml;

namespace selmcrmi
{
    /// <summary>
    /// Display texts of coded event fields (fieldvalues.xml): for a key "TABLE.FIELD" the list of
    /// texts whose index is the stored code.
    /// </summary>
    public class FieldValuesInfo
    {
        /// <summary>
        /// The texts of a field (key ignores case); an empty list for a field with none.
        /// </summary>
        public ArrayList GetTexts(string key)
        {
            ArrayList texts = new ArrayList();
            XmlDocument doc = new XmlDocument();
            lock (Store.Sync)
                doc.Load(Store.PathOf("fieldvalues.xml"));
            foreach (XmlElement field in doc.DocumentElement.SelectNodes("Field"))
            {
                if (String.Equals(field.GetAttribute("name"), key, StringComparison.OrdinalIgnoreCase))
                {
                    foreach (XmlElement text in field.SelectNodes("Text"))
                        texts.Add(text.InnerText);
                }
            }
            return texts;
        }
    }
}

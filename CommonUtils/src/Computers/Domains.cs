using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace CommonUtils.Computers
{
    /// <summary>
    /// The computers found so far, each with its domain, kept in toolcfg_computers.xml:
    /// &lt;domains&gt;&lt;computer name="PC1" domain="WORKGROUP"/&gt;...&lt;/domains&gt;.
    /// </summary>
    [XmlRoot("domains")]
    public class Domains
    {
        [XmlElement("computer")]
        public List<Computer> Computers = new List<Computer>();

        /// <summary>
        /// A missing file gives an empty list.
        /// </summary>
        public static Domains LoadFromFile(string path)
        {
            if (!File.Exists(path))
                return new Domains();
            using (FileStream stream = File.OpenRead(path))
            {
                return (Domains)new XmlSerializer(typeof(Domains)).Deserialize(stream);
            }
        }

        public void SaveToFile(string path)
        {
            using (FileStream stream = File.Create(path))
            {
                new XmlSerializer(typeof(Domains)).Serialize(stream, this);
            }
        }

        public List<Computer> GetAllComputers()
        {
            return Computers;
        }
    }

    public class Computer
    {
        [XmlAttribute("name")]
        public string Name;

        [XmlAttribute("domain")]
        public string Domain;
    }
}

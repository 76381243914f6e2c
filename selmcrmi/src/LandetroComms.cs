using System;
using System.Xml;

namespace selmcrmi
{
    /// <summary>
    /// The SMS transport settings (landetrocomms.xml), a file that the SMS library reads itself:
    /// &lt;Configuration&gt;&lt;Option name="selectedservice" value="..."/&gt;&lt;/Configuration&gt;.
    /// </summary>
    public class LandetroComms
    {
        private CommsConfiguration configuration;

        public string GetXMLPath()
        {
            return Store.PathOf("landetrocomms.xml");
        }

        public CommsConfiguration Configuration
        {
            get
            {
                if (configuration == null)
                    configuration = new CommsConfiguration(GetXMLPath());
                return configuration;
            }
        }
    }

    /// <summary>
    /// The options of the SMS transport file, read through a cursor.
    /// </summary>
    public class CommsConfiguration
    {
        private XmlDocument document = new XmlDocument();
        private XmlElement option;

        internal CommsConfiguration(string path)
        {
            lock (Store.Sync)
                document.Load(path);
        }

        public bool MoveToOptionByName(string name)
        {
            option = null;
            foreach (XmlElement candidate in document.DocumentElement.SelectNodes("Option"))
                if (candidate.GetAttribute("name") == name)
                    option = candidate;
            return option != null;
        }

        /// <summary>
        /// An attribute of the current option; "" when it is missing.
        /// </summary>
        public string GetOptionAttribute(string name)
        {
            return option != null ? option.GetAttribute(name) : "";
        }
    }
}

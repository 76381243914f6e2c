using System;
using System.IO;
using System.Reflection;
using System.Xml;

namespace selmcrmi
{
    /// <summary>
    /// Where the programs live and keep their data. HomeFolder is the folder of the assemblies;
    /// the other values come from crmiini.xml beside them (the file GarreNo reads too):
    /// &lt;Initialization&gt;&lt;DataFolder&gt;%HOME_FOLDER%\Data&lt;/DataFolder&gt;...&lt;/Initialization&gt;.
    /// </summary>
    public class GlobalConfig
    {
        private static readonly string homeFolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

        /// <summary>
        /// The crmiini.xml that is read; tests point it at a copy that names a temporary data folder.
        /// </summary>
        public static string IniFile = Path.Combine(homeFolder, "crmiini.xml");

        private string dataFolder;
        private string debugFolder;
        private bool debug;
        private string buildNumber;
        private string languageId;

        public GlobalConfig()
        {
            dataFolder = Read("DataFolder", @"%HOME_FOLDER%\Data").Replace('\\', Path.DirectorySeparatorChar);
            debugFolder = Read("DebugFolder", @"%HOME_FOLDER%\DebugLogs").Replace('\\', Path.DirectorySeparatorChar);
            debug = Read("Debug", "0") == "1";
            buildNumber = Read("BuildNumber", "0");
            languageId = Read("LanguageId", "1033");
        }

        public string HomeFolder
        {
            get { return homeFolder; }
        }

        public string DataFolder
        {
            get { return dataFolder; }
        }

        public string DebugFolder
        {
            get { return debugFolder; }
        }

        public bool Debug
        {
            get { return debug; }
        }

        public string BuildNumber
        {
            get { return buildNumber; }
        }

        public string LanguageId
        {
            get { return languageId; }
        }

        /// <summary>
        /// The product's registry key under HKLM.
        /// </summary>
        public static string RegKey
        {
            get { return Read("RegKey", @"SOFTWARE\LANDETRO\EventsManager"); }
        }

        /// <summary>
        /// A value of crmiini.xml with %HOME_FOLDER% expanded.
        /// </summary>
        private static string Read(string name, string fallback)
        {
            string value = fallback;
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(IniFile);
                XmlNode node = doc.SelectSingleNode("Initialization/" + name);
                if (node != null)
                    value = node.InnerText.Trim();
            }
            catch (IOException)
            {
            }
            return value.Replace("%HOME_FOLDER%", homeFolder);
        }
    }
}

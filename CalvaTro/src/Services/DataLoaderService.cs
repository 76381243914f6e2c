using System;
using System.IO;
using System.Xml.Serialization;
using GarreNo;

namespace CalvaTro.Services
{
    /// <summary>
    /// Service to load the framework configuration file
    /// </summary>
    public class DataLoaderService
    {
        /// <summary>
        /// Loads the framework configuration.
        /// </summary>
        /// <param name="fileName">The configuration file.</param>
        /// <param name="settings">The settings read, null on failure.</param>
        /// <returns>True if the file was read, false if it is missing or not valid.</returns>
        public bool LoadData(string fileName, out Settings settings)
        {
            settings = null;
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(Settings));
                using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                {
                    settings = (Settings)serializer.Deserialize(stream);
                }

                return settings.Configuration != null;
            }
            catch (Exception ex)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Error, "Failed to load the configuration file {0}: {1}", fileName, ex.Message);
                settings = null;
                return false;
            }
        }
    }
}

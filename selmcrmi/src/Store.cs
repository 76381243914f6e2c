using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace selmcrmi
{
    /// <summary>
    /// The files of the store: plain XML under GlobalConfig.DataFolder, read on every call so that
    /// each instance (and each process) sees what another one saved. One lock guards all of them.
    /// Name/value files look like
    /// &lt;Store&gt;&lt;Module name="m"&gt;&lt;Value name="k"&gt;text&lt;/Value&gt;&lt;/Module&gt;&lt;/Store&gt;.
    /// </summary>
    internal static class Store
    {
        internal static readonly object Sync = new object();

        private static readonly Dictionary<Type, XmlSerializer> serializers = new Dictionary<Type, XmlSerializer>();

        internal static string PathOf(string file)
        {
            return Path.Combine(new GlobalConfig().DataFolder, file);
        }

        /// <summary>
        /// Every module of a name/value file, in file order (a module name may repeat).
        /// </summary>
        internal static List<KeyValuePair<string, Dictionary<string, string>>> ReadModules(string file)
        {
            List<KeyValuePair<string, Dictionary<string, string>>> modules = new List<KeyValuePair<string, Dictionary<string, string>>>();
            string path = PathOf(file);
            lock (Sync)
            {
                if (!File.Exists(path))
                    return modules;
                XmlDocument doc = new XmlDocument();
                doc.Load(path);
                foreach (XmlElement module in doc.DocumentElement.SelectNodes("Module"))
                {
                    Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    foreach (XmlElement value in module.SelectNodes("Value"))
                        values[value.GetAttribute("name")] = value.InnerText;
                    modules.Add(new KeyValuePair<string, Dictionary<string, string>>(module.GetAttribute("name"), values));
                }
            }
            return modules;
        }

        /// <summary>
        /// The values of one module; empty, never null, when the module or the file is missing.
        /// </summary>
        internal static Dictionary<string, string> ReadModule(string file, string module)
        {
            foreach (KeyValuePair<string, Dictionary<string, string>> m in ReadModules(file))
                if (String.Equals(m.Key, module, StringComparison.OrdinalIgnoreCase))
                    return m.Value;
            return new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        }

        internal static string ReadValue(string file, string module, string name)
        {
            string value;
            return ReadModule(file, module).TryGetValue(name, out value) ? value : "";
        }

        /// <summary>
        /// Sets the given values of one module (others stay), creating the file or module if needed.
        /// </summary>
        internal static void WriteValues(string file, string module, IDictionary<string, string> values)
        {
            string path = PathOf(file);
            lock (Sync)
            {
                XmlDocument doc = new XmlDocument();
                if (File.Exists(path))
                    doc.Load(path);
                else
                    doc.AppendChild(doc.CreateElement("Store"));
                XmlElement moduleNode = null;
                foreach (XmlElement m in doc.DocumentElement.SelectNodes("Module"))
                    if (String.Equals(m.GetAttribute("name"), module, StringComparison.OrdinalIgnoreCase))
                    {
                        moduleNode = m;
                        break;
                    }
                if (moduleNode == null)
                {
                    moduleNode = doc.CreateElement("Module");
                    moduleNode.SetAttribute("name", module);
                    doc.DocumentElement.AppendChild(moduleNode);
                }
                foreach (KeyValuePair<string, string> pair in values)
                {
                    XmlElement valueNode = null;
                    foreach (XmlElement v in moduleNode.SelectNodes("Value"))
                        if (String.Equals(v.GetAttribute("name"), pair.Key, StringComparison.OrdinalIgnoreCase))
                            valueNode = v;
                    if (valueNode == null)
                    {
                        valueNode = doc.CreateElement("Value");
                        valueNode.SetAttribute("name", pair.Key);
                        moduleNode.AppendChild(valueNode);
                    }
                    valueNode.InnerText = pair.Value ?? "";
                }
                Save(doc, path);
            }
        }

        internal static void Save(XmlDocument doc, string path)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            using (XmlWriter writer = XmlWriter.Create(path, settings))
                doc.Save(writer);
        }

        /// <summary>
        /// A list of entities kept in one file through XmlSerializer; empty when the file is missing.
        /// </summary>
        internal static List<T> ReadList<T>(string file)
        {
            string path = PathOf(file);
            lock (Sync)
            {
                if (!File.Exists(path))
                    return new List<T>();
                using (FileStream stream = File.OpenRead(path))
                    return (List<T>)SerializerOf(typeof(List<T>)).Deserialize(stream);
            }
        }

        internal static void WriteList<T>(string file, List<T> items)
        {
            string path = PathOf(file);
            lock (Sync)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                using (FileStream stream = File.Create(path))
                    SerializerOf(typeof(List<T>)).Serialize(stream, items);
            }
        }

        /// <summary>
        /// Reads a list, lets the change run on it and writes it back, all under the lock.
        /// </summary>
        internal static void Update<T>(string file, Action<List<T>> change)
        {
            lock (Sync)
            {
                List<T> items = ReadList<T>(file);
                change(items);
                WriteList(file, items);
            }
            ConfigurationChanges.UpdateLastChangeDateForModule();
        }

        /// <summary>
        /// The next free id of a list: one more than the highest in use.
        /// </summary>
        internal static int NextId<T>(List<T> items) where T : IStored
        {
            int next = 1;
            foreach (T item in items)
                next = Math.Max(next, item.Id + 1);
            return next;
        }

        /// <summary>
        /// Stores a new item under the next free id, which is also set on the given object.
        /// </summary>
        internal static void Add<T>(string file, T item) where T : IStored
        {
            Update<T>(file, delegate(List<T> items)
            {
                item.Id = NextId(items);
                items.Add(item);
            });
        }

        /// <summary>
        /// Replaces the stored item of the same id; the list stays as it is when there is none.
        /// </summary>
        internal static void Replace<T>(string file, T item) where T : IStored
        {
            Update<T>(file, delegate(List<T> items)
            {
                int index = items.FindIndex(delegate(T stored) { return stored.Id == item.Id; });
                if (index >= 0)
                    items[index] = item;
            });
        }

        internal static void Remove<T>(string file, int id) where T : IStored
        {
            Update<T>(file, delegate(List<T> items)
            {
                items.RemoveAll(delegate(T stored) { return stored.Id == id; });
            });
        }

        private static XmlSerializer SerializerOf(Type type)
        {
            lock (serializers)
            {
                XmlSerializer serializer;
                if (!serializers.TryGetValue(type, out serializer))
                    serializers[type] = serializer = new XmlSerializer(type);
                return serializer;
            }
        }
    }

    /// <summary>
    /// An item of a list file, known by the id the store gives it.
    /// </summary>
    internal interface IStored
    {
        int Id { get; set; }
    }
}

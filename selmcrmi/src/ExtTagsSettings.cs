using System;
using System.Collections.Generic;

namespace selmcrmi.ExtTagsSettings
{
    /// <summary>
    /// Names of the extended tags of events (exttags.xml); the database may hold more.
    /// </summary>
    public class ExtTagsManager
    {
        public List<ExtTagData> LoadExtTags()
        {
            return Store.ReadList<ExtTagData>("exttags.xml");
        }
    }

    /// <summary>
    /// An extended tag: its name and its two-digit number (Hash), e.g. "05".
    /// </summary>
    public class ExtTagData
    {
        public string Name { get; set; }
        public string Hash { get; set; }
    }
}

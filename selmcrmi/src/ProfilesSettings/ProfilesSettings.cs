using System;
using System.Collections.Generic;

namespace selmcrmi.ProfilesSettings
{
    /// <summary>
    /// Scanning profiles in their folders (profilefolders.xml, profiles.xml) and the action
    /// profiles that say what is done with events of each alert level (actionprofiles.xml).
    /// </summary>
    public class ProfilesManager
    {
        private const string FoldersFile = "profilefolders.xml";
        private const string ProfilesFile = "profiles.xml";
        private const string ActionsFile = "actionprofiles.xml";

        public List<ProfileFolder> GetProfileFolders()
        {
            return Store.ReadList<ProfileFolder>(FoldersFile);
        }

        public List<Profile> GetProfiles(int folderId)
        {
            return Store.ReadList<Profile>(ProfilesFile).FindAll(delegate(Profile p) { return p.FolderId == folderId; });
        }

        /// <summary>
        /// The default action profiles (&lt;!Critical!&gt; to &lt;!Noise!&gt;), in stored order.
        /// </summary>
        public List<ActionProfile> GetConfigActionProfiles()
        {
            return Store.ReadList<ActionProfile>(ActionsFile).FindAll(delegate(ActionProfile p) { return p.IsDefaultProfile == 1; });
        }

        /// <summary>
        /// The action profile of that name, or null.
        /// </summary>
        public ActionProfile GetActionProfileByName(string name)
        {
            return Store.ReadList<ActionProfile>(ActionsFile).Find(delegate(ActionProfile p) { return p.Name == name; });
        }

        public void AddActionProfile(ActionProfile profile)
        {
            Store.Add(ActionsFile, profile);
        }

        public void UpdateActionProfile(ActionProfile profile)
        {
            Store.Replace(ActionsFile, profile);
        }
    }

    public class ProfileFolder
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int Priority { get; set; }
    }

    public class Profile
    {
        public int Id { get; set; }
        public int FolderId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public int Priority { get; set; }
        public ProfileType Type { get; set; }
    }

    /// <summary>
    /// What a profile watches. The mt* names are older names of the same three kinds.
    /// </summary>
    public enum ProfileType
    {
        Windows = 0,
        W3C = 1,
        Syslog = 2,
        mtThreshold = Windows,
        mtRange = W3C,
        mtIntervals = Syslog
    }

    /// <summary>
    /// What is done with an event of one alert level: archive it, alert users and groups, run a file.
    /// </summary>
    public class ActionProfile : IStored
    {
        public int Id { get; set; }
        public string Name { get; set; }
        /// <summary>1 for the six default profiles of the alert levels.</summary>
        public int IsDefaultProfile { get; set; }
        public bool Archive { get; set; }
        public bool SendEmailNotification { get; set; }
        public List<int> EmailNotificationGroups { get; set; }
        public List<int> EmailNotificationUsers { get; set; }
        public bool SendNetMessage { get; set; }
        public List<int> NetMessageGroups { get; set; }
        public List<int> NetMessageUsers { get; set; }
        public bool SendSMSNotification { get; set; }
        public List<int> SmsMessageGroups { get; set; }
        public List<int> SmsMessageUsers { get; set; }
        public bool RunFile { get; set; }
        public string RunFilePath { get; set; }

        public ActionProfile()
        {
            EmailNotificationGroups = new List<int>();
            EmailNotificationUsers = new List<int>();
            NetMessageGroups = new List<int>();
            NetMessageUsers = new List<int>();
            SmsMessageGroups = new List<int>();
            SmsMessageUsers = new List<int>();
        }
    }
}

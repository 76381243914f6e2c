using System;
using System.Collections.Generic;

namespace selmcrmi.UsersSettings
{
    /// <summary>
    /// The users that alerts go to and their groups (users.xml, usergroups.xml).
    /// </summary>
    public class UsersManager
    {
        private const string UsersFile = "users.xml";
        private const string GroupsFile = "usergroups.xml";

        public List<Group> GetGroups()
        {
            return Store.ReadList<Group>(GroupsFile);
        }

        public Group GetGroupById(int id)
        {
            return GetGroups().Find(delegate(Group g) { return g.Id == id; });
        }

        /// <summary>
        /// The group of that name (ignoring case), or null.
        /// </summary>
        public Group GetGroupByName(string name)
        {
            return GetGroups().Find(delegate(Group g) { return String.Equals(g.Name, name, StringComparison.OrdinalIgnoreCase); });
        }

        public void AddGroup(Group group)
        {
            Store.Add(GroupsFile, group);
        }

        public void UpdateGroup(Group group)
        {
            Store.Replace(GroupsFile, group);
        }

        /// <summary>
        /// Deletes a group; its users stay, without it.
        /// </summary>
        public void DeleteGroup(Group group)
        {
            Store.Update<User>(UsersFile, delegate(List<User> users)
            {
                foreach (User user in users)
                    if (user.Groups != null)
                        user.Groups.Remove(group.Id);
            });
            Store.Remove<Group>(GroupsFile, group.Id);
        }

        public List<User> GetUsers()
        {
            return Store.ReadList<User>(UsersFile);
        }

        public List<User> GetUsersByGroup(int groupId)
        {
            return GetUsers().FindAll(delegate(User u) { return u.Groups != null && u.Groups.Contains(groupId); });
        }

        /// <summary>
        /// The user of that name (ignoring case), or null.
        /// </summary>
        public User GetUserByName(string name)
        {
            return GetUsers().Find(delegate(User u) { return String.Equals(u.Name, name, StringComparison.OrdinalIgnoreCase); });
        }

        public void AddUser(User user)
        {
            Store.Add(UsersFile, user);
        }

        public void UpdateUser(User user)
        {
            Store.Replace(UsersFile, user);
        }

        public void DeleteUser(User user)
        {
            Store.Remove<User>(UsersFile, user.Id);
        }
    }

    public class Group : IStored
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
    }

    /// <summary>
    /// A user, where alerts reach them, and by which channel in and out of working hours.
    /// </summary>
    public class User : IStored
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string EmailAddress { get; set; }
        public string MobileNumber { get; set; }
        /// <summary>Network popup targets, separated by ';'.</summary>
        public string NetworkMessage { get; set; }
        /// <summary>Working hours in the NormalOpTimeEncoder format.</summary>
        public string WorkingHours { get; set; }
        /// <summary>Ids of the user's groups.</summary>
        public List<int> Groups { get; set; }
        public bool SendEmailWorkingHours { get; set; }
        public bool SendEmailNotWorkingHours { get; set; }
        public bool NetSendWorkingHours { get; set; }
        public bool NetSendNotWorkingHours { get; set; }
        public bool SendSMSWorkingHours { get; set; }
        public bool SendSMSNotWorkingHours { get; set; }

        public User()
        {
            Groups = new List<int>();
        }
    }
}

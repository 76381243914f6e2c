using System;
using System.Collections.Generic;

namespace selmcrmi.ComputersSettings
{
    /// <summary>
    /// Groups of computers and their computers (computergroups.xml, computers.xml). Ids are given by
    /// the store; every call goes through the store's lock, so managers may be used from any thread.
    /// </summary>
    public class ComputersManager
    {
        private const string GroupsFile = "computergroups.xml";
        private const string ComputersFile = "computers.xml";

        /// <summary>
        /// The groups (they are not nested: parentId 0 is the root that holds them all).
        /// </summary>
        public List<ComputerGroupInfo> GetComputersGroups(int parentId)
        {
            return Store.ReadList<ComputerGroupInfo>(GroupsFile);
        }

        public ComputerGroupInfo GetGroup(int id)
        {
            return Store.ReadList<ComputerGroupInfo>(GroupsFile).Find(delegate(ComputerGroupInfo g) { return g.Id == id; });
        }

        /// <summary>
        /// The group of that name (ignoring case), or null.
        /// </summary>
        public ComputerGroupInfo GetGroupByName(string name)
        {
            return Store.ReadList<ComputerGroupInfo>(GroupsFile).Find(delegate(ComputerGroupInfo g) { return String.Equals(g.Name, name, StringComparison.OrdinalIgnoreCase); });
        }

        /// <summary>
        /// Stores a new group under the next free id, which is also set on the given object.
        /// </summary>
        public void AddGroup(ComputerGroupInfo group)
        {
            Store.Add(GroupsFile, group);
        }

        public void UpdateGroup(ComputerGroupInfo group)
        {
            Store.Replace(GroupsFile, group);
        }

        /// <summary>
        /// Deletes a group with its computers.
        /// </summary>
        public void DeleteGroup(int id)
        {
            Store.Update<ComputerInfo>(ComputersFile, delegate(List<ComputerInfo> computers)
            {
                computers.RemoveAll(delegate(ComputerInfo c) { return c.GroupId == id; });
            });
            Store.Remove<ComputerGroupInfo>(GroupsFile, id);
        }

        /// <summary>
        /// The computers of a group; -1 gives the computers of every group.
        /// </summary>
        public List<ComputerInfo> GetComputers(int groupId)
        {
            List<ComputerInfo> computers = Store.ReadList<ComputerInfo>(ComputersFile);
            if (groupId != -1)
                computers.RemoveAll(delegate(ComputerInfo c) { return c.GroupId != groupId; });
            return computers;
        }

        public List<ComputerInfo> GetAllComputers()
        {
            return GetComputers(-1);
        }

        public ComputerInfo GetComputerById(int id)
        {
            return Store.ReadList<ComputerInfo>(ComputersFile).Find(delegate(ComputerInfo c) { return c.Id == id; });
        }

        /// <summary>
        /// The computer of that name (ignoring case), or null.
        /// </summary>
        public ComputerInfo GetComputerByName(string name)
        {
            return Store.ReadList<ComputerInfo>(ComputersFile).Find(delegate(ComputerInfo c) { return String.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase); });
        }

        /// <summary>
        /// Stores a new computer under the next free id, which is also set on the given object.
        /// </summary>
        public void AddComputer(ComputerInfo computer)
        {
            Store.Add(ComputersFile, computer);
        }

        public void UpdateComputer(ComputerInfo computer)
        {
            Store.Replace(ComputersFile, computer);
        }

        public void DeleteComputer(int id)
        {
            Store.Remove<ComputerInfo>(ComputersFile, id);
        }
    }

    /// <summary>
    /// A group of computers and the scan settings its computers inherit.
    /// </summary>
    public class ComputerGroupInfo : IStored
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool Enabled { get; set; }
        /// <summary>Seconds between scans.</summary>
        public int ScanFrequency { get; set; }
        public DateTime NextScan { get; set; }
        /// <summary>Working hours in the NormalOpTimeEncoder format.</summary>
        public string NormalOperationTime { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public List<int> WindowsEventsLogs { get; set; }
        public bool WindowsPurgeEvents { get; set; }
        public bool WindowsArchiveAllEvents { get; set; }
        public List<string> W3CFolders { get; set; }
        public bool W3cPurgeEvents { get; set; }
        public bool W3cArchiveAll { get; set; }
        public bool SyslogProcessEvents { get; set; }
        public bool SyslogArchiveAll { get; set; }
        public List<int> Profiles { get; set; }
        public AuditPolicy AuditPolicy { get; set; }

        public ComputerGroupInfo()
        {
            WindowsEventsLogs = new List<int>();
            W3CFolders = new List<string>();
            Profiles = new List<int>();
            AuditPolicy = new AuditPolicy();
        }
    }

    /// <summary>
    /// A computer; the *Inherit* flags take the values of its group instead of its own.
    /// </summary>
    public class ComputerInfo : IStored
    {
        public int Id { get; set; }
        public int GroupId { get; set; }
        public string Name { get; set; }
        public bool Enabled { get; set; }
        /// <summary>Where the last scan stopped (ScanState as SOAP text).</summary>
        public string ScanInfo { get; set; }
        public bool InheritCredentials { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public bool WindowsEventsInheritSettings { get; set; }
        public List<int> WindowsEventsLogs { get; set; }
        public bool WindowsPurgeEvents { get; set; }
        public bool WindowsArchiveAllEvents { get; set; }
        public bool W3cInheritSettings { get; set; }
        public bool InheritW3CFolders { get; set; }
        public List<string> W3CFolders { get; set; }
        public bool W3cPurgeEvents { get; set; }
        public bool W3cArchiveAll { get; set; }
        public bool SyslogInheritSettings { get; set; }
        public bool SyslogProcessEvents { get; set; }
        public bool SyslogArchiveAll { get; set; }
        public List<int> Profiles { get; set; }

        public ComputerInfo()
        {
            WindowsEventsLogs = new List<int>();
            W3CFolders = new List<string>();
            Profiles = new List<int>();
        }
    }

    /// <summary>
    /// Which audit categories a group's computers audit.
    /// </summary>
    public class AuditPolicy
    {
        public AuditFlags AccountLogon { get; set; }
        public AuditFlags DirectoryServicesAccess { get; set; }
        public AuditFlags AccountManagement { get; set; }
        public AuditFlags LogonEvents { get; set; }
        public AuditFlags ObjectAccess { get; set; }
        public AuditFlags PolicyChange { get; set; }
        public AuditFlags PrivilegeUse { get; set; }
        public AuditFlags ProcessTracking { get; set; }
        public AuditFlags SystemEvents { get; set; }

        public AuditPolicy()
        {
            AccountLogon = new AuditFlags();
            DirectoryServicesAccess = new AuditFlags();
            AccountManagement = new AuditFlags();
            LogonEvents = new AuditFlags();
            ObjectAccess = new AuditFlags();
            PolicyChange = new AuditFlags();
            PrivilegeUse = new AuditFlags();
            ProcessTracking = new AuditFlags();
            SystemEvents = new AuditFlags();
        }
    }

    /// <summary>
    /// Audit of successes and failures of one category.
    /// </summary>
    public class AuditFlags
    {
        public bool Success { get; set; }
        public bool Failure { get; set; }
    }
}

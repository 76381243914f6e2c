/*
 * Checks the selmcrmi settings managers against the defaults of a fresh store and against their
 * own writes, inside the temporary store that TempStore sets up. Most tests write through one
 * manager object and read back through a new one. They cover computers and groups, users and
 * groups, action and scanning profiles, filters and their lines, log table definitions, viewer
 * columns, status panels and W3C scan statistics. Several checks show that name lookups ignore
 * case, and what a delete takes with it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using selmcrmi;
using selmcrmi.ComputersSettings;
using selmcrmi.DbStructure;
using selmcrmi.PannelSettings;
using selmcrmi.ProfilesSettings;
using selmcrmi.UsersSettings;
using selmcrmi.W3CScanStats;
using Xunit;
using static selmcrmi.FiltersSettings;

namespace Selmcrmi.Tests
{
    public class ManagersTests : TempStore
    {
        [Fact]
        public void GroupAndItsComputersRoundTripAndGoTogether()
        {
            ComputersManager manager = new ComputersManager();
            // A new store holds a single group, Default Group, and the added group gets id 2.
            Assert.Equal("Default Group", Assert.Single(manager.GetComputersGroups(0)).Name);
            ComputerGroupInfo group = new ComputerGroupInfo();
            group.Name = "Web";
            group.W3CFolders.Add(@"C:\inetpub\logs");
            group.AuditPolicy.LogonEvents.Failure = true;
            manager.AddGroup(group);
            // Looking up web finds Web, so group names match regardless of case; the folder list
            // and audit flag come back as they were set.
            group = new ComputersManager().GetGroupByName("web");
            Assert.Equal(2, group.Id);
            Assert.Equal(@"C:\inetpub\logs", Assert.Single(group.W3CFolders));
            Assert.True(group.AuditPolicy.LogonEvents.Failure);
            foreach (string name in new[] { "web1", "web2" })
            {
                ComputerInfo computer = new ComputerInfo();
                computer.Name = name;
                computer.GroupId = group.Id;
                manager.AddComputer(computer);
            }
            ComputerInfo other = new ComputerInfo();
            other.Name = "db1";
            other.GroupId = 1;
            manager.AddComputer(other);
            // Two computers are in Web and one is in group 1, three in all.
            Assert.Equal(2, new ComputersManager().GetComputers(group.Id).Count);
            Assert.Equal(3, new ComputersManager().GetAllComputers().Count);

            new ComputersManager().DeleteGroup(group.Id);
            Assert.Null(new ComputersManager().GetGroup(group.Id));
            // After the delete, GetComputers(-1) returns db1 alone, so web1 and web2 went with
            // their group.
            Assert.Equal("db1", Assert.Single(new ComputersManager().GetComputers(-1)).Name);
        }

        [Fact]
        public void ComputerIsFoundByNameAfterAddComputerAndUpdated()
        {
            ComputerInfo computer = new ComputerInfo();
            computer.Name = "SERVER1";
            computer.GroupId = 1;
            computer.WindowsEventsLogs.Add(3);
            new ComputersManager().AddComputer(computer);
            // GetComputerByName ignores case, and the added computer's event log list comes back.
            ComputerInfo found = new ComputersManager().GetComputerByName("server1");
            Assert.Equal(3, Assert.Single(found.WindowsEventsLogs));
            found.ScanInfo = "<state/>";
            // UpdateComputer stores the new ScanInfo under the computer's Id, which
            // GetComputerById reads back.
            new ComputersManager().UpdateComputer(found);
            Assert.Equal("<state/>", new ComputersManager().GetComputerById(found.Id).ScanInfo);
            Assert.Null(new ComputersManager().GetComputerByName("server2"));
            new ComputersManager().DeleteComputer(found.Id);
            // The store held no computers before SERVER1 was added, so deleting it leaves the list
            // empty.
            Assert.Empty(new ComputersManager().GetAllComputers());
        }

        [Fact]
        public void UsersBelongToGroupsUntilTheGroupIsDeleted()
        {
            UsersManager manager = new UsersManager();
            Assert.NotNull(manager.GetUserByName("EventsManagerAdministrator"));
            Group group = new Group();
            group.Name = "Operators";
            manager.AddGroup(group);
            group = manager.GetGroupByName("Operators");
            User user = new User();
            user.Name = "ann";
            user.Groups = new List<int> { group.Id };
            manager.AddUser(user);
            Assert.Equal("ann", Assert.Single(new UsersManager().GetUsersByGroup(group.Id)).Name);
            // DeleteGroup removes the group from each user's Groups but keeps the users
            // themselves.
            new UsersManager().DeleteGroup(group);
            Assert.Null(new UsersManager().GetGroupById(group.Id));
            Assert.Empty(new UsersManager().GetUserByName("ann").Groups);
            new UsersManager().DeleteUser(user);
            Assert.Null(new UsersManager().GetUserByName("ann"));
        }

        [Fact]
        public void DefaultActionProfilesComeInLevelOrderAndKeepTheirChanges()
        {
            ProfilesManager manager = new ProfilesManager();
            List<ActionProfile> profiles = manager.GetConfigActionProfiles();
            Assert.Equal(new[] { "<!Critical!>", "<!High!>", "<!Medium!>", "<!Low!>", "<!Unclassified!>", "<!Noise!>" },
                profiles.ConvertAll(delegate(ActionProfile p) { return p.Name; }));
            // Index 0 is <!Critical!>, the profile the changes are made to.
            profiles[0].SendEmailNotification = true;
            profiles[0].EmailNotificationGroups.Add(1);
            // UpdateActionProfile stores the notification flag and the group list, and both read
            // back by name.
            manager.UpdateActionProfile(profiles[0]);
            ActionProfile critical = new ProfilesManager().GetActionProfileByName("<!Critical!>");
            Assert.True(critical.SendEmailNotification);
            Assert.Equal(1, Assert.Single(critical.EmailNotificationGroups));
            // <!Unclassified!> archives by default.
            Assert.True(new ProfilesManager().GetActionProfileByName("<!Unclassified!>").Archive);
            // A new store has exactly one scanning profile folder.
            List<Profile> scanning = manager.GetProfiles(Assert.Single(manager.GetProfileFolders()).Id);
            Assert.Equal(ProfileType.mtRange, scanning.Find(delegate(Profile p) { return p.Type == ProfileType.W3C; }).Type);
        }

        [Fact]
        public void FilterWithItsLinesIsSavedAndReadBack()
        {
            FiltersSettings settings = new FiltersSettings();
            Filter filter = new Filter();
            filter.Name = "errors";
            filter.GroupId = 3;
            filter.IsViewer = true;
            FilterLine line = new FilterLine();
            line.SqlFieldName = "TYPE";
            line.FieldOperator = FieldOperator.Equal;
            line.FieldType = FieldType.Number;
            line.LineLinkOperator = LineLinkOperator.AND;
            line.Value = "1";
            filter.Lines.Add(line);
            settings.AddFilter(filter);
            // AddFilter sets the new filter's Id on the object passed in.
            Assert.NotEqual(0, filter.Id);

            FilterLineCollection lines = new FiltersSettings().GetFilterLines(filter.Id);
            Assert.Equal("TYPE", lines.Lines[0].SqlFieldName);
            Assert.Equal(FieldOperator.Equals, lines.Lines[0].FieldOperator);
            Assert.Equal(LineLinkOperator.And, lines.Lines[0].LineLinkOperator);
            // Each line read back carries the id of its filter.
            Assert.Equal(filter.Id, lines.Lines[0].IdFilter);
            Assert.Equal("errors", ((Filter)Assert.Single(new FiltersSettings().GetViewerFiltersByGroup(3))).Name);
            // A viewer filter is listed among its group's viewer filters and not among its colour
            // filters.
            Assert.Empty(new FiltersSettings().GetColorFiltersByGroup(3));

            lines.Add(new FilterLine());
            // UpdateLines stores the whole collection for the filter, so the added empty line
            // makes two.
            settings.UpdateLines(lines, filter.Id);
            Assert.Equal(2, new FiltersSettings().GetFilterById(filter.Id).Lines.Count);
            settings.DeleteFilter(filter);
            // DeleteFilter removes the lines too; reading them afterwards gives an empty
            // collection.
            Assert.Equal(0, new FiltersSettings().GetFilterLines(filter.Id).Count);
        }

        [Fact]
        public void LogTablesOfEachLogTypeAndTheirTableDefinitions()
        {
            DbStructureInfo info = new DbStructureInfo();
            Assert.Equal(6, info.GetLogTablesInfo(LogType.NtLog).Count);
            Assert.Equal("SYSLOG_MESSAGES", ((LogTableInfo)Assert.Single(info.GetLogTablesInfo(LogType.EventManager))).TableName);
            Assert.Equal("W3C", ((LogTableInfo)Assert.Single(info.GetLogTablesInfo(LogType.WindowsEventLog))).LogName);
            Assert.Single(info.GetLogTablesInfo(LogType.ActivityHistory));

            LogTableInfo custom = new LogTableInfo();
            custom.LogName = "Custom One";
            // DisplayString is left empty here, and the stored entry comes back with the log name
            // as its display string.
            custom.DisplayString = "";
            custom.TableName = "CUSTOM_LOGS";
            custom.Type = LogType.CustomLogs;
            info.AddLogTableInfo(custom);
            // GetLogIdFromName ignores case; the id it returns is used for the lookups and the
            // delete below.
            int id = info.GetLogIdFromName("custom one");
            Assert.Equal("Custom One", ((LogTableInfo)Assert.Single(info.GetLogTablesInfo(LogType.CustomLogs))).DisplayString);
            Assert.Equal(7, new DbStructureInfo().GetLogTablesInfo(LogType.Windows).Count);
            Assert.Equal("Custom One", info.GetLogNameFromId(id));
            info.DeleteLogTableInfo(id);
            // Once the entry is deleted, the name lookup gives -1 and the display name lookup
            // gives an empty string.
            Assert.Equal(-1, info.GetLogIdFromName("Custom One"));
            Assert.Equal("", info.GetLogDisplayNameFromId(id));

            TableDefinition events = info.GetTableDefinition(LogType.WindowsEvents);
            Assert.Equal("EVENTS", events.Name);
            // ColumnsDisplayHash is keyed by display text and ColumnsNameHash by column name, and
            // both hold ColumnDefinition values.
            Assert.Equal("TYPE", ((ColumnDefinition)events.ColumnsDisplayHash["Type"]).Name);
            Assert.Equal(FieldType.Date, ((ColumnDefinition)events.ColumnsNameHash["EVENT_DATE"]).FieldType);
            Assert.Equal("W3CELF_ENTRIES", info.GetTableDefinition(LogType.W3CLog).Name);
            Assert.Equal("Facility", info.GetStringForColumn(LogType.Syslog, "FACILITY"));
            // GetStringForColumn ignores case in the column name, so caller finds Caller.
            Assert.Equal("Caller", info.GetStringForColumn(LogType.Windows, "caller"));
        }

        [Fact]
        public void ViewerColumnsAreWalkedByTypeAndSaved()
        {
            EvtViewerColumns columns = new EvtViewerColumns();
            int count = 0;
            // MoveFirstColumn and MoveNextColumn return column ids one at a time and an empty
            // string when none is left, which ends the loop; type 2 has ten columns.
            for (string id = columns.MoveFirstColumn(2); id != ""; id = columns.MoveNextColumn())
                count++;
            Assert.Equal(10, count);
            // SetProperty acts on the current column chosen by MoveToColumnById, so the move comes
            // first, and SaveUpdates then writes the change out.
            columns.MoveToColumnById(2, "message");
            columns.SetProperty("Width", "321");
            columns.SaveUpdates();
            EvtViewerColumns reread = new EvtViewerColumns();
            reread.MoveToColumnById(2, "message");
            Assert.Equal("321", reread.GetProperty("Width"));
            // Type 9 has no columns, so MoveFirstColumn returns the empty string at once.
            Assert.Equal("", reread.MoveFirstColumn(9));
        }

        [Fact]
        public void StatusViewsListTheirPanelsAndW3CStatsArePerComputer()
        {
            PannelManager pannels = new PannelManager();
            ViewInfo general = pannels.GetViewInfo("General");
            // In a new store the General view lists five panels.
            Assert.Equal(5, pannels.GetPannelInfosForView(general.Id).Count);
            PannelInfo jobs = pannels.GetPannelInfo("ActiveJobsMonitorPanel");
            jobs.Status = "0";
            // UpdatePannelInfo stores the changed Status, which reads back by panel name.
            pannels.UpdatePannelInfo(jobs);
            Assert.Equal("0", new PannelManager().GetPannelInfo("ActiveJobsMonitorPanel").Status);

            ComputerInfo computer = new ComputerInfo();
            computer.Name = "web1";
            // The computer is added so that its Id can be passed to ResetComputerStats.
            new ComputersManager().AddComputer(computer);
            W3CScanStatsManager stats = new W3CScanStatsManager();
            W3CFileInfo file = new W3CFileInfo();
            file.FileName = "ex1.log";
            file.RecordsCollected = 1000;
            // Stats are kept by computer name; web2 has no computer entry, yet its stats are still
            // stored.
            stats.SetFileInfosForComputer("web1", new List<W3CFileInfo> { file });
            stats.SetFileInfosForComputer("web2", new List<W3CFileInfo> { new W3CFileInfo() });
            // Names match regardless of case, so WEB1 finds the web1 entry.
            Assert.Equal(1000, Assert.Single(new W3CScanStatsManager().GetFileInfosForComputer("WEB1")).RecordsCollected);
            // ResetComputerStats takes the computer's Id and clears only that computer's files,
            // leaving web2's entry.
            stats.ResetComputerStats(computer.Id);
            Assert.Empty(new W3CScanStatsManager().GetFileInfosForComputer("web1"));
            Assert.Single(new W3CScanStatsManager().GetFileInfosForComputer("web2"));
        }
    }
}

/*
 * Edits one computer group's settings in a tabbed property page: scan schedule, logon credentials,
 * a weekly normal-operation-time grid, Windows event logs, W3C log folders and Syslog handling. On
 * Load, GroupInfo supplies the data object, creating defaults when none was given, and
 * LoadProperties fills each tab before UpdateDialog sets which controls are enabled. Most control
 * changes go through OnChange, which reruns UpdateDialog and marks the page dirty.
 * DGroupProperties_ValidateData checks the tabs in order, and DGroupProperties_SaveData copies the
 * controls back into the same ComputerGroupInfo, merging the profile trees into one shared
 * Profiles list. CrmiComputersManger must be set before validation, because the duplicate-name
 * check calls it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using CommonUtils.PropertyPage;
using selmcrmi;
using CommonUtils;
using GarreNo;
using System.IO;
using selmcrmi.ComputersSettings;
using CalvaTro;
using selmcrmi.ProfilesSettings;
using selmcrmi.DbStructure;

namespace Computers
{
    /// <summary>
    /// Property page for one computer group. It loads the group into the controls on Load,
    /// validates all tabs through ValidateData, and writes the controls back through SaveData. The
    /// W3C and Syslog tabs are only loaded and saved when IsW3CEnabled or IsSyslogsEnable is true,
    /// so those flags must be set before the form loads.
    /// </summary>
    public class DGroupProperties : CommonUtils.PropertyPage.PropertyPageBase
    {
        /// <summary>
        /// Used only by ValidateGeneralPage to look up a group by name. It is dereferenced there
        /// with no null check.
        /// </summary>
        private ComputersManager crmiComputersManager;
        /// <summary>
        /// Reset to false at the end of LoadProperties and overwritten from the event log dialog in
        /// btnAddEvtLog_Click. Nothing in this class reads it besides the property getter.
        /// </summary>
        private bool customLogAdded;
        /// <summary>
        /// Besides gating the W3C load and save, this flag chooses in DGroupProperties_Load whether
        /// panelW3C or the feature-disabled notice is visible.
        /// </summary>
        private bool isW3CEnabled;
        /// <summary>
        /// Besides gating the Syslog load and save, this flag chooses in DGroupProperties_Load
        /// whether panelSyslog or the feature-disabled notice is visible.
        /// </summary>
        private bool isSyslogsEnable;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Only the controls are built here. No data is read until the Load event, so DataObject,
        /// the feature flags and the manager can all be assigned after construction.
        /// </summary>
        public DGroupProperties()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The getter casts DataObject with as, so a data object of any other type yields null
        /// rather than an exception.
        /// </summary>
        public ComputerGroupInfo GroupInfo
        {
            get
            {
                // The getter creates a new group with defaults on first access when no data object
                // was supplied. Every later access returns that same instance.
                if (DataObject == null)
                {
                    ComputerGroupInfo newGroupInfo;
                    // The defaulted group is stored as DataObject, so every later Save step writes
                    // into this same instance.
                    InitializeNewGroupInfo(out newGroupInfo);
                    DataObject = newGroupInfo;
                }
                return DataObject as ComputerGroupInfo;
            }
        }

        /// <summary>
        /// This property is write-only. It feeds crmiComputersManager for the duplicate-name lookup
        /// in ValidateGeneralPage.
        /// </summary>
        public ComputersManager CrmiComputersManger
        {
            set { crmiComputersManager = value; }
        }

        /// <summary>
        /// The getter rebuilds the id list from item tags each time. The setter lists only ids that
        /// have a display name, so unknown ids are silently dropped and will not be saved back.
        /// </summary>
        private List<int> SelectedEvtLogs
        {
            // The getter returns a new list on each call, in list view order, and ignores check
            // state. The int cast holds because the setter below is the only place items are
            // added, and it always sets an int Tag.
            get
            {
                List<int> logs = new List<int>();
                foreach (ListViewItem item in lvEventLogs.Items)
                {
                    logs.Add((int)item.Tag);
                }
                return logs;
            }
            set
            {
                // Clearing first makes an assignment replace the list rather than append to it.
                lvEventLogs.Items.Clear();
                foreach (int logId in value)
                {
                    DbStructureInfo dbStructure = new DbStructureInfo();
                    string displayName = dbStructure.GetLogDisplayNameFromId(logId);
                    if (!string.IsNullOrEmpty(displayName))
                    {
                        ListViewItem item = lvEventLogs.Items.Add(displayName);
                        // Index 4 is the entry keyed "evt.ico" in imageList, as set up in
                        // InitializeComponent.
                        item.ImageIndex = 4;
                        item.Tag = logId;
                    }
                }
            }
        }

        /// <summary>
        /// Callers read this after the page closes to learn whether the log selection dialog added
        /// a custom log in this session.
        /// </summary>
        public bool CustomLogAdded
        {
            get { return customLogAdded; }
            set { customLogAdded = value; }
        }

        public bool IsW3CEnabled
        {
            get { return isW3CEnabled; }
            set { isW3CEnabled = value; }
        }

        public bool IsSyslogsEnable
        {
            get { return isSyslogsEnable; }
            set { isSyslogsEnable = value; }
        }

        /// <summary>
        /// The W3C and Syslog steps are skipped when their flags are off. Their controls then keep
        /// the designer defaults: archive selected, no folders, and Syslog unchecked.
        /// </summary>
        private void LoadProperties(ComputerGroupInfo groupInfo)
        {
            // Each Load step assigns control values. Most of those controls are wired to OnChange
            // in InitializeComponent, so IsDirty gets set while loading, and the IsDirty
            // assignment below overrides that.
            LoadGeneralPage(groupInfo);
            LoadCredentialsPage(groupInfo);
            // Unlike the other Load steps, LoadNOTPage has no try/catch, so an exception from the
            // encoder reaches the Load handler.
            LoadNOTPage(groupInfo);
            LoadEvtLogPage(groupInfo);
            if (IsW3CEnabled)
            {
                LoadW3CPage(groupInfo);
            }
            if (IsSyslogsEnable)
            {
                LoadSyslogPage(groupInfo);
            }
            // A new group is marked dirty straight away so that it can be saved without any edits.
            // An existing group starts clean.
            IsDirty = IsNew;
            // The window title shows the stored group name for an existing group and a fixed
            // resource string for a new one.
            if (!IsNew)
            {
                this.Text = groupInfo.Name;
            }
            else
            {
                this.Text = Properties.Resources.NewGroup;
            }
            // This is cleared after loading so that the flag reflects only logs added in this
            // session through btnAddEvtLog_Click.
            CustomLogAdded = false;
        }

        /// <summary>
        /// If any assignment throws, the error is logged and the rest of this tab is skipped. The
        /// controls that follow then keep their designer defaults.
        /// </summary>
        private void LoadGeneralPage(ComputerGroupInfo groupInfo)
        {
            try
            {
                edGroupName.Text = groupInfo.Name;
                edDescription.Text = groupInfo.Description;
                chkEnabled.Checked = groupInfo.Enabled;
                // A stored next scan that is already in the past is replaced by the current time,
                // so the pickers never start earlier than now.
                if (groupInfo.NextScan > DateTime.Now)
                {
                    dtpkNextScanDate.Value = groupInfo.NextScan;
                    dtpkNextScanTime.Value = groupInfo.NextScan;
                }
                else
                {
                    dtpkNextScanDate.Value = DateTime.Now;
                    dtpkNextScanTime.Value = DateTime.Now;
                }
                // The frequency is loaded last. Setting its radio button fires OnChange, which in
                // turn sets whether the pickers above are enabled.
                LoadScanFrequency(groupInfo.ScanFrequency);
            }
            catch (Exception ex)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Error, ex.Message);
            }
        }

        private void LoadNOTPage(ComputerGroupInfo groupInfo)
        {
            // A null stored value is passed as an empty string. The 7×24 grid is indexed day 0–6
            // and hour 0–23, and the same order is used on save.
            NormalOpTimeEncoder encoder = new NormalOpTimeEncoder(groupInfo.NormalOperationTime != null ? groupInfo.NormalOperationTime : "");
            for (int day = 0; day < 7; day++)
            {
                for (int hour = 0; hour < 24; hour++)
                {
                    // All 168 cells are overwritten, so no state from the designer defaults
                    // survives in the grid.
                    calendarList[day, hour] = encoder[day, hour];
                }
            }
        }

        /// <summary>
        /// The checkbox follows only the stored user name. A group that has a password but an empty
        /// name loads unchecked, and saving it unchanged then clears both values.
        /// </summary>
        private void LoadCredentialsPage(ComputerGroupInfo groupInfo)
        {
            try
            {
                chkLogonCredentials.Checked = !string.IsNullOrEmpty(groupInfo.UserName);
                if (chkLogonCredentials.Checked)
                {
                    edLogonUserName.Text = groupInfo.UserName;
                    // A placeholder is shown here, never the stored password. SaveCredentialsPage
                    // compares against this same resource to tell whether a new password was
                    // typed.
                    edLogonPassword.Text = Properties.Resources.DummyPassword;
                }
                else
                {
                    edLogonUserName.Text = "";
                    edLogonPassword.Text = "";
                }
            }
            catch (Exception ex)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Error, ex.Message);
            }
        }

        /// <summary>
        /// Converts seconds into the largest whole unit that fits, and integer division drops the
        /// remainder. For example, 5400 becomes 1 hour and 90000 becomes 1 day. Values under 60
        /// select real time and leave the default of 15 minutes in the boxes.
        /// </summary>
        private void LoadScanFrequency(int scanFrequency)
        {
            // The defaults are set before the branches. A real-time group then shows 15 minutes if
            // the user switches to the interval option, and 15 lies inside the 5–59 range that
            // ValidateGeneralPage accepts.
            cbFrequencyUnit.SelectedIndex = 0;
            edFrequency.Text = "15";
            if (scanFrequency < 60)
            {
                rbRealTime.Checked = true;
                return;
            }
            rbOnceEvery.Checked = true;
            // Exactly 60 seconds loads as 1 minute. That is below the 5-minute minimum in
            // ValidateGeneralPage, so such a stored value must be changed before the page
            // validates.
            if (scanFrequency < 3600)
            {
                edFrequency.Text = (scanFrequency / 60).ToString();
                cbFrequencyUnit.SelectedIndex = 0;
                return;
            }
            if (scanFrequency < 86400)
            {
                // For example, 7200 gives 2 with unit index 1, and 86399 gives 23, because integer
                // division drops the remainder.
                edFrequency.Text = (scanFrequency / 3600).ToString();
                cbFrequencyUnit.SelectedIndex = 1;
                return;
            }
            // For example, 172800 gives 2 days. More than 365 days, which is above 31,536,000
            // seconds, loads but then fails the day range check.
            edFrequency.Text = (scanFrequency / 86400).ToString();
            cbFrequencyUnit.SelectedIndex = 2;
        }

        /// <summary>
        /// This reads GroupInfo rather than the parameter. DGroupProperties_Load passes GroupInfo
        /// itself, so both refer to the same object.
        /// </summary>
        private void LoadEvtLogPage(ComputerGroupInfo groupInfo)
        {
            try
            {
                profilesTreeWin.RefreshProfiles(ProfileType.Windows);
                // A null list is replaced on the group itself. Loading therefore changes the data
                // object, and later code can always enumerate the list.
                if (GroupInfo.WindowsEventsLogs == null)
                {
                    GroupInfo.WindowsEventsLogs = new List<int>();
                }
                SelectedEvtLogs = GroupInfo.WindowsEventsLogs;
                chkDeleteWin.Checked = GroupInfo.WindowsPurgeEvents;
                // Both radio buttons are set explicitly so that the stored flag wins over the
                // designer default, where rbArchiveAllWin starts checked.
                rbArchiveAllWin.Checked = GroupInfo.WindowsArchiveAllEvents;
                rbProcessWin.Checked = !GroupInfo.WindowsArchiveAllEvents;
                // The tree is refreshed before ProfilesList is assigned, and each profile tab
                // follows this order. All three trees are given the same GroupInfo.Profiles list.
                profilesTreeWin.ProfilesList = GroupInfo.Profiles;
            }
            catch (Exception ex)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Error, ex.Message);
            }
        }

        private void LoadW3CPage(ComputerGroupInfo groupInfo)
        {
            try
            {
                // Clearing first means a second load does not duplicate folder items.
                lvFolders.Items.Clear();
                profilesTreeW3C.RefreshProfiles(ProfileType.W3C);
                if (GroupInfo.W3CFolders == null)
                {
                    GroupInfo.W3CFolders = new List<string>();
                }
                foreach (string folder in GroupInfo.W3CFolders)
                {
                    // Items are keyed by the lowercased path so that btnAdd_Click can find
                    // duplicates regardless of case. The display text keeps the original case.
                    ListViewItem item = lvFolders.Items.Add(folder.ToLower(), folder, 0);
                    // ShowItemToolTips is on for lvFolders, so the tooltip shows the full path.
                    item.ToolTipText = item.Text;
                }
                chkDeleteW3C.Checked = GroupInfo.W3cPurgeEvents;
                rbArchiveW3C.Checked = GroupInfo.W3cArchiveAll;
                rbProcessW3C.Checked = !GroupInfo.W3cArchiveAll;
                profilesTreeW3C.ProfilesList = GroupInfo.Profiles;
            }
            catch (Exception ex)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Error, ex.Message);
            }
        }

        private void LoadSyslogPage(ComputerGroupInfo groupInfo)
        {
            try
            {
                // Syslog has no source list. Only the enable checkbox, the archive and process
                // choice and the profiles come from the group.
                profilesTreeSyslog.RefreshProfiles(ProfileType.Syslog);
                chkEnableSyslog.Checked = GroupInfo.SyslogProcessEvents;
                rbArchiveSyslog.Checked = GroupInfo.SyslogArchiveAll;
                rbProcessSyslog.Checked = !GroupInfo.SyslogArchiveAll;
                profilesTreeSyslog.ProfilesList = GroupInfo.Profiles;
            }
            catch (Exception ex)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Error, ex.Message);
            }
        }

        /// <summary>
        /// When IsW3CEnabled or IsSyslogsEnable is false, those steps are skipped. Their stored
        /// settings then stay as loaded, but their profiles are not re-added after SaveEvtLogPage
        /// clears Profiles.
        /// </summary>
        private void DGroupProperties_SaveData(bool isNew, PropertyPageBase sender)
        {
            SaveGeneralPage();
            SaveCredentialsPage();
            SaveNOTPage();
            SaveEvtLogPage();
            if (IsW3CEnabled)
            {
                SaveW3CPage();
            }
            if (IsSyslogsEnable)
            {
                SaveSyslogPage();
            }
        }

        /// <summary>
        /// Name is copied untrimmed because ValidateGeneralPage has already trimmed the box, while
        /// Description is trimmed here. If GetScanFrequency throws, Name, Description and Enabled
        /// are already set but ScanFrequency and NextScan are not.
        /// </summary>
        private void SaveGeneralPage()
        {
            try
            {
                GroupInfo.Name = edGroupName.Text;
                GroupInfo.Description = edDescription.Text.Trim();
                GroupInfo.Enabled = chkEnabled.Checked;
                GroupInfo.ScanFrequency = GetScanFrequency();
                GroupInfo.NextScan = GetNextScanValue();
            }
            catch (Exception ex)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Error, ex.Message);
            }
        }

        private void SaveNOTPage()
        {
            try
            {
                // The grid is re-encoded into a string by GetNormalOperationalTime. LoadNOTPage
                // decodes that string on the next load.
                GroupInfo.NormalOperationTime = GetNormalOperationalTime();
            }
            catch (Exception ex)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Error, ex.Message);
            }
        }

        private void SaveCredentialsPage()
        {
            try
            {
                // For a new group with the box checked and an empty password, the password is
                // stored as an empty string, because an empty string differs from DummyPassword.
                if (chkLogonCredentials.Checked)
                {
                    GroupInfo.UserName = edLogonUserName.Text;
                    // The password box is filled with DummyPassword when a stored user name
                    // exists. Its text is copied back only if the user changed it, so an untouched
                    // box keeps the stored password.
                    if (edLogonPassword.Text != Properties.Resources.DummyPassword)
                    {
                        GroupInfo.Password = edLogonPassword.Text;
                    }
                }
                else
                {
                    // Unchecking the option clears both stored values, not only the visible boxes.
                    GroupInfo.UserName = "";
                    GroupInfo.Password = "";
                }
            }
            catch (Exception ex)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Error, ex.Message);
            }
        }

        private void SaveEvtLogPage()
        {
            try
            {
                // The getter builds a fresh list, so the group receives its own list of ids,
                // separate from the list view.
                GroupInfo.WindowsEventsLogs = SelectedEvtLogs;
                GroupInfo.WindowsPurgeEvents = chkDeleteWin.Checked;
                GroupInfo.WindowsArchiveAllEvents = rbArchiveAllWin.Checked;
                // Profiles is shared by the Windows, W3C and Syslog tabs. Only this step clears
                // it, and the W3C and Syslog saves append after it. The effect is that the saved
                // list is the union of all three trees.
                GroupInfo.Profiles.Clear();
                GroupInfo.Profiles.AddRange(profilesTreeWin.ProfilesList);
            }
            catch (Exception ex)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Error, ex.Message);
            }
        }

        /// <summary>
        /// Folders are rebuilt from item Text, which keeps the case as typed, including edits made
        /// by double-click. The lowercase keys are not saved.
        /// </summary>
        private void SaveW3CPage()
        {
            try
            {
                if (GroupInfo.W3CFolders == null)
                {
                    GroupInfo.W3CFolders = new List<string>();
                }
                else
                {
                    GroupInfo.W3CFolders.Clear();
                }
                foreach (ListViewItem item in lvFolders.Items)
                {
                    GroupInfo.W3CFolders.Add(item.Text);
                }
                GroupInfo.W3cPurgeEvents = chkDeleteW3C.Checked;
                GroupInfo.W3cArchiveAll = rbArchiveW3C.Checked;
                // This appends to the list that SaveEvtLogPage has just cleared and refilled, so
                // SaveEvtLogPage must run first. If this ran first, its profiles would be wiped by
                // that Clear.
                GroupInfo.Profiles.AddRange(profilesTreeW3C.ProfilesList);
            }
            catch (Exception ex)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Error, ex.Message);
            }
        }

        /// <summary>
        /// Syslog profiles are appended last, after the Windows and W3C profiles in the shared
        /// list.
        /// </summary>
        private void SaveSyslogPage()
        {
            try
            {
                GroupInfo.SyslogProcessEvents = chkEnableSyslog.Checked;
                GroupInfo.SyslogArchiveAll = rbArchiveSyslog.Checked;
                GroupInfo.Profiles.AddRange(profilesTreeSyslog.ProfilesList);
            }
            catch (Exception ex)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Error, ex.Message);
            }
        }

        /// <summary>
        /// Combines the date from one picker with the time of day from the other. Milliseconds are
        /// dropped. For example, 3 Mar plus 14:30:15 gives 3 Mar 14:30:15.
        /// </summary>
        private DateTime GetNextScanValue()
        {
            DateTime nextScan = dtpkNextScanDate.Value.Date;
            // Adding hours, minutes and seconds to a midnight date cannot roll into the next day.
            // For example, 31 Dec plus 23:59:59 gives 31 Dec 23:59:59.
            nextScan = nextScan.AddHours(dtpkNextScanTime.Value.Hour);
            nextScan = nextScan.AddMinutes(dtpkNextScanTime.Value.Minute);
            nextScan = nextScan.AddSeconds(dtpkNextScanTime.Value.Second);
            return nextScan;
        }

        /// <summary>
        /// Returns the interval in seconds, taking the unit from the combo index: 0 is minutes, 1
        /// is hours and 2 is days. For example, 2 with index 1 gives 7200. Convert.ToInt32 throws
        /// on non-numeric text, so ValidateGeneralPage must have passed first.
        /// </summary>
        private int GetScanFrequency()
        {
            if (rbRealTime.Checked)
            {
                // Real time is stored as 5 seconds. LoadScanFrequency treats any value under 60 as
                // real time, so this value round-trips to the real-time option.
                return 5;
            }
            // For example, "45" with unit index 0 gives 2700 seconds.
            int frequency = Convert.ToInt32(edFrequency.Text);
            // An index outside 0–2 leaves the typed number unchanged, so it would be read as
            // seconds. LoadScanFrequency always sets an index from 0 to 2, and the combo is a
            // drop-down list.
            switch (cbFrequencyUnit.SelectedIndex)
            {
                case 0:
                    frequency *= 60;
                    break;
                case 1:
                    frequency *= 60 * 60;
                    break;
                case 2:
                    frequency *= 24 * 60 * 60;
                    break;
            }
            return frequency;
        }

        private string GetNormalOperationalTime()
        {
            // Starting from an empty string means every cell comes from the grid alone, with
            // nothing carried over from the stored value.
            NormalOpTimeEncoder encoder = new NormalOpTimeEncoder("");
            for (int day = 0; day < 7; day++)
            {
                for (int hour = 0; hour < 24; hour++)
                {
                    encoder[day, hour] = calendarList[day, hour];
                }
            }
            return encoder.ToString();
        }

        /// <summary>
        /// Returns true only when all five checks pass. The W3C and Syslog checks also run when
        /// those features are off, and they pass because their trees stay disabled: lvFolders is
        /// empty and chkEnableSyslog starts unchecked.
        /// </summary>
        private bool DGroupProperties_ValidateData()
        {
            // The checks short-circuit in tab order, so only the first failing tab is selected and
            // reported.
            if (ValidateGeneralPage() && ValidateCredentialsPage() && ValidateEventLogsPage() && ValidateW3CPage() && ValidateSyslogPage())
            {
                return true;
            }
            return false;
        }

        private bool ValidateGeneralPage()
        {
            // The trimmed name is written back into the box so that SaveGeneralPage stores it
            // without surrounding spaces.
            edGroupName.Text = edGroupName.Text.Trim();
            if (edGroupName.Text.Length == 0)
            {
                // Each failure selects the owning tab, shows a message and focuses the field
                // before returning false, so the user lands on the value that must change.
                tabProperties.SelectedTab = tabPageGeneral;
                MsgBox.Show(this, Properties.Resources.InvalidGroupName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                edGroupName.Focus();
                return false;
            }
            // A name that matches another group's Id is rejected. Finding the group being edited
            // under its own name is allowed.
            ComputerGroupInfo existingGroup = crmiComputersManager.GetGroupByName(edGroupName.Text);
            if (existingGroup != null && existingGroup.Id != GroupInfo.Id)
            {
                tabProperties.SelectedTab = tabPageGeneral;
                MsgBox.Show(this, Properties.Resources.GroupAlreadyExist, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                edGroupName.Focus();
                return false;
            }
            // Real-time mode skips the range check entirely, because GetScanFrequency ignores the
            // text box then.
            if (rbOnceEvery.Checked)
            {
                bool isValid = true;
                try
                {
                    // The allowed ranges are 5–59 minutes, 1–23 hours and 1–365 days. Any parse
                    // failure also counts as invalid.
                    int frequency = Convert.ToInt32(edFrequency.Text);
                    // For example, "60" minutes fails because the maximum is 59, and "0" days
                    // fails the minimum. An empty or non-numeric box makes Convert.ToInt32 throw a
                    // FormatException, which the catch turns into invalid.
                    switch (cbFrequencyUnit.SelectedIndex)
                    {
                        case 0:
                            if (frequency < 5 || frequency > 59)
                            {
                                isValid = false;
                            }
                            break;
                        case 1:
                            if (frequency < 1 || frequency > 23)
                            {
                                isValid = false;
                            }
                            break;
                        case 2:
                            if (frequency < 1 || frequency > 365)
                            {
                                isValid = false;
                            }
                            break;
                    }
                }
                catch (Exception)
                {
                    isValid = false;
                }
                if (!isValid)
                {
                    tabProperties.SelectedTab = tabPageGeneral;
                    MsgBox.Show(this, Properties.Resources.InvalidScanInterval, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    edFrequency.Focus();
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Only the user name is checked, and the trimmed name is written back into the box. The
        /// password is not checked, so an empty one passes.
        /// </summary>
        private bool ValidateCredentialsPage()
        {
            if (chkLogonCredentials.Checked)
            {
                edLogonUserName.Text = edLogonUserName.Text.Trim();
                if (edLogonUserName.Text.Length == 0)
                {
                    tabProperties.SelectedTab = tabPageCredentials;
                    MsgBox.Show(this, Properties.Resources.InvalidUserName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    edLogonUserName.Focus();
                    return false;
                }
            }
            return true;
        }

        private bool ValidateEventLogsPage()
        {
            // Requires at least one checked profile only when the tree is enabled and has nodes.
            // UpdateDialog enables the tree only in process mode with logs present, so
            // archive-only or empty setups pass.
            if (profilesTreeWin.Enabled && profilesTreeWin.Nodes.Count > 0 && profilesTreeWin.ProfilesList.Count == 0)
            {
                tabProperties.SelectedTab = tabPageWin;
                MsgBox.Show(Properties.Resources.SelectProfiles, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                profilesTreeWin.Focus();
                return false;
            }
            return true;
        }

        private bool ValidateW3CPage()
        {
            // The same rule applies as for the Windows tab. The W3C tree is enabled only when
            // folders exist and process mode is chosen.
            if (profilesTreeW3C.Enabled && profilesTreeW3C.Nodes.Count > 0 && profilesTreeW3C.ProfilesList.Count == 0)
            {
                tabProperties.SelectedTab = tabPageW3C;
                MsgBox.Show(Properties.Resources.SelectProfiles, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                profilesTreeW3C.Focus();
                return false;
            }
            return true;
        }

        private bool ValidateSyslogPage()
        {
            // The Syslog tree is enabled only when chkEnableSyslog is checked and process mode is
            // chosen, so unchecking Syslog lets this check pass.
            if (profilesTreeSyslog.Enabled && profilesTreeSyslog.Nodes.Count > 0 && profilesTreeSyslog.ProfilesList.Count == 0)
            {
                tabProperties.SelectedTab = tabPageSyslog;
                MsgBox.Show(Properties.Resources.SelectProfiles, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                profilesTreeSyslog.Focus();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sets only enabled states, never values. It is called from OnChange, the selection-change
        /// handlers, btnAddEvtLog_Click and DGroupProperties_Load, so it must stay free of side
        /// effects on data.
        /// </summary>
        private void UpdateDialog()
        {
            // In real-time mode the next-scan pickers are disabled, but SaveGeneralPage still
            // stores NextScan from their values.
            edFrequency.Enabled = rbOnceEvery.Checked;
            cbFrequencyUnit.Enabled = rbOnceEvery.Checked;
            dtpkNextScanDate.Enabled = rbOnceEvery.Checked;
            dtpkNextScanTime.Enabled = rbOnceEvery.Checked;

            lblLogonUserName.Enabled = chkLogonCredentials.Checked;
            lblLogonPassword.Enabled = chkLogonCredentials.Checked;
            edLogonUserName.Enabled = chkLogonCredentials.Checked;
            edLogonPassword.Enabled = chkLogonCredentials.Checked;

            bool hasEventLogs = lvEventLogs.Items.Count > 0;
            rbArchiveAllWin.Enabled = hasEventLogs;
            rbProcessWin.Enabled = hasEventLogs;
            chkDeleteWin.Enabled = hasEventLogs;
            // A profile tree is usable only when its source has entries and process mode is
            // chosen. This enabled state is also what the matching Validate method checks.
            profilesTreeWin.Enabled = hasEventLogs && rbProcessWin.Checked;
            // Removing event logs needs a selection, but unlike btnRemove it does not also test
            // that the list is non-empty, since a selection implies items.
            btnRemoveEvtLog.Enabled = lvEventLogs.SelectedItems.Count > 0;

            bool hasFolders = lvFolders.Items.Count > 0;
            rbArchiveW3C.Enabled = hasFolders;
            rbProcessW3C.Enabled = hasFolders;
            chkDeleteW3C.Enabled = hasFolders;
            profilesTreeW3C.Enabled = hasFolders && rbProcessW3C.Checked;
            btnRemove.Enabled = hasFolders && lvFolders.SelectedItems.Count > 0;

            // Syslog has no list, so the enable checkbox plays the part that hasEventLogs and
            // hasFolders play above.
            bool syslogEnabled = chkEnableSyslog.Checked;
            rbArchiveSyslog.Enabled = syslogEnabled;
            rbProcessSyslog.Enabled = syslogEnabled;
            profilesTreeSyslog.Enabled = syslogEnabled && rbProcessSyslog.Checked;
        }

        private void InitializeNewGroupInfo(out ComputerGroupInfo groupInfo)
        {
            ConfigNVPs configNVPs = new ConfigNVPs();
            // The lookups below call ContainsKey on the result, so they depend on this call
            // returning a dictionary rather than null.
            Dictionary<string, string> defaults = configNVPs.GetConfigNVPsForModule("computers.groupProperties");
            groupInfo = new ComputerGroupInfo();
            // Because this is set to the current time, the check in LoadGeneralPage is not in the
            // future by the time it runs, so the pickers also start at the current time.
            groupInfo.NextScan = DateTime.Now;
            // Defaults come from the module's name/value settings when present. Otherwise the
            // group is enabled and uses a 5-second real-time scan. Convert throws if a stored
            // value is not a valid bool or int.
            groupInfo.Enabled = defaults.ContainsKey("enabled") ? Convert.ToBoolean(defaults["enabled"]) : true;
            groupInfo.ScanFrequency = defaults.ContainsKey("scanFrequency") ? Convert.ToInt32(defaults["scanFrequency"]) : 5;
            // The group's AuditPolicy object is handed to DlgAuditPolicy.GetDefaultPolicy. The
            // same object is later passed to the audit policy dialog in btnAuditPolicy_Click.
            DlgAuditPolicy.GetDefaultPolicy(groupInfo.AuditPolicy);
            // The fallback literal is passed unchanged to NormalOpTimeEncoder when the grid loads.
            groupInfo.NormalOperationTime = defaults.ContainsKey("normalOpTime") ? defaults["normalOpTime"] : "1fe00,1fe00,1fe00,1fe00,1fe00,0,0,";
            groupInfo.UserName = "";
            // With archive-all on for Windows, W3C and Syslog, the process radio buttons load
            // unchecked. All three profile trees then start disabled, so a new group passes
            // validation with no profiles chosen.
            groupInfo.WindowsArchiveAllEvents = true;
            groupInfo.WindowsEventsLogs = new List<int>();
            groupInfo.W3cArchiveAll = true;
            groupInfo.SyslogArchiveAll = true;
            groupInfo.SyslogProcessEvents = true;
        }

        private void DGroupProperties_Load(object sender, EventArgs e)
        {
            // Loading must come before UpdateDialog, because the enabled state depends on the
            // loaded lists and radio buttons.
            LoadProperties(GroupInfo);
            UpdateDialog();
            // Focus goes to the name box here. DGroupProperties_Shown then selects its text.
            ActiveControl = edGroupName;
            // Each feature shows either its working panel or the feature-disabled notice, never
            // both.
            panelW3C.Visible = IsW3CEnabled;
            featureDisabledW3C.Visible = !IsW3CEnabled;
            panelSyslog.Visible = IsSyslogsEnable;
            featureDisabledSyslog.Visible = !IsSyslogsEnable;
        }

        /// <summary>
        /// The designer wires this shared handler to most inputs: text boxes, radio buttons,
        /// checkboxes, the pickers, the unit combo and the grid. Any change there recalculates
        /// enabled states and marks the page dirty.
        /// </summary>
        private void OnChange(object sender, EventArgs e)
        {
            UpdateDialog();
            IsDirty = true;
        }

        /// <summary>
        /// A check toggle sets the item's state image and then counts as an edit. The null event
        /// args are passed on to OnChange, which does not use them.
        /// </summary>
        private void lvEventLogs_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            if (!e.Item.Checked)
            {
                e.Item.StateImageIndex = 0;
            }
            else
            {
                e.Item.StateImageIndex = 1;
            }
            OnChange(sender, null);
        }

        /// <summary>
        /// InitializeComponent attaches this handler to all three profile trees, not only the
        /// Windows one.
        /// </summary>
        private void profilesTreeWin_AfterCheck(object sender, TreeViewEventArgs e)
        {
            OnChange(sender, null);
        }

        /// <summary>
        /// Also wired to the Add item in the W3C context menu. The path is the folder plus the file
        /// text, with one backslash added only when the folder does not already end in one.
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            DlgBrowseW3Folder dlg = new DlgBrowseW3Folder();
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                string path = dlg.edFolder.Text;
                if (!path.EndsWith("\\"))
                {
                    path += "\\";
                }
                path += dlg.edFile.Text;
                // Adding a path that is already listed, in any case, only selects the existing
                // item. Nothing is added and the page is not marked dirty.
                ListViewItem[] found = lvFolders.Items.Find(path.ToLower(), false);
                // The selection is cleared first, so that afterwards only the new or matching item
                // is selected.
                lvFolders.SelectedItems.Clear();
                if (found.Length == 0)
                {
                    ListViewItem item = lvFolders.Items.Add(path.ToLower(), path, 0);
                    item.ToolTipText = item.Text;
                    item.Selected = true;
                    item.EnsureVisible();
                    OnChange(sender, null);
                    return;
                }
                found[0].Selected = true;
                found[0].EnsureVisible();
            }
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            // The guard keeps OnChange from running when nothing is selected, so an empty remove
            // does not mark the page dirty.
            if (lvFolders.SelectedIndices.Count > 0)
            {
                // Removes items while iterating SelectedItems, which shrinks as each selected item
                // is removed.
                foreach (ListViewItem item in lvFolders.SelectedItems)
                {
                    lvFolders.Items.Remove(item);
                }
                OnChange(sender, null);
            }
        }

        /// <summary>
        /// Also called by the Edit menu item with null args, which this method never reads. It acts
        /// only when exactly one item is selected.
        /// </summary>
        private void lvFolders_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (lvFolders.SelectedItems.Count == 1)
            {
                ListViewItem item = lvFolders.SelectedItems[0];
                DlgBrowseW3Folder dlg = new DlgBrowseW3Folder();
                // The stored path is split back into folder and file for the dialog and rejoined
                // below the same way btnAdd_Click builds it. The edited path is not checked
                // against the other items.
                dlg.edFolder.Text = Path.GetDirectoryName(item.Text);
                dlg.edFile.Text = Path.GetFileName(item.Text);
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    string path = dlg.edFolder.Text;
                    if (!path.EndsWith("\\"))
                    {
                        path += "\\";
                    }
                    path += dlg.edFile.Text;
                    // Only the text is changed here. The item keeps its old lowercase key, so a
                    // later duplicate check in btnAdd_Click still matches the previous path.
                    item.Text = path;
                    OnChange(sender, null);
                }
            }
        }

        /// <summary>
        /// A selection change updates only the enabled state. It does not mark the page dirty.
        /// </summary>
        private void lvFolders_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateDialog();
        }

        /// <summary>
        /// The dialog starts from the current ids. On OK the list is replaced as a whole through
        /// the SelectedEvtLogs setter, which drops any id that has no display name.
        /// </summary>
        private void btnAddEvtLog_Click(object sender, EventArgs e)
        {
            DSelectEvtLog dlg = new DSelectEvtLog();
            dlg.SelectedLogs = SelectedEvtLogs;
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                SelectedEvtLogs = dlg.SelectedLogs;
                IsDirty = true;
                UpdateDialog();
            }
            // This is copied even when the dialog is cancelled, so a custom log added before
            // cancelling is still reported.
            CustomLogAdded = dlg.CustomLogAdded;
        }

        /// <summary>
        /// The dialog loads from and saves into the group's AuditPolicy object directly. Saving and
        /// marking dirty happen only on OK, so Cancel leaves the policy untouched.
        /// </summary>
        private void btnAuditPolicy_Click(object sender, EventArgs e)
        {
            DlgAuditPolicy dlg = new DlgAuditPolicy();
            dlg.LoadAudit(GroupInfo.AuditPolicy);
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                dlg.SaveAudit(GroupInfo.AuditPolicy);
                IsDirty = true;
            }
        }

        private void lvEventLogs_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateDialog();
        }

        private void btnRemoveEvtLog_Click(object sender, EventArgs e)
        {
            // Removes items from the end backwards because removing an item also shrinks
            // SelectedItems.
            for (int i = lvEventLogs.SelectedItems.Count - 1; i >= 0; i--)
            {
                lvEventLogs.Items.Remove(lvEventLogs.SelectedItems[i]);
                // IsDirty is set inside the loop, so it becomes true only when at least one item
                // is removed. With nothing selected, only UpdateDialog runs.
                IsDirty = true;
            }
            UpdateDialog();
        }

        /// <summary>
        /// The Delete key reuses the remove button's handler with null args, which that handler
        /// does not read.
        /// </summary>
        private void lvEventLogs_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                btnRemoveEvtLog_Click(sender, null);
            }
        }

        /// <summary>
        /// Runs after Load has made edGroupName the active control, so the whole name is selected
        /// for typing over.
        /// </summary>
        private void DGroupProperties_Shown(object sender, EventArgs e)
        {
            edGroupName.SelectAll();
        }

        /// <summary>
        /// Delegates to the double-click handler, which checks the selection itself.
        /// </summary>
        private void editToolStripMenuItem_Click(object sender, EventArgs e)
        {
            lvFolders_MouseDoubleClick(sender, null);
        }

        private void contextMenuStripW3C_Opening(object sender, CancelEventArgs e)
        {
            // With two or more folders selected, Edit is enabled, but lvFolders_MouseDoubleClick
            // returns without opening the dialog.
            editToolStripMenuItem.Enabled = lvFolders.SelectedIndices.Count > 0;
            removeToolStripMenuItem.Enabled = lvFolders.SelectedIndices.Count > 0;
        }

        private void featureDisabledW3C_UpdateLicenseLinkClicked(object sender, EventArgs e)
        {
            // Each notice's links pass a key to ComputersPage.OpenExtraInfoHtml. Both notices use
            // the same key for their license link.
            ComputersPage.OpenExtraInfoHtml("UpdateLicense");
        }

        private void featureDisabledW3C_MoreDetailsLinkClicked(object sender, EventArgs e)
        {
            ComputersPage.OpenExtraInfoHtml("ComputersW3CLink");
        }

        private void featureDisabledSyslog_UpdateLicenseLinkClicked(object sender, EventArgs e)
        {
            ComputersPage.OpenExtraInfoHtml("UpdateLicense");
        }

        private void featureDisabledSyslog_MoreDetailsLinkClicked(object sender, EventArgs e)
        {
            ComputersPage.OpenExtraInfoHtml("ComputersSyslogLink");
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components holds imageList, imageListStates and contextMenuStripW3C, which
            // InitializeComponent creates with it. The controls themselves sit in Controls and are
            // released by base.Dispose.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer support
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DGroupProperties));
            this.tabPageGeneral = new System.Windows.Forms.TabPage();
            this.edDescription = new System.Windows.Forms.TextBox();
            this.lblDescription = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.dtpkNextScanTime = new System.Windows.Forms.DateTimePicker();
            this.dtpkNextScanDate = new System.Windows.Forms.DateTimePicker();
            this.lblNextScan = new System.Windows.Forms.Label();
            this.cbFrequencyUnit = new System.Windows.Forms.ComboBox();
            this.edFrequency = new System.Windows.Forms.TextBox();
            this.rbOnceEvery = new System.Windows.Forms.RadioButton();
            this.rbRealTime = new System.Windows.Forms.RadioButton();
            this.edGroupName = new System.Windows.Forms.TextBox();
            this.chkEnabled = new System.Windows.Forms.CheckBox();
            this.propertyPageHeader1 = new CommonUtils.PropertyPage.PropertyPageHeader();
            this.tabPageCredentials = new System.Windows.Forms.TabPage();
            this.edLogonPassword = new System.Windows.Forms.TextBox();
            this.edLogonUserName = new System.Windows.Forms.TextBox();
            this.lblLogonPassword = new System.Windows.Forms.Label();
            this.lblLogonUserName = new System.Windows.Forms.Label();
            this.chkLogonCredentials = new System.Windows.Forms.CheckBox();
            this.lblLogonTopDescr = new System.Windows.Forms.Label();
            this.propertyPageHeader2 = new CommonUtils.PropertyPage.PropertyPageHeader();
            this.tabPageNOT = new System.Windows.Forms.TabPage();
            this.pictureBox3 = new System.Windows.Forms.PictureBox();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.label15 = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.calendarList = new CommonUtils.CalendarList();
            this.propertyPageHeader3 = new CommonUtils.PropertyPage.PropertyPageHeader();
            this.tabPageWin = new System.Windows.Forms.TabPage();
            this.label2 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.btnRemoveEvtLog = new System.Windows.Forms.Button();
            this.btnAddEvtLog = new System.Windows.Forms.Button();
            this.btnAuditPolicy = new System.Windows.Forms.Button();
            this.rbProcessWin = new System.Windows.Forms.RadioButton();
            this.rbArchiveAllWin = new System.Windows.Forms.RadioButton();
            this.chkDeleteWin = new System.Windows.Forms.CheckBox();
            this.profilesTreeWin = new ProfilesTree();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.imageListStates = new System.Windows.Forms.ImageList(this.components);
            this.lvEventLogs = new System.Windows.Forms.ListView();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.label1 = new System.Windows.Forms.Label();
            this.propertyPageHeader4 = new CommonUtils.PropertyPage.PropertyPageHeader();
            this.tabPageW3C = new System.Windows.Forms.TabPage();
            this.panelW3C = new System.Windows.Forms.Panel();
            this.label4 = new System.Windows.Forms.Label();
            this.lvFolders = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.contextMenuStripW3C = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.addToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.removeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.btnRemove = new System.Windows.Forms.Button();
            this.btnAdd = new System.Windows.Forms.Button();
            this.chkDeleteW3C = new System.Windows.Forms.CheckBox();
            this.rbArchiveW3C = new System.Windows.Forms.RadioButton();
            this.rbProcessW3C = new System.Windows.Forms.RadioButton();
            this.profilesTreeW3C = new ProfilesTree();
            this.label9 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.featureDisabledW3C = new CommonUtils.PropertyPage.FeatureDisabled();
            this.propertyPageHeader5 = new CommonUtils.PropertyPage.PropertyPageHeader();
            this.tabPageSyslog = new System.Windows.Forms.TabPage();
            this.panelSyslog = new System.Windows.Forms.Panel();
            this.profilesTreeSyslog = new ProfilesTree();
            this.label7 = new System.Windows.Forms.Label();
            this.chkEnableSyslog = new System.Windows.Forms.CheckBox();
            this.rbArchiveSyslog = new System.Windows.Forms.RadioButton();
            this.rbProcessSyslog = new System.Windows.Forms.RadioButton();
            this.noteControl1 = new CommonUtils.PropertyPage.NoteControl();
            this.label11 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.featureDisabledSyslog = new CommonUtils.PropertyPage.FeatureDisabled();
            this.propertyPageHeader6 = new CommonUtils.PropertyPage.PropertyPageHeader();
            this.tabProperties.SuspendLayout();
            this.tabPageGeneral.SuspendLayout();
            this.tabPageCredentials.SuspendLayout();
            this.tabPageNOT.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.tabPageWin.SuspendLayout();
            this.tabPageW3C.SuspendLayout();
            this.panelW3C.SuspendLayout();
            this.contextMenuStripW3C.SuspendLayout();
            this.tabPageSyslog.SuspendLayout();
            this.panelSyslog.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabProperties
            // 
            resources.ApplyResources(this.tabProperties, "tabProperties");
            this.tabProperties.Controls.Add(this.tabPageGeneral);
            this.tabProperties.Controls.Add(this.tabPageCredentials);
            this.tabProperties.Controls.Add(this.tabPageNOT);
            this.tabProperties.Controls.Add(this.tabPageWin);
            this.tabProperties.Controls.Add(this.tabPageW3C);
            this.tabProperties.Controls.Add(this.tabPageSyslog);
            this.tabProperties.Multiline = true;
            this.tabProperties.SizeMode = System.Windows.Forms.TabSizeMode.FillToRight;
            // 
            // btnApply
            // 
            resources.ApplyResources(this.btnApply, "btnApply");
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            // 
            // tabPageGeneral
            // 
            this.tabPageGeneral.Controls.Add(this.edDescription);
            this.tabPageGeneral.Controls.Add(this.lblDescription);
            this.tabPageGeneral.Controls.Add(this.label5);
            this.tabPageGeneral.Controls.Add(this.label3);
            this.tabPageGeneral.Controls.Add(this.dtpkNextScanTime);
            this.tabPageGeneral.Controls.Add(this.dtpkNextScanDate);
            this.tabPageGeneral.Controls.Add(this.lblNextScan);
            this.tabPageGeneral.Controls.Add(this.cbFrequencyUnit);
            this.tabPageGeneral.Controls.Add(this.edFrequency);
            this.tabPageGeneral.Controls.Add(this.rbOnceEvery);
            this.tabPageGeneral.Controls.Add(this.rbRealTime);
            this.tabPageGeneral.Controls.Add(this.edGroupName);
            this.tabPageGeneral.Controls.Add(this.chkEnabled);
            this.tabPageGeneral.Controls.Add(this.propertyPageHeader1);
            resources.ApplyResources(this.tabPageGeneral, "tabPageGeneral");
            this.tabPageGeneral.Name = "tabPageGeneral";
            this.tabPageGeneral.UseVisualStyleBackColor = true;
            // 
            // edDescription
            // 
            this.edDescription.AcceptsReturn = true;
            resources.ApplyResources(this.edDescription, "edDescription");
            this.edDescription.Name = "edDescription";
            this.edDescription.TextChanged += new System.EventHandler(this.OnChange);
            // 
            // lblDescription
            // 
            resources.ApplyResources(this.lblDescription, "lblDescription");
            this.lblDescription.Name = "lblDescription";
            // 
            // label5
            // 
            this.label5.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // dtpkNextScanTime
            // 
            this.dtpkNextScanTime.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            resources.ApplyResources(this.dtpkNextScanTime, "dtpkNextScanTime");
            this.dtpkNextScanTime.Name = "dtpkNextScanTime";
            this.dtpkNextScanTime.ShowUpDown = true;
            this.dtpkNextScanTime.ValueChanged += new System.EventHandler(this.OnChange);
            // 
            // dtpkNextScanDate
            // 
            this.dtpkNextScanDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            resources.ApplyResources(this.dtpkNextScanDate, "dtpkNextScanDate");
            this.dtpkNextScanDate.MinDate = new System.DateTime(2006, 1, 1, 0, 0, 0, 0);
            this.dtpkNextScanDate.Name = "dtpkNextScanDate";
            this.dtpkNextScanDate.ValueChanged += new System.EventHandler(this.OnChange);
            // 
            // lblNextScan
            // 
            resources.ApplyResources(this.lblNextScan, "lblNextScan");
            this.lblNextScan.Name = "lblNextScan";
            // 
            // cbFrequencyUnit
            // 
            this.cbFrequencyUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cbFrequencyUnit, "cbFrequencyUnit");
            this.cbFrequencyUnit.Items.AddRange(new object[] {
            resources.GetString("cbFrequencyUnit.Items"),
            resources.GetString("cbFrequencyUnit.Items1"),
            resources.GetString("cbFrequencyUnit.Items2")});
            this.cbFrequencyUnit.Name = "cbFrequencyUnit";
            this.cbFrequencyUnit.SelectedIndexChanged += new System.EventHandler(this.OnChange);
            // 
            // edFrequency
            // 
            resources.ApplyResources(this.edFrequency, "edFrequency");
            this.edFrequency.Name = "edFrequency";
            this.edFrequency.TextChanged += new System.EventHandler(this.OnChange);
            // 
            // rbOnceEvery
            // 
            this.rbOnceEvery.Checked = true;
            resources.ApplyResources(this.rbOnceEvery, "rbOnceEvery");
            this.rbOnceEvery.Name = "rbOnceEvery";
            this.rbOnceEvery.TabStop = true;
            this.rbOnceEvery.CheckedChanged += new System.EventHandler(this.OnChange);
            // 
            // rbRealTime
            // 
            resources.ApplyResources(this.rbRealTime, "rbRealTime");
            this.rbRealTime.Name = "rbRealTime";
            this.rbRealTime.CheckedChanged += new System.EventHandler(this.OnChange);
            // 
            // edGroupName
            // 
            resources.ApplyResources(this.edGroupName, "edGroupName");
            this.edGroupName.Name = "edGroupName";
            this.edGroupName.TextChanged += new System.EventHandler(this.OnChange);
            // 
            // chkEnabled
            // 
            this.chkEnabled.Checked = true;
            this.chkEnabled.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.chkEnabled, "chkEnabled");
            this.chkEnabled.Name = "chkEnabled";
            this.chkEnabled.CheckedChanged += new System.EventHandler(this.OnChange);
            // 
            // propertyPageHeader1
            // 
            resources.ApplyResources(this.propertyPageHeader1, "propertyPageHeader1");
            this.propertyPageHeader1.Image = global::Computers.Properties.Resources.icoComputers;
            this.propertyPageHeader1.Name = "propertyPageHeader1";
            this.propertyPageHeader1.TabStop = false;
            // 
            // tabPageCredentials
            // 
            this.tabPageCredentials.Controls.Add(this.edLogonPassword);
            this.tabPageCredentials.Controls.Add(this.edLogonUserName);
            this.tabPageCredentials.Controls.Add(this.lblLogonPassword);
            this.tabPageCredentials.Controls.Add(this.lblLogonUserName);
            this.tabPageCredentials.Controls.Add(this.chkLogonCredentials);
            this.tabPageCredentials.Controls.Add(this.lblLogonTopDescr);
            this.tabPageCredentials.Controls.Add(this.propertyPageHeader2);
            resources.ApplyResources(this.tabPageCredentials, "tabPageCredentials");
            this.tabPageCredentials.Name = "tabPageCredentials";
            this.tabPageCredentials.UseVisualStyleBackColor = true;
            // 
            // edLogonPassword
            // 
            resources.ApplyResources(this.edLogonPassword, "edLogonPassword");
            this.edLogonPassword.Name = "edLogonPassword";
            this.edLogonPassword.UseSystemPasswordChar = true;
            this.edLogonPassword.TextChanged += new System.EventHandler(this.OnChange);
            // 
            // edLogonUserName
            // 
            resources.ApplyResources(this.edLogonUserName, "edLogonUserName");
            this.edLogonUserName.Name = "edLogonUserName";
            this.edLogonUserName.TextChanged += new System.EventHandler(this.OnChange);
            // 
            // lblLogonPassword
            // 
            resources.ApplyResources(this.lblLogonPassword, "lblLogonPassword");
            this.lblLogonPassword.Name = "lblLogonPassword";
            // 
            // lblLogonUserName
            // 
            resources.ApplyResources(this.lblLogonUserName, "lblLogonUserName");
            this.lblLogonUserName.Name = "lblLogonUserName";
            // 
            // chkLogonCredentials
            // 
            resources.ApplyResources(this.chkLogonCredentials, "chkLogonCredentials");
            this.chkLogonCredentials.Name = "chkLogonCredentials";
            this.chkLogonCredentials.CheckedChanged += new System.EventHandler(this.OnChange);
            // 
            // lblLogonTopDescr
            // 
            resources.ApplyResources(this.lblLogonTopDescr, "lblLogonTopDescr");
            this.lblLogonTopDescr.Name = "lblLogonTopDescr";
            // 
            // propertyPageHeader2
            // 
            resources.ApplyResources(this.propertyPageHeader2, "propertyPageHeader2");
            this.propertyPageHeader2.Image = global::Computers.Properties.Resources.users32;
            this.propertyPageHeader2.Name = "propertyPageHeader2";
            this.propertyPageHeader2.TabStop = false;
            // 
            // tabPageNOT
            // 
            this.tabPageNOT.Controls.Add(this.pictureBox3);
            this.tabPageNOT.Controls.Add(this.pictureBox2);
            this.tabPageNOT.Controls.Add(this.pictureBox1);
            this.tabPageNOT.Controls.Add(this.label15);
            this.tabPageNOT.Controls.Add(this.label14);
            this.tabPageNOT.Controls.Add(this.label13);
            this.tabPageNOT.Controls.Add(this.calendarList);
            this.tabPageNOT.Controls.Add(this.propertyPageHeader3);
            resources.ApplyResources(this.tabPageNOT, "tabPageNOT");
            this.tabPageNOT.Name = "tabPageNOT";
            this.tabPageNOT.UseVisualStyleBackColor = true;
            // 
            // pictureBox3
            // 
            this.pictureBox3.Image = global::Computers.Properties.Resources.SUN16;
            resources.ApplyResources(this.pictureBox3, "pictureBox3");
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.TabStop = false;
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = global::Computers.Properties.Resources.MOON16;
            resources.ApplyResources(this.pictureBox2, "pictureBox2");
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.TabStop = false;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::Computers.Properties.Resources.MOON16;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // label15
            // 
            resources.ApplyResources(this.label15, "label15");
            this.label15.Name = "label15";
            // 
            // label14
            // 
            resources.ApplyResources(this.label14, "label14");
            this.label14.Name = "label14";
            // 
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            this.label13.Name = "label13";
            // 
            // calendarList
            // 
            resources.ApplyResources(this.calendarList, "calendarList");
            this.calendarList.Name = "calendarList";
            this.calendarList.Change += new System.EventHandler(this.OnChange);
            // 
            // propertyPageHeader3
            // 
            resources.ApplyResources(this.propertyPageHeader3, "propertyPageHeader3");
            this.propertyPageHeader3.Image = global::Computers.Properties.Resources.schedule32;
            this.propertyPageHeader3.Name = "propertyPageHeader3";
            this.propertyPageHeader3.TabStop = false;
            // 
            // tabPageWin
            // 
            this.tabPageWin.Controls.Add(this.label2);
            this.tabPageWin.Controls.Add(this.label6);
            this.tabPageWin.Controls.Add(this.btnRemoveEvtLog);
            this.tabPageWin.Controls.Add(this.btnAddEvtLog);
            this.tabPageWin.Controls.Add(this.btnAuditPolicy);
            this.tabPageWin.Controls.Add(this.rbProcessWin);
            this.tabPageWin.Controls.Add(this.rbArchiveAllWin);
            this.tabPageWin.Controls.Add(this.chkDeleteWin);
            this.tabPageWin.Controls.Add(this.profilesTreeWin);
            this.tabPageWin.Controls.Add(this.lvEventLogs);
            this.tabPageWin.Controls.Add(this.label1);
            this.tabPageWin.Controls.Add(this.propertyPageHeader4);
            resources.ApplyResources(this.tabPageWin, "tabPageWin");
            this.tabPageWin.Name = "tabPageWin";
            this.tabPageWin.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            this.label2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // btnRemoveEvtLog
            // 
            resources.ApplyResources(this.btnRemoveEvtLog, "btnRemoveEvtLog");
            this.btnRemoveEvtLog.Name = "btnRemoveEvtLog";
            this.btnRemoveEvtLog.UseVisualStyleBackColor = true;
            this.btnRemoveEvtLog.Click += new System.EventHandler(this.btnRemoveEvtLog_Click);
            // 
            // btnAddEvtLog
            // 
            resources.ApplyResources(this.btnAddEvtLog, "btnAddEvtLog");
            this.btnAddEvtLog.Name = "btnAddEvtLog";
            this.btnAddEvtLog.UseVisualStyleBackColor = true;
            this.btnAddEvtLog.Click += new System.EventHandler(this.btnAddEvtLog_Click);
            // 
            // btnAuditPolicy
            // 
            resources.ApplyResources(this.btnAuditPolicy, "btnAuditPolicy");
            this.btnAuditPolicy.Name = "btnAuditPolicy";
            this.btnAuditPolicy.UseVisualStyleBackColor = true;
            this.btnAuditPolicy.Click += new System.EventHandler(this.btnAuditPolicy_Click);
            // 
            // rbProcessWin
            // 
            resources.ApplyResources(this.rbProcessWin, "rbProcessWin");
            this.rbProcessWin.Name = "rbProcessWin";
            this.rbProcessWin.UseVisualStyleBackColor = true;
            this.rbProcessWin.CheckedChanged += new System.EventHandler(this.OnChange);
            // 
            // rbArchiveAllWin
            // 
            resources.ApplyResources(this.rbArchiveAllWin, "rbArchiveAllWin");
            this.rbArchiveAllWin.Checked = true;
            this.rbArchiveAllWin.Name = "rbArchiveAllWin";
            this.rbArchiveAllWin.TabStop = true;
            this.rbArchiveAllWin.UseVisualStyleBackColor = true;
            this.rbArchiveAllWin.CheckedChanged += new System.EventHandler(this.OnChange);
            // 
            // chkDeleteWin
            // 
            resources.ApplyResources(this.chkDeleteWin, "chkDeleteWin");
            this.chkDeleteWin.Name = "chkDeleteWin";
            this.chkDeleteWin.UseVisualStyleBackColor = true;
            this.chkDeleteWin.CheckedChanged += new System.EventHandler(this.OnChange);
            // 
            // profilesTreeWin
            // 
            resources.ApplyResources(this.profilesTreeWin, "profilesTreeWin");
            this.profilesTreeWin.ImageList = this.imageList;
            this.profilesTreeWin.Name = "profilesTreeWin";
            this.profilesTreeWin.ProfilesList = null;
            this.profilesTreeWin.ShowNodeToolTips = true;
            this.profilesTreeWin.StateImageList = this.imageListStates;
            this.profilesTreeWin.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.profilesTreeWin_AfterCheck);
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "folder16.ico");
            this.imageList.Images.SetKeyName(1, "profilewin16.ico");
            this.imageList.Images.SetKeyName(2, "Pluginw3c16.ico");
            this.imageList.Images.SetKeyName(3, "PluginSyslog16.ico");
            this.imageList.Images.SetKeyName(4, "evt.ico");
            // 
            // imageListStates
            // 
            this.imageListStates.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListStates.ImageStream")));
            this.imageListStates.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListStates.Images.SetKeyName(0, "Uncheck.ico");
            this.imageListStates.Images.SetKeyName(1, "check.ico");
            this.imageListStates.Images.SetKeyName(2, "MiddleCheck.ico");
            // 
            // lvEventLogs
            // 
            this.lvEventLogs.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader2});
            this.lvEventLogs.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            resources.ApplyResources(this.lvEventLogs, "lvEventLogs");
            this.lvEventLogs.Name = "lvEventLogs";
            this.lvEventLogs.SmallImageList = this.imageList;
            this.lvEventLogs.UseCompatibleStateImageBehavior = false;
            this.lvEventLogs.View = System.Windows.Forms.View.Details;
            this.lvEventLogs.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.lvEventLogs_ItemChecked);
            this.lvEventLogs.SelectedIndexChanged += new System.EventHandler(this.lvEventLogs_SelectedIndexChanged);
            this.lvEventLogs.KeyDown += new System.Windows.Forms.KeyEventHandler(this.lvEventLogs_KeyDown);
            // 
            // columnHeader2
            // 
            resources.ApplyResources(this.columnHeader2, "columnHeader2");
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // propertyPageHeader4
            // 
            resources.ApplyResources(this.propertyPageHeader4, "propertyPageHeader4");
            this.propertyPageHeader4.Image = global::Computers.Properties.Resources.icoEvent;
            this.propertyPageHeader4.Name = "propertyPageHeader4";
            this.propertyPageHeader4.TabStop = false;
            // 
            // tabPageW3C
            // 
            this.tabPageW3C.Controls.Add(this.panelW3C);
            this.tabPageW3C.Controls.Add(this.featureDisabledW3C);
            this.tabPageW3C.Controls.Add(this.propertyPageHeader5);
            resources.ApplyResources(this.tabPageW3C, "tabPageW3C");
            this.tabPageW3C.Name = "tabPageW3C";
            this.tabPageW3C.UseVisualStyleBackColor = true;
            // 
            // panelW3C
            // 
            this.panelW3C.Controls.Add(this.label4);
            this.panelW3C.Controls.Add(this.lvFolders);
            this.panelW3C.Controls.Add(this.btnRemove);
            this.panelW3C.Controls.Add(this.btnAdd);
            this.panelW3C.Controls.Add(this.chkDeleteW3C);
            this.panelW3C.Controls.Add(this.rbArchiveW3C);
            this.panelW3C.Controls.Add(this.rbProcessW3C);
            this.panelW3C.Controls.Add(this.profilesTreeW3C);
            this.panelW3C.Controls.Add(this.label9);
            this.panelW3C.Controls.Add(this.label8);
            resources.ApplyResources(this.panelW3C, "panelW3C");
            this.panelW3C.Name = "panelW3C";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // lvFolders
            // 
            this.lvFolders.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
            this.lvFolders.ContextMenuStrip = this.contextMenuStripW3C;
            this.lvFolders.FullRowSelect = true;
            this.lvFolders.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.lvFolders.HideSelection = false;
            resources.ApplyResources(this.lvFolders, "lvFolders");
            this.lvFolders.Name = "lvFolders";
            this.lvFolders.ShowItemToolTips = true;
            this.lvFolders.SmallImageList = this.imageList;
            this.lvFolders.UseCompatibleStateImageBehavior = false;
            this.lvFolders.View = System.Windows.Forms.View.Details;
            this.lvFolders.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.lvFolders_MouseDoubleClick);
            this.lvFolders.SelectedIndexChanged += new System.EventHandler(this.lvFolders_SelectedIndexChanged);
            // 
            // columnHeader1
            // 
            resources.ApplyResources(this.columnHeader1, "columnHeader1");
            // 
            // contextMenuStripW3C
            // 
            this.contextMenuStripW3C.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addToolStripMenuItem,
            this.editToolStripMenuItem,
            this.removeToolStripMenuItem});
            this.contextMenuStripW3C.Name = "contextMenuStripW3C";
            resources.ApplyResources(this.contextMenuStripW3C, "contextMenuStripW3C");
            this.contextMenuStripW3C.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStripW3C_Opening);
            // 
            // addToolStripMenuItem
            // 
            this.addToolStripMenuItem.Name = "addToolStripMenuItem";
            resources.ApplyResources(this.addToolStripMenuItem, "addToolStripMenuItem");
            this.addToolStripMenuItem.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // editToolStripMenuItem
            // 
            this.editToolStripMenuItem.Name = "editToolStripMenuItem";
            resources.ApplyResources(this.editToolStripMenuItem, "editToolStripMenuItem");
            this.editToolStripMenuItem.Click += new System.EventHandler(this.editToolStripMenuItem_Click);
            // 
            // removeToolStripMenuItem
            // 
            this.removeToolStripMenuItem.Name = "removeToolStripMenuItem";
            resources.ApplyResources(this.removeToolStripMenuItem, "removeToolStripMenuItem");
            this.removeToolStripMenuItem.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // btnRemove
            // 
            resources.ApplyResources(this.btnRemove, "btnRemove");
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.UseVisualStyleBackColor = true;
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // btnAdd
            // 
            resources.ApplyResources(this.btnAdd, "btnAdd");
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // chkDeleteW3C
            // 
            resources.ApplyResources(this.chkDeleteW3C, "chkDeleteW3C");
            this.chkDeleteW3C.Name = "chkDeleteW3C";
            this.chkDeleteW3C.UseVisualStyleBackColor = true;
            this.chkDeleteW3C.CheckedChanged += new System.EventHandler(this.OnChange);
            // 
            // rbArchiveW3C
            // 
            resources.ApplyResources(this.rbArchiveW3C, "rbArchiveW3C");
            this.rbArchiveW3C.Checked = true;
            this.rbArchiveW3C.Name = "rbArchiveW3C";
            this.rbArchiveW3C.TabStop = true;
            this.rbArchiveW3C.UseVisualStyleBackColor = true;
            this.rbArchiveW3C.CheckedChanged += new System.EventHandler(this.OnChange);
            // 
            // rbProcessW3C
            // 
            resources.ApplyResources(this.rbProcessW3C, "rbProcessW3C");
            this.rbProcessW3C.Name = "rbProcessW3C";
            this.rbProcessW3C.UseVisualStyleBackColor = true;
            this.rbProcessW3C.CheckedChanged += new System.EventHandler(this.OnChange);
            // 
            // profilesTreeW3C
            // 
            resources.ApplyResources(this.profilesTreeW3C, "profilesTreeW3C");
            this.profilesTreeW3C.ImageList = this.imageList;
            this.profilesTreeW3C.Name = "profilesTreeW3C";
            this.profilesTreeW3C.ProfilesList = null;
            this.profilesTreeW3C.ShowNodeToolTips = true;
            this.profilesTreeW3C.StateImageList = this.imageListStates;
            this.profilesTreeW3C.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.profilesTreeWin_AfterCheck);
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // label8
            // 
            this.label8.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // featureDisabledW3C
            // 
            resources.ApplyResources(this.featureDisabledW3C, "featureDisabledW3C");
            this.featureDisabledW3C.Name = "featureDisabledW3C";
            this.featureDisabledW3C.UpdateLicenseLinkClicked += new System.EventHandler(this.featureDisabledW3C_UpdateLicenseLinkClicked);
            this.featureDisabledW3C.MoreDetailsLinkClicked += new System.EventHandler(this.featureDisabledW3C_MoreDetailsLinkClicked);
            // 
            // propertyPageHeader5
            // 
            resources.ApplyResources(this.propertyPageHeader5, "propertyPageHeader5");
            this.propertyPageHeader5.Image = global::Computers.Properties.Resources.icoFolder;
            this.propertyPageHeader5.Name = "propertyPageHeader5";
            this.propertyPageHeader5.TabStop = false;
            // 
            // tabPageSyslog
            // 
            this.tabPageSyslog.Controls.Add(this.panelSyslog);
            this.tabPageSyslog.Controls.Add(this.featureDisabledSyslog);
            this.tabPageSyslog.Controls.Add(this.propertyPageHeader6);
            resources.ApplyResources(this.tabPageSyslog, "tabPageSyslog");
            this.tabPageSyslog.Name = "tabPageSyslog";
            this.tabPageSyslog.UseVisualStyleBackColor = true;
            // 
            // panelSyslog
            // 
            this.panelSyslog.Controls.Add(this.profilesTreeSyslog);
            this.panelSyslog.Controls.Add(this.label7);
            this.panelSyslog.Controls.Add(this.chkEnableSyslog);
            this.panelSyslog.Controls.Add(this.rbArchiveSyslog);
            this.panelSyslog.Controls.Add(this.rbProcessSyslog);
            this.panelSyslog.Controls.Add(this.noteControl1);
            this.panelSyslog.Controls.Add(this.label11);
            this.panelSyslog.Controls.Add(this.label10);
            resources.ApplyResources(this.panelSyslog, "panelSyslog");
            this.panelSyslog.Name = "panelSyslog";
            // 
            // profilesTreeSyslog
            // 
            resources.ApplyResources(this.profilesTreeSyslog, "profilesTreeSyslog");
            this.profilesTreeSyslog.ImageList = this.imageList;
            this.profilesTreeSyslog.Name = "profilesTreeSyslog";
            this.profilesTreeSyslog.ProfilesList = null;
            this.profilesTreeSyslog.ShowNodeToolTips = true;
            this.profilesTreeSyslog.StateImageList = this.imageListStates;
            this.profilesTreeSyslog.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.profilesTreeWin_AfterCheck);
            // 
            // label7
            // 
            this.label7.AutoEllipsis = true;
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // chkEnableSyslog
            // 
            resources.ApplyResources(this.chkEnableSyslog, "chkEnableSyslog");
            this.chkEnableSyslog.Name = "chkEnableSyslog";
            this.chkEnableSyslog.UseVisualStyleBackColor = true;
            this.chkEnableSyslog.CheckedChanged += new System.EventHandler(this.OnChange);
            // 
            // rbArchiveSyslog
            // 
            resources.ApplyResources(this.rbArchiveSyslog, "rbArchiveSyslog");
            this.rbArchiveSyslog.Checked = true;
            this.rbArchiveSyslog.Name = "rbArchiveSyslog";
            this.rbArchiveSyslog.TabStop = true;
            this.rbArchiveSyslog.UseVisualStyleBackColor = true;
            this.rbArchiveSyslog.CheckedChanged += new System.EventHandler(this.OnChange);
            // 
            // rbProcessSyslog
            // 
            resources.ApplyResources(this.rbProcessSyslog, "rbProcessSyslog");
            this.rbProcessSyslog.Name = "rbProcessSyslog";
            this.rbProcessSyslog.UseVisualStyleBackColor = true;
            this.rbProcessSyslog.CheckedChanged += new System.EventHandler(this.OnChange);
            // 
            // noteControl1
            // 
            this.noteControl1.Image = ((System.Drawing.Image)(resources.GetObject("noteControl1.Image")));
            resources.ApplyResources(this.noteControl1, "noteControl1");
            this.noteControl1.Name = "noteControl1";
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            // 
            // label10
            // 
            this.label10.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // featureDisabledSyslog
            // 
            resources.ApplyResources(this.featureDisabledSyslog, "featureDisabledSyslog");
            this.featureDisabledSyslog.Name = "featureDisabledSyslog";
            this.featureDisabledSyslog.UpdateLicenseLinkClicked += new System.EventHandler(this.featureDisabledSyslog_UpdateLicenseLinkClicked);
            this.featureDisabledSyslog.MoreDetailsLinkClicked += new System.EventHandler(this.featureDisabledSyslog_MoreDetailsLinkClicked);
            // 
            // propertyPageHeader6
            // 
            resources.ApplyResources(this.propertyPageHeader6, "propertyPageHeader6");
            this.propertyPageHeader6.Image = global::Computers.Properties.Resources.syslog32;
            this.propertyPageHeader6.Name = "propertyPageHeader6";
            this.propertyPageHeader6.TabStop = false;
            // 
            // DGroupProperties
            // 
            resources.ApplyResources(this, "$this");
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.Name = "DGroupProperties";
            this.SaveData += new CommonUtils.PropertyPage.PropertyPageBase.SaveDataDelegate(this.DGroupProperties_SaveData);
            this.Shown += new System.EventHandler(this.DGroupProperties_Shown);
            this.ValidateData += new CommonUtils.PropertyPage.PropertyPageBase.ValidateDataDelegate(this.DGroupProperties_ValidateData);
            this.Load += new System.EventHandler(this.DGroupProperties_Load);
            this.Controls.SetChildIndex(this.btnCancel, 0);
            this.Controls.SetChildIndex(this.btnOK, 0);
            this.Controls.SetChildIndex(this.btnApply, 0);
            this.Controls.SetChildIndex(this.tabProperties, 0);
            this.tabProperties.ResumeLayout(false);
            this.tabPageGeneral.ResumeLayout(false);
            this.tabPageGeneral.PerformLayout();
            this.tabPageCredentials.ResumeLayout(false);
            this.tabPageCredentials.PerformLayout();
            this.tabPageNOT.ResumeLayout(false);
            this.tabPageNOT.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.tabPageWin.ResumeLayout(false);
            this.tabPageWin.PerformLayout();
            this.tabPageW3C.ResumeLayout(false);
            this.panelW3C.ResumeLayout(false);
            this.panelW3C.PerformLayout();
            this.contextMenuStripW3C.ResumeLayout(false);
            this.tabPageSyslog.ResumeLayout(false);
            this.panelSyslog.ResumeLayout(false);
            this.panelSyslog.PerformLayout();
            this.ResumeLayout(false);

        }

        private TabPage tabPageGeneral;
        private TabPage tabPageCredentials;
        private TabPage tabPageNOT;
        private TabPage tabPageWin;
        private TabPage tabPageW3C;
        private TabPage tabPageSyslog;
        private PictureBox pictureBox3;
        private PictureBox pictureBox2;
        private PictureBox pictureBox1;
        private Label label15;
        private Label label14;
        private Label label13;
        /// <summary>
        /// A 7×24 day-by-hour grid read by GetNormalOperationalTime and written by LoadNOTPage. Its
        /// Change event is wired to OnChange.
        /// </summary>
        private CalendarList calendarList;
        private PropertyPageHeader propertyPageHeader1;
        private PropertyPageHeader propertyPageHeader2;
        private PropertyPageHeader propertyPageHeader3;
        private PropertyPageHeader propertyPageHeader4;
        private PropertyPageHeader propertyPageHeader5;
        private PropertyPageHeader propertyPageHeader6;
        private TextBox edDescription;
        private Label lblDescription;
        private Label label5;
        private Label label3;
        private DateTimePicker dtpkNextScanTime;
        private DateTimePicker dtpkNextScanDate;
        private Label lblNextScan;
        private ComboBox cbFrequencyUnit;
        private TextBox edFrequency;
        private RadioButton rbOnceEvery;
        private RadioButton rbRealTime;
        /// <summary>
        /// The only public control field, so code outside the class can reach the name box.
        /// </summary>
        public TextBox edGroupName;
        private CheckBox chkEnabled;
        private TextBox edLogonPassword;
        private TextBox edLogonUserName;
        private Label lblLogonPassword;
        private Label lblLogonUserName;
        private CheckBox chkLogonCredentials;
        private Label lblLogonTopDescr;
        private Label label1;
        /// <summary>
        /// Each item's Tag holds the int event log id that SelectedEvtLogs reads back.
        /// </summary>
        private ListView lvEventLogs;
        private CheckBox chkDeleteWin;
        private RadioButton rbProcessWin;
        private RadioButton rbArchiveAllWin;
        /// <summary>
        /// The three ProfilesTree controls share one image list and one state image list. All three
        /// raise AfterCheck into profilesTreeWin_AfterCheck.
        /// </summary>
        private ProfilesTree profilesTreeWin;
        private Label label4;
        private Button btnAdd;
        private Button btnRemove;
        /// <summary>
        /// Each item is keyed by its lowercased path for the duplicate lookup, while Text keeps the
        /// case that is saved.
        /// </summary>
        private ListView lvFolders;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private ProfilesTree profilesTreeW3C;
        private RadioButton rbProcessW3C;
        private RadioButton rbArchiveW3C;
        private CheckBox chkDeleteW3C;
        private CheckBox chkEnableSyslog;
        private Label label7;
        private ProfilesTree profilesTreeSyslog;
        private RadioButton rbProcessSyslog;
        private RadioButton rbArchiveSyslog;
        private Label label2;
        private Label label6;
        private Label label8;
        private Label label9;
        private Label label10;
        private Label label11;
        private Button btnRemoveEvtLog;
        private Button btnAddEvtLog;
        private Button btnAuditPolicy;
        private NoteControl noteControl1;
        private ContextMenuStrip contextMenuStripW3C;
        private ToolStripMenuItem addToolStripMenuItem;
        private ToolStripMenuItem editToolStripMenuItem;
        private ToolStripMenuItem removeToolStripMenuItem;
        /// <summary>
        /// Shared by both list views and all three profile trees. Index 0 is the folder icon used
        /// for W3C items, and index 4 is the event log icon.
        /// </summary>
        private ImageList imageList;
        private ImageList imageListStates;
        /// <summary>
        /// Shown instead of panelW3C when IsW3CEnabled is false. Its two links raise the license
        /// and details events handled above.
        /// </summary>
        private FeatureDisabled featureDisabledW3C;
        private FeatureDisabled featureDisabledSyslog;
        /// <summary>
        /// Holds every working W3C control and is hidden as a whole when the feature is off.
        /// </summary>
        private Panel panelW3C;
        private Panel panelSyslog;
    }
}

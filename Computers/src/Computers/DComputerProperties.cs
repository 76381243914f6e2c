/*
 * Builds all five tabs in code through small Place-based helpers, copies the ComputerInfo into the
 * controls on Load, and writes them back in SaveData once ValidateData has checked the profile
 * trees. Every check box, radio button, credential box and profile tree calls OnChange, which
 * reruns UpdateDialog to recompute enabled controls and marks the page dirty; list selection only
 * reruns UpdateDialog. The W3C and Syslog tabs each hold a settings panel and a FeatureDisabled
 * message in the same area.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CommonUtils.PropertyPage;
using selmcrmi.ComputersSettings;
using selmcrmi.DbStructure;
using selmcrmi.ProfilesSettings;

namespace Computers
{
    /// <summary>
    /// Property page for one computer, the counterpart of DGroupProperties. The credentials,
    /// Windows, W3C and Syslog tabs each either inherit the settings of the computer's group or
    /// hold the computer's own. Only existing computers are edited here (NewComputerWizard adds
    /// them): SaveData writes the controls back into the ComputerInfo given to Initialize, and the
    /// page that opened the dialog stores it. The W3C and Syslog tabs are only loaded and saved
    /// when IsW3CEnabled or IsSyslogsEnable is true, so those flags must be set before the form
    /// loads.
    /// </summary>
    public class DComputerProperties : PropertyPageBase
    {
        /// <summary>
        /// Set when the event log picker reports a custom log during this dialog; cleared on Load
        /// and, once set, kept so the caller can read it after the dialog closes.
        /// </summary>
        private bool customLogAdded;
        /// <summary>
        /// License flags: they gate loading, saving, the enabling of the W3C and Syslog profile
        /// trees, and whether each tab shows its panel or its FeatureDisabled message.
        /// </summary>
        private bool isW3CEnabled;
        private bool isSyslogsEnable;

        private System.ComponentModel.IContainer components;
        private ImageList imageListStates;
        private TextBox edName;
        private CheckBox chkEnabled;
        private CheckBox chkInheritCredentials;
        private TextBox edUserName;
        private TextBox edPassword;
        private CheckBox chkInheritWin;
        private ListView lvEventLogs;
        private Button btnAddEvtLog;
        private Button btnRemoveEvtLog;
        private RadioButton rbArchiveAllWin;
        private RadioButton rbProcessWin;
        private ProfilesTree profilesTreeWin;
        private CheckBox chkDeleteWin;
        private Panel panelW3C;
        private FeatureDisabled featureDisabledW3C;
        private CheckBox chkInheritW3C;
        private ListView lvFolders;
        private Button btnAddFolder;
        private Button btnRemoveFolder;
        private RadioButton rbArchiveW3C;
        private RadioButton rbProcessW3C;
        private ProfilesTree profilesTreeW3C;
        private CheckBox chkDeleteW3C;
        private Panel panelSyslog;
        private FeatureDisabled featureDisabledSyslog;
        private CheckBox chkInheritSyslog;
        private CheckBox chkEnableSyslog;
        private RadioButton rbArchiveSyslog;
        private RadioButton rbProcessSyslog;
        private ProfilesTree profilesTreeSyslog;

        public DComputerProperties()
        {
            InitializeComponent();
        }

        public ComputerInfo ComputerInfo
        {
            // Null when DataObject is not a ComputerInfo; Load and SaveData dereference it, so
            // Initialize must be given a ComputerInfo before the dialog is shown.
            get { return DataObject as ComputerInfo; }
        }

        public bool CustomLogAdded
        {
            get { return customLogAdded; }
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
        /// The ids of the listed logs. The setter lists only ids that have a display name, as the
        /// group page does.
        /// </summary>
        private List<int> SelectedEvtLogs
        {
            get
            {
                // Ids come from each item's Tag, in list order.
                List<int> logs = new List<int>();
                foreach (ListViewItem item in lvEventLogs.Items)
                {
                    logs.Add((int)item.Tag);
                }
                return logs;
            }
            set
            {
                lvEventLogs.Items.Clear();
                DbStructureInfo dbStructure = new DbStructureInfo();
                foreach (int logId in value)
                {
                    // Example: setting [1, 5] where id 5 has no display name lists only id 1, and
                    // reading back then returns [1].
                    string displayName = dbStructure.GetLogDisplayNameFromId(logId);
                    if (!string.IsNullOrEmpty(displayName))
                    {
                        lvEventLogs.Items.Add(displayName).Tag = logId;
                    }
                }
            }
        }

        private void DComputerProperties_Load(object sender, EventArgs e)
        {
            ComputerInfo info = ComputerInfo;
            this.Text = info.Name;
            edName.Text = info.Name;
            // Assigning Checked and Text here raises OnChange through the handlers attached in
            // InitializeComponent, which sets IsDirty; the flag is reset at the end of Load.
            chkEnabled.Checked = info.Enabled;

            chkInheritCredentials.Checked = info.InheritCredentials;
            edUserName.Text = info.UserName;
            // As on the group page, a placeholder stands for a stored password.
            edPassword.Text = string.IsNullOrEmpty(info.UserName) ? "" : Properties.Resources.DummyPassword;

            chkInheritWin.Checked = info.WindowsEventsInheritSettings;
            SelectedEvtLogs = info.WindowsEventsLogs;
            rbArchiveAllWin.Checked = info.WindowsArchiveAllEvents;
            rbProcessWin.Checked = !info.WindowsArchiveAllEvents;
            chkDeleteWin.Checked = info.WindowsPurgeEvents;
            profilesTreeWin.RefreshProfiles(ProfileType.Windows);
            profilesTreeWin.ProfilesList = info.Profiles;

            if (IsW3CEnabled)
            {
                chkInheritW3C.Checked = info.W3cInheritSettings;
                lvFolders.Items.Clear();
                foreach (string folder in info.W3CFolders)
                {
                    // The key is the lowercased path so btnAddFolder_Click can find a path already
                    // listed in another case; the text keeps the case as stored.
                    lvFolders.Items.Add(folder.ToLower(), folder, -1);
                }
                rbArchiveW3C.Checked = info.W3cArchiveAll;
                rbProcessW3C.Checked = !info.W3cArchiveAll;
                chkDeleteW3C.Checked = info.W3cPurgeEvents;
                profilesTreeW3C.RefreshProfiles(ProfileType.W3C);
                profilesTreeW3C.ProfilesList = info.Profiles;
            }
            if (IsSyslogsEnable)
            {
                chkInheritSyslog.Checked = info.SyslogInheritSettings;
                chkEnableSyslog.Checked = info.SyslogProcessEvents;
                rbArchiveSyslog.Checked = info.SyslogArchiveAll;
                rbProcessSyslog.Checked = !info.SyslogArchiveAll;
                profilesTreeSyslog.RefreshProfiles(ProfileType.Syslog);
                profilesTreeSyslog.ProfilesList = info.Profiles;
            }
            // Set whatever the flags, so an unlicensed tab shows only its FeatureDisabled message
            // and its hidden panel keeps the defaults set in InitializeComponent.
            panelW3C.Visible = IsW3CEnabled;
            featureDisabledW3C.Visible = !IsW3CEnabled;
            panelSyslog.Visible = IsSyslogsEnable;
            featureDisabledSyslog.Visible = !IsSyslogsEnable;

            tabProperties.SelectedIndex = 0;
            customLogAdded = false;
            // Runs after all values are in place, so the enabled state matches the loaded
            // settings.
            UpdateDialog();
            // Must come last, to clear the dirty flag that the assignments above set through
            // OnChange.
            IsDirty = false;
        }

        private void DComputerProperties_SaveData(bool isNew, PropertyPageBase sender)
        {
            ComputerInfo info = ComputerInfo;
            // The name box is read-only, so the name is not written back.
            info.Enabled = chkEnabled.Checked;

            info.InheritCredentials = chkInheritCredentials.Checked;
            // While inheriting, the stored user name and password are left unchanged.
            if (!info.InheritCredentials)
            {
                info.UserName = edUserName.Text.Trim();
                // The placeholder shown on Load means the password was not edited, so the stored
                // one is kept; any other text, including empty, replaces it.
                if (edPassword.Text != Properties.Resources.DummyPassword)
                {
                    info.Password = edPassword.Text;
                }
            }

            info.WindowsEventsInheritSettings = chkInheritWin.Checked;
            info.WindowsEventsLogs = SelectedEvtLogs;
            info.WindowsArchiveAllEvents = rbArchiveAllWin.Checked;
            info.WindowsPurgeEvents = chkDeleteWin.Checked;
            // One profile list serves the three tabs, as on the group page.
            info.Profiles.Clear();
            info.Profiles.AddRange(profilesTreeWin.ProfilesList);

            // An unlicensed tab leaves its stored W3C or Syslog settings as they were; only the
            // Windows profiles and those of licensed tabs go back into Profiles.
            if (IsW3CEnabled)
            {
                info.W3cInheritSettings = chkInheritW3C.Checked;
                info.W3CFolders.Clear();
                foreach (ListViewItem item in lvFolders.Items)
                {
                    // Folders are saved with the case they were added or loaded with, not the
                    // lowercased key.
                    info.W3CFolders.Add(item.Text);
                }
                info.W3cArchiveAll = rbArchiveW3C.Checked;
                info.W3cPurgeEvents = chkDeleteW3C.Checked;
                info.Profiles.AddRange(profilesTreeW3C.ProfilesList);
            }
            if (IsSyslogsEnable)
            {
                info.SyslogInheritSettings = chkInheritSyslog.Checked;
                info.SyslogProcessEvents = chkEnableSyslog.Checked;
                info.SyslogArchiveAll = rbArchiveSyslog.Checked;
                info.Profiles.AddRange(profilesTreeSyslog.ProfilesList);
            }
        }

        /// <summary>
        /// A tab that processes its events needs at least one checked profile; the trees are only
        /// enabled when the tab has its own settings and processes them.
        /// </summary>
        private bool DComputerProperties_ValidateData()
        {
            ProfilesTree[] trees = new ProfilesTree[] { profilesTreeWin, profilesTreeW3C, profilesTreeSyslog };
            foreach (ProfilesTree tree in trees)
            {
                // A disabled tree (inherited settings, nothing to collect, archive mode or
                // unlicensed) is skipped, and a tree with no profiles to choose from cannot fail;
                // only an enabled tree with none checked stops the save.
                if (tree.Enabled && tree.Nodes.Count > 0 && tree.ProfilesList.Count == 0)
                {
                    // The Windows tree sits directly on its tab page while the W3C and Syslog
                    // trees sit in a panel, so the parents are walked up to the TabPage; every
                    // tree is placed under one in InitializeComponent.
                    Control page = tree.Parent;
                    while (!(page is TabPage))
                    {
                        page = page.Parent;
                    }
                    // The tab is selected first so the message and focus land on a visible tree;
                    // trees are checked in tab order, so the first failing tab is the one shown.
                    tabProperties.SelectedTab = (TabPage)page;
                    CommonUtils.MsgBox.Show(this, Properties.Resources.SelectProfiles, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    tree.Focus();
                    return false;
                }
            }
            return true;
        }

        private void UpdateDialog()
        {
            // The Windows, W3C and Syslog tabs follow one chain: own settings enable the list or
            // collect box, having something to collect enables the mode and clear options, and the
            // tree also needs the process mode. Example: own Windows settings with two logs and
            // Archive all events checked enables both radios and the clear option but not the
            // tree.
            edUserName.Enabled = !chkInheritCredentials.Checked;
            edPassword.Enabled = !chkInheritCredentials.Checked;

            bool ownWin = !chkInheritWin.Checked;
            bool hasEventLogs = lvEventLogs.Items.Count > 0;
            lvEventLogs.Enabled = ownWin;
            btnAddEvtLog.Enabled = ownWin;
            btnRemoveEvtLog.Enabled = ownWin && lvEventLogs.SelectedItems.Count > 0;
            rbArchiveAllWin.Enabled = ownWin && hasEventLogs;
            rbProcessWin.Enabled = ownWin && hasEventLogs;
            chkDeleteWin.Enabled = ownWin && hasEventLogs;
            profilesTreeWin.Enabled = ownWin && hasEventLogs && rbProcessWin.Checked;

            bool ownW3C = !chkInheritW3C.Checked;
            bool hasFolders = lvFolders.Items.Count > 0;
            lvFolders.Enabled = ownW3C;
            btnAddFolder.Enabled = ownW3C;
            btnRemoveFolder.Enabled = ownW3C && lvFolders.SelectedItems.Count > 0;
            rbArchiveW3C.Enabled = ownW3C && hasFolders;
            rbProcessW3C.Enabled = ownW3C && hasFolders;
            chkDeleteW3C.Enabled = ownW3C && hasFolders;
            // Only the trees test the license flags, which keeps ValidateData from checking a tree
            // on a hidden panel.
            profilesTreeW3C.Enabled = IsW3CEnabled && ownW3C && hasFolders && rbProcessW3C.Checked;

            bool ownSyslog = !chkInheritSyslog.Checked;
            chkEnableSyslog.Enabled = ownSyslog;
            rbArchiveSyslog.Enabled = ownSyslog && chkEnableSyslog.Checked;
            rbProcessSyslog.Enabled = ownSyslog && chkEnableSyslog.Checked;
            profilesTreeSyslog.Enabled = IsSyslogsEnable && ownSyslog && chkEnableSyslog.Checked && rbProcessSyslog.Checked;
        }

        private void OnChange(object sender, EventArgs e)
        {
            UpdateDialog();
            // Every edit lands here; selection changes use OnSelectionChange instead, so merely
            // selecting a row does not enable Apply.
            IsDirty = true;
        }

        private void btnAddEvtLog_Click(object sender, EventArgs e)
        {
            DSelectEvtLog dlg = new DSelectEvtLog();
            // The picker starts from the logs listed now; OK replaces the list through the setter,
            // which drops ids without a display name.
            dlg.SelectedLogs = SelectedEvtLogs;
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                SelectedEvtLogs = dlg.SelectedLogs;
                OnChange(sender, e);
            }
            // Taken even when the picker is cancelled, and never cleared here.
            customLogAdded = customLogAdded || dlg.CustomLogAdded;
        }

        private void btnRemoveEvtLog_Click(object sender, EventArgs e)
        {
            // Removed from the end because each removal shrinks SelectedItems; counting upward
            // would skip entries.
            for (int i = lvEventLogs.SelectedItems.Count - 1; i >= 0; i--)
            {
                lvEventLogs.Items.Remove(lvEventLogs.SelectedItems[i]);
            }
            // The Delete key also lands here through AddList, so the page is marked dirty even
            // when nothing was selected.
            OnChange(sender, e);
        }

        /// <summary>
        /// Adds "folder\mask"; a path already listed (in any case) is only selected.
        /// </summary>
        private void btnAddFolder_Click(object sender, EventArgs e)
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
                lvFolders.SelectedItems.Clear();
                // Example: folder C:\Logs and mask *.log give C:\Logs\*.log with key
                // c:\logs\*.log; if C:\LOGS\*.LOG is already listed its key matches, so it is only
                // selected and OnChange is not called.
                ListViewItem[] found = lvFolders.Items.Find(path.ToLower(), false);
                if (found.Length > 0)
                {
                    found[0].Selected = true;
                    return;
                }
                lvFolders.Items.Add(path.ToLower(), path, -1).Selected = true;
                OnChange(sender, e);
            }
        }

        private void btnRemoveFolder_Click(object sender, EventArgs e)
        {
            for (int i = lvFolders.SelectedItems.Count - 1; i >= 0; i--)
            {
                lvFolders.Items.Remove(lvFolders.SelectedItems[i]);
            }
            OnChange(sender, e);
        }

        private void featureDisabledW3C_MoreDetailsLinkClicked(object sender, EventArgs e)
        {
            ComputersPage.OpenExtraInfoHtml("ComputersW3CLink");
        }

        private void featureDisabledSyslog_MoreDetailsLinkClicked(object sender, EventArgs e)
        {
            ComputersPage.OpenExtraInfoHtml("ComputersSyslogLink");
        }

        private void featureDisabled_UpdateLicenseLinkClicked(object sender, EventArgs e)
        {
            // Shared by both FeatureDisabled controls.
            ComputersPage.OpenExtraInfoHtml("UpdateLicense");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                // The container owns imageListStates, the trees' state images.
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Adds a control to a parent at the given bounds, with its text.
        /// </summary>
        private static T Place<T>(Control parent, T control, string text, int x, int y, int width, int height) where T : Control
        {
            control.Text = text;
            // Bounds are in pixels relative to the parent; the control is returned typed so
            // callers can keep configuring it.
            control.SetBounds(x, y, width, height);
            parent.Controls.Add(control);
            return control;
        }

        private TabPage AddTab(string text, string header, Image image)
        {
            TabPage page = new TabPage(text);
            page.UseVisualStyleBackColor = true;
            // The header covers 8 to 56 pixels down each tab, so tab content starts near y = 58 or
            // 64.
            PropertyPageHeader pageHeader = Place(page, new PropertyPageHeader(), header, 8, 8, 420, 48);
            pageHeader.Image = image;
            pageHeader.TabStop = false;
            tabProperties.TabPages.Add(page);
            return page;
        }

        private CheckBox AddCheck(Control parent, string text, int x, int y)
        {
            // Width 420 - x keeps the right edge at 420 whatever the indent; CheckedChanged goes
            // to OnChange, as it does for radio buttons.
            CheckBox check = Place(parent, new CheckBox(), text, x, y, 420 - x, 20);
            check.CheckedChanged += new EventHandler(this.OnChange);
            return check;
        }

        private RadioButton AddRadio(Control parent, string text, int x, int y)
        {
            RadioButton radio = Place(parent, new RadioButton(), text, x, y, 420 - x, 20);
            radio.CheckedChanged += new EventHandler(this.OnChange);
            return radio;
        }

        private ListView AddList(Control parent, int y, EventHandler removeClick)
        {
            ListView list = Place(parent, new ListView(), "", 8, y, 330, 90);
            list.View = View.Details;
            list.HeaderStyle = ColumnHeaderStyle.None;
            list.FullRowSelect = true;
            // Keeps the selection visible while focus is on the Remove button.
            list.HideSelection = false;
            list.Columns.Add("", 300);
            list.SelectedIndexChanged += new EventHandler(this.OnSelectionChange);
            // Delete runs the same handler as the list's Remove button, passed in by the caller.
            list.KeyDown += delegate(object sender, KeyEventArgs e)
            {
                if (e.KeyCode == Keys.Delete)
                {
                    removeClick(sender, e);
                }
            };
            return list;
        }

        private void OnSelectionChange(object sender, EventArgs e)
        {
            UpdateDialog();
        }

        private ProfilesTree AddTree(Control parent, int y, int height)
        {
            ProfilesTree tree = Place(parent, new ProfilesTree(), "", 40, y, 388, height);
            tree.StateImageList = this.imageListStates;
            tree.ShowNodeToolTips = true;
            // AfterCheck has a TreeView signature, so a wrapper forwards to OnChange.
            tree.AfterCheck += new TreeViewEventHandler(delegate(object sender, TreeViewEventArgs e) { OnChange(sender, e); });
            return tree;
        }

        private Button AddButton(Control parent, string text, int y, EventHandler click)
        {
            // x = 346 puts the buttons in a column to the right of the 330-wide list that starts
            // at x = 8.
            Button button = Place(parent, new Button(), text, 346, y, 82, 23);
            button.Click += click;
            return button;
        }

        private FeatureDisabled AddFeatureDisabled(TabPage page, EventHandler moreDetails)
        {
            // Same area as the settings panel placed at y = 58 on the tab; Load shows one of the
            // two.
            FeatureDisabled feature = Place(page, new FeatureDisabled(), "", 8, 64, 420, 80);
            feature.UpdateLicenseLinkClicked += new EventHandler(this.featureDisabled_UpdateLicenseLinkClicked);
            feature.MoreDetailsLinkClicked += moreDetails;
            return feature;
        }

        /// <summary>
        /// Tabs are added in the order General, Credentials, Windows event logs, W3C and Syslog,
        /// which is the order ValidateData walks the trees, and General is index 0 for Load. The
        /// base form, tab control and buttons are then enlarged and moved, and the SaveData,
        /// ValidateData and Load handlers attached.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DComputerProperties));
            this.imageListStates = new ImageList(this.components);
            this.imageListStates.ImageStream = ((ImageListStreamer)(resources.GetObject("imageListStates.ImageStream")));
            this.imageListStates.TransparentColor = Color.Transparent;
            this.SuspendLayout();

            TabPage page = AddTab("General", "Name and state of the computer", Properties.Resources.icoComputers);
            Place(page, new Label(), "Computer:", 8, 67, 80, 20);
            this.edName = Place(page, new TextBox(), "", 96, 64, 332, 20);
            this.edName.ReadOnly = true;
            this.chkEnabled = AddCheck(page, "Computer enabled", 8, 96);

            page = AddTab("Credentials", "Account used to read the logs of the computer", Properties.Resources.users32);
            this.chkInheritCredentials = AddCheck(page, "Inherit the credentials from the group", 8, 64);
            Place(page, new Label(), "User name:", 24, 97, 90, 20);
            this.edUserName = Place(page, new TextBox(), "", 120, 94, 220, 20);
            this.edUserName.TextChanged += new EventHandler(this.OnChange);
            Place(page, new Label(), "Password:", 24, 125, 90, 20);
            this.edPassword = Place(page, new TextBox(), "", 120, 122, 220, 20);
            this.edPassword.UseSystemPasswordChar = true;
            this.edPassword.TextChanged += new EventHandler(this.OnChange);

            page = AddTab("Windows event logs", "Windows event logs collected from the computer", Properties.Resources.icoEvent);
            this.chkInheritWin = AddCheck(page, "Inherit the event log settings from the group", 8, 62);
            this.lvEventLogs = AddList(page, 86, new EventHandler(this.btnRemoveEvtLog_Click));
            this.btnAddEvtLog = AddButton(page, "&Add...", 86, new EventHandler(this.btnAddEvtLog_Click));
            this.btnRemoveEvtLog = AddButton(page, "&Remove", 114, new EventHandler(this.btnRemoveEvtLog_Click));
            this.rbArchiveAllWin = AddRadio(page, "Archive all events", 24, 184);
            this.rbProcessWin = AddRadio(page, "Process the events with these profiles:", 24, 206);
            this.profilesTreeWin = AddTree(page, 228, 116);
            this.chkDeleteWin = AddCheck(page, "Clear the event logs on the computer after collecting them", 8, 352);

            page = AddTab("W3C logs", "W3C log files collected from the computer", Properties.Resources.icoFolder);
            this.featureDisabledW3C = AddFeatureDisabled(page, new EventHandler(this.featureDisabledW3C_MoreDetailsLinkClicked));
            this.panelW3C = Place(page, new Panel(), "", 0, 58, 436, 330);
            this.chkInheritW3C = AddCheck(this.panelW3C, "Inherit the W3C settings from the group", 8, 4);
            this.lvFolders = AddList(this.panelW3C, 28, new EventHandler(this.btnRemoveFolder_Click));
            this.btnAddFolder = AddButton(this.panelW3C, "&Add...", 28, new EventHandler(this.btnAddFolder_Click));
            this.btnRemoveFolder = AddButton(this.panelW3C, "&Remove", 56, new EventHandler(this.btnRemoveFolder_Click));
            this.rbArchiveW3C = AddRadio(this.panelW3C, "Archive all events", 24, 126);
            this.rbProcessW3C = AddRadio(this.panelW3C, "Process the events with these profiles:", 24, 148);
            this.profilesTreeW3C = AddTree(this.panelW3C, 170, 116);
            this.chkDeleteW3C = AddCheck(this.panelW3C, "Delete the log files after collecting them", 8, 294);

            page = AddTab("Syslog", "Syslog messages sent by the computer", Properties.Resources.syslog32);
            this.featureDisabledSyslog = AddFeatureDisabled(page, new EventHandler(this.featureDisabledSyslog_MoreDetailsLinkClicked));
            this.panelSyslog = Place(page, new Panel(), "", 0, 58, 436, 330);
            this.chkInheritSyslog = AddCheck(this.panelSyslog, "Inherit the syslog settings from the group", 8, 4);
            this.chkEnableSyslog = AddCheck(this.panelSyslog, "Collect the syslog messages of the computer", 8, 30);
            this.rbArchiveSyslog = AddRadio(this.panelSyslog, "Archive all messages", 24, 56);
            this.rbProcessSyslog = AddRadio(this.panelSyslog, "Process the messages with these profiles:", 24, 78);
            this.profilesTreeSyslog = AddTree(this.panelSyslog, 100, 150);

            this.ClientSize = new Size(460, 500);
            this.tabProperties.Size = new Size(446, 454);
            this.btnOK.Location = new Point(216, 469);
            this.btnCancel.Location = new Point(297, 469);
            this.btnApply.Location = new Point(378, 469);
            this.Name = "DComputerProperties";
            this.SaveData += new PropertyPageBase.SaveDataDelegate(this.DComputerProperties_SaveData);
            this.ValidateData += new PropertyPageBase.ValidateDataDelegate(this.DComputerProperties_ValidateData);
            this.Load += new EventHandler(this.DComputerProperties_Load);
            this.ResumeLayout(false);
        }
    }
}

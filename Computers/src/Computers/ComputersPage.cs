#region Imports

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.IO;
using System.Xml;
using System.Threading;
using System.Security.AccessControl;
using System.Security.Principal;

using CalvaTro;
using CalvaTro.UI;
using CalvaTro.UI_Controls;

using GarreNo;
using CommonUtils;
using CommonUtils.PropertyPage;

using selmcrmi;
using selmcrmi.ComputersSettings;

#endregion


namespace Computers
{
    [Page]
    public partial class ComputersPage : PageControl
    {
        #region Private Fields

        private ComputersManager crmiComputersManager;
        private List<ComputerInfo> computersList;

        private DGroupProperties dlgGroupProperties;
        private NewComputerWizard dlgNewComputerWizard;
        private DComputerProperties dlgComputerProperties;

        private int sortColumnIndex;
        private bool sortAscending;
        private bool sortGroups;

        private EventWaitHandle synchronizationEvt;

        private string helpFile;
        private string helpTopicGeneral;

        private string computerToFind;
        private TreeNode dragOverNode = null;
        #endregion

        #region Constructors

        public ComputersPage()
        {
            InitializeComponent();
            InitEvent();
        }


        #endregion

        #region Private Properties

        /// <summary>
        /// The dialog is created on first use and then reused, so its SaveData handler is attached
        /// only once. It receives crmiComputersManager as it is at that moment.
        /// </summary>
        private DGroupProperties GroupProperties
        {
            get
            {
                if (dlgGroupProperties == null)
                {
                    dlgGroupProperties = new DGroupProperties();
                    dlgGroupProperties.SaveData +=
                        new PropertyPageBase.SaveDataDelegate(dlgGroupProperties_OnSaveData);
                    dlgGroupProperties.CrmiComputersManger = crmiComputersManager;
                }
                return dlgGroupProperties;
            }
        }

        private DComputerProperties DlgComputerProperties
        {
            get
            {
                if (dlgComputerProperties == null)
                {
                    dlgComputerProperties = new DComputerProperties();
                    dlgComputerProperties.SaveData +=
                        new PropertyPageBase.SaveDataDelegate(dlgComputerProperties_OnSaveData);
                }
                return dlgComputerProperties;
            }
        }

        private NewComputerWizard DlgNewComputerWizard
        {
            get
            {
                if (dlgNewComputerWizard == null)
                {
                    dlgNewComputerWizard = new NewComputerWizard();
                }
                return dlgNewComputerWizard;
            }
        }
        #endregion

        #region Delegate handlers

        /// <summary>
        /// Only existing computers reach this handler, because new ones are created by the wizard.
        /// ScanInfo is copied from the stored record, so a save from the dialog keeps the
        /// collector's scan progress.
        /// </summary>
        private void dlgComputerProperties_OnSaveData(bool isNew, PropertyPageBase sender)
        {
            //only updating properties (create is done in the dialog)
            LANDETROLog.LogEntry(LANDETROLogType.Trace, "Saving computer '{0}' properties", (sender.DataObject as ComputerInfo).Name);

            try
            {
                ComputerInfo newInfo = sender.DataObject as ComputerInfo;
                // GetComputerById is expected to return a record for this id. If it returns null,
                // the exception is caught below and only logged.
                ComputerInfo oldInfo = crmiComputersManager.GetComputerById(newInfo.Id);
                newInfo.ScanInfo = oldInfo.ScanInfo;

                crmiComputersManager.UpdateComputer(newInfo);
                lvComputers.Refresh();
            }
            catch (Exception ex)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Error, "Failed to update computer data " + ex.Message);
            }
        }

        #endregion

        #region Form Events
        private void ComputersPage_Load(object sender, EventArgs e)
        {
            LANDETROLog.LogEntry(LANDETROLogType.Trace, "Loading computers page...");

            sortColumnIndex = 0;
            sortAscending = true;

            //loading settings;
            ConfigNVPs cfgNVPs = new ConfigNVPs();
            Dictionary<string, string> settings = cfgNVPs.GetConfigNVPsForModule("computers");
            // A missing "sortGroup" value leaves the menu item unchecked. Only "1" counts as
            // checked.
            sortByNameToolStripMenuItem.Checked = settings.ContainsKey("sortGroup") ? settings["sortGroup"] == "1" : false;

            InitializeDataObjects();
            BuildGroupsTree();
            actActions.RefreshList();
            actCommonTasks.RefreshList();

            LoadHelpTopics();

            LANDETROLog.LogEntry(LANDETROLogType.Trace, "Computers page loaded.");
        }

        /// <summary>
        /// If creating the manager fails, it stays null and later calls to it throw. The failure is
        /// only logged here.
        /// </summary>
        private void InitializeDataObjects()
        {
            try
            {
                crmiComputersManager = new ComputersManager();
            }
            catch (Exception ex)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Error, "Failed to create the computers data object (CRMI). " + ex.Message);
            }
        }

        private void BuildGroupsTree()
        {
            LANDETROLog.LogEntry(LANDETROLogType.Trace, "Building computer groups tree...");

            try
            {
                // Clear the group tree
                navComputersGroups.Nodes.Clear();

                // Retrieve all valid computers groups
                List<ComputerGroupInfo> groups = crmiComputersManager.GetComputersGroups(0);

                foreach (ComputerGroupInfo group in groups)
                {
                    AddGroupToTree(group);
                }
                // Resize automatically navComputersGroups
                navComputersGroups.AutoResize(GetTreeMinSize(), GetTreeMaxSize());

                // Update actions panel
                if (navComputersGroups.Nodes.Count > 0)
                {
                    // Selecting the first group raises AfterSelect, which starts loading that
                    // group's computers.
                    navComputersGroups.SelectedNode = navComputersGroups.Nodes[0];
                }

                LANDETROLog.LogEntry(LANDETROLogType.Trace, "Building complete.");
            }
            catch (Exception ex)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Error, "Failed to load group tree. " + ex.Message);
            }
        }

        /// <summary>
        /// Creates a tree node whose Tag is the group object. Icon 0 means enabled and icon 2 means
        /// disabled. While sortGroups is set, the node is placed before the first node whose text
        /// is greater when compared without case. For example, with "Alpha" and "Delta" already in
        /// the tree, "beta" goes between them. Otherwise the node is added at the end.
        /// </summary>
        private TreeNode AddGroupToTree(ComputerGroupInfo group)
        {
            TreeNode groupNode = new TreeNode(group.Name);
            groupNode.ImageIndex = (group.Enabled ? 0 : 2);
            groupNode.SelectedImageIndex = groupNode.ImageIndex;
            groupNode.Tag = group;
            if (sortGroups && navComputersGroups.Nodes.Count > 0)
            {
                bool inserted = false;
                foreach (TreeNode node in navComputersGroups.Nodes)
                {
                    if (String.Compare(node.Text, group.Name, true) > 0)
                    {
                        navComputersGroups.Nodes.Insert(node.Index, groupNode);
                        inserted = true;
                        break;
                    }
                }
                if (!inserted)
                    navComputersGroups.Nodes.Add(groupNode);
            }
            else
                navComputersGroups.Nodes.Add(groupNode);

            return groupNode;
        }

        private void BuildComputersList(ComputerGroupInfo group)
        {
            // If a load is already running, the request is dropped, not queued. In that case the
            // list can keep showing the previous group's computers.
            if (!backgroundWorkerFillComputers.IsBusy)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Trace, "The worker thread is starting...");

                UseWaitCursor = true;
                navigationControl.Enabled = false;
                // The virtual list is emptied before the worker replaces computersList, so it does
                // not ask for rows while the list is being swapped.
                lvComputers.VirtualListSize = 0;

                // Group id 0 is passed to GetComputers as -1. Any other id is passed unchanged.
                backgroundWorkerFillComputers.RunWorkerAsync((group.Id == 0 ? -1 : group.Id));
            }
            else
            {
                LANDETROLog.LogEntry(LANDETROLogType.Warning, "The worker thread is busy");
            }
        }

        /// <summary>
        /// Runs on a worker thread. Nothing here touches controls; the UI is updated in
        /// RunWorkerCompleted.
        /// </summary>
        private void backgroundWorkerFillComputers_DoWork(object sender, DoWorkEventArgs e)
        {
            // Retrieve all computers groups
            computersList = crmiComputersManager.GetComputers((int)e.Argument);
            // Sort computers by name
            computersList.Sort(CompareComputers);
        }

        private void backgroundWorkerFillComputers_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            LANDETROLog.LogEntry(LANDETROLogType.Trace, "The worker thread completed.");

            // A failed load shows an empty list.
            if (e.Error != null)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Error, "Unable to load the computers: {0}", e.Error.Message);
                computersList = new List<ComputerInfo>();
            }

            // The virtual size is set from the new list only now, back on the UI thread.
            lvComputers.VirtualListSize = computersList.Count;
            lblEmptyList.Visible = (lvComputers.VirtualListSize == 0);

            navigationControl.Enabled = true;
            UseWaitCursor = false;
            navComputersGroups.Focus();

            // Update the total virtual number of computers
            base.Framework.SetStatusBar(String.Format(Properties.Resources.ComputersCount, computersList.Count), -1, false);
        }
        #endregion

        #region Overrides

        public override void OnSelect()
        {
            UpdateActionsList();
            // computersList is null until the first load completes.
            if (computersList != null)
            {
                base.Framework.SetStatusBar(String.Format(Properties.Resources.ComputersCount, computersList.Count), -1, false);
            }

            base.OnSelect();
        }

        public override object OnRequest(string senderId, string method, params object[] list)
        {
            // A "select" request whose first argument is "initWizard" opens the quick-start dialog
            // before passing the request on.
            if (method == "select" &&                         //select request
                list.Length > 0 && list[0] is string)
            {
                string param = list[0] as string;
                if (param == "initWizard")
                {
                    ShowInitializationDialog();
                }
            }

            return base.OnRequest(senderId, method, list);
        }
        #endregion

        #region Private Methods

        private void UpdateActionsList()
        {
            actionEditGroup.Enabled = (navComputersGroups.SelectedNode != null);
            // A group can only be deleted when more than one group exists.
            actionDeleteGroup.Enabled = ((navComputersGroups.SelectedNode != null) &&
                                         (navComputersGroups.Nodes.Count > 1));
            actionEditComputer.Enabled = (lvComputers.SelectedIndices.Count == 1);
            actionDeleteComputer.Enabled = lvComputers.SelectedIndices.Count > 0;
            navComputersGroups.AutoResize(GetTreeMinSize(), GetTreeMaxSize());
        }

        /// <summary>
        /// A name passes if no group has it, or if the only group with that name is the one being
        /// renamed (skipId). Whether the match ignores case depends on GetGroupByName.
        /// </summary>
        private bool ValidateGroupName(string name, int skipId)
        {
            ComputerGroupInfo group = crmiComputersManager.GetGroupByName(name);
            if ((group != null) && (group.Id != skipId))
                return false;
            return true;
        }

        /// <summary>
        /// The group tree can grow up to the navigation height minus the three action panels and a
        /// 50-pixel margin, but never beyond 600 pixels. For example, 900 - 120 - 100 - 60 - 50 =
        /// 570.
        /// </summary>
        private int GetTreeMaxSize()
        {
            return Math.Min(navigationControl.Height -
                            actCommonTasks.Height - actActions.Height -
                            actHelp.Height - 50, 600);
        }

        private int GetTreeMinSize()
        {
            return 200;
        }

        /// <summary>
        /// Keeps the list 7 pixels below the description label, which can grow up to 39 pixels. The
        /// height subtracts the label bottom plus 13, and the width leaves 26 pixels of margin. The
        /// empty-list label sits 30 pixels below the list's top.
        /// </summary>
        private void UpdateDescription(string description)
        {
            if (autoLabel.Caption != description)
            {
                autoLabel.Caption = description;
            }
            lvComputers.Top = autoLabel.Bottom + 7;
            lvComputers.Height = panelPageContent.Height - autoLabel.Bottom - 13;
            lvComputers.Width = panelPageContent.Width - 26;
            lblEmptyList.Top = lvComputers.Top + 30;
        }

        /// <summary>
        /// The group is reloaded by name, so a name changed elsewhere since the tree was built
        /// makes this lookup miss.
        /// </summary>
        private void RefreshGroupInfo(ref ComputerGroupInfo groupInfo)
        {
            // Discard any existing data and retrieve the computer
            // from the server.            
            groupInfo = crmiComputersManager.GetGroupByName(groupInfo.Name);
        }

        /// <summary>
        /// Marks the group as due now, then queues every computer in the group for a scan. With
        /// withReset, each computer's ScanInfo is cleared and its stats are reset before it is
        /// queued, so the next scan starts again from the beginning. An empty group only has its
        /// NextScan updated, and no file is written.
        /// </summary>
        private void ScanNow(ComputerGroupInfo groupInfo, bool withReset)
        {
            LANDETROLog.LogInfo(">> withResert={0}", withReset);

            // The group's NextScan is saved before the request file is written.
            groupInfo.NextScan = DateTime.Now;
            crmiComputersManager.UpdateGroup(groupInfo);

            List<int> ids = new List<int>();
            List<ComputerInfo> computers = crmiComputersManager.GetComputers(groupInfo.Id);
            selmcrmi.W3CScanStats.W3CScanStatsManager resetMgr = new selmcrmi.W3CScanStats.W3CScanStatsManager();

            foreach (ComputerInfo info in computers)
            {
                if (withReset)
                {
                    info.ScanInfo = "";
                    crmiComputersManager.UpdateComputer(info);

                    resetMgr.ResetComputerStats(info.Id);
                }
                ids.Add(info.Id);
            }

            if (ids.Count > 0)
            {
                LANDETROLog.LogInfo("Writing reset file...");
                // The write is retried every 100 ms until it succeeds, with no limit on the number
                // of tries. With a reset, ScanNow runs on backgroundWorkerResetScan. Without a
                // reset, the menu handler calls it on the UI thread, which stays blocked until the
                // write succeeds.
                while (!WriteResetFile(ids, withReset))
                {
                    Thread.Sleep(100);
                }
                LANDETROLog.LogInfo("Writing done.");
            }
            LANDETROLog.LogInfo("<<");
        }

        /// <summary>
        /// Gets the named event "LMResetEvent", which WriteResetFile and the move and add paths use
        /// to signal the collector service. If the event does not exist, this page creates it. If
        /// it exists but cannot be opened, this page tries to grant Everyone the rights it needs.
        /// If both attempts fail, synchronizationEvt stays null.
        /// </summary>
        private void InitEvent()
        {
            bool drop = false;
            bool changePermissions = false;

            //read event if exist
            try
            {
                synchronizationEvt = EventWaitHandle.OpenExisting(@"LMResetEvent");
            }
            catch (WaitHandleCannotBeOpenedException)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Trace, "Named event does not exist.");
                drop = true;
            }
            catch (UnauthorizedAccessException ex)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Trace, "Unauthorized access: {0}", ex.Message);
                changePermissions = true;
            }

            //drop if not valid
            SecurityIdentifier sid = new SecurityIdentifier(WellKnownSidType.WorldSid, null);

            if (drop)
            {
                bool createdNew;
                try
                {
                    EventWaitHandleSecurity ews = new EventWaitHandleSecurity();

                    // When this page creates the event, Everyone is denied reading and changing
                    // its permissions.
                    EventWaitHandleAccessRule rule = new EventWaitHandleAccessRule(sid,
                                                            EventWaitHandleRights.ReadPermissions | EventWaitHandleRights.ChangePermissions,
                                                            AccessControlType.Deny);
                    ews.AddAccessRule(rule);

                    // Everyone is allowed Modify and Synchronize, which are enough to set the
                    // event and wait on it.
                    rule = new EventWaitHandleAccessRule(sid,
                        EventWaitHandleRights.Modify | EventWaitHandleRights.Synchronize,
                        AccessControlType.Allow);
                    ews.AddAccessRule(rule);

                    // The event is AutoReset, so each Set releases one waiting thread and then the
                    // event resets itself.
                    synchronizationEvt = new EventWaitHandle(false,
                                                        EventResetMode.AutoReset,
                                                        @"LMResetEvent",
                                                         out createdNew,
                                                         ews);
                }
                catch (Exception ex)
                {
                    LANDETROLog.LogEntry(LANDETROLogType.Warning, "{0}", ex.Message);
                    createdNew = false;
                }

                if (createdNew)
                {
                    LANDETROLog.LogEntry(LANDETROLogType.Trace, "Created the named event.");
                }
                else
                {
                    LANDETROLog.LogEntry(LANDETROLogType.Trace, "Unable to create the event.");
                }
            }
            else if (changePermissions)
            {
                //change permissions
                try
                {
                    // The event is reopened with only the rights needed to read and rewrite its
                    // ACL. The plain open further down can only succeed after the Allow rule has
                    // been added.
                    synchronizationEvt = EventWaitHandle.OpenExisting(@"LMResetEvent",
                        EventWaitHandleRights.ReadPermissions | EventWaitHandleRights.ChangePermissions);

                    EventWaitHandleSecurity ews = synchronizationEvt.GetAccessControl();
                    EventWaitHandleAccessRule rule = new EventWaitHandleAccessRule(sid,
                        EventWaitHandleRights.Modify | EventWaitHandleRights.Synchronize,
                        AccessControlType.Allow);

                    ews.AddAccessRule(rule);
                    synchronizationEvt.SetAccessControl(ews);

                    LANDETROLog.LogEntry(LANDETROLogType.Trace, "Updated event security.");

                    // The event is opened a third time with default rights, after the ACL change,
                    // so that Set can be called on it.
                    synchronizationEvt = EventWaitHandle.OpenExisting(@"LMResetEvent");
                    LANDETROLog.LogEntry(LANDETROLogType.Trace, "Opened existing reset event");
                }
                catch (UnauthorizedAccessException ex)
                {
                    LANDETROLog.LogEntry(LANDETROLogType.Error, "Unable to change permissions to the reset event: {0}", ex.Message);
                    // A handle opened only to change the permissions cannot be set.
                    synchronizationEvt = null;
                }
            }
        }

        private void ScanNowComputers()
        {
            if (lvComputers.SelectedIndices.Count > 0)
            {
                LANDETROLog.LogInfo("Scan now computers...");

                List<int> ids = new List<int>();

                foreach (int i in lvComputers.SelectedIndices)
                {
                    ids.Add(computersList[i].Id);
                }

                if (ids.Count > 0)
                {
                    LANDETROLog.LogInfo("Writing reset file...");
                    while (!WriteResetFile(ids, false))
                    {
                        Thread.Sleep(100);
                    }
                    LANDETROLog.LogInfo("Writing done.");
                }
            }
        }

        private void ResetAndScanNowComputers()
        {
            if (lvComputers.SelectedIndices.Count > 0)
            {
                LANDETROLog.LogInfo("Reset and scan now computers...");

                selmcrmi.W3CScanStats.W3CScanStatsManager mgr = new selmcrmi.W3CScanStats.W3CScanStatsManager();
                List<int> ids = new List<int>();

                foreach (int i in lvComputers.SelectedIndices)
                {
                    computersList[i].ScanInfo = "";
                    crmiComputersManager.UpdateComputer(computersList[i]);

                    mgr.ResetComputerStats(computersList[i].Id);

                    ids.Add(computersList[i].Id);
                }

                if (ids.Count > 0)
                {
                    LANDETROLog.LogInfo("Writing reset file...");
                    while (!WriteResetFile(ids, true))
                    {
                        Thread.Sleep(100);
                    }
                    LANDETROLog.LogInfo("Writing done.");
                }
                LANDETROLog.LogInfo("Reset done.");

            }
        }

        /// <summary>
        /// Appends one line per id to reset.dat in the data folder: "r" plus the id when a reset is
        /// asked for, "s" plus the id for a plain scan. For ids 12 and 40 with a reset the file
        /// gains "r12" and "r40". It returns false instead of throwing, so callers can retry until
        /// the file can be opened.
        /// </summary>
        private bool WriteResetFile(List<int> ids, bool withReset)
        {
            try
            {
                GlobalConfig gConf = new GlobalConfig();
                string path = gConf.DataFolder + "\\reset.dat";
                // FileShare.None gives this process sole access while it writes, so the open fails
                // while another process has the file open. OpenOrCreate keeps lines that are
                // already waiting in the file.
                using (FileStream fs = new FileStream(path,
                                                      FileMode.OpenOrCreate,
                                                      FileAccess.Write,
                                                      FileShare.None))
                {
                    // The new lines go after any lines still in the file, so earlier requests are
                    // kept.
                    fs.Seek(0, SeekOrigin.End);
                    using (StreamWriter sw = new StreamWriter(fs))
                    {
                        foreach (int id in ids)
                            sw.WriteLine((withReset ? "r" : "s") + id.ToString());

                        sw.Close();
                    }
                    fs.Close();
                }
                // The collector service is signalled only after the file is closed, so the service
                // never reads a half-written request. Without the event the lines stay in the file
                // for the service's next read, and the write is not repeated.
                if (synchronizationEvt != null)
                {
                    synchronizationEvt.Set();
                    LANDETROLog.LogInfo("Synchronization event set.");
                }
                return true;
            }
            catch (Exception ex)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Warning, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// The computers are moved one at a time with no transaction, so a failure partway leaves
        /// some computers moved. Selecting the target node loads its list, and the event tells the
        /// collector that groups have changed.
        /// </summary>
        private void MoveComputers(TreeNode node, ComputerGroupInfo group, List<int> ids)
        {
            ComputerInfo computer;

            foreach (int id in ids)
            {
                computer = crmiComputersManager.GetComputerById(id);
                computer.GroupId = group.Id;
                crmiComputersManager.UpdateComputer(computer);
            }

            navComputersGroups.SelectedNode = node;
            if (synchronizationEvt != null)
                synchronizationEvt.Set();
        }

        private void ShowInitializationDialog()
        {
            Initializer.DQuickStart dlg = new Initializer.DQuickStart();
            dlg.Framework = base.Framework;
            // After the user confirms, the initializer is asked to select this page.
            if (dlg.ShowDialog() == DialogResult.OK)
                base.Framework.SendRequest("initializer", "idComputers", "select", true);
        }

        private void NotifyComputerListChange()
        {
            base.Framework.SendRequest(base.ID, "idMonitor", "refreshComputerList", false);
        }

        /// <summary>
        /// A topic that parses as an integer opens as a numeric TopicId. Any other text is passed
        /// to ShowHelp as the topic itself.
        /// </summary>
        private void LaunchHelp(string topicId)
        {
            bool isNumeric = true;
            try
            {
                Convert.ToInt32(topicId);
            }
            catch
            {
                isNumeric = false;
            }

            if (isNumeric)
                Help.ShowHelp(this, helpFile, HelpNavigator.TopicId, topicId);
            else
                Help.ShowHelp(this, helpFile, topicId);
        }

        /// <summary>
        /// Reads HelpFile and ComputersTopicId from toolcfg_helpTopics.xml in the data folder. If
        /// either element is missing, its value becomes "". If the file cannot be loaded, the error
        /// is logged and both fields stay null.
        /// </summary>
        private void LoadHelpTopics()
        {
            // The toolcfg_helpTopics.xml file stores help topic ids for specific commands.
            GlobalConfig gConf = new GlobalConfig();
            string topicFile = gConf.DataFolder + @"\toolcfg_helpTopics.xml";

            XmlDocument xmlDoc = new XmlDocument();
            // Setting XmlResolver to null means external entities and DTDs are never fetched while
            // the file loads.
            xmlDoc.XmlResolver = null;
            try
            {
                xmlDoc.Load(topicFile);

                // The HelpFile value is appended straight after HomeFolder with no separator
                // added, so it has to carry its own leading separator.
                helpFile = gConf.HomeFolder + GetHelpTopicValue(xmlDoc, "HelpFile");
                helpTopicGeneral = GetHelpTopicValue(xmlDoc, "ComputersTopicId");
            }
            catch (Exception ex)
            {
                LANDETROLog.LogError(ex.Message);
            }
        }

        private string GetHelpTopicValue(XmlDocument xmlDoc, string name)
        {
            XmlNode help = xmlDoc.SelectSingleNode("/HelpTopics/" + name);
            if (help != null)
                return help.InnerText;
            else
                return "";
        }


        /// <summary>
        /// Returns the InnerText of /ExtraInfo/&lt;valueName&gt; from toolcfg_extraInfo.xml, or ""
        /// if the element is missing or the file cannot be read. When isLocal is set, the value is
        /// made into a path under DataFolder\Templates.
        /// </summary>
        private static string LoadExtraLink(string valueName, bool isLocal)
        {
            // The toolcfg_extraInfo.xml file stores html extra link for specific commands.
            GlobalConfig gConf = new GlobalConfig();
            string topicFile = gConf.DataFolder + @"\toolcfg_extraInfo.xml";

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;

            string htmlLink = "";

            try
            {
                xmlDoc.Load(topicFile);

                XmlNode help = xmlDoc.SelectSingleNode("/ExtraInfo/" + valueName);
                if (help != null)
                {
                    htmlLink = help.InnerText;

                    if (isLocal)
                    {
                        htmlLink = gConf.DataFolder + @"\Templates\" + htmlLink;
                    }
                }

            }
            catch (Exception ex)
            {
                LANDETROLog.LogError(ex.Message);
            }

            return htmlLink;
        }

        internal static void OpenExtraInfoHtml(string id)
        {
            Cursor.Current = Cursors.WaitCursor;

            try
            {
                string htmlLink = LoadExtraLink(id, false);
                if (!string.IsNullOrEmpty(htmlLink))
                {
                    // Process.Start hands the value to the shell, so it opens with whatever
                    // program is registered for it.
                    System.Diagnostics.Process.Start(htmlLink);
                }
            }
            finally
            {
                Cursor.Current = Cursors.Arrow;
            }
        }

        #endregion

        #region Control Events

        private void contextMenuComputers_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            menuComputerSeparator.Visible = (lvComputers.SelectedIndices.Count > 0);
            menuComputerSeparator1.Visible = (lvComputers.SelectedIndices.Count > 0);
            menuComputerAddNewComputer.Visible = (lvComputers.SelectedIndices.Count == 0);
            menuComputerEnable.Visible = (lvComputers.SelectedIndices.Count > 0);
            menuComputerDisable.Visible = (lvComputers.SelectedIndices.Count > 0);
            menuComputerEnableAll.Visible = (lvComputers.SelectedIndices.Count > 0);
            menuComputerDisableAll.Visible = (lvComputers.SelectedIndices.Count > 0);
            menuComputerDelete.Visible = (lvComputers.SelectedIndices.Count > 0);
            menuComputerProperties.Visible = (lvComputers.SelectedIndices.Count > 0);
            menuComputerScanOptions.Visible = (lvComputers.SelectedIndices.Count > 0);

            // Enable and Disable show for a single selection. Enable All and Disable All show for
            // several, and each is greyed out when it would change nothing.
            if (lvComputers.SelectedIndices.Count > 0)
            {
                bool allEnabled;
                bool allDisabled;
                GetSelectedComputersState(out allEnabled, out allDisabled);

                menuComputerProperties.Enabled = (lvComputers.SelectedIndices.Count == 1);
                // A single disabled computer hides Disable, and a single enabled one hides Enable.
                menuComputerDisable.Visible = (lvComputers.SelectedIndices.Count == 1) && !allDisabled;
                menuComputerEnable.Visible = (lvComputers.SelectedIndices.Count == 1) && !allEnabled;

                menuComputerDisableAll.Visible = (lvComputers.SelectedIndices.Count > 1);
                menuComputerDisableAll.Enabled = !allDisabled;
                menuComputerEnableAll.Visible = (lvComputers.SelectedIndices.Count > 1);
                menuComputerEnableAll.Enabled = !allEnabled;

                menuComputerAddNewComputer.Visible = false;
            }
        }

        /// <summary>
        /// An empty selection leaves both flags true.
        /// </summary>
        private void GetSelectedComputersState(out bool allEnabled, out bool allDisabled)
        {
            allDisabled = true;
            allEnabled = true;

            foreach (int selEntry in lvComputers.SelectedIndices)
            {                
                if (computersList[selEntry].Enabled)
                {
                    allDisabled = false;
                }
                else
                {
                    allEnabled = false;
                }
            }
        }

        private void menuComputerDelete_Click(object sender, EventArgs e)
        {
            actionDeleteComputer_LinkClicked(sender, null);
        }

        private void menuComputerEnable_Click(object sender, EventArgs e)
        {
            EnableComputers(true);
        }

        private void menuComputerDisable_Click(object sender, EventArgs e)
        {
            EnableComputers(false);
        }

        private void EnableComputers(bool enable)
        {
            LANDETROLog.LogEntry(LANDETROLogType.Trace, "Enable/Disable selected computers {0}...", enable);

            foreach (int selEntry in lvComputers.SelectedIndices)
            {
                // Each computer is reloaded before its flag changes, so any other changes stored
                // for it are kept. The reloaded copy also replaces the row in computersList.
                computersList[selEntry] = crmiComputersManager.GetComputerById(computersList[selEntry].Id);
                computersList[selEntry].Enabled = enable;
                crmiComputersManager.UpdateComputer(computersList[selEntry]);                
            }
            lvComputers.Refresh();

            LANDETROLog.LogEntry(LANDETROLogType.Trace, "Done.");
        }

        private void menuComputerProperties_Click(object sender, EventArgs e)
        {
            actionEditComputer_LinkClicked(sender, null);
        }

        private void menuGroupNewComputer_Click(object sender, EventArgs e)
        {
            actionNewComputer_LinkClicked(sender, null);
        }

        private void menuGroupDelete_Click(object sender, EventArgs e)
        {
            actionDeleteGroup_LinkClicked(sender, null);
        }

        private void menuGroupProperties_Click(object sender, EventArgs e)
        {
            actionEditGroup_LinkClicked(sender, null);
        }

        private void contextMenuGroups_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (navComputersGroups.SelectedNode != null)
            {
                ComputerGroupInfo group = navComputersGroups.SelectedNode.Tag as ComputerGroupInfo;

                menuGroupDelete.Enabled = (navComputersGroups.Nodes.Count > 1);
                // The Enable and Disable items share one handler that toggles the flag, so only
                // the item matching the opposite state is shown.
                menuGroupDisable.Visible = group.Enabled;
                menuGroupEnable.Visible = !group.Enabled;
            }
            else
                e.Cancel = true;
        }

        private void menuGroupEnable_Click(object sender, EventArgs e)
        {
            // Toggle the enable/disable flag for this group
            ComputerGroupInfo group = navComputersGroups.SelectedNode.Tag as ComputerGroupInfo;
            // Toggling works on the node's Tag object directly, with no reload from the store
            // first.
            group.Enabled = !group.Enabled;
            crmiComputersManager.UpdateGroup(group);

            // Update the tree
            navComputersGroups.SelectedNode.ImageIndex = (group.Enabled ? 0 : 2);
            navComputersGroups.SelectedNode.SelectedImageIndex = navComputersGroups.SelectedNode.ImageIndex;

            // Update the group name on top of the list
            lblGroupName.Text = group.Name + " " + Properties.Resources.GroupTitle;
            if (!group.Enabled)
                lblGroupName.Text += " (" + Properties.Resources.Disabled + ")";
        }

        private void lvComputers_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            if (sortColumnIndex == e.Column)
            {
                sortAscending = !sortAscending;
            }
            else
            {
                ClearListHeader();
                sortColumnIndex = e.Column;
                sortAscending = true;
            }
            UpdateListHeader();

            // The list is sorted in place, and Refresh makes the virtual list ask for its items
            // again in the new order.
            computersList.Sort(CompareComputers);
            lvComputers.Refresh();
        }

        /// <summary>
        /// Comparer for computersList. Column 0 compares names with a culture-sensitive,
        /// case-sensitive string.Compare. Column 1 sorts disabled computers before enabled ones
        /// when ascending. Column 2 sorts computers with InheritCredentials false first. Every
        /// other column returns 0 and leaves the order as List.Sort makes it, which is not stable.
        /// </summary>
        private int CompareComputers(ComputerInfo x, ComputerInfo y)
        {
            if (sortColumnIndex != -1)
            {
                // This reference check makes an item compare equal to itself, as List.Sort
                // expects.
                if (x == y)
                    return 0;

                int result = 0;
                switch (sortColumnIndex)
                {
                    case 0: // Computer Name
                        result = string.Compare(x.Name, y.Name);
                        break;
                    case 1: // Enable / Disable
                        // Two disabled computers also fall through to -1, so the result depends on
                        // which one is x.
                        if (x.Enabled && y.Enabled)
                            result = 0;
                        else if (x.Enabled)
                            result = 1;
                        else
                            result = -1;
                        break;
                    case 2: // Specified Credentials
                        if (x.InheritCredentials && y.InheritCredentials)
                            result = 0;
                        else if (x.InheritCredentials)
                            result = 1;
                        else
                            result = -1;
                        break;
                }
                // A descending sort negates the result. For example, 1 becomes -1.
                return (sortAscending ? result : result * -1);
            }
            return 0;
        }

        private void ClearListHeader()
        {
            if (sortColumnIndex != -1)
                lvComputers.Columns[sortColumnIndex].ImageIndex = -1;
        }

        private void UpdateListHeader()
        {
            if (sortColumnIndex != -1)
                lvComputers.Columns[sortColumnIndex].ImageIndex = (sortAscending ? 4 : 5);
        }

        private void navComputersGroups_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (e.Node.Tag != null)
            {
                // Update the list of computers
                BuildComputersList(e.Node.Tag as ComputerGroupInfo);

                // Update the group name on top of the list
                lblGroupName.Text = e.Node.Text + " " + Properties.Resources.GroupTitle;
                if (!(e.Node.Tag as ComputerGroupInfo).Enabled)
                    lblGroupName.Text += " (" + Properties.Resources.Disabled + ")";

                UpdateDescription((e.Node.Tag as ComputerGroupInfo).Description);
            }
            UpdateActionsList();
        }

        private void lvComputers_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateActionsList();
        }

        private void actionNewGroup_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            LANDETROLog.LogEntry(LANDETROLogType.Trace, "New group...");

            // Launch the group properties dialog to add a new group
            GroupProperties.Initialize(true, null);
            // Framework.GetSharedObject has to return a bool for these license keys; a null or
            // other value makes the cast throw.
            GroupProperties.IsSyslogsEnable = (bool)Framework.GetSharedObject("licHasSyslog");
            GroupProperties.IsW3CEnabled = (bool)Framework.GetSharedObject("licHasW3C");

            GroupProperties.ShowDialog();

            if (GroupProperties.CustomLogAdded)
            {
                Framework.SendRequest(ID, "idWinBrowser", "refreshCustomLogs", false, null);
            }
        }

        /// <summary>
        /// In virtual mode the ListView needs an item for every index it asks for. An index outside
        /// the list gets an empty item, and any exception is only logged.
        /// </summary>
        private void lvComputers_RetrieveVirtualItem(object sender, RetrieveVirtualItemEventArgs e)
        {
            e.Item = new ListViewItem();
            try
            {
                if ((e.ItemIndex >= 0) && (e.ItemIndex < computersList.Count))
                {
                    ComputerInfo info = computersList[e.ItemIndex];

                    e.Item.Text = info.Name;
                    e.Item.ImageIndex = (info.Enabled ? 1 : 3);

                    if (info.Enabled)
                        e.Item.SubItems.Add(Properties.Resources.Enabled);
                    else
                        e.Item.SubItems.Add(Properties.Resources.Disabled);

                    if (info.InheritCredentials)
                        e.Item.SubItems.Add(Properties.Resources.InheritedFromParentGroup);
                    else
                        e.Item.SubItems.Add(Properties.Resources.SpecifiedForComputer);

                    e.Item.SubItems.Add(GetEventsColumnText(info));
                    e.Item.SubItems.Add(GetW3CColumnText(info));
                    e.Item.SubItems.Add(GetSyslogColumnText(info));
                }
            }
            catch (Exception ex)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Error, ex.Message);
            }
        }

        private string GetEventsColumnText(ComputerInfo computer)
        {
            if (computer.WindowsEventsInheritSettings)
            {
                return Properties.Resources.InheritedFromParentGroup;
            }
            else if (computer.WindowsEventsLogs.Count == 0)
            {
                return Properties.Resources.Disabled;
            }
            else if (computer.WindowsArchiveAllEvents)
            {
                return Properties.Resources.ArchiveAll;
            }
            else
            {
                return Properties.Resources.LogsProcessing;
            }
        }

        private string GetW3CColumnText(ComputerInfo computer)
        {
            if (computer.W3cInheritSettings)
            {
                return Properties.Resources.InheritedFromParentGroup;
            }
            else if (computer.W3CFolders.Count == 0)
            {
                return Properties.Resources.Disabled;
            }
            else if (computer.W3cArchiveAll)
            {
                return Properties.Resources.ArchiveAll;
            }
            else
            {
                return Properties.Resources.LogsProcessing;
            }
        }

        private string GetSyslogColumnText(ComputerInfo computer)
        {
            if (computer.SyslogInheritSettings)
            {
                return Properties.Resources.InheritedFromParentGroup;
            }
            else if (!computer.SyslogProcessEvents)
            {
                return Properties.Resources.Disabled;
            }
            else if (computer.SyslogArchiveAll)
            {
                return Properties.Resources.ArchiveAll;
            }
            else
            {
                return Properties.Resources.LogsProcessing;
            }
        }

        private void actionEditGroup_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            LANDETROLog.LogEntry(LANDETROLogType.Trace, "Edit group...");

            // Grab the group object
            ComputerGroupInfo group = navComputersGroups.SelectedNode.Tag as ComputerGroupInfo;
            // The reloaded object replaces the node's Tag before the dialog opens. FindGroupNode
            // matches Tags by reference, so this keeps the node findable when the dialog saves.
            RefreshGroupInfo(ref group);
            navComputersGroups.SelectedNode.Tag = group;

            // Launch the group properties dialog
            GroupProperties.Initialize(false, group);
            GroupProperties.IsSyslogsEnable = (bool)Framework.GetSharedObject("licHasSyslog");
            GroupProperties.IsW3CEnabled = (bool)Framework.GetSharedObject("licHasW3C");
            GroupProperties.ShowDialog();

            if (GroupProperties.CustomLogAdded)
            {
                Framework.SendRequest(ID, "idWinBrowser", "refreshCustomLogs", false, null); ;
            }
        }

        private void actionDeleteGroup_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The last remaining group can never be deleted. The menu and action states follow the
            // same rule.
            if ((navComputersGroups.SelectedNode != null) && (navComputersGroups.Nodes.Count > 1))
            {
                if (MsgBox.Show(Properties.Resources.DeleteGroupQuestion,
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                {
                    LANDETROLog.LogEntry(LANDETROLogType.Trace, "Delete group...");

                    ComputerGroupInfo group = navComputersGroups.SelectedNode.Tag as ComputerGroupInfo;
                    crmiComputersManager.DeleteGroup(group.Id);

                    NotifyComputerListChange();

                    // The node is removed from the tree only after the group has been deleted from
                    // the store.
                    navComputersGroups.Nodes.Remove(navComputersGroups.SelectedNode);
                    UpdateActionsList();
                }
            }
        }

        /// <summary>
        /// Matches by reference, not by id. The object must be the same instance as the node's Tag.
        /// </summary>
        private TreeNode FindGroupNode(ComputerGroupInfo groupInfo)
        {
            foreach (TreeNode node in navComputersGroups.Nodes)
                if (node.Tag == groupInfo)
                    return node;

            return null;
        }

        private void dlgGroupProperties_OnSaveData(bool isNewGroup, PropertyPageBase sender)
        {
            LANDETROLog.LogEntry(LANDETROLogType.Trace, "Saving group data...");

            ComputerGroupInfo groupInfo = sender.DataObject as ComputerGroupInfo;

            if (isNewGroup == false)
            {
                // Locate the corresponding node
                TreeNode existingNode = FindGroupNode(groupInfo);

                // Add the data object to the DB
                crmiComputersManager.UpdateGroup(groupInfo);

                // Modify node's name
                existingNode.Text = groupInfo.Name;
                existingNode.ImageIndex = (groupInfo.Enabled ? 0 : 2);
                existingNode.SelectedImageIndex = existingNode.ImageIndex;

                // Update description
                UpdateDescription(groupInfo.Description);
            }
            else
            {
                // AddGroup does not give back the new id, so the group is read back by name to get
                // the stored record.
                crmiComputersManager.AddGroup(groupInfo);

                // Retrieve the whole group data object from the D.B.
                groupInfo = crmiComputersManager.GetGroupByName(groupInfo.Name);
                sender.DataObject = groupInfo;

                // Add the node to the tree,                
                TreeNode node = AddGroupToTree(groupInfo);

                // and select it.
                navComputersGroups.SelectedNode = node;

                // Resize automatically navComputersGroups
                navComputersGroups.AutoResize(GetTreeMinSize(), GetTreeMaxSize());
            }
            LANDETROLog.LogEntry(LANDETROLogType.Trace, "Saving done.");
        }

        private void navComputersGroups_TreeKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                actionDeleteGroup_LinkClicked(sender, null);
            }
            else if (e.KeyCode == Keys.F2 && navComputersGroups.SelectedNode != null)
            {
                navComputersGroups.SelectedNode.BeginEdit();
            }
        }

        private void actionNewComputer_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // There must be at least one group in the tree
            if (navComputersGroups.SelectedNode == null)
                return;

            // Grab tag object
            ComputerGroupInfo groupInfo = navComputersGroups.SelectedNode.Tag as ComputerGroupInfo;

            // Set the group Id
            DlgNewComputerWizard.GroupId = groupInfo.Id;
            DlgNewComputerWizard.CrmiComputersManager = crmiComputersManager;

            // Launch wizard
            if (DlgNewComputerWizard.ShowDialog() == DialogResult.OK)
            {
                // Computers added by the wizard are queued with a reset, so their first scan
                // starts from the beginning.
                if (DlgNewComputerWizard.ComputersIds.Count > 0)
                {
                    while (!WriteResetFile(DlgNewComputerWizard.ComputersIds, true))
                    {
                        Thread.Sleep(100);
                    }
                }

                NotifyComputerListChange();

                // Refresh the list of machines,
                BuildComputersList(groupInfo);
                // The event is set again even though WriteResetFile has already signalled it.
                if (synchronizationEvt != null)
                    synchronizationEvt.Set();
            }
        }

        private void actionDeleteComputer_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if ((lvComputers.SelectedIndices.Count > 0) &&
                (MsgBox.Show(Properties.Resources.DeleteComputersQuestion,
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes))
            {
                LANDETROLog.LogEntry(LANDETROLogType.Trace, "Deleting selected computers...");

                UseWaitCursor = true;
                lvComputers.SuspendLayout();

                // Record the IDs of the computers
                List<int> ids = new List<int>();
                foreach (int i in lvComputers.SelectedIndices)
                    ids.Add(computersList[i].Id);

                // Navigation stays disabled until the delete worker completes. The ids are copied
                // first, because the worker must not read the ListView selection.
                navigationControl.Enabled = false;
                backgroundWorkerDeleteComputers.RunWorkerAsync(ids);
            }
        }

        /// <summary>
        /// Runs on a worker thread. The first failure stops the loop, so any later ids are not
        /// deleted, and the error is only logged.
        /// </summary>
        private void backgroundWorkerDeleteComputers_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                List<int> ids = e.Argument as List<int>;

                // Delete associated computers
                foreach (int id in ids)
                    crmiComputersManager.DeleteComputer(id);
            }
            catch (Exception ex)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Error, ex.Message);
            }

        }

        private void backgroundWorkerDeleteComputers_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {               
            try
            {
                NotifyComputerListChange();

                navigationControl.Enabled = true;
                UseWaitCursor = false;

                // Refresh the list of machines
                BuildComputersList(navComputersGroups.SelectedNode.Tag as ComputerGroupInfo);
                lvComputers.ResumeLayout();

                UpdateActionsList();

                LANDETROLog.LogEntry(LANDETROLogType.Trace, "Deleting done.");
            }
            catch (Exception ex)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Error, ex.Message);
                lvComputers.ResumeLayout();
            }
        }

        private void lvComputers_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                actionDeleteComputer_LinkClicked(sender, null);
            }
            else if (e.KeyCode == Keys.Return)
            {
                actionEditComputer_LinkClicked(sender, null);
            }
            else if ((e.KeyCode == Keys.A) && e.Control)
            {
                // Ctrl+A selects every index one at a time, because a virtual list has no items
                // collection to select in one call.
                for (int i = 0; i < lvComputers.VirtualListSize; i++)
                    lvComputers.SelectedIndices.Add(i);
            }
        }

        private void lvComputers_Leave(object sender, EventArgs e)
        {
            // Update status bar when leaving computer list
            UpdateActionsList();
        }

        private void actionEditComputer_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (lvComputers.SelectedIndices.Count == 1)
            {
                // Grab the tag
                DlgComputerProperties.Initialize(false, computersList[lvComputers.SelectedIndices[0]]);
                DlgComputerProperties.IsSyslogsEnable = (bool)Framework.GetSharedObject("licHasSyslog");
                DlgComputerProperties.IsW3CEnabled = (bool)Framework.GetSharedObject("licHasW3C");
                DlgComputerProperties.ShowDialog();

                if (DlgComputerProperties.CustomLogAdded)
                {
                    Framework.SendRequest(ID, "idWinBrowser", "refreshCustomLogs", false, null); ;
                }
            }
        }

        private void lvComputers_DoubleClick(object sender, EventArgs e)
        {
            actionEditComputer_LinkClicked(sender, null);
        }

        private void ComputersPage_Resize(object sender, EventArgs e)
        {
            navComputersGroups.AutoResize(GetTreeMinSize(), GetTreeMaxSize());
        }

        private void navComputersGroups_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            ComputerGroupInfo groupInfo = e.Node.Tag as ComputerGroupInfo;

            // An edit that is cancelled or made only of spaces keeps the old name. Names are
            // trimmed before they are checked and saved.
            if ((e.Label == null) || (e.Label.Trim().Length == 0))
            {
                e.CancelEdit = true;
            }
            else if (ValidateGroupName(e.Label.Trim(), groupInfo.Id))
            {
                groupInfo.Name = e.Label.Trim();
                crmiComputersManager.UpdateGroup(groupInfo);

                // Update the group name on top of the list
                lblGroupName.Text = e.Label.Trim() + " " + Properties.Resources.GroupTitle;
            }
            else
            {
                MsgBox.Show(Properties.Resources.GroupAlreadyExist, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                e.CancelEdit = true;
            }
        }

        private void sortByNameToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Storing settings
            ConfigNVPs cfgNVPs = new ConfigNVPs();
            cfgNVPs.SetValue("computers", "sortGroup", sortByNameToolStripMenuItem.Checked ? "1" : "0");

            // sortGroups is true only while the tree is rebuilt here, so groups added later are
            // appended at the end. The saved setting only sets the check mark when the page loads.
            sortGroups = true;
            BuildGroupsTree();
            sortGroups = false;
        }

        private void lvComputers_ItemDrag(object sender, ItemDragEventArgs e)
        {
            List<int> Ids = new List<int>();
            foreach (int i in lvComputers.SelectedIndices)
            {
                Ids.Add(computersList[i].Id);
            }

            lvComputers.DoDragDrop(Ids, DragDropEffects.Move);
        }

        private void lvComputers_SearchForVirtualItem(object sender, SearchForVirtualItemEventArgs e)
        {
            if (e.IsTextSearch)
            {
                computerToFind = e.Text;
                // The search starts at StartIndex and, if nothing is found, starts again from the
                // top.
                e.Index = computersList.FindIndex(e.StartIndex, FindComputer);
                if (e.Index == -1)
                    e.Index = computersList.FindIndex(FindComputer);
            }
        }

        /// <summary>
        /// Matches on the first character of the name only, ignoring case. Typing "w" finds the
        /// next name starting with "W" or "w".
        /// </summary>
        private bool FindComputer(ComputerInfo computer)
        {
            // A name with no characters would make Substring throw.
            string substring = computer.Name.Substring(0, 1);
            if (String.Compare(substring, computerToFind, true) == 0)
                return true;
            return false;
        }

        private void actionHelp_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                LaunchHelp(helpTopicGeneral);
            }
            catch
            {
            }
        }

        private void autoLabel_SizeChanged(object sender, EventArgs e)
        {
            UpdateDescription(autoLabel.Caption);
        }

        private void menuGroupRename_Click(object sender, EventArgs e)
        {
            if (navComputersGroups.SelectedNode != null)
                navComputersGroups.SelectedNode.BeginEdit();
        }

        private void backgroundWorkerResetScan_DoWork(object sender, DoWorkEventArgs e)
        {
            ScanNow(e.Argument as ComputerGroupInfo, true);
        }

        private void backgroundWorkerResetScan_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            LANDETROLog.LogEntry(LANDETROLogType.Trace, "The reset worker thread completed.");

            navigationControl.Enabled = true;
            UseWaitCursor = false;
        }

        #endregion

        private void menuGroupScanNow_Click(object sender, EventArgs e)
        {
            if (navComputersGroups.SelectedNode != null)
                ScanNow(navComputersGroups.SelectedNode.Tag as ComputerGroupInfo, false);

        }

        private void menuGroupResetAndScan_Click(object sender, EventArgs e)
        {
            if (navComputersGroups.SelectedNode != null)
            {
                ComputerGroupInfo groupInfo = navComputersGroups.SelectedNode.Tag as ComputerGroupInfo;

                navigationControl.Enabled = false;
                UseWaitCursor = true;

                // A reset runs on a worker thread because it updates every computer in the group.
                // Navigation stays disabled until the worker completes.
                backgroundWorkerResetScan.RunWorkerAsync(groupInfo);
            }
        }

        private void menuComputerScanNow_Click(object sender, EventArgs e)
        {
            ScanNowComputers();
        }

        private void menuComputerResetAndScan_Click(object sender, EventArgs e)
        {
            ResetAndScanNowComputers();
        }

        private void navComputersGroups_TreeDragEnter(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.Move;
        }

        private void ClearDragSelection()
        {
            if (dragOverNode != null)
            {
                dragOverNode.BackColor = SystemColors.Window;
                dragOverNode.ForeColor = SystemColors.WindowText;
                dragOverNode = null;
            }
        }

        private void navComputersGroups_TreeDragOver(object sender, DragEventArgs e)
        {
            Point targetPoint = new Point(e.X, e.Y);
            targetPoint = navComputersGroups.TreePointToClient(targetPoint);
            TreeViewHitTestInfo hti = navComputersGroups.TreeHitTest(targetPoint);
            // The group that is currently selected, which the dragged computers come from, is
            // never a drop target. Only a hit on the indent, icon or label counts.
            if (hti.Node != null && hti.Node != navComputersGroups.SelectedNode)
            {
                if (hti.Location == TreeViewHitTestLocations.Indent ||
                     hti.Location == TreeViewHitTestLocations.Image ||
                     hti.Location == TreeViewHitTestLocations.Label)
                {
                    e.Effect = DragDropEffects.Move;
                    // The highlight is repainted only when the hovered node changes. The previous
                    // node gets the window colours back.
                    if (dragOverNode != hti.Node)
                    {
                        // Clear the background color of the last node.
                        ClearDragSelection();
                        // Select the node the mouse pointer is hovering over to provide feedback.
                        hti.Node.BackColor = SystemColors.Highlight;
                        hti.Node.ForeColor = SystemColors.HighlightText;
                        dragOverNode = hti.Node;
                        // Make sure the node the mouse is hovering over is visible.
                        hti.Node.EnsureVisible();
                    }
                    return;
                }
            }
            // No valid node is being dragged over so make sure the color of any existing drop
            // target is removed and show "no drop" cursor to tell user the current position isn't
            // a valid drop target.
            ClearDragSelection();
            e.Effect = DragDropEffects.None;
        }

        private void navComputersGroups_TreeDragLeave(object sender, EventArgs e)
        {
            ClearDragSelection();
        }

        private void navComputersGroups_TreeDragDrop(object sender, DragEventArgs e)
        {
            Point targetPoint = new Point(e.X, e.Y);
            targetPoint = navComputersGroups.TreePointToClient(targetPoint);
            TreeViewHitTestInfo hti = navComputersGroups.TreeHitTest(targetPoint);
            if (hti.Node != null && hti.Node != navComputersGroups.SelectedNode)
            {
                if (hti.Location == TreeViewHitTestLocations.Indent ||
                     hti.Location == TreeViewHitTestLocations.Image ||
                     hti.Location == TreeViewHitTestLocations.Label)
                {
                    // Obtain the computer list dragged
                    List<int> ids = (List<int>)e.Data.GetData(typeof(List<int>));
                    if (ids != null && hti.Node.Tag != null && hti.Node.Tag is ComputerGroupInfo)
                    {
                        ComputerGroupInfo groupInfo = hti.Node.Tag as ComputerGroupInfo;
                        MoveComputers(hti.Node, groupInfo, ids);
                    }
                }
            }
            ClearDragSelection();
        }
    }
}

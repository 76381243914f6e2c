/*
 * Builds a settings page with three navigation trees (General, Links, Support) beside an embedded
 * web browser. On Load it reads global config and branding, then fills the licensing and version
 * HTML templates in the data folder's Templates subfolder. Choosing a General node shows a local
 * summary file and swaps the tree's context menu. Choosing a Links or Support node navigates to
 * the URL stored in the node's Tag. Only one tree holds a selection at a time: OnLeave records
 * which tree that was and OnSelect restores it. Entering a license key rebuilds the licensing
 * HTML, publishes license flags as framework shared objects and may update the bottom note bar.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CalvaTro;
using CalvaTro.UI;
using CalvaTro.Services;

namespace General
{
    [PageAttribute()]
    /// <summary>
    /// General Page for the application
    /// </summary>
    public class GeneralPage : CalvaTro.UI.PageControl
    {

        #region attributes

        /// <summary>
        /// Container that owns the image list and the three context menus, so disposing it in
        /// Dispose releases them together.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private CalvaTro.UI.TreeNavigationPanel treeGeneral;
        private System.Windows.Forms.ImageList imageList;
        private CalvaTro.UI.TreeNavigationPanel treeLinks;
        private WebBrowser webBrowser;
        private CalvaTro.UI.ActionsNavigationPanel navActions;
        private CalvaTro.UI.ActionLinkLabel actionCheckNewerBuilds;
        private CalvaTro.UI.ActionLinkLabel actionEnterLicenseKey;
        private ContextMenuStrip menuVersionInformation;
        private ToolStripMenuItem checkForNewerBuildsToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem1;
        private ToolStripMenuItem propertiesToolStripMenuItem;
        private ContextMenuStrip menuLicensing;
        private ToolStripMenuItem editLicenseKeyToolStripMenuItem;
        private ContextMenuStrip menuLicenseExpired;
        private ToolStripMenuItem enterLicenseKeyToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem2;
        private ToolStripMenuItem visitWwwgficomForMoreInformationToolStripMenuItem;
        private CalvaTro.UI.TreeNavigationPanel treeSupport;





        /// <summary>
        /// Templates folder
        /// </summary>
        private string templatesPath;
        /// <summary>
        /// Application branding information
        /// </summary>
        private selmcrmi.Branding brandInfo;
        /// <summary>
        /// Global application data
        /// </summary>
        private selmcrmi.GlobalConfig global;

        /// <summary>
        /// Set only after the license key dialog returns OK. BuildLicensingHtml reads it once to
        /// touch the bottom note bar, then resets it, so building the HTML at Load never changes
        /// the bar.
        /// </summary>
        private bool updateLicenseBand;

        /// <summary>
        /// Last node chosen in any of the three trees. The link handlers use it to skip reloading a
        /// node that is already shown, and OnSelect restores it when the page is shown again.
        /// </summary>
        private TreeNode lastNodeSelected;

        /// <summary>
        /// Which tree to restore in OnSelect: 1 General, 2 Links, 3 Support. OnLeave writes it; any
        /// other value makes OnSelect select nothing.
        /// </summary>
        private int selectedTree;

        


        #endregion

        #region Initialization

        /// <summary>
        /// Method to dispose GeneralPage attributes
        /// </summary>
        /// <param name="disposing">True if object is disposing, false otherwise</param>
        protected override void Dispose(bool disposing)
        {
            // When disposing is false the call comes from finalization, where other managed
            // objects must not be touched, so only the true path releases the container.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Private method to initialize components
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.TreeNode treeNode8 = new System.Windows.Forms.TreeNode(@"Version Information", 0, 0);
            System.Windows.Forms.TreeNode treeNode9 = new System.Windows.Forms.TreeNode(@"Licensing", 1, 1);
            System.Windows.Forms.TreeNode treeNode1 = new System.Windows.Forms.TreeNode("Home page", 2, 2);
            System.Windows.Forms.TreeNode treeNode2 = new System.Windows.Forms.TreeNode("How to purchase", 2, 2);
            System.Windows.Forms.TreeNode treeNode3 = new System.Windows.Forms.TreeNode("Other Contoso Products", 2, 2);
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GeneralPage));
            System.Windows.Forms.TreeNode treeNode4 = new System.Windows.Forms.TreeNode("Support Center", 2, 2);
            System.Windows.Forms.TreeNode treeNode5 = new System.Windows.Forms.TreeNode("Knowledge Base", 2, 2);
            System.Windows.Forms.TreeNode treeNode6 = new System.Windows.Forms.TreeNode("Contoso Forums", 2, 2);
            System.Windows.Forms.TreeNode treeNode7 = new System.Windows.Forms.TreeNode("Submit feedback", 2, 2);
            this.treeGeneral = new CalvaTro.UI.TreeNavigationPanel();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.treeLinks = new CalvaTro.UI.TreeNavigationPanel();
            this.webBrowser = new System.Windows.Forms.WebBrowser();
            this.navActions = new CalvaTro.UI.ActionsNavigationPanel();
            this.actionCheckNewerBuilds = new CalvaTro.UI.ActionLinkLabel();
            this.actionEnterLicenseKey = new CalvaTro.UI.ActionLinkLabel();
            this.menuVersionInformation = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.checkForNewerBuildsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.propertiesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuLicensing = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.editLicenseKeyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuLicenseExpired = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.enterLicenseKeyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.visitWwwgficomForMoreInformationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.treeSupport = new CalvaTro.UI.TreeNavigationPanel();
            navigationControl.SuspendLayout();
            this.panelPageContent.SuspendLayout();
            this.menuVersionInformation.SuspendLayout();
            this.menuLicensing.SuspendLayout();
            this.menuLicenseExpired.SuspendLayout();
            this.SuspendLayout();
            // 
            // navigationControl
            // 
            navigationControl.Controls.Add(this.navActions);
            navigationControl.Controls.Add(this.treeLinks);
            navigationControl.Controls.Add(this.treeSupport);
            navigationControl.Controls.Add(this.treeGeneral);
            resources.ApplyResources(navigationControl, "navigationControl");
            navigationControl.Controls.SetChildIndex(this.panelPlaceHolder, 0);
            navigationControl.Controls.SetChildIndex(this.treeGeneral, 0);
            navigationControl.Controls.SetChildIndex(this.treeSupport, 0);
            navigationControl.Controls.SetChildIndex(this.treeLinks, 0);
            navigationControl.Controls.SetChildIndex(this.navActions, 0);
            // 
            // panelPageContent
            // 
            this.panelPageContent.Controls.Add(this.webBrowser);
            resources.ApplyResources(this.panelPageContent, "panelPageContent");
            // 
            // splitter
            // 
            resources.ApplyResources(this.splitter, "splitter");
            // 
            // treeGeneral
            // 
            this.treeGeneral.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this.treeGeneral, "treeGeneral");
            this.treeGeneral.HotTracking = true;
            this.treeGeneral.Images = this.imageList;
            this.treeGeneral.LabelEdit = false;
            this.treeGeneral.Name = "treeGeneral";
            resources.ApplyResources(treeNode8, "treeNode8");
            treeNode8.Name = "Node0";
            resources.ApplyResources(treeNode9, "treeNode9");
            treeNode9.Name = "Node1";
            this.treeGeneral.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            treeNode8,
            treeNode9});
            this.treeGeneral.NodeSorter = null;
            this.treeGeneral.SelectedNode = null;
            this.treeGeneral.ShowLines = true;
            this.treeGeneral.ShowRootLines = false;
            this.treeGeneral.Title = "General:";
            this.treeGeneral.TreeContextMenu = null;
            this.treeGeneral.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeGeneral_AfterSelect);
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "versionInformation.ico");
            this.imageList.Images.SetKeyName(1, "licenseInformation.ico");
            this.imageList.Images.SetKeyName(2, "xplore.ico");
            // 
            // treeLinks
            // 
            this.treeLinks.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this.treeLinks, "treeLinks");
            this.treeLinks.HotTracking = true;
            this.treeLinks.Images = this.imageList;
            this.treeLinks.LabelEdit = false;
            this.treeLinks.Name = "treeLinks";
            resources.ApplyResources(treeNode1, "treeNode1");
            treeNode1.Name = "Node1";
            treeNode1.Tag = "http://www.contoso.example/eventsmanager  ";
            resources.ApplyResources(treeNode2, "treeNode2");
            treeNode2.Name = "Node0";
            treeNode2.Tag = "http://www.contoso.example/pages/purchasing.htm";
            resources.ApplyResources(treeNode3, "treeNode3");
            treeNode3.Name = "Node3";
            treeNode3.Tag = "http://www.contoso.example";
            this.treeLinks.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            treeNode1,
            treeNode2,
            treeNode3});
            this.treeLinks.NodeSorter = null;
            this.treeLinks.SelectedNode = null;
            this.treeLinks.ShowLines = true;
            this.treeLinks.ShowRootLines = false;
            this.treeLinks.Title = "Links:";
            this.treeLinks.TreeContextMenu = null;
            this.treeLinks.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeLinks_AfterSelect);
            // 
            // webBrowser
            // 
            resources.ApplyResources(this.webBrowser, "webBrowser");
            this.webBrowser.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowser.Name = "webBrowser";
            // 
            // navActions
            // 
            this.navActions.ActionsList.Add(this.actionCheckNewerBuilds);
            this.navActions.ActionsList.Add(this.actionEnterLicenseKey);
            this.navActions.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this.navActions, "navActions");
            this.navActions.Name = "navActions";
            this.navActions.TabStop = false;
            this.navActions.Title = "Common Tasks:";
            // 
            // actionCheckNewerBuilds
            // 
            resources.ApplyResources(this.actionCheckNewerBuilds, "actionCheckNewerBuilds");
            this.actionCheckNewerBuilds.Name = "actionCheckNewerBuilds";
            this.actionCheckNewerBuilds.StartsGroup = false;
            this.actionCheckNewerBuilds.TabStop = true;
            this.actionCheckNewerBuilds.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.actionCheckNewerBuilds_LinkClicked);
            // 
            // actionEnterLicenseKey
            // 
            resources.ApplyResources(this.actionEnterLicenseKey, "actionEnterLicenseKey");
            this.actionEnterLicenseKey.Name = "actionEnterLicenseKey";
            this.actionEnterLicenseKey.StartsGroup = false;
            this.actionEnterLicenseKey.TabStop = true;
            this.actionEnterLicenseKey.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.actionEnterLicenseKey_LinkClicked);
            // 
            // menuVersionInformation
            // 
            this.menuVersionInformation.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.checkForNewerBuildsToolStripMenuItem,
            this.toolStripMenuItem1,
            this.propertiesToolStripMenuItem});
            this.menuVersionInformation.Name = "menuVersionInformation";
            resources.ApplyResources(this.menuVersionInformation, "menuVersionInformation");
            // 
            // checkForNewerBuildsToolStripMenuItem
            // 
            this.checkForNewerBuildsToolStripMenuItem.Name = "checkForNewerBuildsToolStripMenuItem";
            resources.ApplyResources(this.checkForNewerBuildsToolStripMenuItem, "checkForNewerBuildsToolStripMenuItem");
            this.checkForNewerBuildsToolStripMenuItem.Click += new System.EventHandler(this.checkForNewerBuildsToolStripMenuItem_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            resources.ApplyResources(this.toolStripMenuItem1, "toolStripMenuItem1");
            // 
            // propertiesToolStripMenuItem
            // 
            resources.ApplyResources(this.propertiesToolStripMenuItem, "propertiesToolStripMenuItem");
            this.propertiesToolStripMenuItem.Name = "propertiesToolStripMenuItem";
            this.propertiesToolStripMenuItem.Click += new System.EventHandler(this.propertiesToolStripMenuItem_Click);
            // 
            // menuLicensing
            // 
            this.menuLicensing.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.editLicenseKeyToolStripMenuItem});
            this.menuLicensing.Name = "menuLicensing";
            resources.ApplyResources(this.menuLicensing, "menuLicensing");
            // 
            // editLicenseKeyToolStripMenuItem
            // 
            this.editLicenseKeyToolStripMenuItem.Name = "editLicenseKeyToolStripMenuItem";
            resources.ApplyResources(this.editLicenseKeyToolStripMenuItem, "editLicenseKeyToolStripMenuItem");
            this.editLicenseKeyToolStripMenuItem.Click += new System.EventHandler(this.editLicenseKeyToolStripMenuItem_Click);
            // 
            // menuLicenseExpired
            // 
            this.menuLicenseExpired.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.enterLicenseKeyToolStripMenuItem,
            this.toolStripMenuItem2,
            this.visitWwwgficomForMoreInformationToolStripMenuItem});
            this.menuLicenseExpired.Name = "menuLicenseExpired";
            resources.ApplyResources(this.menuLicenseExpired, "menuLicenseExpired");
            // 
            // enterLicenseKeyToolStripMenuItem
            // 
            this.enterLicenseKeyToolStripMenuItem.Name = "enterLicenseKeyToolStripMenuItem";
            resources.ApplyResources(this.enterLicenseKeyToolStripMenuItem, "enterLicenseKeyToolStripMenuItem");
            this.enterLicenseKeyToolStripMenuItem.Click += new System.EventHandler(this.enterLicenseKeyToolStripMenuItem_Click);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            resources.ApplyResources(this.toolStripMenuItem2, "toolStripMenuItem2");
            // 
            // visitWwwgficomForMoreInformationToolStripMenuItem
            // 
            this.visitWwwgficomForMoreInformationToolStripMenuItem.Name = "visitWwwgficomForMoreInformationToolStripMenuItem";
            resources.ApplyResources(this.visitWwwgficomForMoreInformationToolStripMenuItem, "visitWwwgficomForMoreInformationToolStripMenuItem");
            this.visitWwwgficomForMoreInformationToolStripMenuItem.Click += new System.EventHandler(this.visitWwwgficomForMoreInformationToolStripMenuItem_Click);
            // 
            // treeSupport
            // 
            this.treeSupport.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this.treeSupport, "treeSupport");
            this.treeSupport.HotTracking = true;
            this.treeSupport.Images = this.imageList;
            this.treeSupport.LabelEdit = false;
            this.treeSupport.Name = "treeSupport";
            resources.ApplyResources(treeNode4, "treeNode4");
            treeNode4.Name = "Node0";
            treeNode4.Tag = "http://support.contoso.example";
            resources.ApplyResources(treeNode5, "treeNode5");
            treeNode5.Name = "Node1";
            treeNode5.Tag = "http://kbase.contoso.example";
            resources.ApplyResources(treeNode6, "treeNode6");
            treeNode6.Name = "Node2";
            treeNode6.Tag = "http://forums.contoso.example/Contoso_EventsManager/forumid_23/tt.htm";
            resources.ApplyResources(treeNode7, "treeNode7");
            treeNode7.Name = "Node3";
            treeNode7.Tag = "http://support.contoso.example/supportrequestform.asp ";
            this.treeSupport.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            treeNode4,
            treeNode5,
            treeNode6,
            treeNode7});
            this.treeSupport.NodeSorter = null;
            this.treeSupport.SelectedNode = null;
            this.treeSupport.ShowLines = true;
            this.treeSupport.ShowRootLines = false;
            this.treeSupport.Title = "Support:";
            this.treeSupport.TreeContextMenu = null;
            this.treeSupport.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeBeta_AfterSelect);
            // 
            // GeneralPage
            // 
            this.Caption = "&General";
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.ID = "idGeneral";
            this.Name = "GeneralPage";
            resources.ApplyResources(this, "$this");
            this.Load += new System.EventHandler(this.GeneralPage_Load);
            this.Controls.SetChildIndex(navigationControl, 0);
            this.Controls.SetChildIndex(this.splitter, 0);
            this.Controls.SetChildIndex(this.panelPageContent, 0);
            navigationControl.ResumeLayout(false);
            this.panelPageContent.ResumeLayout(false);
            this.menuVersionInformation.ResumeLayout(false);
            this.menuLicensing.ResumeLayout(false);
            this.menuLicenseExpired.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        /// <summary>
        /// Public method to create a GeneralPage object
        /// </summary>
        public GeneralPage()
        {

            // Must run first, because the trees, menus and browser used by every other member are
            // created here.
            this.InitializeComponent();

            this.updateLicenseBand = false;

            // Starts on the General tree, so the first OnSelect with no remembered node selects
            // Version Information.
            this.selectedTree = 1;
            

        }


        #endregion



        #region Methods
        /// <summary>
        /// Private method to build the licensing html document
        /// </summary>
        /// <param name="path">licensing template path</param>
        private void BuildLicensingHtml(string path)
        {
            // Defaults stay empty for an invalid key, so the title, computers line and the two
            // processing rows then render as empty text.
            string result = "";
            string title = "";
            string computers = "";
            string syslog = "";
            string eventLog = "";
            selmcrmi.Licensing licensing = new selmcrmi.Licensing();
            // The validator is built from whatever key the licensing settings hold now, so after
            // the dialog saves a new key, a rebuild reflects it.
            LicenseValidator lv = new LicenseValidator(licensing.LicenseKey);
            if (lv.IsValid)
            {
                if (lv.IsEvaluation)
                {
                    if (lv.IsExpired)
                    {
                        // Fills the resource pattern with days elapsed and total evaluation days,
                        // e.g. 35 and 30 for an expired 30-day trial.
                        title = string.Format(General.Properties.Resources.EvaluationExpired, lv.DaysPassed, lv.EvaluationDays);
                        // The bar is changed only after a key was just entered. The expired case
                        // gets a warning whose click opens the license-expired menu via
                        // OnBottomNoteClick.
                        if (this.updateLicenseBand)
                        {
                            base.Framework.ShowBottomNoteBar(General.Properties.Resources.EvaluationExpiredWarning, BottomNoteType.Error, new System.EventHandler(this.OnBottomNoteClick));
                            this.updateLicenseBand = false;
                        }
                    }
                    else
                    {
                        title = string.Format(General.Properties.Resources.EvaluationVersion, lv.DaysPassed, lv.EvaluationDays);
                        if (this.updateLicenseBand)
                        {
                            // Unlike the expired branch, this call passes empty text and no click
                            // handler.
                            base.Framework.ShowBottomNoteBar("", BottomNoteType.Error, null);
                            this.updateLicenseBand = false;
                        }
                    }
                    result = General.Properties.Resources.VersionEvaluation;
                }
                else
                {
                    if (this.updateLicenseBand)
                    {
                        base.Framework.ShowBottomNoteBar("", BottomNoteType.Error, null);
                        this.updateLicenseBand = false;
                    }
                    result = General.Properties.Resources.VersionLicensed;
                }
                // Unlimited takes precedence over the count. A ComputersAllowed of zero or less
                // leaves computers empty, so String4 becomes an empty string.
                if (lv.IsUnlimited)
                {
                    computers = string.Format(General.Properties.Resources.ComputersLimit, General.Properties.Resources.Unlimited);
                }
                else if (lv.ComputersAllowed > 0)
                {
                    computers = string.Format(General.Properties.Resources.ComputersLimit, lv.ComputersAllowed);
                }
                eventLog = string.Format(General.Properties.Resources.W3CEventProcessing, ((lv.HasW3CLogs) ? General.Properties.Resources.Enabled : General.Properties.Resources.Disabled));
                syslog = string.Format(General.Properties.Resources.SyslogProcessing, ((lv.HasSyslog) ? General.Properties.Resources.Enabled : General.Properties.Resources.Disabled));
            }
            else
            {
                title = General.Properties.Resources.InvalidKey;
                result = General.Properties.Resources.InvalidKey;
            }

            string additionalFields = "";
            // Both rows are built even when eventLog and syslog are empty, giving rows with blank
            // cells.
            additionalFields = string.Format("<tr><td>{0}</td><td></td></tr>\n", eventLog);
            additionalFields += string.Format("<tr><td>{0}</td><td></td></tr>\n", syslog);


            // Replaces fixed placeholder tokens with page text. The extra table rows go where the
            // marker comment appears, which is how the row count can vary without changing the
            // token set.
            HtmlBuilder hb = new HtmlBuilder();
            hb.Replace("StringInformation", General.Properties.Resources.License);
            hb.Replace("String0", this.brandInfo.GetProperty("ProductNameLong"));
            hb.Replace("String1", this.brandInfo.GetProperty("Copyright"));
            hb.Replace("String2", General.Properties.Resources.ProductStatus + " " + result);
            hb.Replace("String3", title);
            hb.Replace("String4", computers);
            hb.Replace("<!--{26E3A018-8F29-45fd-9D18-ED248C86351F}-->", additionalFields);
            hb.Replace("String5", General.Properties.Resources.LicenseKey + " " + licensing.LicenseKey);
            // The filled document is written to the path given by the caller, here LicensingHtml.
            hb.SaveToFile(path);
        }
        /// <summary>
        /// Private method to build the html document for version information
        /// </summary>
        /// <param name="path">version information template path</param>
        private void BuildVersionInfoHtml(string path)
        {
            HtmlBuilder hb = new HtmlBuilder();
            hb.Replace("StringInformation", General.Properties.Resources.VersionInformation);
            hb.Replace("String0", this.brandInfo.GetProperty("ProductNameLong"));
            hb.Replace("String1", this.brandInfo.GetProperty("Copyright"));
            // Joins major and minor with a dot after the resource label, e.g. major 3 and minor 2
            // give the label, a space, then "3.2".
            hb.Replace("String2", General.Properties.Resources.Version + " " + this.brandInfo.GetProperty("ProductMajorVer") + "." + this.brandInfo.GetProperty("ProductMinorVer"));
            // No space is inserted between the Build label and the number, unlike the Version line
            // above.
            hb.Replace("String3", General.Properties.Resources.Build + this.global.BuildNumber);
            hb.SaveToFile(path);
        }
       
        #endregion

        #region Properties

        /// <summary>
        /// templatesPath already ends in a backslash, so this yields
        /// DataFolder\Templates\licensingInfo.html. Before Load sets templatesPath, null
        /// concatenation leaves just the file name.
        /// </summary>
        private string LicensingHtml
        {
            get { return templatesPath + "licensingInfo.html"; }
        }
        private string VersionInfoHtml
        {
            get { return templatesPath + "versionInfo.html"; }
        }
        private string LicensingSummaryHtml
        {
            get { return templatesPath + "licensingInfoSummary.html"; }
        }
        private string VersionInfoSummaryHtml
        {
            get { return templatesPath + "versionInfoSummary.html"; }
        }

        #endregion

        #region Update Methods

        /// <summary>
        /// The flag tells the dialog whether to check for updates. The check-newer-builds actions
        /// pass true and the Properties menu item passes false.
        /// </summary>
        private void VersionInformationProperties(bool checkForUpdates)
        {
            DVersionInformation versionInfoDlg = new DVersionInformation();
            versionInfoDlg.CheckForUpdates = checkForUpdates;
            // The as cast leaves the service null if the framework returns no
            // CheckForUpdatesService.
            versionInfoDlg.UpdatesCheckingService = base.Framework.ServicesManager.GetService(typeof (CalvaTro.Services.CheckForUpdatesService)) as CalvaTro.Services.CheckForUpdatesService;
            versionInfoDlg.ShowDialog();
        }

        /// <summary>
        /// Nothing changes unless the dialog returns OK.
        /// </summary>
        private void LicenseInfoProperties()
        {
            DEditLicenseKey dlg = new DEditLicenseKey();
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                // Set before rebuilding so BuildLicensingHtml updates the bottom bar for the new
                // key.
                this.updateLicenseBand = true;
                this.BuildLicensingHtml(this.LicensingHtml);
                this.UpdateFrameworkLicenseInformation();
                // Nodes[1] is Licensing. The browser is reloaded only when that node is already
                // showing, because reselecting it is not triggered here.
                if (this.treeGeneral.SelectedNode == this.treeGeneral.Nodes[1])
                {
                    this.webBrowser.Navigate(this.LicensingSummaryHtml);
                }
            }
        }
        
        /// <summary>
        /// Publishes four license flags under fixed string keys for other pages to read. It uses a
        /// fresh validator over the stored key, and in this page it is called only after a key is
        /// accepted in the dialog.
        /// </summary>
        private void UpdateFrameworkLicenseInformation()
        {
            selmcrmi.Licensing licensing = new selmcrmi.Licensing();
            LicenseValidator lv = new LicenseValidator(licensing.LicenseKey);
            base.Framework.SetSharedObject("licIsExpired", lv.IsExpired);
            base.Framework.SetSharedObject("licHasSyslog", lv.HasSyslog);
            base.Framework.SetSharedObject("licHasW3C", lv.HasW3CLogs);
            base.Framework.SetSharedObject("licHasConnector", lv.HasConnector);
        }

        #endregion

        #region Overrides

        

        /// <summary>
        /// Private method executed by the event Load of the page.
        /// </summary>
        /// <param name="sender">Not used</param>
        /// <param name="e">Not used</param>
        private void GeneralPage_Load(object sender, System.EventArgs e)
        {
            // Order matters: templatesPath comes from the config's DataFolder, and both Build
            // methods read brandInfo and the template paths, so those are set first.
            this.global = new selmcrmi.GlobalConfig();
            this.templatesPath = this.global.DataFolder + @"\Templates\";
            this.brandInfo = new selmcrmi.Branding();
            this.BuildLicensingHtml(this.LicensingHtml);
            this.BuildVersionInfoHtml(this.VersionInfoHtml);
            this.navActions.RefreshList();
        }
        /// <summary>
        /// Override method executed when a page receive a request from other pages
        /// </summary>
        /// <param name="senderId">Sender identification</param>
        /// <param name="method">Method invoked</param>
        /// <param name="list">Parameters received</param>
        /// <returns>Pointer to an object</returns>
        public override object OnRequest(string senderId, string method, params object[] list)
        {
            // The first argument carries the command. With no arguments only the method check
            // below runs.
            if ((list != null) && (list.Length != 0))
            {
                string arg = list[0] as string;
                // The comparisons ignore case. A null or non-string first argument matches none of
                // these branches.
                if (string.Compare(arg, "checkNewVersion", true) == 0)
                {
                    // Nodes[0] is Version Information. It is selected before the dialog opens so
                    // the tree matches the request.
                    this.treeGeneral.SelectedNode = this.treeGeneral.Nodes[0];
                    VersionInformationProperties(true);
                }
                else if (string.Compare(arg, "updateLic", true) == 0)
                {
                    this.treeGeneral.SelectedNode = this.treeGeneral.Nodes[1];
                    LicenseInfoProperties();
                }
                else if (string.Compare(arg, "versionInfo", true) == 0)
                {
                    this.treeGeneral.SelectedNode = this.treeGeneral.Nodes[0];
                }
                else if (arg != null && arg.StartsWith("beta"))
                {
                    // Position in this array picks the Support node by index, e.g. "betaHome" is
                    // 1, the second node. The tree has four nodes, so ids at positions 4 to 6
                    // select nothing. The StartsWith check above is case-sensitive, so "BetaHome"
                    // never reaches this list.
                    string[] ids = new string[] { "betaLatestNews", "betaHome", "betaCommunityResources", "betaDownloads", "betaFAQ", "betaReportBug", "betaFeedback" };
                    foreach (string id in ids)
                    {
                        if (string.Compare(id, arg, true) == 0)
                        {
                            int position = Array.IndexOf(ids, id);
                            if (position < this.treeSupport.Nodes.Count)
                            {
                                this.treeSupport.SelectedNode = this.treeSupport.Nodes[position];
                            }
                            break;
                        }
                    }
                }

            }
            // Checked apart from the argument list, with case-sensitive equality, so a request can
            // both select a node and show the expired warning.
            if (method == "licenseExpired")
            {
                base.Framework.ShowBottomNoteBar(General.Properties.Resources.EvaluationExpiredWarning, BottomNoteType.Error, new System.EventHandler(this.OnBottomNoteClick));
            }
            // No request returns a value.
            return null;
        }

        /// <summary>
        /// Override method executed when a page is selected
        /// </summary>
        public override void OnSelect()
        {
            
            // All three selections are cleared first so only the restored tree ends up selected.
            this.treeGeneral.SelectedNode = null;
            this.treeLinks.SelectedNode = null;
            this.treeSupport.SelectedNode = null;
            switch (this.selectedTree)
	        {
		        case 1:
                    // Uses the remembered node when there is one; otherwise selects the tree's
                    // first node.
                    this.treeGeneral.SelectedNode = (this.lastNodeSelected == null) ? this.treeGeneral.Nodes[0] : this.lastNodeSelected;
                    this.treeGeneral.Focus();
                    break;
                case 2:
                    this.treeLinks.SelectedNode = (this.lastNodeSelected == null) ? this.treeLinks.Nodes[0] : this.lastNodeSelected;
                    this.treeLinks.Focus();
                    break;
                case 3:
                    this.treeSupport.SelectedNode = (this.lastNodeSelected == null) ? this.treeSupport.Nodes[0] : this.lastNodeSelected;
                    this.treeSupport.Focus();
                    break;
	        }
        }

        /// <summary>
        /// Override method executed when a page is deselected.
        /// </summary>
        public override void OnLeave()
        {
            // The first tree found with a selection wins, in the order General, Links, Support. If
            // none is selected, selectedTree keeps its previous value.
            if (this.treeGeneral.SelectedNode != null)
            {
                this.selectedTree = 1;
            }
            else if (this.treeLinks.SelectedNode != null)
            {
                this.selectedTree = 2;
            }
            else if (this.treeSupport.SelectedNode != null)
            {
                this.selectedTree = 3;
            }
        }

        #endregion

        #region Events


        #region trees

        private void treeLinks_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Clears the other trees so only one shows a selection, which OnLeave relies on.
            this.treeGeneral.SelectedNode = null;
            this.treeSupport.SelectedNode = null;
            // Skips navigation when the same node is chosen again, e.g. when OnSelect restores
            // lastNodeSelected, so the page is not reloaded.
            if (e.Node.Tag != null && e.Node.Tag is string && e.Node != this.lastNodeSelected)
            {
                this.webBrowser.Navigate(e.Node.Tag as string);
            }
            this.lastNodeSelected = e.Node;
        }

        private void treeGeneral_AfterSelect(object sender, TreeViewEventArgs e)
        {
            this.treeLinks.SelectedNode = null;
            this.treeSupport.SelectedNode = null;
            // Matches against the two fixed nodes and, unlike the link trees, navigates again even
            // if the node was already selected.
            if (this.treeGeneral.SelectedNode == this.treeGeneral.Nodes[0])
            {
                this.webBrowser.Navigate(this.VersionInfoSummaryHtml);
                this.treeGeneral.TreeContextMenu = this.menuVersionInformation;
            }
            else if (this.treeGeneral.SelectedNode == this.treeGeneral.Nodes[1])
            {
                this.webBrowser.Navigate(this.LicensingSummaryHtml);
                this.treeGeneral.TreeContextMenu = this.menuLicensing;
            }
            this.lastNodeSelected = e.Node;
        }

        /// <summary>
        /// Handler for the Support tree, wired in InitializeComponent. It works like the Links
        /// handler.
        /// </summary>
        private void treeBeta_AfterSelect(object sender, TreeViewEventArgs e)
        {
            this.treeGeneral.SelectedNode = null;
            this.treeLinks.SelectedNode = null;
            if (e.Node.Tag != null && e.Node.Tag is string && e.Node != this.lastNodeSelected)
            {
                this.webBrowser.Navigate(e.Node.Tag as string);
            }
            this.lastNodeSelected = e.Node;
        }
        #endregion

        #region tasks

        /// <summary>
        /// Opens the version dialog with update checking on.
        /// </summary>
        private void actionCheckNewerBuilds_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            VersionInformationProperties(true);
        }

        private void actionEnterLicenseKey_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            LicenseInfoProperties();            
        }

        private void checkForNewerBuildsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            VersionInformationProperties(true);
        }

        private void propertiesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Opens the same version dialog without checking for updates.
            VersionInformationProperties(false);
        }

        private void editLicenseKeyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            LicenseInfoProperties();
        }

        #endregion


        /// <summary>
        /// Opens the license-expired menu at the current screen position of the mouse.
        /// </summary>
        private void OnBottomNoteClick(object sender, EventArgs e)
        {
            this.menuLicenseExpired.Show(Control.MousePosition.X, Control.MousePosition.Y);
        }

        #region license menu

        private void enterLicenseKeyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Routes the request through the framework back to this page's own ID. That reaches
            // OnRequest with "updateLic", which selects the Licensing node and opens the key
            // dialog.
            base.Framework.SendRequest("idGeneral", "idGeneral", "select", true, new object[] {"updateLic"});
        }

        
        private void visitWwwgficomForMoreInformationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Hands the host name to the operating system shell to open, with no scheme given.
            System.Diagnostics.Process.Start("www.contoso.example");
        }

        #endregion

        #endregion
    }
}

using System;
using System.ComponentModel;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Resources;

using CalvaTro;
using CalvaTro.UI;

namespace Configurations
{
	/// <summary>
	/// This is the control that is displayed when the Configurations page
	/// is selected.
	/// </summary>
	[Page()]
    public class ConfigurationsPage : PageControl
	{
        private TreeNavigationPanel navConfigurations;
        private PageControl activePagePart;
        private System.Windows.Forms.ImageList imageList;
        private Dictionary<string, List<Control>> navigationPanels;
        private System.ComponentModel.IContainer components;

		public ConfigurationsPage()
		{
			InitializeComponent();
        }
 
        private void ConfigurationsPage_Load(object sender, System.EventArgs e)
        {
            // Created on Load, before the first selection below fires AfterSelect, which reads
            // this dictionary.
            navigationPanels = new Dictionary<string, List<Control>>();

            //expand the Users and Groups node
            navConfigurations.Nodes[1].Expand();

            //ensure that the first node is selected
            navConfigurations.SelectedNode = navConfigurations.Nodes[0];
        }

        /// <summary> Adds the navigation panels of the pagePart to the list of controls contained
        /// in the navigationControl's collection of controls.  If the pagePart does not
        /// already exist within the navigationPanels Dictionary, then it will add an
        /// entry (i.e. pagePart.ID as teh key and a List of the contained NavigationPanels
        /// controls to the value)
        /// </summary>
        /// <param name="pagePart">the pagePart to add the custom NavigationPanels of</param>
        private void AddNavigationPanels(PageControl pagePart)
        {
            // The panel list for a part is collected once, on its first selection; panels it adds
            // later are not picked up.
            List<Control> panels = null;

            //check if this pagePart has been selected before
            if (this.navigationPanels.ContainsKey(pagePart.ID))
            {
                //if so, just retrieve the NavigationPanels and enumerate them into this list
                panels = this.navigationPanels[pagePart.ID];
            }
            else
            {
                //new page part, so add it to the custom Page list
                panels = new List<Control>();
                foreach (Control ctrl in pagePart.navigationControl.Controls)
                {
                    if (ctrl is NavigationPanel)
                    {
                        panels.Add(ctrl);
                    }
                }

                //add the list of controls to the dictionary so that the next time
                //the page part is selected, it will just retrieve from the dictionary
                this.navigationPanels.Add(pagePart.ID, panels);
            }

            //now that we have our controls, loop through and check if the 
            //main nav panel contains the control and add it if necessary
            foreach (Control ctrl in panels)
            {
                // Panels are cached per part id and only hidden on leave, so a reselected part's
                // panels are still children; adding them again would be redundant.
                if (!this.navigationControl.Controls.Contains(ctrl))
                {
                    this.navigationControl.Controls.Add(ctrl);
                }
                else
                {
                    ctrl.Show();
                }

                //set the bring to front order for each control
                ctrl.BringToFront();
            }
        }

        /// <summary> Hides all NavigationPanels in the navigation panel
        /// except the configurations tree
        /// </summary>
        private void ClearCustomPanels()
        {
            foreach (Control ctrl in this.navigationControl.Controls)
            {
                // The configurations tree is itself a NavigationPanel, so it must be excluded or
                // the tree would hide.
                if ((ctrl is NavigationPanel) && (ctrl != this.navConfigurations))
                {
                    ctrl.Hide();
                }
            }
        }

        private void navConfigurations_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // AfterSelect also fires for group nodes; an untagged node yields an empty id, and a
            // tagged group such as idConfigUsersAndGroups may have no page part, so a null here is
            // handled below by leaving the previous part.
            PageControl pagePart = this.Framework.GetPagePart( GetPagePartId() );

            if (pagePart != null)
            {
                // Both panels stay suspended until the new part's content and navigation panels
                // are in place, so the old and new parts are never laid out together.
                this.navigationControl.SuspendLayout();
                this.panelPageContent.SuspendLayout();

                //set the context menu for this page
                this.navConfigurations.ContextMenuStrip = pagePart.ContextMenuStrip;

                // Toggle control visiblity
                if (!this.panelPageContent.Contains(pagePart.panelPageContent))
                {
                    this.panelPageContent.Controls.Add(pagePart.panelPageContent);
                }
                else
                {
                    pagePart.panelPageContent.Show();
                    pagePart.panelPageContent.BringToFront();
                }

                if (this.activePagePart != null)
                {
                    // Hide the old panel for the current page part
                    this.activePagePart.OnLeave();
                    // The old part's content is only hidden, not removed, so a reselect takes the
                    // Show and BringToFront branch instead of adding it again.
                    this.activePagePart.panelPageContent.Hide();

                    //check if we need to clear the Navigation panels
                    ClearCustomPanels();
                }

                pagePart.OnSelect();

                // Runs after ClearCustomPanels so that panels shared with the previous part are
                // shown again rather than left hidden.
                AddNavigationPanels(pagePart);
                // Recorded only after the new part is shown, so the hide logic above always
                // targets the part that was visible before this selection.
                this.activePagePart = pagePart;

                this.navigationControl.ResumeLayout();
                this.panelPageContent.ResumeLayout();
            }
            else
            {
                // Hide the old panel if a subgroup is currently selected (not an actual page part)
                if (this.activePagePart != null)
                {
                    // Hide the old panel for the current page part
                    this.activePagePart.OnLeave();
                    this.activePagePart.panelPageContent.Hide();

                    //check if we need to clear the Navigation panels
                    ClearCustomPanels();
                }

                this.activePagePart = null;

                //no longer need the context menu since the user selected a group and not a page
                this.navConfigurations.ContextMenuStrip = null;
            }
        }

        private String GetPagePartId()
        {
            // Nodes without a string Tag map to an empty id, which is passed to GetPagePart like
            // any other id.
            if ((navConfigurations.SelectedNode.Tag != null) && (navConfigurations.SelectedNode.Tag is String))
            {
                return (String)navConfigurations.SelectedNode.Tag;
            }
            return "";
        }

		#region Overridden Methods
		public override bool ContainsPagePart(string id)
		{
			return SelectPageHelper(id, navConfigurations.Nodes) != null;
		}

        public override void SelectPagePart(string id)
        {
            TreeNode node = this.SelectPageHelper(id, navConfigurations.Nodes);
            if (node != null)
            {
                navConfigurations.SelectedNode = node;
            }

            // Called even when no node matches the id.
            base.SelectPagePart(id);
        }

        /// <summary>
        /// Depth-first, parents before children; the first node whose Tag equals the id wins.
        /// </summary>
        private TreeNode SelectPageHelper(string id, TreeNodeCollection nodes)
        {
            foreach (TreeNode node in nodes)
            {
                if ((node.Tag as String) == id)
                {
                    return node;
                }

                TreeNode result = SelectPageHelper(id, node.Nodes);

                if (result != null)
                {
                    return result;
                }
            }

            return null;
        }
		#endregion

		#region Dispose

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConfigurationsPage));
			System.Windows.Forms.TreeNode nodeDefault = new System.Windows.Forms.TreeNode("Default Classification Actions", 0, 0);
			System.Windows.Forms.TreeNode nodeGroups = new System.Windows.Forms.TreeNode("Groups", 1, 1);
			System.Windows.Forms.TreeNode nodeUsers = new System.Windows.Forms.TreeNode("Users", 2, 2);
			System.Windows.Forms.TreeNode nodetUsersAndGroups = new System.Windows.Forms.TreeNode("Users and Groups", 0, 0, new System.Windows.Forms.TreeNode[] {
            nodeGroups,
            nodeUsers});
			System.Windows.Forms.TreeNode nodeAlerting = new System.Windows.Forms.TreeNode("Alerting Options");
			System.Windows.Forms.TreeNode nodeSyslog = new System.Windows.Forms.TreeNode("Syslog Server Options", 0, 0);
			System.Windows.Forms.TreeNode nodeDatabase = new System.Windows.Forms.TreeNode("Database Options", 0, 0);
			System.Windows.Forms.TreeNode nodeCustomLogs = new System.Windows.Forms.TreeNode("Custom Event Logs", 0, 0);
			this.navConfigurations = new CalvaTro.UI.TreeNavigationPanel();
			this.imageList = new System.Windows.Forms.ImageList(this.components);
			this.navigationControl.SuspendLayout();
			this.SuspendLayout();
			// 
			// navigationControl
			// 
			this.navigationControl.Controls.Add(this.navConfigurations);
			resources.ApplyResources(this.navigationControl, "navigationControl");
			this.navigationControl.Controls.SetChildIndex(this.panelPlaceHolder, 0);
			this.navigationControl.Controls.SetChildIndex(this.navConfigurations, 0);
			// 
			// panelPageContent
			// 
			resources.ApplyResources(this.panelPageContent, "panelPageContent");
			// 
			// panelPlaceHolder
			// 
			resources.ApplyResources(this.panelPlaceHolder, "panelPlaceHolder");
			// 
			// splitter
			// 
			resources.ApplyResources(this.splitter, "splitter");
			// 
			// navConfigurations
			// 
			this.navConfigurations.BackColor = System.Drawing.SystemColors.Window;
			resources.ApplyResources(this.navConfigurations, "navConfigurations");
			this.navConfigurations.HotTracking = true;
			this.navConfigurations.Images = this.imageList;
			this.navConfigurations.LabelEdit = false;
			this.navConfigurations.Name = "navConfigurations";
			resources.ApplyResources(nodeDefault, "treeNode1");
			nodeDefault.Name = "nodeDefault";
			nodeDefault.Tag = "idConfigDefaults";
			resources.ApplyResources(nodeGroups, "treeNode2");
			nodeGroups.Name = "nodeGroups";
			nodeGroups.Tag = "idConfigGroups";
			resources.ApplyResources(nodeUsers, "treeNode3");
			nodeUsers.Name = "nodeUsers";
			nodeUsers.Tag = "idConfigUsers";
			resources.ApplyResources(nodetUsersAndGroups, "treeNode4");
			nodetUsersAndGroups.Name = "nodeUsersAndGroups";
			nodetUsersAndGroups.Tag = "idConfigUsersAndGroups";
			nodeAlerting.Name = "nodeAlertingOptions";
			nodeAlerting.Tag = "idConfigAlerts";
			resources.ApplyResources(nodeAlerting, "treeNode5");
			resources.ApplyResources(nodeSyslog, "treeNode6");
			nodeSyslog.Name = "nodeSyslog";
			nodeSyslog.Tag = "idConfigSyslog";
			resources.ApplyResources(nodeDatabase, "treeNode7");
			nodeDatabase.Name = "nodeDatabase";
			nodeDatabase.Tag = "idConfigDatabase";
			resources.ApplyResources(nodeCustomLogs, "treeNode8");
			nodeCustomLogs.Name = "Node0";
			nodeCustomLogs.Tag = "idConfigCustomLogs";
			this.navConfigurations.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            nodeDefault,
            nodetUsersAndGroups,
            nodeAlerting,
            nodeSyslog,
            nodeDatabase,
            nodeCustomLogs});
			this.navConfigurations.NodeSorter = null;
			this.navConfigurations.SelectedNode = null;
			this.navConfigurations.ShowLines = true;
			this.navConfigurations.ShowRootLines = true;
			this.navConfigurations.Title = "Configurations:";
			this.navConfigurations.TreeContextMenu = null;
			this.navConfigurations.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.navConfigurations_AfterSelect);
			// 
			// imageList
			// 
			this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
			this.imageList.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList.Images.SetKeyName(0, "configitem.ico");
			this.imageList.Images.SetKeyName(1, "nsm_groups.ico");
			this.imageList.Images.SetKeyName(2, "nsm_users.ico");
			// 
			// ConfigurationsPage
			// 
			this.Caption = "C&onfigurations";
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.ID = "idConfigurations";
			this.Name = "ConfigurationsPage";
			resources.ApplyResources(this, "$this");
			this.SplitterPosition = 249;
			this.Load += new System.EventHandler(this.ConfigurationsPage_Load);
			this.navigationControl.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
    }
}

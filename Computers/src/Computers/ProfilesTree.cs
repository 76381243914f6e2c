/*
 * Shows profile folders and their profiles from ProfilesManager as a two-level tree, with folders
 * at the root and profiles as children. Each node's check state is tracked through
 * StateImageIndex, with three values: unchecked, checked and partial. LoadProfiles builds the
 * nodes, removes folders left empty and sorts them with a shared NodeSorter. Left clicks on a
 * state image toggle it and carry the change down to a folder's children or up to a profile's
 * folder. ProfilesList reads or writes the checked profile Ids, and the context menu re-sorts,
 * checks, unchecks, expands or collapses everything.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using selmcrmi.ProfilesSettings;
using GarreNo;

namespace Computers
{
    class ProfilesTree : TreeView
    {
        /// <summary>
        /// Orders sibling nodes by their Tag. Two folders or two profiles compare by
        /// case-insensitive name or by ascending Priority, and any other pairing compares equal.
        /// </summary>
        public class NodeSorter : System.Collections.IComparer
        {
            private bool sortByName;
            public bool SortByName
            {
                get { return sortByName; }
                set { sortByName = value; }
            }

            public NodeSorter(bool sortByName)
            {
                this.sortByName = sortByName;
            }
            /// <summary>
            /// Example in priority mode: priorities 3 and 5 return -1, so the node with priority 3
            /// sorts first, and equal priorities return 0.
            /// </summary>
            public int Compare(object x, object y)
            {
                TreeNode tx = x as TreeNode;
                TreeNode ty = y as TreeNode;

                if ((tx.Tag is ProfileFolder) && (ty.Tag is ProfileFolder))
                {
                    ProfileFolder px = tx.Tag as ProfileFolder;
                    ProfileFolder py = ty.Tag as ProfileFolder;

                    if (sortByName) return String.Compare(px.Name, py.Name, true);
                    if (px.Priority != py.Priority)
                        return (px.Priority > py.Priority) ? 1 : -1;
                    return 0;
                }
                else
                    if ((tx.Tag is Profile) && (ty.Tag is Profile))
                {
                    Profile px = tx.Tag as Profile;
                    Profile py = ty.Tag as Profile;

                    if (sortByName) return String.Compare(px.Name, py.Name, true);
                    if (px.Priority != py.Priority)
                        return (px.Priority > py.Priority) ? 1 : -1;
                    return 0;
                }
                return 0;
            }
        }

        private int uncheckedImageIndex = 0;
        private int checkedImageIndex = 1;
        /// <summary>
        /// Set only on folder nodes, by UpdateNodeState or the ProfilesList setter, when some but
        /// not all of their children are checked.
        /// </summary>
        private int middleCheckImageIndex = 2;
        /// <summary>
        /// Nothing in this class assigns it, so folder nodes use image index 0.
        /// </summary>
        private int folderImageIndex;

        /// <summary>
        /// This single instance is installed as TreeViewNodeSorter by LoadProfiles and switched by
        /// the sort menu items, so the chosen mode carries over to later reloads. It starts in
        /// priority order.
        /// </summary>
        NodeSorter nodeSorter = new NodeSorter(false);

        System.Windows.Forms.ContextMenuStrip contextMenuStrip;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ToolStripMenuItem menuSortByName;
        private System.Windows.Forms.ToolStripMenuItem menuSortByPriority;
        private System.Windows.Forms.ToolStripMenuItem menuExpandAll;
        private System.Windows.Forms.ToolStripMenuItem menuCollapseAll;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem menuCheckAll;
        private System.Windows.Forms.ToolStripMenuItem menuUncheckAll;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;

        public ProfilesTree()
            : base()
        {
            InitializeComponent();

            // The context menu is attached only at run time, not in the designer.
            if (DesignMode) return;
            ContextMenuStrip = contextMenuStrip;
        }

        public void RefreshProfiles()
        {
            Nodes.Clear();
            LoadProfiles();
        }
        /// <summary>
        /// The enum is cast to int for LoadProfiles, where -1 means no type filter.
        /// </summary>
        public void RefreshProfiles(ProfileType type)
        {
            Nodes.Clear();
            LoadProfiles((int)type);
        }
        /// <summary>
        /// The getter returns the Ids of child nodes whose state image is checked, looking only two
        /// levels deep, so folder nodes are never included. It returns null in design mode.
        /// </summary>
        public List<int> ProfilesList
        {
            get
            {
                if (DesignMode) return null;

                List<int> list = new List<int>();

                foreach (TreeNode node in Nodes)
                {
                    foreach (TreeNode child in node.Nodes)
                    {
                        if (child.StateImageIndex == checkedImageIndex)
                            list.Add(((Profile)child.Tag).Id);
                    }
                }

                return list;
            }
            set
            {
                // A null list leaves every node as it is, while an empty list unchecks all.
                if (value == null) return;

                foreach (TreeNode node in Nodes)
                {
                    bool checkedAll = true;
                    bool unchecked_ = true;

                    foreach (TreeNode child in node.Nodes)
                    {
                        int profileId = ((Profile)child.Tag).Id;
                        if (value.IndexOf(profileId) >= 0)
                        {
                            child.StateImageIndex = checkedImageIndex;
                            child.Checked = true;
                            unchecked_ = false;
                        }
                        else
                        {
                            child.StateImageIndex = uncheckedImageIndex;
                            child.Checked = false;
                            checkedAll = false;
                        }
                    }
                    // Example: if 2 of a folder's 3 profiles are in the list, the folder becomes
                    // partial; if none are, it becomes unchecked; if all are, it becomes checked.
                    node.StateImageIndex = unchecked_ ? uncheckedImageIndex :
                        checkedAll ? checkedImageIndex : middleCheckImageIndex;
                }
                Refresh();
            }
        }
        
        /// <summary>
        /// Hides the base property so the background turns grey when disabled. Because it uses
        /// `new`, setting Enabled through a TreeView or Control reference skips the colour change.
        /// </summary>
        public new bool Enabled
        {
            set
            {
                base.Enabled = value;
                if (base.Enabled == true)
                    BackColor = SystemColors.Window;
                else
                    BackColor = SystemColors.Control;
            }
            get { return base.Enabled; }
        }
        private void LoadProfiles()
        {
            LoadProfiles(-1);
        }
        /// <summary>
        /// Rebuilds the tree by adding one node per folder with the profiles of that folder beneath
        /// it. Profiles are skipped when a type filter is given and does not match.
        /// </summary>
        private void LoadProfiles(int type)
        {
            Nodes.Clear();
            this.TreeViewNodeSorter = nodeSorter;

            try
            {
                selmcrmi.ProfilesSettings.ProfilesManager profsManager = new selmcrmi.ProfilesSettings.ProfilesManager();
                List<ProfileFolder> profileFolders = profsManager.GetProfileFolders();

                foreach (ProfileFolder folder in profileFolders)
                {
                    TreeNode node = Nodes.Add(folder.Name);
                    node.ImageIndex = folderImageIndex;
                    node.SelectedImageIndex = folderImageIndex;
                    node.StateImageIndex = uncheckedImageIndex;
                    node.Checked = false;
                    node.Tag = folder;

                    List<Profile> profiles = profsManager.GetProfiles(folder.Id);

                    foreach (Profile profile in profiles)
                    {
                        // A type of -1 accepts every profile.
                        if ((type != -1) && ((int)profile.Type != type)) continue;
                        TreeNode childNode = node.Nodes.Add(profile.Name);
                        childNode.ImageIndex = GetProfileImageIndex(profile);
                        childNode.SelectedImageIndex = childNode.ImageIndex;
                        childNode.StateImageIndex = uncheckedImageIndex;
                        childNode.Checked = false;
                        childNode.Tag = profile;
                        childNode.ToolTipText = profile.Description;
                    }
                }

                // The loop runs backwards so that RemoveAt does not shift indexes not yet visited.
                // It drops folders that had no profiles or whose profiles were all filtered out.
                for (int i = Nodes.Count - 1; i >= 0; i--)
                {
                    if (Nodes[i].Nodes.Count == 0)
                        Nodes.RemoveAt(i);
                }

                Sort();
            }
            catch (Exception ex)
            {
                LANDETROLog.LogEntry(LANDETROLogType.eError, "Failed to load the profiles: " + ex.Message);
            }
        }
        /// <summary>
        /// Maps each of the three known profile types to an image index, and returns -1 for any
        /// other type.
        /// </summary>
        private int GetProfileImageIndex(Profile profile)
        {
            switch (profile.Type)
            {
                case ProfileType.mtThreshold:
                    return 1;
                case ProfileType.mtRange:
                    return 2;
                case ProfileType.mtIntervals:
                    return 3;
                default:
                    return -1;
            }
        }
        /// <summary>
        /// Only a left click on the state image toggles a node. Any state that is not checked,
        /// partial included, becomes checked.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            TreeViewHitTestInfo hitInfo = HitTest(e.X, e.Y);
            if ((e.Button == MouseButtons.Left) && (hitInfo.Location == TreeViewHitTestLocations.StateImage))
            {
                if (hitInfo.Node.StateImageIndex == checkedImageIndex)
                {
                    hitInfo.Node.StateImageIndex = uncheckedImageIndex;
                    hitInfo.Node.Checked = false;
                }
                else
                {
                    hitInfo.Node.StateImageIndex = checkedImageIndex;
                    hitInfo.Node.Checked = true;
                }
                // A node with no parent is a folder, so its new state is copied to every child. A
                // profile node instead makes its folder's state be recomputed.
                if (hitInfo.Node.Parent == null)
                {
                    foreach (TreeNode node in hitInfo.Node.Nodes)
                    {
                        node.StateImageIndex = hitInfo.Node.StateImageIndex;
                        node.Checked = (node.StateImageIndex == checkedImageIndex) ? true : false;
                    }
                }
                else
                    UpdateNodeState(hitInfo.Node.Parent);

                // AfterCheck is raised only for the clicked node. Children changed by a folder
                // click get no event of their own.
                OnAfterCheck(new System.Windows.Forms.TreeViewEventArgs(hitInfo.Node));
            }
        }
        /// <summary>
        /// Derives a folder's state from its children, where any state other than unchecked counts
        /// as checked. Example: children checked and unchecked give partial; all unchecked give
        /// unchecked. The folder's Checked property is not changed here.
        /// </summary>
        private void UpdateNodeState(TreeNode parentNode)
        {
            bool checkedAll = true;
            bool unchecked_ = true;

            foreach (TreeNode node in parentNode.Nodes)
            {
                if (node.StateImageIndex == uncheckedImageIndex)
                    checkedAll = false;
                else
                    unchecked_ = false;
            }
            if (unchecked_)
                parentNode.StateImageIndex = uncheckedImageIndex;
            else if (checkedAll)
                parentNode.StateImageIndex = checkedImageIndex;
            else
                parentNode.StateImageIndex = middleCheckImageIndex;
        }

        /// <summary>
        /// Builds the context menu, takes the item texts from resources and wires each item's Click
        /// handler.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProfilesTree));
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menuExpandAll = new System.Windows.Forms.ToolStripMenuItem();
            this.menuCollapseAll = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.menuCheckAll = new System.Windows.Forms.ToolStripMenuItem();
            this.menuUncheckAll = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.menuSortByName = new System.Windows.Forms.ToolStripMenuItem();
            this.menuSortByPriority = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuExpandAll,
            this.menuCollapseAll,
            this.toolStripSeparator1,
            this.menuCheckAll,
            this.menuUncheckAll,
            this.toolStripSeparator2,
            this.menuSortByName,
            this.menuSortByPriority});
            this.contextMenuStrip.Name = "contextMenuStrip";
            resources.ApplyResources(this.contextMenuStrip, "contextMenuStrip");
            this.contextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip_Opening);
            // 
            // menuExpandAll
            // 
            this.menuExpandAll.Name = "menuExpandAll";
            resources.ApplyResources(this.menuExpandAll, "menuExpandAll");
            this.menuExpandAll.Click += new System.EventHandler(this.menuExpandAll_Click);
            // 
            // menuCollapseAll
            // 
            this.menuCollapseAll.Name = "menuCollapseAll";
            resources.ApplyResources(this.menuCollapseAll, "menuCollapseAll");
            this.menuCollapseAll.Click += new System.EventHandler(this.menuCollapseAll_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // menuCheckAll
            // 
            this.menuCheckAll.Name = "menuCheckAll";
            resources.ApplyResources(this.menuCheckAll, "menuCheckAll");
            this.menuCheckAll.Click += new System.EventHandler(this.menuCheckAll_Click);
            // 
            // menuUncheckAll
            // 
            this.menuUncheckAll.Name = "menuUncheckAll";
            resources.ApplyResources(this.menuUncheckAll, "menuUncheckAll");
            this.menuUncheckAll.Click += new System.EventHandler(this.menuUncheckAll_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // menuSortByName
            // 
            this.menuSortByName.Name = "menuSortByName";
            resources.ApplyResources(this.menuSortByName, "menuSortByName");
            this.menuSortByName.Click += new System.EventHandler(this.menuSortByName_Click);
            // 
            // menuSortByPriority
            // 
            this.menuSortByPriority.Name = "menuSortByPriority";
            resources.ApplyResources(this.menuSortByPriority, "menuSortByPriority");
            this.menuSortByPriority.Click += new System.EventHandler(this.menuSortByPriority_Click);
            // 
            // ProfilesTree
            // 
            this.LineColor = System.Drawing.Color.Black;
            this.ShowNodeToolTips = true;
            this.contextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Switching the mode and calling Sort reorders the existing nodes in place.
        /// </summary>
        private void menuSortByPriority_Click(object sender, EventArgs e)
        {
            nodeSorter.SortByName = false;
            Sort();
        }
        private void menuSortByName_Click(object sender, EventArgs e)
        {
            nodeSorter.SortByName = true;
            Sort();
        }
        private void menuCollapseAll_Click(object sender, EventArgs e)
        {
            CollapseAll();
        }
        private void menuExpandAll_Click(object sender, EventArgs e)
        {
            ExpandAll();
        }
        private void menuUncheckAll_Click(object sender, EventArgs e)
        {
            CheckAll(false);
        }
        private void menuCheckAll_Click(object sender, EventArgs e)
        {
            CheckAll(true);
        }
        /// <summary>
        /// Sets every profile and folder to one state, so it never produces partial. AfterCheck is
        /// raised for each child and then for its folder.
        /// </summary>
        private void CheckAll(bool check)
        {
            foreach (TreeNode node in Nodes)
            {
                foreach (TreeNode child in node.Nodes)
                {
                    child.StateImageIndex = check ? checkedImageIndex : uncheckedImageIndex;
                    child.Checked = check;
                    OnAfterCheck(new System.Windows.Forms.TreeViewEventArgs(child));
                }
                node.StateImageIndex = check ? checkedImageIndex : uncheckedImageIndex;
                node.Checked = check;
                OnAfterCheck(new System.Windows.Forms.TreeViewEventArgs(node));
            }
        }
        /// <summary>
        /// Marks the current sort mode on the two sort items and disables every item while the tree
        /// is empty.
        /// </summary>
        private void contextMenuStrip_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            menuSortByName.Checked = nodeSorter.SortByName;
            menuSortByPriority.Checked = !nodeSorter.SortByName;

            menuSortByName.Enabled = (Nodes.Count > 0);
            menuSortByPriority.Enabled = (Nodes.Count > 0);
            menuCheckAll.Enabled = (Nodes.Count > 0);
            menuUncheckAll.Enabled = (Nodes.Count > 0);
            menuExpandAll.Enabled = (Nodes.Count > 0);
            menuCollapseAll.Enabled = (Nodes.Count > 0);
        }
    }
}

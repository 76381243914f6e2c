/*
 * Shows the groups from a UsersManager in a two-column virtual ListView and lets the user create,
 * edit, delete and sort them. Each time the page is selected, OnSelect makes a new UsersManager,
 * reloads and sorts the groups field, and fits the list under the description label; until then
 * crmiUsers and groups are null. Every row is read from groups by index in
 * lvGroups_RetrieveVirtualItem. Create and edit share one DGroupProperties dialog made on first
 * use, whose SaveData event adds new groups to the field. Column clicks change sortColumn and
 * sortAscending, which CompareGroups reads.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CalvaTro;
using CalvaTro.UI;

using selmcrmi.UsersSettings;

namespace ConfigGroups
{
    /// <summary>
    /// Groups management page.
    /// </summary>
    [PagePart()]
    public class GroupsPage : PageControl
    {
        #region Data members
        private System.Windows.Forms.Label lblTitle;
        private CalvaTro.UI.ActionsNavigationPanel navActions;
        private CalvaTro.UI.ActionsNavigationPanel navCommonTasks;
        private CalvaTro.UI.ActionLinkLabel actionEditGroup;
        private CalvaTro.UI.ActionLinkLabel actionCreateGroup;
        private CalvaTro.UI.ActionLinkLabel actionDeleteGroup;
        private System.Windows.Forms.ListView lvGroups;
        private System.Windows.Forms.ColumnHeader colHeaderName;
        private System.Windows.Forms.ColumnHeader colHeaderDescription;
        private System.Windows.Forms.ImageList imageListGroups;
        private System.Windows.Forms.ContextMenuStrip menuList;
        private System.Windows.Forms.ToolStripMenuItem mnuDelete;
        private System.Windows.Forms.ToolStripSeparator mnuListSeparator;
        private System.Windows.Forms.ToolStripMenuItem mnuProperties;
        private System.Windows.Forms.ContextMenuStrip menuTree;
        private System.Windows.Forms.ToolStripMenuItem mnuCreateGroup;
        private System.Windows.Forms.ToolStripMenuItem mnuListCreateGroup;
        private CommonUtils.AutoLabel autoLabel;
        private System.Windows.Forms.PictureBox pictureBox;
        private IContainer components = null;


        private UsersManager crmiUsers;
        /// <summary>
        /// Backing list for the virtual lvGroups; its order is the display order, so
        /// VirtualListSize has to equal its Count.
        /// </summary>
        private List<Group> groups;
        private DGroupProperties groupProperties = null;

        /// <summary>
        /// Index of the column the list is sorted by: 0 sorts by Name, any other value by
        /// Description.
        /// </summary>
        private int sortColumn = 0;
        private bool sortAscending = true;
        #endregion

        public GroupsPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Creates the dialog on first use and reuses it afterwards, so CrmiUsers is assigned and
        /// the SaveData handler attached only once.
        /// </summary>
        private DGroupProperties GroupProperties
        {
            get
            {
                if (groupProperties == null)
                {
                    groupProperties = new DGroupProperties(); 
                    groupProperties.CrmiUsers = crmiUsers;
                    groupProperties.SaveData += new CommonUtils.PropertyPage.PropertyPageBase.SaveDataDelegate(groupProperties_SaveData);
                }

                return groupProperties;
            }
        }

        #region Methods
        #region GroupPropertiesEmbedded
        /// <summary>
        /// Acts only when exactly one row is selected and opens the dialog in edit mode on that
        /// group; the selected index works as an index into groups because rows map one-to-one to
        /// that list.
        /// </summary>
        private void EditGroup()
        {
            if (lvGroups.SelectedIndices.Count == 1)
            {
                GroupProperties.Initialize(false, groups[lvGroups.SelectedIndices[0]]);
                GroupProperties.ShowDialog();
            }
        }

        private void CreateGroup()
        {
            GroupProperties.Initialize(true, null);
            GroupProperties.ShowDialog();
        }


        #endregion

        #region Actions


        /// <summary>
        /// Asks first, with No as the default button. Each selected group is deleted through
        /// crmiUsers, and then the list is fetched and sorted again instead of being trimmed
        /// locally; the action links are then set from whatever selection remains after the reload.
        /// </summary>
        private void DeleteGroups()
        {
            if (lvGroups.SelectedIndices.Count > 0 &&
                CommonUtils.MsgBox.Show(Properties.Resources.DeleteGroupQuestion,
                                        MessageBoxButtons.YesNo,
                                        MessageBoxIcon.Question,
                                        MessageBoxDefaultButton.Button2) == DialogResult.Yes)
            {
                
                foreach (int index in lvGroups.SelectedIndices)
                {
                    crmiUsers.DeleteGroup(groups[index]);
                }

                LoadGroupsList();

                actionDeleteGroup.Enabled = lvGroups.SelectedIndices.Count > 0;
                actionEditGroup.Enabled = lvGroups.SelectedIndices.Count > 0;

            }
        }
        
        

        #endregion
        #endregion

        #region Event handlers


        /// <summary>
        /// A new group is appended to the end of groups and the virtual size grows by one, so it
        /// stays out of sort order until the next column click or reload. For an edit, only a
        /// repaint is requested, which fetches the visible rows again through
        /// lvGroups_RetrieveVirtualItem.
        /// </summary>
        private void groupProperties_SaveData(bool isNew, CommonUtils.PropertyPage.PropertyPageBase sender)
        {
            if (isNew)
            {
                groups.Add(sender.DataObject as Group);
                lvGroups.VirtualListSize = groups.Count;
            }
            lvGroups.Refresh();
        }


        #endregion

        #region Overridden members
        
        /// <summary>
        /// Called when this page is selected.
        /// </summary>
        public override void OnSelect()
        {
            // A fresh UsersManager is made on every selection, and the reload below reads its
            // groups.
            crmiUsers = new UsersManager();

            base.OnSelect();
            
            navActions.RefreshList();
            navCommonTasks.RefreshList();
            
            LoadGroupsList();

            UpdateDescription();
        }

        /// <summary>
        /// Replaces groups with a new fetch sorted by the current column and direction, then
        /// resizes and repaints the virtual list.
        /// </summary>
        private void LoadGroupsList()
        {
            groups = crmiUsers.GetGroups();
            groups.Sort(CompareGroups);

            lvGroups.VirtualListSize = groups.Count;
            lvGroups.Refresh();
        }

        /// <summary>
        /// Places the list 7 pixels below the description label and stretches it to 4 pixels above
        /// the panel's bottom. With the designer sizes, autoLabel.Bottom is 87 and the panel is 360
        /// high, giving Top 94 and Height 262.
        /// </summary>
        private void UpdateDescription()
        {
            lvGroups.Top = autoLabel.Bottom + 7;
            lvGroups.Height = this.panelPageContent.Height - autoLabel.Bottom - 11;
        }

        #endregion

        #region Sorting
        /// <summary>
        /// Compares by Name for column 0 and by Description otherwise, then negates for descending
        /// order. For example, Name "Admins" against "Users" gives a negative value ascending,
        /// which becomes positive descending, so "Users" sorts first.
        /// </summary>
        private int CompareGroups(Group x, Group y)
        {
            int value = 0;

            if (sortColumn == 0)
            {
                value = String.Compare(x.Name, y.Name);
            }
            else
            {
                value = String.Compare(x.Description, y.Description);
            }
            
            if (!sortAscending)
            {
                return value * -1;
            }

            return value;
        }

        /// <summary>
        /// Removes the sort arrow from the header of the column being left.
        /// </summary>
        private void ClearListHeader()
        {
            if (sortColumn != -1)
            {
                lvGroups.Columns[sortColumn].ImageIndex = -1;
            }
        }

        /// <summary>
        /// Image 1 of imageListGroups marks ascending order and image 2 marks descending order.
        /// </summary>
        private void UpdateListHeader()
        {
            if (sortColumn != -1)
            {
                lvGroups.Columns[sortColumn].ImageIndex = sortAscending ? 1 : 2;
            }
        }

        #endregion

        #region Overrides

        #region List View Events

        /// <summary>
        /// Fills the Name column with the item text and the Description column with the single
        /// subitem; image 0 is the group icon.
        /// </summary>
        private void lvGroups_RetrieveVirtualItem(object sender, RetrieveVirtualItemEventArgs e)
        {
            e.Item = new ListViewItem();

            e.Item.Text = groups[e.ItemIndex].Name;

            e.Item.SubItems.Add(groups[e.ItemIndex].Description);

            e.Item.ImageIndex = 0;
        }

        #endregion

        #region Actions

        private void actionCreateGroup_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            CreateGroup();
        }

        private void actionEditGroup_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            EditGroup();
        }

        /// <summary>
        /// Delete removes the selected groups and Enter opens the selected group's properties.
        /// </summary>
        private void lvGroups_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                DeleteGroups();
            }
            else if (e.KeyCode == Keys.Return)
            {
                EditGroup();
            }
        }

        private void lvGroups_DoubleClick(object sender, EventArgs e)
        {
            if (lvGroups.SelectedIndices.Count == 1)
            {
                EditGroup();
            }
        }
        
        private void actionDeleteGroup_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            DeleteGroups();
        }

        /// <summary>
        /// Both links are enabled whenever any row is selected; lvGroups has MultiSelect off, so
        /// that means one row.
        /// </summary>
        private void lvGroups_SelectedIndexChanged(object sender, EventArgs e)
        {
            actionDeleteGroup.Enabled = lvGroups.SelectedIndices.Count > 0;
            actionEditGroup.Enabled = lvGroups.SelectedIndices.Count > 0;
        }

        /// <summary>
        /// Forwarded so both selection events update the links the same way; the target ignores its
        /// EventArgs, so null is passed.
        /// </summary>
        private void lvGroups_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            lvGroups_SelectedIndexChanged(sender, null);
        }

        /// <summary>
        /// With nothing selected only Create group shows; with a selection, Delete, the separator
        /// and Properties show instead, and the two commands are enabled only for exactly one
        /// selected row.
        /// </summary>
        private void menuList_Opening(object sender, CancelEventArgs e)
        {
            mnuListCreateGroup.Visible = lvGroups.SelectedIndices.Count == 0;
            mnuDelete.Visible = lvGroups.SelectedIndices.Count > 0;
            mnuProperties.Visible = lvGroups.SelectedIndices.Count > 0;
            mnuListSeparator.Visible = lvGroups.SelectedIndices.Count > 0;

            mnuDelete.Enabled = lvGroups.SelectedIndices.Count == 1;
            mnuProperties.Enabled = lvGroups.SelectedIndices.Count == 1;
        }

        private void mnuDelete_Click(object sender, EventArgs e)
        {
            DeleteGroups();
        }

        private void mnuProperties_Click(object sender, EventArgs e)
        {
            EditGroup();
        }

        private void mnuCreateGroup_Click(object sender, EventArgs e)
        {
            CreateGroup();
        }    

        #endregion

        #endregion

        private void autoLabel_SizeChanged(object sender, EventArgs e)
        {
            this.UpdateDescription();
        }

        /// <summary>
        /// Clicking the current sort column flips the direction; clicking another column moves the
        /// arrow there and starts ascending. For example, two clicks on Description sort it
        /// ascending and then descending. The list is re-sorted in place and repainted, since the
        /// virtual rows read groups by index.
        /// </summary>
        private void lvGroups_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            if (e.Column == sortColumn)
            {
                sortAscending = !sortAscending;
            }
            else
            {
                ClearListHeader();

                sortColumn = e.Column;
                sortAscending = true;
            }

            UpdateListHeader();

            groups.Sort(CompareGroups);
            lvGroups.Refresh();
            
        }


        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }


        #region Component Designer generated code
        /// <summary>
        /// lvGroups runs in virtual mode with MultiSelect off, and menuTree, the page's own context
        /// menu, offers only Create group.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GroupsPage));
            this.lblTitle = new System.Windows.Forms.Label();
            this.navCommonTasks = new CalvaTro.UI.ActionsNavigationPanel();
            this.actionCreateGroup = new CalvaTro.UI.ActionLinkLabel();
            this.navActions = new CalvaTro.UI.ActionsNavigationPanel();
            this.actionEditGroup = new CalvaTro.UI.ActionLinkLabel();
            this.actionDeleteGroup = new CalvaTro.UI.ActionLinkLabel();
            this.lvGroups = new System.Windows.Forms.ListView();
            this.colHeaderName = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.colHeaderDescription = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.menuList = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mnuDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuListSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.mnuProperties = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuListCreateGroup = new System.Windows.Forms.ToolStripMenuItem();
            this.imageListGroups = new System.Windows.Forms.ImageList(this.components);
            this.menuTree = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mnuCreateGroup = new System.Windows.Forms.ToolStripMenuItem();
            this.autoLabel = new CommonUtils.AutoLabel();
            this.pictureBox = new System.Windows.Forms.PictureBox();
            this.navigationControl.SuspendLayout();
            this.panelPageContent.SuspendLayout();
            this.menuList.SuspendLayout();
            this.menuTree.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // navigationControl
            // 
            this.navigationControl.Controls.Add(this.navCommonTasks);
            this.navigationControl.Controls.Add(this.navActions);
            this.navigationControl.Size = new System.Drawing.Size(232, 360);
            this.navigationControl.Controls.SetChildIndex(this.panelPlaceHolder, 0);
            this.navigationControl.Controls.SetChildIndex(this.navActions, 0);
            this.navigationControl.Controls.SetChildIndex(this.navCommonTasks, 0);
            // 
            // panelPageContent
            // 
            this.panelPageContent.Controls.Add(this.autoLabel);
            this.panelPageContent.Controls.Add(this.pictureBox);
            this.panelPageContent.Controls.Add(this.lvGroups);
            this.panelPageContent.Controls.Add(this.lblTitle);
            this.panelPageContent.Margin = new System.Windows.Forms.Padding(13, 3, 13, 3);
            this.panelPageContent.Size = new System.Drawing.Size(400, 360);
            // 
            // splitter
            // 
            this.splitter.Size = new System.Drawing.Size(3, 360);
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F);
            this.lblTitle.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblTitle.Location = new System.Drawing.Point(53, 15);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(72, 24);
            this.lblTitle.TabIndex = 21;
            this.lblTitle.Text = "Groups";
            // 
            // navCommonTasks
            // 
            this.navCommonTasks.ActionsList.Add(this.actionCreateGroup);
            this.navCommonTasks.BackColor = System.Drawing.SystemColors.Window;
            this.navCommonTasks.Dock = System.Windows.Forms.DockStyle.Top;
            this.navCommonTasks.Location = new System.Drawing.Point(0, 131);
            this.navCommonTasks.Name = "navCommonTasks";
            this.navCommonTasks.Size = new System.Drawing.Size(232, 93);
            this.navCommonTasks.TabIndex = 0;
            this.navCommonTasks.Title = "Common Tasks:";
            // 
            // actionCreateGroup
            // 
            this.actionCreateGroup.AutoSize = true;
            this.actionCreateGroup.Location = new System.Drawing.Point(10, 5);
            this.actionCreateGroup.Name = "actionCreateGroup";
            this.actionCreateGroup.Size = new System.Drawing.Size(77, 13);
            this.actionCreateGroup.StartsGroup = false;
            this.actionCreateGroup.TabIndex = 0;
            this.actionCreateGroup.TabStop = true;
            this.actionCreateGroup.Text = "Create group...";
            this.actionCreateGroup.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.actionCreateGroup_LinkClicked);
            // 
            // navActions
            // 
            this.navActions.ActionsList.Add(this.actionEditGroup);
            this.navActions.ActionsList.Add(this.actionDeleteGroup);
            this.navActions.BackColor = System.Drawing.SystemColors.Window;
            this.navActions.Dock = System.Windows.Forms.DockStyle.Top;
            this.navActions.Location = new System.Drawing.Point(0, 8);
            this.navActions.Name = "navActions";
            this.navActions.Size = new System.Drawing.Size(232, 123);
            this.navActions.TabIndex = 1;
            this.navActions.Title = "Actions:";
            // 
            // actionEditGroup
            // 
            this.actionEditGroup.AutoSize = true;
            this.actionEditGroup.Enabled = false;
            this.actionEditGroup.Location = new System.Drawing.Point(10, 5);
            this.actionEditGroup.Name = "actionEditGroup";
            this.actionEditGroup.Size = new System.Drawing.Size(107, 13);
            this.actionEditGroup.StartsGroup = false;
            this.actionEditGroup.TabIndex = 0;
            this.actionEditGroup.TabStop = true;
            this.actionEditGroup.Text = "Edit selected group...";
            this.actionEditGroup.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.actionEditGroup_LinkClicked);
            // 
            // actionDeleteGroup
            // 
            this.actionDeleteGroup.AutoSize = true;
            this.actionDeleteGroup.Enabled = false;
            this.actionDeleteGroup.Location = new System.Drawing.Point(10, 20);
            this.actionDeleteGroup.Name = "actionDeleteGroup";
            this.actionDeleteGroup.Size = new System.Drawing.Size(111, 13);
            this.actionDeleteGroup.StartsGroup = false;
            this.actionDeleteGroup.TabIndex = 1;
            this.actionDeleteGroup.TabStop = true;
            this.actionDeleteGroup.Text = "Delete selected group";
            this.actionDeleteGroup.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.actionDeleteGroup_LinkClicked);
            // 
            // lvGroups
            // 
            this.lvGroups.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lvGroups.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colHeaderName,
            this.colHeaderDescription});
            this.lvGroups.ContextMenuStrip = this.menuList;
            this.lvGroups.FullRowSelect = true;
            this.lvGroups.HideSelection = false;
            this.lvGroups.Location = new System.Drawing.Point(13, 93);
            this.lvGroups.MultiSelect = false;
            this.lvGroups.Name = "lvGroups";
            this.lvGroups.Size = new System.Drawing.Size(374, 254);
            this.lvGroups.SmallImageList = this.imageListGroups;
            this.lvGroups.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.lvGroups.TabIndex = 22;
            this.lvGroups.UseCompatibleStateImageBehavior = false;
            this.lvGroups.View = System.Windows.Forms.View.Details;
            this.lvGroups.VirtualMode = true;
            this.lvGroups.DoubleClick += new System.EventHandler(this.lvGroups_DoubleClick);
            this.lvGroups.SelectedIndexChanged += new System.EventHandler(this.lvGroups_SelectedIndexChanged);
            this.lvGroups.KeyDown += new System.Windows.Forms.KeyEventHandler(this.lvGroups_KeyDown);
            this.lvGroups.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lvGroups_ColumnClick);
            this.lvGroups.RetrieveVirtualItem += new System.Windows.Forms.RetrieveVirtualItemEventHandler(this.lvGroups_RetrieveVirtualItem);
            this.lvGroups.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.lvGroups_ItemSelectionChanged);
            // 
            // colHeaderName
            // 
            this.colHeaderName.Text = "Name";
            this.colHeaderName.Width = 150;
            // 
            // colHeaderDescription
            // 
            this.colHeaderDescription.Text = "Description";
            this.colHeaderDescription.Width = 347;
            // 
            // menuList
            // 
            this.menuList.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuDelete,
            this.mnuListSeparator,
            this.mnuProperties,
            this.mnuListCreateGroup});
            this.menuList.Name = "menuList";
            this.menuList.Size = new System.Drawing.Size(162, 76);
            this.menuList.Opening += new System.ComponentModel.CancelEventHandler(this.menuList_Opening);
            // 
            // mnuDelete
            // 
            this.mnuDelete.Name = "mnuDelete";
            this.mnuDelete.Size = new System.Drawing.Size(161, 22);
            this.mnuDelete.Text = "&Delete";
            this.mnuDelete.Click += new System.EventHandler(this.mnuDelete_Click);
            // 
            // mnuListSeparator
            // 
            this.mnuListSeparator.Name = "mnuListSeparator";
            this.mnuListSeparator.Size = new System.Drawing.Size(158, 6);
            // 
            // mnuProperties
            // 
            this.mnuProperties.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.mnuProperties.Name = "mnuProperties";
            this.mnuProperties.Size = new System.Drawing.Size(161, 22);
            this.mnuProperties.Text = "&Properties";
            this.mnuProperties.Click += new System.EventHandler(this.mnuProperties_Click);
            // 
            // mnuListCreateGroup
            // 
            this.mnuListCreateGroup.Name = "mnuListCreateGroup";
            this.mnuListCreateGroup.Size = new System.Drawing.Size(161, 22);
            this.mnuListCreateGroup.Text = "&Create group...";
            this.mnuListCreateGroup.Click += new System.EventHandler(this.mnuCreateGroup_Click);
            // 
            // imageListGroups
            // 
            this.imageListGroups.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListGroups.ImageStream")));
            this.imageListGroups.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListGroups.Images.SetKeyName(0, "nsm_groups.ico");
            this.imageListGroups.Images.SetKeyName(1, "Icon17.ico");
            this.imageListGroups.Images.SetKeyName(2, "Icon18.ico");
            // 
            // menuTree
            // 
            this.menuTree.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuCreateGroup});
            this.menuTree.Name = "menuList";
            this.menuTree.Size = new System.Drawing.Size(162, 26);
            // 
            // mnuCreateGroup
            // 
            this.mnuCreateGroup.Name = "mnuCreateGroup";
            this.mnuCreateGroup.Size = new System.Drawing.Size(161, 22);
            this.mnuCreateGroup.Text = "&Create group...";
            this.mnuCreateGroup.Click += new System.EventHandler(this.mnuCreateGroup_Click);
            // 
            // autoLabel
            // 
            this.autoLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.autoLabel.Caption = "Groups are collection of users which can be assigned as alerting recipients. It is" +
                " recommended to assign groups to rule alerts and only assign users to groups.";
            this.autoLabel.Location = new System.Drawing.Point(11, 49);
            this.autoLabel.MaxHeight = 39;
            this.autoLabel.Name = "autoLabel";
            this.autoLabel.Size = new System.Drawing.Size(375, 38);
            this.autoLabel.TabIndex = 26;
            this.autoLabel.TabStop = false;
            this.autoLabel.SizeChanged += new System.EventHandler(this.autoLabel_SizeChanged);
            // 
            // pictureBox
            // 
            this.pictureBox.Image = global::ConfigGroups.Properties.Resources.nsm_groups1;
            this.pictureBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.pictureBox.Location = new System.Drawing.Point(13, 12);
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.Size = new System.Drawing.Size(32, 32);
            this.pictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox.TabIndex = 25;
            this.pictureBox.TabStop = false;
            // 
            // GroupsPage
            // 
            this.Caption = "Groups";
            this.ContextMenuStrip = this.menuTree;
            this.ID = "idGroups";
            this.Name = "GroupsPage";
            this.Size = new System.Drawing.Size(635, 360);
            this.Controls.SetChildIndex(this.navigationControl, 0);
            this.Controls.SetChildIndex(this.splitter, 0);
            this.Controls.SetChildIndex(this.panelPageContent, 0);
            this.navigationControl.ResumeLayout(false);
            this.panelPageContent.ResumeLayout(false);
            this.panelPageContent.PerformLayout();
            this.menuList.ResumeLayout(false);
            this.menuTree.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}

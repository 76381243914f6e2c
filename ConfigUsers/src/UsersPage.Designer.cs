namespace ConfigUsers
{
    partial class UsersPage
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UsersPage));
            this.lblTitle = new System.Windows.Forms.Label();
            this.navCommonTasks = new CalvaTro.UI.ActionsNavigationPanel();
            this.actionCreateUser = new CalvaTro.UI.ActionLinkLabel();
            this.navActions = new CalvaTro.UI.ActionsNavigationPanel();
            this.actionEditUser = new CalvaTro.UI.ActionLinkLabel();
            this.actionDeleteUser = new CalvaTro.UI.ActionLinkLabel();
            this.lvUsers = new System.Windows.Forms.ListView();
            this.colHeaderName = new System.Windows.Forms.ColumnHeader();
            this.colHeaderDescription = new System.Windows.Forms.ColumnHeader();
            this.colHeaderEmail = new System.Windows.Forms.ColumnHeader();
            this.colHeaderMobile = new System.Windows.Forms.ColumnHeader();
            this.menuList = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mnuDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuListSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.mnuProperties = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuListCreateUser = new System.Windows.Forms.ToolStripMenuItem();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.menuTree = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mnuCreateUser = new System.Windows.Forms.ToolStripMenuItem();
            this.pictureBox = new System.Windows.Forms.PictureBox();
            this.autoLabel = new CommonUtils.AutoLabel();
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
            resources.ApplyResources(this.navigationControl, "navigationControl");
            this.navigationControl.Controls.SetChildIndex(this.panelPlaceHolder, 0);
            this.navigationControl.Controls.SetChildIndex(this.navActions, 0);
            this.navigationControl.Controls.SetChildIndex(this.navCommonTasks, 0);
            // 
            // panelPageContent
            // 
            this.panelPageContent.Controls.Add(this.autoLabel);
            this.panelPageContent.Controls.Add(this.pictureBox);
            this.panelPageContent.Controls.Add(this.lvUsers);
            this.panelPageContent.Controls.Add(this.lblTitle);
            resources.ApplyResources(this.panelPageContent, "panelPageContent");
            // 
            // splitter
            // 
            resources.ApplyResources(this.splitter, "splitter");
            // 
            // lblTitle
            // 
            resources.ApplyResources(this.lblTitle, "lblTitle");
            this.lblTitle.Name = "lblTitle";
            // 
            // navCommonTasks
            // 
            this.navCommonTasks.ActionsList.Add(this.actionCreateUser);
            this.navCommonTasks.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this.navCommonTasks, "navCommonTasks");
            this.navCommonTasks.Name = "navCommonTasks";
            this.navCommonTasks.Title = "Common Tasks:";
            // 
            // actionCreateUser
            // 
            resources.ApplyResources(this.actionCreateUser, "actionCreateUser");
            this.actionCreateUser.Name = "actionCreateUser";
            this.actionCreateUser.StartsGroup = false;
            this.actionCreateUser.TabStop = true;
            this.actionCreateUser.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.actionCreateUser_LinkClicked);
            // 
            // navActions
            // 
            this.navActions.ActionsList.Add(this.actionEditUser);
            this.navActions.ActionsList.Add(this.actionDeleteUser);
            this.navActions.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this.navActions, "navActions");
            this.navActions.Name = "navActions";
            this.navActions.Title = "Actions:";
            // 
            // actionEditUser
            // 
            resources.ApplyResources(this.actionEditUser, "actionEditUser");
            this.actionEditUser.Name = "actionEditUser";
            this.actionEditUser.StartsGroup = false;
            this.actionEditUser.TabStop = true;
            this.actionEditUser.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.actionEditUser_LinkClicked);
            // 
            // actionDeleteUser
            // 
            resources.ApplyResources(this.actionDeleteUser, "actionDeleteUser");
            this.actionDeleteUser.Name = "actionDeleteUser";
            this.actionDeleteUser.StartsGroup = false;
            this.actionDeleteUser.TabStop = true;
            this.actionDeleteUser.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.actionDeleteUser_LinkClicked);
            // 
            // lvUsers
            // 
            resources.ApplyResources(this.lvUsers, "lvUsers");
            this.lvUsers.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colHeaderName,
            this.colHeaderDescription,
            this.colHeaderEmail,
            this.colHeaderMobile});
            this.lvUsers.ContextMenuStrip = this.menuList;
            this.lvUsers.FullRowSelect = true;
            this.lvUsers.HideSelection = false;
            this.lvUsers.MultiSelect = false;
            this.lvUsers.Name = "lvUsers";
            this.lvUsers.SmallImageList = this.imageList;
            this.lvUsers.UseCompatibleStateImageBehavior = false;
            this.lvUsers.View = System.Windows.Forms.View.Details;
            this.lvUsers.VirtualMode = true;
            this.lvUsers.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.lvUsers_MouseDoubleClick);
            this.lvUsers.SelectedIndexChanged += new System.EventHandler(this.lvUsers_SelectedIndexChanged);
            this.lvUsers.KeyDown += new System.Windows.Forms.KeyEventHandler(this.lvUsers_KeyDown);
            this.lvUsers.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lvUsers_ColumnClick);
            this.lvUsers.RetrieveVirtualItem += new System.Windows.Forms.RetrieveVirtualItemEventHandler(this.lvUsers_RetrieveVirtualItem);
            this.lvUsers.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.lvUsers_ItemSelectionChanged);
            // 
            // colHeaderName
            // 
            resources.ApplyResources(this.colHeaderName, "colHeaderName");
            // 
            // colHeaderDescription
            // 
            resources.ApplyResources(this.colHeaderDescription, "colHeaderDescription");
            // 
            // colHeaderEmail
            // 
            resources.ApplyResources(this.colHeaderEmail, "colHeaderEmail");
            // 
            // colHeaderMobile
            // 
            resources.ApplyResources(this.colHeaderMobile, "colHeaderMobile");
            // 
            // menuList
            // 
            this.menuList.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuDelete,
            this.mnuListSeparator,
            this.mnuProperties,
            this.mnuListCreateUser});
            this.menuList.Name = "menuList";
            resources.ApplyResources(this.menuList, "menuList");
            this.menuList.Opening += new System.ComponentModel.CancelEventHandler(this.menuList_Opening);
            // 
            // mnuDelete
            // 
            this.mnuDelete.Name = "mnuDelete";
            resources.ApplyResources(this.mnuDelete, "mnuDelete");
            this.mnuDelete.Click += new System.EventHandler(this.mnuDelete_Click);
            // 
            // mnuListSeparator
            // 
            this.mnuListSeparator.Name = "mnuListSeparator";
            resources.ApplyResources(this.mnuListSeparator, "mnuListSeparator");
            // 
            // mnuProperties
            // 
            resources.ApplyResources(this.mnuProperties, "mnuProperties");
            this.mnuProperties.Name = "mnuProperties";
            this.mnuProperties.Click += new System.EventHandler(this.mnuProperties_Click);
            // 
            // mnuListCreateUser
            // 
            this.mnuListCreateUser.Name = "mnuListCreateUser";
            resources.ApplyResources(this.mnuListCreateUser, "mnuListCreateUser");
            this.mnuListCreateUser.Click += new System.EventHandler(this.mnuCreateUser_Click);
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "nsm_users.ico");
            this.imageList.Images.SetKeyName(1, "Icon17.ico");
            this.imageList.Images.SetKeyName(2, "Icon18.ico");
            // 
            // menuTree
            // 
            this.menuTree.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuCreateUser});
            this.menuTree.Name = "menuList";
            resources.ApplyResources(this.menuTree, "menuTree");
            // 
            // mnuCreateUser
            // 
            this.mnuCreateUser.Name = "mnuCreateUser";
            resources.ApplyResources(this.mnuCreateUser, "mnuCreateUser");
            this.mnuCreateUser.Click += new System.EventHandler(this.mnuCreateUser_Click);
            // 
            // pictureBox
            // 
            this.pictureBox.Image = global::ConfigUsers.Properties.Resources.nsm_users32;
            resources.ApplyResources(this.pictureBox, "pictureBox");
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.TabStop = false;
            // 
            // autoLabel
            // 
            resources.ApplyResources(this.autoLabel, "autoLabel");
            this.autoLabel.MaxHeight = 39;
            this.autoLabel.Name = "autoLabel";
            this.autoLabel.TabStop = false;
            this.autoLabel.SizeChanged += new System.EventHandler(this.autoLabel_SizeChanged);
            // 
            // UsersPage
            // 
            this.Caption = "Users and Groups";
            this.ContextMenuStrip = this.menuTree;
            this.ID = "idUsers";
            this.Name = "UsersPage";
            resources.ApplyResources(this, "$this");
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

        private System.Windows.Forms.Label lblTitle;
        private CalvaTro.UI.ActionsNavigationPanel navActions;
        private CalvaTro.UI.ActionsNavigationPanel navCommonTasks;
        private CalvaTro.UI.ActionLinkLabel actionEditUser;
        private CalvaTro.UI.ActionLinkLabel actionDeleteUser;
        private CalvaTro.UI.ActionLinkLabel actionCreateUser;
        private System.Windows.Forms.ListView lvUsers;
        private System.Windows.Forms.ColumnHeader colHeaderName;
        private System.Windows.Forms.ColumnHeader colHeaderDescription;
        private System.Windows.Forms.ColumnHeader colHeaderEmail;
        private System.Windows.Forms.ColumnHeader colHeaderMobile;
        private System.Windows.Forms.ImageList imageList;
        private System.Windows.Forms.ContextMenuStrip menuList;
        private System.Windows.Forms.ToolStripMenuItem mnuDelete;
        private System.Windows.Forms.ToolStripSeparator mnuListSeparator;
        private System.Windows.Forms.ToolStripMenuItem mnuProperties;
        private System.Windows.Forms.ContextMenuStrip menuTree;
        private System.Windows.Forms.ToolStripMenuItem mnuCreateUser;
        private System.Windows.Forms.ToolStripMenuItem mnuListCreateUser;
        private System.Windows.Forms.PictureBox pictureBox;
        private CommonUtils.AutoLabel autoLabel;
    }
}

/*
 * A configuration page part that opens the database maintenance dialog from four controls and from
 * one request. The image, its context-menu item, the link label and the Common Tasks action all
 * lead to one handler. An OnRequest "select" call whose first argument is "properties" reaches the
 * same handler, so another page can open the dialog too.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using CalvaTro;
using CalvaTro.UI;

namespace ConfigDatabase
{
    /// <summary>
    /// The "Database" part of the Configurations page: opens the database options, whose change of
    /// database notifies the other pages through this part's framework.
    /// </summary>
    [PagePart]
    public class DatabasePage : PageControl
    {
        private IContainer components;
        private Label lblTitle;
        private Label label1;
        private PictureBox pictureBox;
        private Label label2;
        private LinkLabel lnkEditDatabase;
        private ActionsNavigationPanel navCommonTasks;
        private ActionLinkLabel actionEditOptions;
        private ContextMenuStrip menuTree;
        private ToolStripMenuItem mnuEditOptions;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DatabasePage));
            this.lblTitle = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.pictureBox = new System.Windows.Forms.PictureBox();
            this.label2 = new System.Windows.Forms.Label();
            this.lnkEditDatabase = new System.Windows.Forms.LinkLabel();
            this.navCommonTasks = new CalvaTro.UI.ActionsNavigationPanel();
            this.actionEditOptions = new CalvaTro.UI.ActionLinkLabel();
            this.menuTree = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mnuEditOptions = new System.Windows.Forms.ToolStripMenuItem();
            this.navigationControl.SuspendLayout();
            this.panelPageContent.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
            this.menuTree.SuspendLayout();
            this.SuspendLayout();
            // 
            // navigationControl
            // 
            this.navigationControl.Controls.Add(this.navCommonTasks);
            resources.ApplyResources(this.navigationControl, "navigationControl");
            this.navigationControl.Controls.SetChildIndex(this.panelPlaceHolder, 0);
            this.navigationControl.Controls.SetChildIndex(this.navCommonTasks, 0);
            // 
            // panelPageContent
            // 
            this.panelPageContent.Controls.Add(this.lnkEditDatabase);
            this.panelPageContent.Controls.Add(this.label2);
            this.panelPageContent.Controls.Add(this.pictureBox);
            this.panelPageContent.Controls.Add(this.label1);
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
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label1.Name = "label1";
            // 
            // pictureBox
            // 
            this.pictureBox.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBox.Image = global::ConfigDatabase.Properties.Resources.db32;
            resources.ApplyResources(this.pictureBox, "pictureBox");
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.TabStop = false;
            this.pictureBox.Click += new System.EventHandler(this.pictureBox_Click);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // lnkEditDatabase
            // 
            resources.ApplyResources(this.lnkEditDatabase, "lnkEditDatabase");
            this.lnkEditDatabase.Name = "lnkEditDatabase";
            this.lnkEditDatabase.TabStop = true;
            this.lnkEditDatabase.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.actionEditOptions_LinkClicked);
            // 
            // navCommonTasks
            // 
            this.navCommonTasks.ActionsList.Add(this.actionEditOptions);
            this.navCommonTasks.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this.navCommonTasks, "navCommonTasks");
            this.navCommonTasks.Name = "navCommonTasks";
            this.navCommonTasks.Title = "Common Tasks:";
            // 
            // actionEditOptions
            // 
            resources.ApplyResources(this.actionEditOptions, "actionEditOptions");
            this.actionEditOptions.Name = "actionEditOptions";
            this.actionEditOptions.StartsGroup = false;
            this.actionEditOptions.TabStop = true;
            this.actionEditOptions.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.actionEditOptions_LinkClicked);
            // 
            // menuTree
            // 
            this.menuTree.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuEditOptions});
            this.menuTree.Name = "menuTree";
            resources.ApplyResources(this.menuTree, "menuTree");
            // 
            // mnuEditOptions
            // 
            this.mnuEditOptions.Name = "mnuEditOptions";
            resources.ApplyResources(this.mnuEditOptions, "mnuEditOptions");
            this.mnuEditOptions.Click += new System.EventHandler(this.pictureBox_Click);
            // 
            // DatabasePage
            // 
            this.Caption = "Database Options";
            this.ContextMenuStrip = this.menuTree;
            this.ID = "idConfigDatabase";
            this.Name = "DatabasePage";
            resources.ApplyResources(this, "$this");
            this.Controls.SetChildIndex(this.navigationControl, 0);
            this.Controls.SetChildIndex(this.splitter, 0);
            this.Controls.SetChildIndex(this.panelPageContent, 0);
            this.navigationControl.ResumeLayout(false);
            this.panelPageContent.ResumeLayout(false);
            this.panelPageContent.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            this.menuTree.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        public DatabasePage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds a new dialog on each call and gives it this page's Framework before ShowDialog,
        /// which blocks until it closes. Sender and e are never read, so callers may pass null.
        /// </summary>
        private void actionEditOptions_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            DDatabaseMaintenance options = new DDatabaseMaintenance();
            options.Framework = Framework;
            options.ShowDialog();
        }

        private void pictureBox_Click(object sender, EventArgs e)
        {
            actionEditOptions_LinkClicked(sender, null);
        }

        public override object OnRequest(string senderId, string method, params object[] list)
        {
            // The Length check and the is-string test make an empty or non-string argument list
            // just fall through. Every request returns null.
            if (method == "select" && list.Length > 0 && list[0] is string && (string)list[0] == "properties")
            {
                actionEditOptions_LinkClicked(null, null);
            }

            return null;
        }
    }
}

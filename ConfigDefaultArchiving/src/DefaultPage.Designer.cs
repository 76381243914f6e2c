namespace ConfigDefaultArchiving
{
	partial class DefaultPage
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DefaultPage));
			this.lblTitle = new System.Windows.Forms.Label();
			this.navCommonTasks = new CalvaTro.UI.ActionsNavigationPanel();
			this.actionEditDefaults = new CalvaTro.UI.ActionLinkLabel();
			this.menuTree = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.mnuCreateGroup = new System.Windows.Forms.ToolStripMenuItem();
			this.label1 = new System.Windows.Forms.Label();
			this.pictureBox = new System.Windows.Forms.PictureBox();
			this.label2 = new System.Windows.Forms.Label();
			this.linkLabel1 = new System.Windows.Forms.LinkLabel();
			this.label3 = new System.Windows.Forms.Label();
			this.navigationControl.SuspendLayout();
			this.panelPageContent.SuspendLayout();
			this.menuTree.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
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
			this.panelPageContent.Controls.Add(this.label3);
			this.panelPageContent.Controls.Add(this.linkLabel1);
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
			// navCommonTasks
			// 
			this.navCommonTasks.ActionsList.Add(this.actionEditDefaults);
			this.navCommonTasks.BackColor = System.Drawing.SystemColors.Window;
			resources.ApplyResources(this.navCommonTasks, "navCommonTasks");
			this.navCommonTasks.Name = "navCommonTasks";
			this.navCommonTasks.Title = "Common Tasks:";
			// 
			// actionEditDefaults
			// 
			resources.ApplyResources(this.actionEditDefaults, "actionEditDefaults");
			this.actionEditDefaults.Name = "actionEditDefaults";
			this.actionEditDefaults.StartsGroup = false;
			this.actionEditDefaults.TabStop = true;
			this.actionEditDefaults.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.actionEditDefaults_LinkClicked);
			// 
			// menuTree
			// 
			this.menuTree.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.mnuCreateGroup});
			this.menuTree.Name = "menuList";
			resources.ApplyResources(this.menuTree, "menuTree");
			// 
			// mnuCreateGroup
			// 
			this.mnuCreateGroup.Name = "mnuCreateGroup";
			resources.ApplyResources(this.mnuCreateGroup, "mnuCreateGroup");
			this.mnuCreateGroup.Click += new System.EventHandler(this.mnuEdit_Click);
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
			this.pictureBox.Image = global::ConfigDefaultArchiving.Properties.Resources.profile32;
			resources.ApplyResources(this.pictureBox, "pictureBox");
			this.pictureBox.Name = "pictureBox";
			this.pictureBox.TabStop = false;
			this.pictureBox.Click += new System.EventHandler(this.mnuEdit_Click);
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// linkLabel1
			// 
			resources.ApplyResources(this.linkLabel1, "linkLabel1");
			this.linkLabel1.Name = "linkLabel1";
			this.linkLabel1.TabStop = true;
			this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.actionEditDefaults_LinkClicked);
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// DefaultPage
			// 
			this.Caption = "Defaults";
			this.ContextMenuStrip = this.menuTree;
			this.ID = "idDefaults";
			this.Name = "DefaultPage";
			resources.ApplyResources(this, "$this");
			this.Controls.SetChildIndex(this.navigationControl, 0);
			this.Controls.SetChildIndex(this.splitter, 0);
			this.Controls.SetChildIndex(this.panelPageContent, 0);
			this.navigationControl.ResumeLayout(false);
			this.panelPageContent.ResumeLayout(false);
			this.panelPageContent.PerformLayout();
			this.menuTree.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.Label lblTitle;
		private CalvaTro.UI.ActionsNavigationPanel navCommonTasks;
		private CalvaTro.UI.ActionLinkLabel actionEditDefaults;
		private System.Windows.Forms.ContextMenuStrip menuTree;
		private System.Windows.Forms.ToolStripMenuItem mnuCreateGroup;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.PictureBox pictureBox;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.LinkLabel linkLabel1;
	}
}

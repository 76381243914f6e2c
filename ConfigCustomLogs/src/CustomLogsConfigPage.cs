/*
 * Hosts a configuration page whose only action is opening the custom-logs property window. Four UI
 * routes lead to EditCustomLogs: the in-page link label and the common-tasks action link share the
 * LinkClicked handler, while the picture box and the context-menu item share pictureBox_Click. A
 * framework "select" request whose first argument is "properties" reaches it too. EditCustomLogs
 * subscribes to the window's SaveData before showing it modally, so each save there sends a
 * "refreshCustomLogs" request to "idWinBrowser".
 */
using System;
using System.Windows.Forms;
using CalvaTro.UI;
using CommonUtils.PropertyPage;
using CalvaTro;

namespace ConfigCustomLogs
{
    /// <summary>
    /// Plugin page for configure the custom logs
    /// </summary>
    [PagePart]
    public class CustomLogsConfigPage : PageControl
    {
        private System.ComponentModel.IContainer components;
        private Label label3;
        private LinkLabel lblEditCustomActions;
        private Label label2;
        private PictureBox pictureBox;
        private Label label1;
        private Label lblTitle;
        private ActionsNavigationPanel navCommonTasks;
        private ActionLinkLabel actionEditCustomLogs;
        private ContextMenuStrip contextMenuStrip;
        private ToolStripMenuItem editCustomLogsToolStripMenuItem;

        /// <summary>
        /// Constructor of the custom logs config page
        /// </summary>
        public CustomLogsConfigPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Edit the custom logs
        /// </summary>
        private void EditCustomLogs()
        {
            DCustomLogsProperties dlgProperties = new DCustomLogsProperties();
            // The handler is attached before ShowDialog, which blocks until the window closes, so
            // saves made while it is open reach dlgProperties_SaveData.
            dlgProperties.SaveData += new PropertyPageBase.SaveDataDelegate(dlgProperties_SaveData);
            dlgProperties.ShowDialog();
        }

        /// <summary>
        /// Called when the user saves the proeprties window
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="isNew"></param>
        private void dlgProperties_SaveData(bool isNew, PropertyPageBase sender)
        {
            // Runs on every save and ignores isNew and sender; the page holds no log data itself,
            // so it only sends a refresh request that names this page as the sender.
            Framework.SendRequest("idConfigCustomLogs", "idWinBrowser", "refreshCustomLogs", false, null);
        }

        /// <summary>
        /// On Request Data message to the control
        /// </summary>
        /// <param name="senderId"></param>
        /// <param name="method"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        public override object OnRequest(string senderId, string method, params object[] list)
        {
            // Any other method, an empty list or a non-string first argument is ignored; for
            // example ("select", "properties") opens the editor, while ("select", 5) does nothing.
            if (method == "select" && list.Length > 0 && list[0] is string)
            {
                string requestMethod = list[0] as string;
                if (requestMethod == "properties")
                {
                    this.EditCustomLogs();
                }
            }

            // Returns null in every case, so callers get no result from this page.
            return null;
        }

        /// <summary>
        /// Edit the custom logs
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lblEditCustomActions_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            EditCustomLogs();
        }

        private void pictureBox_Click(object sender, EventArgs e)
        {
            EditCustomLogs();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CustomLogsConfigPage));
            this.label3 = new System.Windows.Forms.Label();
            this.lblEditCustomActions = new System.Windows.Forms.LinkLabel();
            this.label2 = new System.Windows.Forms.Label();
            this.pictureBox = new System.Windows.Forms.PictureBox();
            this.label1 = new System.Windows.Forms.Label();
            this.lblTitle = new System.Windows.Forms.Label();
            this.navCommonTasks = new CalvaTro.UI.ActionsNavigationPanel();
            this.actionEditCustomLogs = new CalvaTro.UI.ActionLinkLabel();
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.editCustomLogsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.navigationControl.SuspendLayout();
            this.panelPageContent.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
            this.contextMenuStrip.SuspendLayout();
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
            this.panelPageContent.Controls.Add(this.lblEditCustomActions);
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
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // lblEditCustomActions
            // 
            resources.ApplyResources(this.lblEditCustomActions, "lblEditCustomActions");
            this.lblEditCustomActions.Name = "lblEditCustomActions";
            this.lblEditCustomActions.TabStop = true;
            this.lblEditCustomActions.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblEditCustomActions_LinkClicked);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // pictureBox
            // 
            this.pictureBox.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBox.Image = global::ConfigCustomLogs.Properties.Resources._event;
            resources.ApplyResources(this.pictureBox, "pictureBox");
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.TabStop = false;
            this.pictureBox.Click += new System.EventHandler(this.pictureBox_Click);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label1.Name = "label1";
            // 
            // lblTitle
            // 
            resources.ApplyResources(this.lblTitle, "lblTitle");
            this.lblTitle.Name = "lblTitle";
            // 
            // navCommonTasks
            // 
            this.navCommonTasks.ActionsList.Add(this.actionEditCustomLogs);
            this.navCommonTasks.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this.navCommonTasks, "navCommonTasks");
            this.navCommonTasks.Name = "navCommonTasks";
            this.navCommonTasks.Title = "Common Tasks:";
            // 
            // actionEditCustomLogs
            // 
            resources.ApplyResources(this.actionEditCustomLogs, "actionEditCustomLogs");
            this.actionEditCustomLogs.Name = "actionEditCustomLogs";
            this.actionEditCustomLogs.StartsGroup = false;
            this.actionEditCustomLogs.TabStop = true;
            this.actionEditCustomLogs.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblEditCustomActions_LinkClicked);
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.editCustomLogsToolStripMenuItem});
            this.contextMenuStrip.Name = "contextMenuStrip";
            resources.ApplyResources(this.contextMenuStrip, "contextMenuStrip");
            // 
            // editCustomLogsToolStripMenuItem
            // 
            this.editCustomLogsToolStripMenuItem.Name = "editCustomLogsToolStripMenuItem";
            resources.ApplyResources(this.editCustomLogsToolStripMenuItem, "editCustomLogsToolStripMenuItem");
            this.editCustomLogsToolStripMenuItem.Click += new System.EventHandler(this.pictureBox_Click);
            // 
            // CustomLogsConfigPage
            // 
            this.ContextMenuStrip = this.contextMenuStrip;
            this.Name = "CustomLogsConfigPage";
            resources.ApplyResources(this, "$this");
            this.Controls.SetChildIndex(this.navigationControl, 0);
            this.Controls.SetChildIndex(this.splitter, 0);
            this.Controls.SetChildIndex(this.panelPageContent, 0);
            this.navigationControl.ResumeLayout(false);
            this.panelPageContent.ResumeLayout(false);
            this.panelPageContent.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            this.contextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}

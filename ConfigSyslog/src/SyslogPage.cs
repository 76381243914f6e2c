/*
 * Hosts the syslog page and opens the DSyslogProperties dialog from the task link, the body link,
 * the picture, the context menu, or an OnRequest "select" of "properties". The dialog gets the
 * licence flag read from the shared object "licHasSyslog". Static helpers look up help links in an
 * XML file in the data folder and open them for the dialog's disabled-feature panel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using System.Xml;
using CalvaTro;
using CalvaTro.UI;

using GarreNo;
using selmcrmi;

namespace ConfigSyslog
{
    [PagePart]
    public class SyslogPage : PageControl
    {
        private IContainer components;
        private Label label3;
        private LinkLabel lnkEditSyslog;
        private Label label2;
        private PictureBox pictureBox;
        private Label label1;
        private Label lblTitle;
        private ActionsNavigationPanel navCommonTasks;
        private ActionLinkLabel actionEditOptions;
        private System.Windows.Forms.ContextMenuStrip menuTree;
        private System.Windows.Forms.ToolStripMenuItem mnuCreateGroup;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SyslogPage));
            this.label3 = new System.Windows.Forms.Label();
            this.lnkEditSyslog = new System.Windows.Forms.LinkLabel();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.lblTitle = new System.Windows.Forms.Label();
            this.navCommonTasks = new CalvaTro.UI.ActionsNavigationPanel();
            this.actionEditOptions = new CalvaTro.UI.ActionLinkLabel();
            this.pictureBox = new System.Windows.Forms.PictureBox();
            this.menuTree = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mnuCreateGroup = new System.Windows.Forms.ToolStripMenuItem();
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
            this.panelPageContent.Controls.Add(this.label3);
            this.panelPageContent.Controls.Add(this.lnkEditSyslog);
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
            // lnkEditSyslog
            // 
            resources.ApplyResources(this.lnkEditSyslog, "lnkEditSyslog");
            this.lnkEditSyslog.Name = "lnkEditSyslog";
            this.lnkEditSyslog.TabStop = true;
            this.lnkEditSyslog.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.actionEditOptions_LinkClicked);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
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
            // pictureBox
            // 
            this.pictureBox.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBox.Image = global::ConfigSyslog.Properties.Resources.syslog32;
            resources.ApplyResources(this.pictureBox, "pictureBox");
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.TabStop = false;
            this.pictureBox.Click += new System.EventHandler(this.pictureBox_Click);
            // 
            // menuList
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
            this.mnuCreateGroup.Click += new System.EventHandler(this.pictureBox_Click);
            // 
            // SyslogPage
            // 
            this.Caption = "SysLog Config";
            this.ContextMenuStrip = this.menuTree;
            this.ID = "idSyslog";
            this.Name = "SyslogPage";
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

        public SyslogPage()
        {
            InitializeComponent();
        }

        private void actionEditOptions_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            DSyslogProperties global_sett = new DSyslogProperties();
            // The flag must be set before ShowDialog, because the dialog's Load handler reads it
            // to decide whether to load settings.
            global_sett.IsSyslogsEnable = (bool)Framework.GetSharedObject("licHasSyslog");
            global_sett.ShowDialog();
        }

        private void pictureBox_Click(object sender, EventArgs e)
        {
            // Null event args are fine here, since the handler ignores its arguments.
            actionEditOptions_LinkClicked(sender, null);
        }

        public override object OnRequest(string senderId, string method, params object[] list)
        {
            // Only a "select" whose first argument is the string "properties" opens the dialog;
            // every request returns null.
            if (method == "select" && list.Length > 0 && list[0] is string)
            {
                string target = list[0] as string;
                if (target == "properties")
                {
                    actionEditOptions_LinkClicked(null, null);
                }
            }

            return null;
        }

        private static string LoadExtraLink(string valueName, bool isLocal)
        {
            GlobalConfig cfgLocs = new GlobalConfig();
            string preFile = cfgLocs.DataFolder + @"\toolcfg_extraInfo.xml";
            XmlDocument doc = new XmlDocument();
            // With no resolver, external DTDs and entities are not fetched while loading.
            doc.XmlResolver = null;

            string oLink = "";

            try
            {
                doc.Load(preFile);
                // For example, "SyslogLink" selects /ExtraInfo/SyslogLink; if the node is missing,
                // the result stays empty.
                XmlNode node = doc.SelectSingleNode("/ExtraInfo/" + valueName);                
                if (node != null)
                {
                    oLink = node.InnerText;
                    if (isLocal)
                    {
                        // Local entries are file names joined to the Templates folder under the
                        // data folder.
                        oLink = cfgLocs.DataFolder + @"\Templates\" + oLink;
                    }
                }
            }
            catch (Exception ex)
            {
                // A missing or malformed file is logged and yields an empty string.
                LANDETROLog.LogError(ex.Message);
                // We will ignored
            }

            return oLink;
        }

        internal static void OpenExtraInfoHtml(string id)
        {
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                // An empty link opens nothing; otherwise Process.Start hands the text to its
                // default handler.
                string url = LoadExtraLink(id, false);
                if (!string.IsNullOrEmpty(url))
                    Process.Start(url);
            }
            finally
            {
                // The cursor is reset even if Process.Start throws, and that exception still
                // reaches the caller.
                Cursor.Current = Cursors.Arrow;
            }
        } 
    }
}

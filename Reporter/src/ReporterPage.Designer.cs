namespace Reporter
{
    partial class ReporterPage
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
            System.Windows.Forms.TreeNode treeNode1 = new System.Windows.Forms.TreeNode("EventsManager ReportPack");
            System.Windows.Forms.TreeNode treeNode2 = new System.Windows.Forms.TreeNode("Report Center", 0, 0);
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReporterPage));
            this.webBrowser = new System.Windows.Forms.WebBrowser();
            this.navReportCenter = new CalvaTro.UI.TreeNavigationPanel();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.actionsNavigationPanelEx1 = new CalvaTro.UI_Controls.ActionsNavigationPanelEx();
            this.actionHelp = new CalvaTro.UI.ActionLinkLabel();
            this.navigationControl.SuspendLayout();
            this.panelPageContent.SuspendLayout();
            this.SuspendLayout();
            // 
            // navigationControl
            // 
            this.navigationControl.Controls.Add(this.actionsNavigationPanelEx1);
            this.navigationControl.Controls.Add(this.navReportCenter);
            resources.ApplyResources(this.navigationControl, "navigationControl");
            this.navigationControl.Controls.SetChildIndex(this.panelPlaceHolder, 0);
            this.navigationControl.Controls.SetChildIndex(this.navReportCenter, 0);
            this.navigationControl.Controls.SetChildIndex(this.actionsNavigationPanelEx1, 0);
            this.panelPageContent.Controls.Add(this.webBrowser);
            resources.ApplyResources(this.panelPageContent, "panelPageContent");
            resources.ApplyResources(this.splitter, "splitter");
            // 
            // webBrowser
            // 
            resources.ApplyResources(this.webBrowser, "webBrowser");
            this.webBrowser.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowser.Name = "webBrowser";
            // 
            // navReportCenter
            // 
            this.navReportCenter.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this.navReportCenter, "navReportCenter");
            this.navReportCenter.HotTracking = true;
            this.navReportCenter.Images = this.imageList;
            this.navReportCenter.LabelEdit = false;
            this.navReportCenter.Name = "navReportCenter";
            treeNode1.Name = "nodeEventsManagerReportPack";
            resources.ApplyResources(treeNode1, "treeNode1");
            resources.ApplyResources(treeNode2, "treeNode2");
            treeNode2.Name = "nodeReportCenter";
            this.navReportCenter.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            treeNode1,
            treeNode2});
            this.navReportCenter.NodeSorter = null;
            this.navReportCenter.SelectedNode = null;
            this.navReportCenter.ShowLines = true;
            this.navReportCenter.ShowRootLines = false;
            this.navReportCenter.Title = "Vendor Report Center:";
            this.navReportCenter.TreeContextMenu = null;
            this.navReportCenter.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.navReportCenter_AfterSelect);
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "xplore.ico");
            // 
            // actionsNavigationPanelEx1
            // 
            this.actionsNavigationPanelEx1.ActionsList.Add(this.actionHelp);
            this.actionsNavigationPanelEx1.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this.actionsNavigationPanelEx1, "actionsNavigationPanelEx1");
            this.actionsNavigationPanelEx1.Image = ((System.Drawing.Image)(resources.GetObject("actionsNavigationPanelEx1.Image")));
            this.actionsNavigationPanelEx1.Name = "actionsNavigationPanelEx1";
            this.actionsNavigationPanelEx1.Title = "Help:";
            // 
            // actionHelp
            // 
            resources.ApplyResources(this.actionHelp, "actionHelp");
            this.actionHelp.Name = "actionHelp";
            this.actionHelp.StartsGroup = false;
            this.actionHelp.TabStop = true;
            this.actionHelp.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.actionHelp_LinkClicked);
            // 
            // ReporterPage
            // 
            this.Name = "ReporterPage";
            resources.ApplyResources(this, "$this");
            this.Load += new System.EventHandler(this.ReporterPage_Load);
            this.navigationControl.ResumeLayout(false);
            this.panelPageContent.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.WebBrowser webBrowser;
        private CalvaTro.UI_Controls.ActionsNavigationPanelEx actionsNavigationPanelEx1;
        private CalvaTro.UI.ActionLinkLabel actionHelp;
        private CalvaTro.UI.TreeNavigationPanel navReportCenter;
        private System.Windows.Forms.ImageList imageList;
    }
}

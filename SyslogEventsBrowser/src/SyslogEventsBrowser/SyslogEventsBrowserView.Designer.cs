namespace SyslogEventsBrowser
{
    partial class SyslogEventsBrowserView
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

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

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SyslogEventsBrowserView));
            this.actionsNavigationPanelActions = new CalvaTro.UI.ActionsNavigationPanel();
            this.lblClearAllEvents = new CalvaTro.UI.ActionLinkLabel();
            this.lblBackupEvents = new CalvaTro.UI.ActionLinkLabel();
            this.lbFindEvents = new CalvaTro.UI.ActionLinkLabel();
            this.lblEditFilter = new CalvaTro.UI.ActionLinkLabel();
            this.lblDeleteFilter = new CalvaTro.UI.ActionLinkLabel();
            this.actionsNavigationPanelCommonTasks = new CalvaTro.UI.ActionsNavigationPanel();
            this.lblSwitchToBackup = new CalvaTro.UI.ActionLinkLabel();
            this.lblCreateFilter = new CalvaTro.UI.ActionLinkLabel();
            this.lblCustomizeView = new CalvaTro.UI.ActionLinkLabel();
            this.treeNavigationPanel = new CalvaTro.UI.TreeNavigationPanel();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.imageListGrid = new System.Windows.Forms.ImageList(this.components);
            this.toolStripLabel3 = new System.Windows.Forms.ToolStripLabel();
            this.panelTop = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.lblViewerTitle = new System.Windows.Forms.Label();
            this.toolStripFind = new System.Windows.Forms.ToolStrip();
            this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
            this.lblLookFor = new System.Windows.Forms.ToolStripLabel();
            this.cbLookFor = new System.Windows.Forms.ToolStripComboBox();
            this.lblColumn = new System.Windows.Forms.ToolStripLabel();
            this.cbColumn = new System.Windows.Forms.ToolStripComboBox();
            this.btnFind = new System.Windows.Forms.ToolStripButton();
            this.btnClose = new System.Windows.Forms.ToolStripButton();
            this.mnuOptions = new System.Windows.Forms.ToolStripDropDownButton();
            this.mnuMatchCase = new System.Windows.Forms.ToolStripMenuItem();
            this.panelMain = new System.Windows.Forms.Panel();
            this.panelView = new System.Windows.Forms.Panel();
            this.splitContainer = new System.Windows.Forms.SplitContainer();
            this.lblNoEvents = new System.Windows.Forms.Label();
            this.dataGridView = new System.Windows.Forms.DataGridView();
            this.Column1 = new System.Windows.Forms.DataGridViewImageColumn();
            this.contextMenuStripGrid = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.refreshToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.findToolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.panel18 = new System.Windows.Forms.Panel();
            this.richTextBox = new System.Windows.Forms.RichTextBox();
            this.contextMenuStripRichTextBox = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.selectAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.panelCustomizeView = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.btnCloseColorPanel = new System.Windows.Forms.RadioButton();
            this.btnColumns = new System.Windows.Forms.RadioButton();
            this.btnColors = new System.Windows.Forms.RadioButton();
            this.btnDescription = new System.Windows.Forms.RadioButton();
            this.panelDescription = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.radioDescriptionBottom = new System.Windows.Forms.RadioButton();
            this.radioDescriptionRight = new System.Windows.Forms.RadioButton();
            this.radioNoDescription = new System.Windows.Forms.RadioButton();
            this.panelColors = new System.Windows.Forms.Panel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.panel5 = new System.Windows.Forms.Panel();
            this.colorBtn = new ColorButton.ColorButton();
            this.label4 = new System.Windows.Forms.Label();
            this.lblClearColorFilters = new System.Windows.Forms.LinkLabel();
            this.pictureBox4 = new System.Windows.Forms.PictureBox();
            this.lblColorEvent = new System.Windows.Forms.Label();
            this.cbColumnColor = new System.Windows.Forms.ComboBox();
            this.cbOperator = new System.Windows.Forms.ComboBox();
            this.edValue = new System.Windows.Forms.TextBox();
            this.lblIn = new System.Windows.Forms.Label();
            this.btnApply = new System.Windows.Forms.Button();
            this.lblAdvanced = new System.Windows.Forms.LinkLabel();
            this.lblInfo = new System.Windows.Forms.Label();
            this.panelColumns = new System.Windows.Forms.Panel();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.listViewColumns = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.label3 = new System.Windows.Forms.Label();
            this.panel4 = new System.Windows.Forms.Panel();
            this.btnDown = new System.Windows.Forms.Button();
            this.btnUp = new System.Windows.Forms.Button();
            this.webBrowser = new System.Windows.Forms.WebBrowser();
            this.backgroundWorkerClearEvents = new System.ComponentModel.BackgroundWorker();
            this.backgroundWorkerExportList = new System.ComponentModel.BackgroundWorker();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.backgroundWorkerDeleteEvents = new System.ComponentModel.BackgroundWorker();
            this.contextMenuStripFilterNode = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.createFilterToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteFilterToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.renameToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.clearAllEventsToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.backupEventsToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.findEventsToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.refreshToolStripMenuItem11 = new System.Windows.Forms.ToolStripMenuItem();
            this.exportListToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.editFilterToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStripNode = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.createFilterToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.clearAllEventsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.backupEventsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.findEventsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.refreshToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exportListToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.backgroundWorkerGetData = new System.ComponentModel.BackgroundWorker();
            this.actionsNavigationPanelEx = new CalvaTro.UI_Controls.ActionsNavigationPanelEx();
            this.lblHelp = new CalvaTro.UI.ActionLinkLabel();
            this.backgroundWorkerRefreshConnection = new System.ComponentModel.BackgroundWorker();
            this.navigationControl.SuspendLayout();
            this.panelPageContent.SuspendLayout();
            this.panelTop.SuspendLayout();
            this.panel3.SuspendLayout();
            this.toolStripFind.SuspendLayout();
            this.panelMain.SuspendLayout();
            this.panelView.SuspendLayout();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).BeginInit();
            this.contextMenuStripGrid.SuspendLayout();
            this.panel18.SuspendLayout();
            this.contextMenuStripRichTextBox.SuspendLayout();
            this.panelCustomizeView.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panelDescription.SuspendLayout();
            this.panelColors.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).BeginInit();
            this.panelColumns.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.panel4.SuspendLayout();
            this.contextMenuStripFilterNode.SuspendLayout();
            this.contextMenuStripNode.SuspendLayout();
            this.SuspendLayout();
            // 
            // navigationControl
            // 
            this.navigationControl.Controls.Add(this.actionsNavigationPanelEx);
            this.navigationControl.Controls.Add(this.actionsNavigationPanelActions);
            this.navigationControl.Controls.Add(this.actionsNavigationPanelCommonTasks);
            this.navigationControl.Controls.Add(this.treeNavigationPanel);
            resources.ApplyResources(this.navigationControl, "navigationControl");
            this.navigationControl.Controls.SetChildIndex(this.panelPlaceHolder, 0);
            this.navigationControl.Controls.SetChildIndex(this.treeNavigationPanel, 0);
            this.navigationControl.Controls.SetChildIndex(this.actionsNavigationPanelCommonTasks, 0);
            this.navigationControl.Controls.SetChildIndex(this.actionsNavigationPanelActions, 0);
            this.navigationControl.Controls.SetChildIndex(this.actionsNavigationPanelEx, 0);
            // 
            // panelPageContent
            // 
            this.panelPageContent.Controls.Add(this.panelMain);
            this.panelPageContent.Controls.Add(this.panelTop);
            this.panelPageContent.Controls.Add(this.webBrowser);
            resources.ApplyResources(this.panelPageContent, "panelPageContent");
            // 
            // splitter
            // 
            resources.ApplyResources(this.splitter, "splitter");
            // 
            // actionsNavigationPanelActions
            // 
            this.actionsNavigationPanelActions.ActionsList.Add(this.lblClearAllEvents);
            this.actionsNavigationPanelActions.ActionsList.Add(this.lblBackupEvents);
            this.actionsNavigationPanelActions.ActionsList.Add(this.lbFindEvents);
            this.actionsNavigationPanelActions.ActionsList.Add(this.lblEditFilter);
            this.actionsNavigationPanelActions.ActionsList.Add(this.lblDeleteFilter);
            this.actionsNavigationPanelActions.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this.actionsNavigationPanelActions, "actionsNavigationPanelActions");
            this.actionsNavigationPanelActions.Name = "actionsNavigationPanelActions";
            this.actionsNavigationPanelActions.Title = "Actions:";
            // 
            // lblClearAllEvents
            // 
            resources.ApplyResources(this.lblClearAllEvents, "lblClearAllEvents");
            this.lblClearAllEvents.Name = "lblClearAllEvents";
            this.lblClearAllEvents.StartsGroup = false;
            this.lblClearAllEvents.TabStop = true;
            this.lblClearAllEvents.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblClearAllEvents_LinkClicked);
            // 
            // lblBackupEvents
            // 
            resources.ApplyResources(this.lblBackupEvents, "lblBackupEvents");
            this.lblBackupEvents.Name = "lblBackupEvents";
            this.lblBackupEvents.StartsGroup = false;
            this.lblBackupEvents.TabStop = true;
            this.lblBackupEvents.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblBackupEvents_LinkClicked);
            // 
            // lbFindEvents
            // 
            resources.ApplyResources(this.lbFindEvents, "lbFindEvents");
            this.lbFindEvents.Name = "lbFindEvents";
            this.lbFindEvents.StartsGroup = false;
            this.lbFindEvents.TabStop = true;
            this.lbFindEvents.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblFindEvents_LinkClicked);
            // 
            // lblEditFilter
            // 
            resources.ApplyResources(this.lblEditFilter, "lblEditFilter");
            this.lblEditFilter.Name = "lblEditFilter";
            this.lblEditFilter.StartsGroup = true;
            this.lblEditFilter.TabStop = true;
            this.lblEditFilter.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblEditFilter_LinkClicked);
            // 
            // lblDeleteFilter
            // 
            resources.ApplyResources(this.lblDeleteFilter, "lblDeleteFilter");
            this.lblDeleteFilter.Name = "lblDeleteFilter";
            this.lblDeleteFilter.StartsGroup = false;
            this.lblDeleteFilter.TabStop = true;
            this.lblDeleteFilter.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblDeleteFilter_LinkClicked);
            // 
            // actionsNavigationPanelCommonTasks
            // 
            this.actionsNavigationPanelCommonTasks.ActionsList.Add(this.lblSwitchToBackup);
            this.actionsNavigationPanelCommonTasks.ActionsList.Add(this.lblCreateFilter);
            this.actionsNavigationPanelCommonTasks.ActionsList.Add(this.lblCustomizeView);
            this.actionsNavigationPanelCommonTasks.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this.actionsNavigationPanelCommonTasks, "actionsNavigationPanelCommonTasks");
            this.actionsNavigationPanelCommonTasks.Name = "actionsNavigationPanelCommonTasks";
            this.actionsNavigationPanelCommonTasks.Title = "Common Tasks:";
            // 
            // lblSwitchToBackup
            // 
            resources.ApplyResources(this.lblSwitchToBackup, "lblSwitchToBackup");
            this.lblSwitchToBackup.Name = "lblSwitchToBackup";
            this.lblSwitchToBackup.StartsGroup = false;
            this.lblSwitchToBackup.TabStop = true;
            this.lblSwitchToBackup.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblSwitchToBackup_LinkClicked);
            // 
            // lblCreateFilter
            // 
            resources.ApplyResources(this.lblCreateFilter, "lblCreateFilter");
            this.lblCreateFilter.Name = "lblCreateFilter";
            this.lblCreateFilter.StartsGroup = false;
            this.lblCreateFilter.TabStop = true;
            this.lblCreateFilter.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblCreateFilter_LinkClicked);
            // 
            // lblCustomizeView
            // 
            resources.ApplyResources(this.lblCustomizeView, "lblCustomizeView");
            this.lblCustomizeView.Name = "lblCustomizeView";
            this.lblCustomizeView.StartsGroup = false;
            this.lblCustomizeView.TabStop = true;
            this.lblCustomizeView.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblCustomizeView_LinkClicked);
            // 
            // treeNavigationPanel
            // 
            this.treeNavigationPanel.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this.treeNavigationPanel, "treeNavigationPanel");
            this.treeNavigationPanel.HotTracking = true;
            this.treeNavigationPanel.Images = this.imageList;
            this.treeNavigationPanel.LabelEdit = true;
            this.treeNavigationPanel.Name = "treeNavigationPanel";
            this.treeNavigationPanel.NodeSorter = null;
            this.treeNavigationPanel.SelectedNode = null;
            this.treeNavigationPanel.ShowLines = true;
            this.treeNavigationPanel.ShowRootLines = true;
            this.treeNavigationPanel.Title = "Queries:";
            this.treeNavigationPanel.TreeContextMenu = null;
            this.treeNavigationPanel.AfterCollapse += new System.Windows.Forms.TreeViewEventHandler(this.treeNavigationPanel_AfterCollapse);
            this.treeNavigationPanel.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeNavigationPanel_AfterSelect);
            this.treeNavigationPanel.BeforeLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.treeNavigationPanel_BeforeLabelEdit);
            this.treeNavigationPanel.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.treeNavigationPanel_AfterExpand);
            this.treeNavigationPanel.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.treeNavigationPanel_AfterLabelEdit);
            this.treeNavigationPanel.TreeKeyDown += new System.Windows.Forms.KeyEventHandler(this.treeNavigationPanel_TreeKeyDown);
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "evt.ico");
            this.imageList.Images.SetKeyName(1, "evt1.ico");
            this.imageList.Images.SetKeyName(2, "Icon17.ico");
            this.imageList.Images.SetKeyName(3, "Icon18.ico");
            // 
            // imageListGrid
            // 
            this.imageListGrid.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListGrid.ImageStream")));
            this.imageListGrid.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListGrid.Images.SetKeyName(0, "Icon10.ico");
            // 
            // toolStripLabel3
            // 
            this.toolStripLabel3.Name = "toolStripLabel3";
            resources.ApplyResources(this.toolStripLabel3, "toolStripLabel3");
            // 
            // panelTop
            // 
            this.panelTop.Controls.Add(this.panel3);
            this.panelTop.Controls.Add(this.toolStripFind);
            resources.ApplyResources(this.panelTop, "panelTop");
            this.panelTop.Name = "panelTop";
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.lblViewerTitle);
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            // 
            // lblViewerTitle
            // 
            resources.ApplyResources(this.lblViewerTitle, "lblViewerTitle");
            this.lblViewerTitle.ForeColor = System.Drawing.SystemColors.WindowText;
            this.lblViewerTitle.Name = "lblViewerTitle";
            // 
            // toolStripFind
            // 
            resources.ApplyResources(this.toolStripFind, "toolStripFind");
            this.toolStripFind.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripFind.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripLabel1,
            this.lblLookFor,
            this.cbLookFor,
            this.lblColumn,
            this.cbColumn,
            this.btnFind,
            this.btnClose,
            this.mnuOptions});
            this.toolStripFind.Name = "toolStripFind";
            // 
            // toolStripLabel1
            // 
            this.toolStripLabel1.Name = "toolStripLabel1";
            resources.ApplyResources(this.toolStripLabel1, "toolStripLabel1");
            // 
            // lblLookFor
            // 
            this.lblLookFor.Name = "lblLookFor";
            resources.ApplyResources(this.lblLookFor, "lblLookFor");
            // 
            // cbLookFor
            // 
            this.cbLookFor.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Append;
            this.cbLookFor.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cbLookFor.Name = "cbLookFor";
            resources.ApplyResources(this.cbLookFor, "cbLookFor");
            this.cbLookFor.KeyDown += new System.Windows.Forms.KeyEventHandler(this.cbLookFor_KeyDown);
            // 
            // lblColumn
            // 
            this.lblColumn.Name = "lblColumn";
            resources.ApplyResources(this.lblColumn, "lblColumn");
            // 
            // cbColumn
            // 
            this.cbColumn.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbColumn.Name = "cbColumn";
            resources.ApplyResources(this.cbColumn, "cbColumn");
            this.cbColumn.KeyDown += new System.Windows.Forms.KeyEventHandler(this.cbLookFor_KeyDown);
            // 
            // btnFind
            // 
            this.btnFind.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.btnFind, "btnFind");
            this.btnFind.Name = "btnFind";
            this.btnFind.Click += new System.EventHandler(this.btnFind_Click);
            // 
            // btnClose
            // 
            this.btnClose.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.btnClose.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnClose.Image = global::SyslogEventsBrowser.Properties.Resources.Close;
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.Name = "btnClose";
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // mnuOptions
            // 
            this.mnuOptions.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.mnuOptions.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.mnuOptions.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuMatchCase});
            resources.ApplyResources(this.mnuOptions, "mnuOptions");
            this.mnuOptions.Name = "mnuOptions";
            // 
            // mnuMatchCase
            // 
            this.mnuMatchCase.CheckOnClick = true;
            this.mnuMatchCase.Name = "mnuMatchCase";
            resources.ApplyResources(this.mnuMatchCase, "mnuMatchCase");
            // 
            // panelMain
            // 
            this.panelMain.Controls.Add(this.panelView);
            resources.ApplyResources(this.panelMain, "panelMain");
            this.panelMain.Name = "panelMain";
            // 
            // panelView
            // 
            resources.ApplyResources(this.panelView, "panelView");
            this.panelView.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.panelView.Controls.Add(this.splitContainer);
            this.panelView.Controls.Add(this.panelCustomizeView);
            this.panelView.Name = "panelView";
            // 
            // splitContainer
            // 
            resources.ApplyResources(this.splitContainer, "splitContainer");
            this.splitContainer.Name = "splitContainer";
            // 
            // splitContainer.Panel1
            // 
            this.splitContainer.Panel1.Controls.Add(this.lblNoEvents);
            this.splitContainer.Panel1.Controls.Add(this.dataGridView);
            // 
            // splitContainer.Panel2
            // 
            this.splitContainer.Panel2.Controls.Add(this.panel18);
            this.splitContainer.TabStop = false;
            this.splitContainer.SplitterMoving += new System.Windows.Forms.SplitterCancelEventHandler(this.splitContainer_SplitterMoving);
            this.splitContainer.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.splitContainer_SplitterMoved);
            // 
            // lblNoEvents
            // 
            resources.ApplyResources(this.lblNoEvents, "lblNoEvents");
            this.lblNoEvents.Name = "lblNoEvents";
            // 
            // dataGridView
            // 
            this.dataGridView.AllowUserToAddRows = false;
            this.dataGridView.AllowUserToDeleteRows = false;
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            this.dataGridView.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridView.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dataGridView.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridView.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            resources.ApplyResources(this.dataGridView, "dataGridView");
            this.dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Column1});
            this.dataGridView.ContextMenuStrip = this.contextMenuStripGrid;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridView.DefaultCellStyle = dataGridViewCellStyle3;
            this.dataGridView.Name = "dataGridView";
            this.dataGridView.ReadOnly = true;
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle4.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle4.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle4.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridView.RowHeadersDefaultCellStyle = dataGridViewCellStyle4;
            this.dataGridView.RowHeadersVisible = false;
            this.dataGridView.RowTemplate.Height = 17;
            this.dataGridView.RowTemplate.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView.StandardTab = true;
            this.dataGridView.VirtualMode = true;
            this.dataGridView.Enter += new System.EventHandler(this.dataGridView_Enter);
            this.dataGridView.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridView_CellMouseDown);
            this.dataGridView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dataGridView_KeyDown);
            this.dataGridView.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridView_ColumnHeaderMouseClick);
            this.dataGridView.RowPrePaint += new System.Windows.Forms.DataGridViewRowPrePaintEventHandler(this.dataGridView_RowPrePaint);
            this.dataGridView.CellValueNeeded += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.dataGridView_CellValueNeeded);
            this.dataGridView.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.dataGridView_CellPainting);
            this.dataGridView.Leave += new System.EventHandler(this.dataGridView_Leave);
            this.dataGridView.Scroll += new System.Windows.Forms.ScrollEventHandler(this.dataGridView_Scroll);
            this.dataGridView.ColumnWidthChanged += new System.Windows.Forms.DataGridViewColumnEventHandler(this.dataGridView_ColumnWidthChanged);
            this.dataGridView.SelectionChanged += new System.EventHandler(this.dataGridView_SelectionChanged);
            // 
            // Column1
            // 
            resources.ApplyResources(this.Column1, "Column1");
            this.Column1.Name = "Column1";
            this.Column1.ReadOnly = true;
            this.Column1.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // contextMenuStripGrid
            // 
            this.contextMenuStripGrid.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.deleteToolStripMenuItem,
            this.toolStripSeparator2,
            this.refreshToolStripMenuItem1,
            this.findToolStripMenuItem2});
            this.contextMenuStripGrid.Name = "contextMenuStripListView";
            resources.ApplyResources(this.contextMenuStripGrid, "contextMenuStripGrid");
            this.contextMenuStripGrid.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStripGrid_Opening);
            // 
            // deleteToolStripMenuItem
            // 
            this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
            resources.ApplyResources(this.deleteToolStripMenuItem, "deleteToolStripMenuItem");
            this.deleteToolStripMenuItem.Click += new System.EventHandler(this.deleteToolStripMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // refreshToolStripMenuItem1
            // 
            this.refreshToolStripMenuItem1.Name = "refreshToolStripMenuItem1";
            resources.ApplyResources(this.refreshToolStripMenuItem1, "refreshToolStripMenuItem1");
            this.refreshToolStripMenuItem1.Click += new System.EventHandler(this.refreshToolStripMenuItem_Click);
            // 
            // findToolStripMenuItem2
            // 
            this.findToolStripMenuItem2.Name = "findToolStripMenuItem2";
            resources.ApplyResources(this.findToolStripMenuItem2, "findToolStripMenuItem2");
            this.findToolStripMenuItem2.Click += new System.EventHandler(this.findEventsToolStripMenuItem_Click);
            // 
            // panel18
            // 
            this.panel18.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel18.Controls.Add(this.richTextBox);
            resources.ApplyResources(this.panel18, "panel18");
            this.panel18.Name = "panel18";
            // 
            // richTextBox
            // 
            this.richTextBox.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.richTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.richTextBox.ContextMenuStrip = this.contextMenuStripRichTextBox;
            resources.ApplyResources(this.richTextBox, "richTextBox");
            this.richTextBox.Name = "richTextBox";
            this.richTextBox.ReadOnly = true;
            this.richTextBox.LinkClicked += new System.Windows.Forms.LinkClickedEventHandler(this.richTextBox_LinkClicked);
            // 
            // contextMenuStripRichTextBox
            // 
            this.contextMenuStripRichTextBox.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.copyToolStripMenuItem,
            this.toolStripSeparator1,
            this.selectAllToolStripMenuItem});
            this.contextMenuStripRichTextBox.Name = "contextMenuStripRichTextBox";
            resources.ApplyResources(this.contextMenuStripRichTextBox, "contextMenuStripRichTextBox");
            this.contextMenuStripRichTextBox.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStripRichTextBox_Opening);
            // 
            // selectAllToolStripMenuItem
            // 
            this.selectAllToolStripMenuItem.Name = "selectAllToolStripMenuItem";
            resources.ApplyResources(this.selectAllToolStripMenuItem, "selectAllToolStripMenuItem");
            this.selectAllToolStripMenuItem.Click += new System.EventHandler(this.selectAllToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // copyToolStripMenuItem
            // 
            this.copyToolStripMenuItem.Name = "copyToolStripMenuItem";
            resources.ApplyResources(this.copyToolStripMenuItem, "copyToolStripMenuItem");
            this.copyToolStripMenuItem.Click += new System.EventHandler(this.copyToolStripMenuItem_Click);
            // 
            // panelCustomizeView
            // 
            this.panelCustomizeView.Controls.Add(this.panel2);
            resources.ApplyResources(this.panelCustomizeView, "panelCustomizeView");
            this.panelCustomizeView.Name = "panelCustomizeView";
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(245)))), ((int)(((byte)(243)))), ((int)(((byte)(233)))));
            this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel2.Controls.Add(this.label1);
            this.panel2.Controls.Add(this.btnCloseColorPanel);
            this.panel2.Controls.Add(this.btnColumns);
            this.panel2.Controls.Add(this.btnColors);
            this.panel2.Controls.Add(this.btnDescription);
            this.panel2.Controls.Add(this.panelDescription);
            this.panel2.Controls.Add(this.panelColors);
            this.panel2.Controls.Add(this.panelColumns);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label1.Name = "label1";
            // 
            // btnCloseColorPanel
            // 
            resources.ApplyResources(this.btnCloseColorPanel, "btnCloseColorPanel");
            this.btnCloseColorPanel.AutoCheck = false;
            this.btnCloseColorPanel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnCloseColorPanel.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(245)))), ((int)(((byte)(243)))), ((int)(((byte)(233)))));
            this.btnCloseColorPanel.FlatAppearance.CheckedBackColor = System.Drawing.SystemColors.Control;
            this.btnCloseColorPanel.FlatAppearance.MouseDownBackColor = System.Drawing.SystemColors.Control;
            this.btnCloseColorPanel.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.Control;
            this.btnCloseColorPanel.Image = global::SyslogEventsBrowser.Properties.Resources.Close;
            this.btnCloseColorPanel.Name = "btnCloseColorPanel";
            this.btnCloseColorPanel.UseVisualStyleBackColor = true;
            this.btnCloseColorPanel.Click += new System.EventHandler(this.btnCloseColorPanel_Click);
            // 
            // btnColumns
            // 
            resources.ApplyResources(this.btnColumns, "btnColumns");
            this.btnColumns.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnColumns.FlatAppearance.BorderColor = System.Drawing.SystemColors.ControlLightLight;
            this.btnColumns.FlatAppearance.CheckedBackColor = System.Drawing.SystemColors.ControlLightLight;
            this.btnColumns.FlatAppearance.MouseDownBackColor = System.Drawing.SystemColors.Control;
            this.btnColumns.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.Control;
            this.btnColumns.ForeColor = System.Drawing.Color.Black;
            this.btnColumns.Image = global::SyslogEventsBrowser.Properties.Resources.column;
            this.btnColumns.Name = "btnColumns";
            this.btnColumns.UseVisualStyleBackColor = true;
            this.btnColumns.CheckedChanged += new System.EventHandler(this.btnColumns_CheckedChanged);
            // 
            // btnColors
            // 
            resources.ApplyResources(this.btnColors, "btnColors");
            this.btnColors.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnColors.FlatAppearance.BorderColor = System.Drawing.SystemColors.ControlLightLight;
            this.btnColors.FlatAppearance.CheckedBackColor = System.Drawing.SystemColors.ControlLightLight;
            this.btnColors.FlatAppearance.MouseDownBackColor = System.Drawing.SystemColors.Control;
            this.btnColors.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.Control;
            this.btnColors.ForeColor = System.Drawing.Color.Black;
            this.btnColors.Image = global::SyslogEventsBrowser.Properties.Resources.Color;
            this.btnColors.Name = "btnColors";
            this.btnColors.UseVisualStyleBackColor = true;
            this.btnColors.CheckedChanged += new System.EventHandler(this.btnColors_CheckedChanged);
            // 
            // btnDescription
            // 
            resources.ApplyResources(this.btnDescription, "btnDescription");
            this.btnDescription.BackColor = System.Drawing.Color.Transparent;
            this.btnDescription.Checked = true;
            this.btnDescription.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnDescription.FlatAppearance.BorderColor = System.Drawing.SystemColors.ControlLightLight;
            this.btnDescription.FlatAppearance.CheckedBackColor = System.Drawing.SystemColors.ControlLightLight;
            this.btnDescription.FlatAppearance.MouseDownBackColor = System.Drawing.SystemColors.Control;
            this.btnDescription.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.Control;
            this.btnDescription.ForeColor = System.Drawing.Color.Black;
            this.btnDescription.Image = global::SyslogEventsBrowser.Properties.Resources.MonitorPanel4;
            this.btnDescription.Name = "btnDescription";
            this.btnDescription.TabStop = true;
            this.btnDescription.UseVisualStyleBackColor = false;
            this.btnDescription.CheckedChanged += new System.EventHandler(this.btnDescription_CheckedChanged);
            // 
            // panelDescription
            // 
            resources.ApplyResources(this.panelDescription, "panelDescription");
            this.panelDescription.BackColor = System.Drawing.Color.White;
            this.panelDescription.Controls.Add(this.label2);
            this.panelDescription.Controls.Add(this.radioDescriptionBottom);
            this.panelDescription.Controls.Add(this.radioDescriptionRight);
            this.panelDescription.Controls.Add(this.radioNoDescription);
            this.panelDescription.Name = "panelDescription";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(122)))), ((int)(((byte)(150)))), ((int)(((byte)(223)))));
            this.label2.Name = "label2";
            // 
            // radioDescriptionBottom
            // 
            resources.ApplyResources(this.radioDescriptionBottom, "radioDescriptionBottom");
            this.radioDescriptionBottom.Name = "radioDescriptionBottom";
            this.radioDescriptionBottom.UseVisualStyleBackColor = true;
            this.radioDescriptionBottom.CheckedChanged += new System.EventHandler(this.radioDescriptionBottom_CheckedChanged);
            // 
            // radioDescriptionRight
            // 
            resources.ApplyResources(this.radioDescriptionRight, "radioDescriptionRight");
            this.radioDescriptionRight.Name = "radioDescriptionRight";
            this.radioDescriptionRight.UseVisualStyleBackColor = true;
            this.radioDescriptionRight.CheckedChanged += new System.EventHandler(this.radioDescriptionRight_CheckedChanged);
            // 
            // radioNoDescription
            // 
            resources.ApplyResources(this.radioNoDescription, "radioNoDescription");
            this.radioNoDescription.Name = "radioNoDescription";
            this.radioNoDescription.UseVisualStyleBackColor = true;
            this.radioNoDescription.CheckedChanged += new System.EventHandler(this.radioNoDescription_CheckedChanged);
            // 
            // panelColors
            // 
            resources.ApplyResources(this.panelColors, "panelColors");
            this.panelColors.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.panelColors.Controls.Add(this.tableLayoutPanel1);
            this.panelColors.Controls.Add(this.lblInfo);
            this.panelColors.Name = "panelColors";
            this.panelColors.Scroll += new System.Windows.Forms.ScrollEventHandler(this.panelColors_Scroll);
            this.panelColors.Resize += new System.EventHandler(this.panelColors_Resize);
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.panel5, 6, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblClearColorFilters, 4, 1);
            this.tableLayoutPanel1.Controls.Add(this.pictureBox4, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblColorEvent, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.cbColumnColor, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.cbOperator, 3, 0);
            this.tableLayoutPanel1.Controls.Add(this.edValue, 4, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblIn, 5, 0);
            this.tableLayoutPanel1.Controls.Add(this.btnApply, 7, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblAdvanced, 7, 1);
            this.tableLayoutPanel1.MaximumSize = new System.Drawing.Size(700, 0);
            this.tableLayoutPanel1.MinimumSize = new System.Drawing.Size(600, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // panel5
            // 
            this.panel5.BackColor = System.Drawing.SystemColors.Control;
            this.panel5.Controls.Add(this.colorBtn);
            this.panel5.Controls.Add(this.label4);
            resources.ApplyResources(this.panel5, "panel5");
            this.panel5.Name = "panel5";
            // 
            // colorBtn
            // 
            this.colorBtn.Automatic = "Automatic";
            this.colorBtn.BackColor = System.Drawing.Color.Transparent;
            this.colorBtn.Color = System.Drawing.Color.Blue;
            resources.ApplyResources(this.colorBtn, "colorBtn");
            this.colorBtn.MoreColors = "More Colors...";
            this.colorBtn.Name = "colorBtn";
            this.colorBtn.UseVisualStyleBackColor = false;
            // 
            // label4
            // 
            this.label4.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // lblClearColorFilters
            // 
            resources.ApplyResources(this.lblClearColorFilters, "lblClearColorFilters");
            this.tableLayoutPanel1.SetColumnSpan(this.lblClearColorFilters, 3);
            this.lblClearColorFilters.Name = "lblClearColorFilters";
            this.lblClearColorFilters.TabStop = true;
            this.lblClearColorFilters.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblClearColorFilters_LinkClicked);
            // 
            // pictureBox4
            // 
            resources.ApplyResources(this.pictureBox4, "pictureBox4");
            this.pictureBox4.Image = global::SyslogEventsBrowser.Properties.Resources.bullet;
            this.pictureBox4.Name = "pictureBox4";
            this.pictureBox4.TabStop = false;
            // 
            // lblColorEvent
            // 
            resources.ApplyResources(this.lblColorEvent, "lblColorEvent");
            this.lblColorEvent.Name = "lblColorEvent";
            // 
            // cbColumnColor
            // 
            resources.ApplyResources(this.cbColumnColor, "cbColumnColor");
            this.cbColumnColor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbColumnColor.Name = "cbColumnColor";
            this.cbColumnColor.SelectedIndexChanged += new System.EventHandler(this.cbColumnColor_SelectedIndexChanged);
            // 
            // cbOperator
            // 
            resources.ApplyResources(this.cbOperator, "cbOperator");
            this.cbOperator.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbOperator.Items.AddRange(new object[] {
            resources.GetString("cbOperator.Items"),
            resources.GetString("cbOperator.Items1"),
            resources.GetString("cbOperator.Items2"),
            resources.GetString("cbOperator.Items3")});
            this.cbOperator.Name = "cbOperator";
            // 
            // edValue
            // 
            resources.ApplyResources(this.edValue, "edValue");
            this.edValue.Name = "edValue";
            // 
            // lblIn
            // 
            resources.ApplyResources(this.lblIn, "lblIn");
            this.lblIn.Name = "lblIn";
            // 
            // btnApply
            // 
            resources.ApplyResources(this.btnApply, "btnApply");
            this.btnApply.BackColor = System.Drawing.Color.Transparent;
            this.btnApply.Name = "btnApply";
            this.btnApply.UseVisualStyleBackColor = false;
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // lblAdvanced
            // 
            resources.ApplyResources(this.lblAdvanced, "lblAdvanced");
            this.lblAdvanced.Name = "lblAdvanced";
            this.lblAdvanced.TabStop = true;
            this.lblAdvanced.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblAdvanced_LinkClicked);
            // 
            // lblInfo
            // 
            resources.ApplyResources(this.lblInfo, "lblInfo");
            this.lblInfo.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(122)))), ((int)(((byte)(150)))), ((int)(((byte)(223)))));
            this.lblInfo.Name = "lblInfo";
            // 
            // panelColumns
            // 
            resources.ApplyResources(this.panelColumns, "panelColumns");
            this.panelColumns.BackColor = System.Drawing.Color.White;
            this.panelColumns.Controls.Add(this.tableLayoutPanel2);
            this.panelColumns.Name = "panelColumns";
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.listViewColumns, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.label3, 2, 0);
            this.tableLayoutPanel2.Controls.Add(this.panel4, 1, 0);
            this.tableLayoutPanel2.MaximumSize = new System.Drawing.Size(594, 108);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // listViewColumns
            // 
            this.listViewColumns.CheckBoxes = true;
            this.listViewColumns.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
            resources.ApplyResources(this.listViewColumns, "listViewColumns");
            this.listViewColumns.FullRowSelect = true;
            this.listViewColumns.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.listViewColumns.HideSelection = false;
            this.listViewColumns.MultiSelect = false;
            this.listViewColumns.Name = "listViewColumns";
            this.tableLayoutPanel2.SetRowSpan(this.listViewColumns, 2);
            this.listViewColumns.UseCompatibleStateImageBehavior = false;
            this.listViewColumns.View = System.Windows.Forms.View.Details;
            this.listViewColumns.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.listViewColumns_ItemChecked);
            this.listViewColumns.Resize += new System.EventHandler(this.listViewColumns_Resize);
            this.listViewColumns.SelectedIndexChanged += new System.EventHandler(this.listViewColumns_SelectedIndexChanged);
            this.listViewColumns.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.listViewColumns_ItemCheck);
            // 
            // columnHeader1
            // 
            resources.ApplyResources(this.columnHeader1, "columnHeader1");
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(122)))), ((int)(((byte)(150)))), ((int)(((byte)(223)))));
            this.label3.Name = "label3";
            this.tableLayoutPanel2.SetRowSpan(this.label3, 2);
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.btnDown);
            this.panel4.Controls.Add(this.btnUp);
            resources.ApplyResources(this.panel4, "panel4");
            this.panel4.Name = "panel4";
            // 
            // btnDown
            // 
            this.btnDown.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.btnDown, "btnDown");
            this.btnDown.Image = global::SyslogEventsBrowser.Properties.Resources.Icon15;
            this.btnDown.Name = "btnDown";
            this.btnDown.UseVisualStyleBackColor = false;
            this.btnDown.Click += new System.EventHandler(this.btnDown_Click);
            // 
            // btnUp
            // 
            this.btnUp.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.btnUp, "btnUp");
            this.btnUp.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btnUp.Image = global::SyslogEventsBrowser.Properties.Resources.Icon16;
            this.btnUp.Name = "btnUp";
            this.btnUp.UseVisualStyleBackColor = false;
            this.btnUp.Click += new System.EventHandler(this.btnUp_Click);
            // 
            // webBrowser
            // 
            resources.ApplyResources(this.webBrowser, "webBrowser");
            this.webBrowser.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowser.Name = "webBrowser";
            // 
            // backgroundWorkerClearEvents
            // 
            this.backgroundWorkerClearEvents.WorkerSupportsCancellation = true;
            this.backgroundWorkerClearEvents.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorkerClearEvents_DoWork);
            this.backgroundWorkerClearEvents.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorkerClearEvents_RunWorkerCompleted);
            // 
            // backgroundWorkerExportList
            // 
            this.backgroundWorkerExportList.WorkerReportsProgress = true;
            this.backgroundWorkerExportList.WorkerSupportsCancellation = true;
            this.backgroundWorkerExportList.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorkerExportList_DoWork);
            this.backgroundWorkerExportList.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorkerExportList_RunWorkerCompleted);
            this.backgroundWorkerExportList.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.backgroundWorkerExportList_ProgressChanged);
            // 
            // saveFileDialog
            // 
            resources.ApplyResources(this.saveFileDialog, "saveFileDialog");
            // 
            // backgroundWorkerDeleteEvents
            // 
            this.backgroundWorkerDeleteEvents.WorkerReportsProgress = true;
            this.backgroundWorkerDeleteEvents.WorkerSupportsCancellation = true;
            this.backgroundWorkerDeleteEvents.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorkerDeleteEvents_DoWork);
            this.backgroundWorkerDeleteEvents.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorkerDeleteEvents_RunWorkerCompleted);
            this.backgroundWorkerDeleteEvents.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.backgroundWorkerDeleteEvents_ProgressChanged);
            // 
            // contextMenuStripFilterNode
            // 
            this.contextMenuStripFilterNode.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.createFilterToolStripMenuItem1,
            this.deleteFilterToolStripMenuItem,
            this.renameToolStripMenuItem,
            this.toolStripSeparator6,
            this.clearAllEventsToolStripMenuItem1,
            this.backupEventsToolStripMenuItem1,
            this.findEventsToolStripMenuItem1,
            this.toolStripSeparator4,
            this.refreshToolStripMenuItem11,
            this.exportListToolStripMenuItem1,
            this.toolStripSeparator3,
            this.editFilterToolStripMenuItem});
            this.contextMenuStripFilterNode.Name = "contextMenuStrip1";
            resources.ApplyResources(this.contextMenuStripFilterNode, "contextMenuStripFilterNode");
            // 
            // createFilterToolStripMenuItem1
            // 
            this.createFilterToolStripMenuItem1.Name = "createFilterToolStripMenuItem1";
            resources.ApplyResources(this.createFilterToolStripMenuItem1, "createFilterToolStripMenuItem1");
            this.createFilterToolStripMenuItem1.Click += new System.EventHandler(this.createFilterToolStripMenuItem_Click);
            // 
            // deleteFilterToolStripMenuItem
            // 
            this.deleteFilterToolStripMenuItem.Name = "deleteFilterToolStripMenuItem";
            resources.ApplyResources(this.deleteFilterToolStripMenuItem, "deleteFilterToolStripMenuItem");
            this.deleteFilterToolStripMenuItem.Click += new System.EventHandler(this.deleteFilterToolStripMenuItem_Click);
            // 
            // renameToolStripMenuItem
            // 
            this.renameToolStripMenuItem.Name = "renameToolStripMenuItem";
            resources.ApplyResources(this.renameToolStripMenuItem, "renameToolStripMenuItem");
            this.renameToolStripMenuItem.Click += new System.EventHandler(this.renameToolStripMenuItem_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            resources.ApplyResources(this.toolStripSeparator6, "toolStripSeparator6");
            // 
            // clearAllEventsToolStripMenuItem1
            // 
            this.clearAllEventsToolStripMenuItem1.Name = "clearAllEventsToolStripMenuItem1";
            resources.ApplyResources(this.clearAllEventsToolStripMenuItem1, "clearAllEventsToolStripMenuItem1");
            this.clearAllEventsToolStripMenuItem1.Click += new System.EventHandler(this.clearAllEventsToolStripMenuItem_Click);
            // 
            // backupEventsToolStripMenuItem1
            // 
            this.backupEventsToolStripMenuItem1.Name = "backupEventsToolStripMenuItem1";
            resources.ApplyResources(this.backupEventsToolStripMenuItem1, "backupEventsToolStripMenuItem1");
            this.backupEventsToolStripMenuItem1.Click += new System.EventHandler(this.backupEventsToolStripMenuItem_Click);
            // 
            // findEventsToolStripMenuItem1
            // 
            this.findEventsToolStripMenuItem1.Name = "findEventsToolStripMenuItem1";
            resources.ApplyResources(this.findEventsToolStripMenuItem1, "findEventsToolStripMenuItem1");
            this.findEventsToolStripMenuItem1.Click += new System.EventHandler(this.findEventsToolStripMenuItem_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
            // 
            // refreshToolStripMenuItem11
            // 
            this.refreshToolStripMenuItem11.Name = "refreshToolStripMenuItem11";
            resources.ApplyResources(this.refreshToolStripMenuItem11, "refreshToolStripMenuItem11");
            this.refreshToolStripMenuItem11.Click += new System.EventHandler(this.refreshToolStripMenuItem_Click);
            // 
            // exportListToolStripMenuItem1
            // 
            this.exportListToolStripMenuItem1.Name = "exportListToolStripMenuItem1";
            resources.ApplyResources(this.exportListToolStripMenuItem1, "exportListToolStripMenuItem1");
            this.exportListToolStripMenuItem1.Click += new System.EventHandler(this.exportListToolStripMenuItem_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            // 
            // editFilterToolStripMenuItem
            // 
            resources.ApplyResources(this.editFilterToolStripMenuItem, "editFilterToolStripMenuItem");
            this.editFilterToolStripMenuItem.Name = "editFilterToolStripMenuItem";
            this.editFilterToolStripMenuItem.Click += new System.EventHandler(this.editFilterToolStripMenuItem_Click);
            // 
            // contextMenuStripNode
            // 
            this.contextMenuStripNode.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.createFilterToolStripMenuItem,
            this.toolStripSeparator5,
            this.clearAllEventsToolStripMenuItem,
            this.backupEventsToolStripMenuItem,
            this.findEventsToolStripMenuItem,
            this.toolStripSeparator7,
            this.refreshToolStripMenuItem,
            this.exportListToolStripMenuItem});
            this.contextMenuStripNode.Name = "contextMenuStrip1";
            resources.ApplyResources(this.contextMenuStripNode, "contextMenuStripNode");
            // 
            // createFilterToolStripMenuItem
            // 
            this.createFilterToolStripMenuItem.Name = "createFilterToolStripMenuItem";
            resources.ApplyResources(this.createFilterToolStripMenuItem, "createFilterToolStripMenuItem");
            this.createFilterToolStripMenuItem.Click += new System.EventHandler(this.createFilterToolStripMenuItem_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            resources.ApplyResources(this.toolStripSeparator5, "toolStripSeparator5");
            // 
            // clearAllEventsToolStripMenuItem
            // 
            this.clearAllEventsToolStripMenuItem.Name = "clearAllEventsToolStripMenuItem";
            resources.ApplyResources(this.clearAllEventsToolStripMenuItem, "clearAllEventsToolStripMenuItem");
            this.clearAllEventsToolStripMenuItem.Click += new System.EventHandler(this.clearAllEventsToolStripMenuItem_Click);
            // 
            // backupEventsToolStripMenuItem
            // 
            this.backupEventsToolStripMenuItem.Name = "backupEventsToolStripMenuItem";
            resources.ApplyResources(this.backupEventsToolStripMenuItem, "backupEventsToolStripMenuItem");
            this.backupEventsToolStripMenuItem.Click += new System.EventHandler(this.backupEventsToolStripMenuItem_Click);
            // 
            // findEventsToolStripMenuItem
            // 
            this.findEventsToolStripMenuItem.Name = "findEventsToolStripMenuItem";
            resources.ApplyResources(this.findEventsToolStripMenuItem, "findEventsToolStripMenuItem");
            this.findEventsToolStripMenuItem.Click += new System.EventHandler(this.findEventsToolStripMenuItem_Click);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            resources.ApplyResources(this.toolStripSeparator7, "toolStripSeparator7");
            // 
            // refreshToolStripMenuItem
            // 
            this.refreshToolStripMenuItem.Name = "refreshToolStripMenuItem";
            resources.ApplyResources(this.refreshToolStripMenuItem, "refreshToolStripMenuItem");
            this.refreshToolStripMenuItem.Click += new System.EventHandler(this.refreshToolStripMenuItem_Click);
            // 
            // exportListToolStripMenuItem
            // 
            this.exportListToolStripMenuItem.Name = "exportListToolStripMenuItem";
            resources.ApplyResources(this.exportListToolStripMenuItem, "exportListToolStripMenuItem");
            this.exportListToolStripMenuItem.Click += new System.EventHandler(this.exportListToolStripMenuItem_Click);
            // 
            // backgroundWorkerGetData
            // 
            this.backgroundWorkerGetData.WorkerSupportsCancellation = true;
            this.backgroundWorkerGetData.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorkerGetData_DoWork);
            this.backgroundWorkerGetData.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorkerGetData_RunWorkerCompleted);
            // 
            // actionsNavigationPanelEx
            // 
            this.actionsNavigationPanelEx.ActionsList.Add(this.lblHelp);
            this.actionsNavigationPanelEx.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this.actionsNavigationPanelEx, "actionsNavigationPanelEx");
            this.actionsNavigationPanelEx.Image = ((System.Drawing.Image)(resources.GetObject("actionsNavigationPanelEx.Image")));
            this.actionsNavigationPanelEx.Name = "actionsNavigationPanelEx";
            this.actionsNavigationPanelEx.TabStop = false;
            this.actionsNavigationPanelEx.Title = "Help:";
            // 
            // lblHelp
            // 
            resources.ApplyResources(this.lblHelp, "lblHelp");
            this.lblHelp.Name = "lblHelp";
            this.lblHelp.StartsGroup = false;
            this.lblHelp.TabStop = true;
            this.lblHelp.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblHelp_LinkClicked);
            // 
            // backgroundWorkerRefreshConnection
            // 
            this.backgroundWorkerRefreshConnection.WorkerSupportsCancellation = true;
            this.backgroundWorkerRefreshConnection.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorkerRefreshConnection_DoWork);
            this.backgroundWorkerRefreshConnection.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorkerRefreshConnection_RunWorkerCompleted);
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Caption = "&Syslog Events Browser";
            this.ID = "idSyslogEventsBrowser";
            this.Name = "SyslogEventsBrowserView";
            this.Load += new System.EventHandler(this.SyslogEventsBrowserView_Load);
            this.Resize += new System.EventHandler(this.SyslogEventsBrowserView_Resize);
            this.Controls.SetChildIndex(this.navigationControl, 0);
            this.Controls.SetChildIndex(this.splitter, 0);
            this.Controls.SetChildIndex(this.panelPageContent, 0);
            this.navigationControl.ResumeLayout(false);
            this.panelPageContent.ResumeLayout(false);
            this.panelTop.ResumeLayout(false);
            this.panelTop.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.toolStripFind.ResumeLayout(false);
            this.toolStripFind.PerformLayout();
            this.panelMain.ResumeLayout(false);
            this.panelView.ResumeLayout(false);
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel2.ResumeLayout(false);
            this.splitContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
            this.contextMenuStripGrid.ResumeLayout(false);
            this.panel18.ResumeLayout(false);
            this.contextMenuStripRichTextBox.ResumeLayout(false);
            this.panelCustomizeView.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panelDescription.ResumeLayout(false);
            this.panelDescription.PerformLayout();
            this.panelColors.ResumeLayout(false);
            this.panelColors.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.panel5.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).EndInit();
            this.panelColumns.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            this.contextMenuStripFilterNode.ResumeLayout(false);
            this.contextMenuStripNode.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private CalvaTro.UI.ActionsNavigationPanel actionsNavigationPanelActions;
        private CalvaTro.UI.ActionsNavigationPanel actionsNavigationPanelCommonTasks;
        private CalvaTro.UI.TreeNavigationPanel treeNavigationPanel;
        private System.Windows.Forms.ImageList imageList;
        public System.Windows.Forms.ImageList imageListGrid;
        private System.Windows.Forms.ToolStripLabel toolStripLabel3;
        private CalvaTro.UI.ActionLinkLabel lblSwitchToBackup;
        private CalvaTro.UI.ActionLinkLabel lblCreateFilter;
        private CalvaTro.UI.ActionLinkLabel lblCustomizeView;
        private CalvaTro.UI.ActionLinkLabel lblEditFilter;
        private CalvaTro.UI.ActionLinkLabel lblDeleteFilter;
        private System.Windows.Forms.Panel panelMain;
        private System.Windows.Forms.Panel panelView;
        private System.Windows.Forms.SplitContainer splitContainer;
        private System.Windows.Forms.Panel panel18;
        private System.Windows.Forms.RichTextBox richTextBox;
        private System.Windows.Forms.Panel panelCustomizeView;
        private System.Windows.Forms.Panel panelTop;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Label lblViewerTitle;
        private System.Windows.Forms.ToolStrip toolStripFind;
        private System.Windows.Forms.ToolStripLabel toolStripLabel1;
        private System.Windows.Forms.ToolStripLabel lblLookFor;
        private System.Windows.Forms.ToolStripComboBox cbLookFor;
        private System.Windows.Forms.ToolStripLabel lblColumn;
        private System.Windows.Forms.ToolStripComboBox cbColumn;
        private System.Windows.Forms.ToolStripButton btnFind;
        private System.Windows.Forms.ToolStripButton btnClose;
        private CalvaTro.UI.ActionLinkLabel lblClearAllEvents;
        private CalvaTro.UI.ActionLinkLabel lblBackupEvents;
        private CalvaTro.UI.ActionLinkLabel lbFindEvents;
        private System.Windows.Forms.Label lblNoEvents;
        private System.ComponentModel.BackgroundWorker backgroundWorkerClearEvents;
        private System.ComponentModel.BackgroundWorker backgroundWorkerExportList;
        private System.Windows.Forms.SaveFileDialog saveFileDialog;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripRichTextBox;
        private System.Windows.Forms.ToolStripMenuItem selectAllToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem copyToolStripMenuItem;
        private System.ComponentModel.BackgroundWorker backgroundWorkerDeleteEvents;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripGrid;
        private System.Windows.Forms.ToolStripMenuItem deleteToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem refreshToolStripMenuItem1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.RadioButton btnCloseColorPanel;
        private System.Windows.Forms.RadioButton btnColumns;
        private System.Windows.Forms.RadioButton btnColors;
        private System.Windows.Forms.RadioButton btnDescription;
        private System.Windows.Forms.Panel panelDescription;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.RadioButton radioDescriptionBottom;
        private System.Windows.Forms.RadioButton radioDescriptionRight;
        private System.Windows.Forms.RadioButton radioNoDescription;
        private System.Windows.Forms.Panel panelColors;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        public ColorButton.ColorButton colorBtn;
        private System.Windows.Forms.LinkLabel lblClearColorFilters;
        private System.Windows.Forms.PictureBox pictureBox4;
        private System.Windows.Forms.Label lblColorEvent;
        public System.Windows.Forms.ComboBox cbColumnColor;
        public System.Windows.Forms.ComboBox cbOperator;
        public System.Windows.Forms.TextBox edValue;
        private System.Windows.Forms.Label lblIn;
        private System.Windows.Forms.Button btnApply;
        private System.Windows.Forms.LinkLabel lblAdvanced;
        private System.Windows.Forms.Label lblInfo;
        private System.Windows.Forms.Panel panelColumns;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.ListView listViewColumns;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.Button btnDown;
        private System.Windows.Forms.Button btnUp;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripFilterNode;
        private System.Windows.Forms.ToolStripMenuItem createFilterToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem deleteFilterToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem renameToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripMenuItem editFilterToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem clearAllEventsToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem backupEventsToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem findEventsToolStripMenuItem1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripMenuItem refreshToolStripMenuItem11;
        private System.Windows.Forms.ToolStripMenuItem exportListToolStripMenuItem1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripNode;
        private System.Windows.Forms.ToolStripMenuItem createFilterToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripMenuItem clearAllEventsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem backupEventsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem findEventsToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
        private System.Windows.Forms.ToolStripMenuItem refreshToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exportListToolStripMenuItem;
        private System.Windows.Forms.DataGridView dataGridView;
        private System.Windows.Forms.DataGridViewImageColumn Column1;
        private System.ComponentModel.BackgroundWorker backgroundWorkerGetData;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem findToolStripMenuItem2;
        private System.Windows.Forms.Panel panel5;
        private System.Windows.Forms.Label label4;
        private CalvaTro.UI_Controls.ActionsNavigationPanelEx actionsNavigationPanelEx;
        private CalvaTro.UI.ActionLinkLabel lblHelp;
        private System.Windows.Forms.ToolStripDropDownButton mnuOptions;
        private System.Windows.Forms.ToolStripMenuItem mnuMatchCase;
        private System.ComponentModel.BackgroundWorker backgroundWorkerRefreshConnection;
        private System.Windows.Forms.WebBrowser webBrowser;
    }
}

using System;
using System.Collections.Generic;
using System.Windows.Forms;
using EventsManagerStatus.Properties;
using selmcrmi.PannelSettings;
using GarreNo;
using System.Drawing;

namespace EventsManagerStatus.Views
{
    /// <summary>
    /// Statistics status view control
    /// </summary>
    public class StatisticsStatusView : StatusView
    {
        public event ComputerChanged OnComputerChanged;

        #region Public Delegates

        /// <summary>
        /// Delegate for comboBox change event
        /// </summary>
        public delegate void ComputerChanged(string computerName);

        #endregion Public Delegates

        #region Private Components

        private System.ComponentModel.IContainer components;
        private TableLayoutPanel tableLayoutPanel;
        private Label lblSelectComp;
        private ComboBox cbComputers;
        private System.Windows.Forms.Timer timer;

        #endregion Private Components

        #region Private Members

        /// <summary>
        /// The pannel settings manager
        /// </summary>
        private readonly PannelManager panelsManager = new PannelManager();
        /// <summary>
        /// List of computers
        /// </summary>
        private List<string> computersList = new List<string>();

        #endregion Private Members

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="StatisticsStatusView" /> class.
        /// </summary>
        /// <param name="panelsCreator">The panels creator.</param>
        public StatisticsStatusView(IMonitorPanelsCreator panelsCreator)
        {
            InitializeComponent();

            this.panelsCreator = panelsCreator;
            AddPanels();

            // The handler casts this Tag to bool, so it must hold a bool before any selection
            // event can fire.
            cbComputers.Tag = true;
            // With null the list is left as is; this only selects the first, "all computers" entry
            // if nothing is selected yet.
            AddComputers(null);
        }

        #endregion Public Constructors

        /// <summary>
        /// Sets the computers.
        /// </summary>
        /// <value>The computers.</value>
        public List<string> Computers
        {
            set
            {
                // Null is ignored and keeps the current items.
                AddComputers(value);
            }
        }

        /// <summary>
        /// Gets or sets the computers combo box.
        /// </summary>
        /// <value>The computers combo box.</value>
        public ComboBox ComputersCombo
        {
            get { return cbComputers; }
            set { cbComputers = value; }
        }

        #region Private Methods

        /// <summary>
        /// Sets the row and columns.
        /// </summary>
        /// <param name="columnCount">The column count.</param>
        /// <param name="rowCount">The row count.</param>
        private void SetRowAndColumns(int columnCount, int rowCount)
        {
            try
            {
                tableLayoutPanel.ColumnCount = columnCount;
                tableLayoutPanel.RowCount = rowCount;

                tableLayoutPanel.ColumnStyles.Clear();
                for (int cols = 0; cols < columnCount; cols++)
                {
                    // Percent styles are shared out in proportion, so equal 100% values give every
                    // column the same width.
                    tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
                }

                tableLayoutPanel.RowStyles.Clear();
                for (int rows = 0; rows < rowCount; rows++)
                {
                    // The default RowStyle is AutoSize, so each row takes the height of its
                    // panels.
                    tableLayoutPanel.RowStyles.Add(new RowStyle());
                }
            }
            catch (Exception ex)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
            }
        }

        /// <summary>
        /// Inserts monitor panels.
        /// </summary>
        /// <param name="monitorPanel">The monitor panel.</param>
        /// <param name="column">The column.</param>
        /// <param name="row">The row.</param>
        /// <param name="columnSpan">The column span.</param>
        /// <param name="rowSpan">The row span.</param>
        private void InsertMonitorPanel(MonitorPanels.MonitorPanel monitorPanel, int column, int row, int columnSpan, int rowSpan)
        {
            try
            {
                monitorPanel.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
                tableLayoutPanel.Controls.Add(monitorPanel, column, row);
                tableLayoutPanel.SetColumnSpan(monitorPanel, columnSpan);
                tableLayoutPanel.SetRowSpan(monitorPanel, rowSpan);
            }
            catch (Exception ex)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
            }
        }

        /// <summary>
        /// Adds the panels.
        /// </summary>
        private void AddPanels()
        {
            try
            {
                ViewInfo view = panelsManager.GetViewInfo("Statistics");
                SetRowAndColumns(view.Cols, view.Rows);

                List<PannelInfo> panelInfos = panelsManager.GetPannelInfosForView(view.Id);
                foreach (PannelInfo panelInfo in panelInfos)
                {
                    try
                    {
                        // The panel type is found by name in EventsManagerStatus.MonitorPanels. An
                        // unknown name makes CreateInstance throw; the catch below then skips only
                        // that panel and the others still load.
                        MonitorPanels.MonitorPanel monitorPanel = (MonitorPanels.MonitorPanel)Activator.CreateInstance(Type.GetType("EventsManagerStatus.MonitorPanels." + panelInfo.Name));
                        monitorPanel.PanelsCreator = panelsCreator;
                        monitorPanel.Tag = panelInfo;
                        // A saved status of "1" means expanded; any other value means collapsed.
                        monitorPanel.Expanded = panelInfo.Status.Equals("1") ? true : false;
                        monitorPanel.Height = panelInfo.Height;
                        monitorPanel.Anchor = (AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top);
                        monitorPanel.TabStop = false;

                        InsertMonitorPanel(monitorPanel, panelInfo.Column, panelInfo.Row, panelInfo.ColumnSpan, panelInfo.RowSpan);
                        panelsList.Add(monitorPanel);
                    }
                    catch (Exception ex) 
                    {
                        LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
                    }
                }
            }
            catch (Exception ex) 
            {
                LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
            }
        }

        /// <summary>
        /// Determines whether the specified list exists.
        /// </summary>
        /// <param name="list">The list.</param>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        private bool Exists(List<string> list, string value)
        {
            // The match ignores case. A null list contains nothing.
            if (list != null)
            {
                foreach (string item in list)
                {
                    if (string.Compare(item, value, true) == 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Determines whether both lists are equal.
        /// </summary>
        /// <param name="firstList">The first list.</param>
        /// <param name="secondList">The second list.</param>
        /// <returns></returns>
        private bool Equals(List<string> firstList, List<string> secondList)
        {
            bool result = false;
            // Lists are equal when they have the same count and every item of the first is in the
            // second, ignoring case. Null on either side gives false.
            if (firstList != null && secondList != null && firstList.Count == secondList.Count)
            {
                result = true;
                foreach (string item in firstList)
                {
                    if (!Exists(secondList, item))
                    {
                        result = false;
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Adds the computers.
        /// </summary>
        /// <param name="computers">The computers.</param>
        private void AddComputers(List<string> computers)
        {
            try
            {
                // While Tag is false, cbComputers_SelectedIndexChanged ignores the events that
                // clearing and refilling the items raise, so rebuilding the list never reports a
                // computer change.
                cbComputers.Tag = false;
                // The list is rebuilt only when the new list differs from the one shown. A null
                // list never rebuilds it.
                if ((computers != null) && (!Equals(computersList, computers)))
                {
                    // The position of the selection is kept, not the name. If it falls past the
                    // new end it resets to 0. Example: index 3 with a new list of two computers
                    // gives 3 items, so 3 is out of range and 0 is chosen.
                    int index = cbComputers.SelectedIndex > 0 ? cbComputers.SelectedIndex : 0;
                    cbComputers.Items.Clear();
                    cbComputers.Items.Add(Resources.allComputers);
                    cbComputers.Items.AddRange(computers.ToArray());
                    cbComputers.SelectedIndex = index < cbComputers.Items.Count ? index : 0;
                    computersList = computers;
                }
                else if (cbComputers.SelectedIndex == -1)
                {
                    cbComputers.SelectedIndex = 0;
                }
                cbComputers.Tag = true;
            }

            catch (Exception ex) 
            {
                LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
            }
        }

        #endregion Private Methods

        /// <summary>
        /// Handles the Load event of the StatisticsStatusView control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void StatisticsStatusView_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Handles the SelectedIndexChanged event of the cbComputers control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void cbComputers_SelectedIndexChanged(object sender, EventArgs e)
        {
            //if the tag is false: means that the event was fired while programatically adding the items
            if ((bool)cbComputers.Tag && cbComputers.Enabled)
            {
                // The combo stays disabled while the timer runs, so further selection changes
                // start no second timer. The name is read when the timer fires, 200 ms later, not
                // now.
                cbComputers.Enabled = false;
                timer.Start();
            }
        }

        private void cbComputers_KeyDown(object sender, KeyEventArgs e)
        {
            // Typing a new name and pressing Enter does not change SelectedIndex, so this raises
            // the change itself. It does so only for text that matches neither a listed computer
            // nor the "all computers" entry, ignoring case.
            if (e.KeyCode == Keys.Return && (!Exists(computersList, cbComputers.Text)) && (string.Compare(cbComputers.Text, EventsManagerStatus.Properties.Resources.allComputers, true) != 0))
            {
                cbComputers_SelectedIndexChanged(sender, null);
            }
        }


        /// <summary>
        /// Handles the Tick event of the timer control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void timer_Tick(object sender, EventArgs e)
        {
            // Stopping first makes the timer fire once per selection change.
            timer.Stop();
            if (OnComputerChanged != null)
            {
                // Index 0 is the "all computers" entry, which is reported as an empty name.
                if (cbComputers.SelectedIndex == 0)
                {
                    OnComputerChanged("");
                }
                else 
                {
                    OnComputerChanged(cbComputers.Text);
                }
            }
        }

        #region Component Designer generated code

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
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StatisticsStatusView));
            this.tableLayoutPanel = new TableLayoutPanel();
            this.lblSelectComp = new Label();
            this.cbComputers = new ComboBox();
            this.timer = new System.Windows.Forms.Timer(this.components);
            this.panelMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelMain
            // 
            this.panelMain.Controls.Add(this.cbComputers);
            this.panelMain.Controls.Add(this.lblSelectComp);
            this.panelMain.Controls.Add(this.tableLayoutPanel);
            resources.ApplyResources(this.panelMain, "panelMain");
            // 
            // tableLayoutPanel
            // 
            resources.ApplyResources(this.tableLayoutPanel, "tableLayoutPanel");
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            // 
            // lblSelectComp
            // 
            resources.ApplyResources(this.lblSelectComp, "lblSelectComp");
            this.lblSelectComp.Name = "lblSelectComp";
            // 
            // cbComputers
            // 
            this.cbComputers.AutoCompleteMode = AutoCompleteMode.Append;
            this.cbComputers.AutoCompleteSource = AutoCompleteSource.ListItems;
            this.cbComputers.FormattingEnabled = true;
            this.cbComputers.Items.AddRange(new object[] {
            resources.GetString("cbComputers.Items")});
            resources.ApplyResources(this.cbComputers, "cbComputers");
            this.cbComputers.Name = "cbComputers";
            this.cbComputers.SelectedIndexChanged += new EventHandler(this.cbComputers_SelectedIndexChanged);
            this.cbComputers.KeyDown += new KeyEventHandler(this.cbComputers_KeyDown);
            // 
            // timer
            // 
            this.timer.Interval = 200;
            this.timer.Tick += new EventHandler(this.timer_Tick);
            // 
            // StatisticsStatusView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Name = "StatisticsStatusView";
            this.Title = "Statistics";
            this.TitleDescription = "The Statistics shows a graphic representation of the collection performed during today and also shows the counts for the collected events.";
            this.Load += new EventHandler(this.StatisticsStatusView_Load);
            this.panelMain.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion Component Designer generated code
    }
}

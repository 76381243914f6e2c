/*
 * Drives one page of a host framework that lists Windows events and activity history from a
 * database. The host calls OnRequest, OnSelect, OnLeave and OnClose, and tree, toolbar and panel
 * events call the handlers here. WinEventsBrowserView_Load must run first, because it creates
 * databaseGateway and crmiGateway, which nearly every other method uses. columnType picks which
 * tree and column set is live: it is either evtColumnType (0, events) or actColumnType (3,
 * activity history). When findResults is true, databaseGateway.Filter holds one extra find line at
 * its end and one extra bracket pair, so each method that edits or saves the filter strips these
 * first.
 */
namespace WindowsEventsBrowser
{
    using System;
    using System.Diagnostics;
    using System.ComponentModel;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Text;
    using System.Windows.Forms;

    using System.Xml;

    using CalvaTro;
    using CalvaTro.UI;
    using GarreNo;
    using static selmcrmi.FiltersSettings;
    using CommonUtils;
    using FilterModuleWrapper;
    using LogBrowsersUtils;
    using LogBrowsersUtils.Dialogs;

    public partial class WinEventsBrowserView : PageControl
    {
        // Variables
        private string extTagField = "REL_EXT_TAGS";
        private string relExtTags = "REL_EXT_TAGS";
        private string extTags = "EXT_TAGS";

        /// <summary>
        /// Key passed to crmiGateway to read the description panel's location and size for this
        /// page.
        /// </summary>
        private string moduleName = "EventsBrowsers.WindowsEventsBrowser";

        /// <summary>
        /// Compared case-insensitively with databaseGateway.TableName. When they match, the filter
        /// dialogs get isCustomLogsTable = 1, and OnCreateFilter passes one line fewer as its
        /// count.
        /// </summary>
        private string customLogsTableName = "CUSTOM_LOGS";
        private string customLogsLogName = "LOG_NAME";

		/// <summary>
		/// Read only by SetViewerTitle here. While it is false, the title shows the not-configured
		/// note and no event count.
		/// </summary>
		private bool isDatabaseConfigured = false;
		/// <summary>
		/// Saved status-bar state for a running background job, so OnSelect can show the job again
		/// after OnLeave has cleared the bar. OnClearAll sets it with progress 0 and marquee on.
		/// </summary>
		private bool workInProgress = false;
		private int workProgress = 0;
		private bool workMarquee = false;

        /// <summary>
        /// Whether this plugin page is currently selected
        /// </summary>
        private bool pluginSelected = false;

        //Controls if the plugin is closing
        private bool closing = false;

        // A tree's node chosen while a load runs: its load follows that one
        private bool reloadData = false;

        //Help file and help topic id
        private string helpFile = "";
        /// <summary>
        /// Filled by LoadHelpTopics. helpFile is HomeFolder followed by the XML's HelpFile value.
        /// Both stay empty if that load fails.
        /// </summary>
        private string topicId = "";

        // Methods
        public WinEventsBrowserView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The method name is matched case-insensitively. Any other name is ignored, the result is
        /// always null, and exceptions are logged rather than passed back to the host.
        /// </summary>
        public override object OnRequest(string senderId, string method, params object[] list)
        {
            try
            {
                LANDETROLog.LogEntry(LANDETROLogType.Info, "WinEventsBrowser received '{0}' request.", method);

                if (string.Compare(method, "refreshConnection", true) == 0)
                {
                    // RunWorkerAsync throws on a worker that is already busy, so a refresh
                    // requested during a running refresh is dropped.
                    if (!backgroundWorkerRefreshConnection.IsBusy)
                    {
                        backgroundWorkerRefreshConnection.RunWorkerAsync();
                    }
                }
                else if (string.Compare(method, "refreshCustomLogs", true) == 0)
                {
                    // The events tree is emptied before LoadAllLogs fills it again with the
                    // Windows logs. The activity history tree is left as it is.
                    treeNavigationPanel.Nodes.Clear();
                    LoadAllLogs(selmcrmi.DbStructure.LogType.Windows, treeNavigationPanel);
                    // The tree gets the height left in navigationControl after the placeholder and
                    // the three action panels, less 10. For example, 600 - 40 - 120 - 100 - 80 -
                    // 10 = 250. The same formula and AutoResize(150, …) call appear in Load,
                    // OnDeleteFilter, AfterExpand and AfterCollapse, so a layout change must be
                    // made in all five places.
                    int height = this.navigationControl.Height - this.panelPlaceHolder.Height - this.actionsNavigationPanelActions.Height
                            - this.actionsNavigationPanelCommonTasks.Height - this.actionsNavigationPanelEx.Height - 10;

                    treeNavigationPanel.AutoResize(150, height);
                }
            }
            catch (Exception ex)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Restores the status bar and reloads the selected log
        /// </summary>
        public override void OnSelect()
        {
            try
            {
                pluginSelected = true;

                // OnLeave blanked the shared status bar, so a running job's description, progress
                // and marquee mode are shown again.
                if (workInProgress)
                {
                    this.Framework.SetStatusBar(workDescription, workProgress, workMarquee);
                }
                else
                {
                    // Clear infobar
                    this.Framework.SetStatusBar("", -1, false);

                    //Reload log in case that the messages reloaded for other type of log (by a different plugin)
                    TreeNode selectedNode;
                    // Setting the selection to null and then back re-raises the tree's
                    // after-select handling for the same node, so the grid is queried again. If
                    // nothing was selected, both assignments set null and nothing reloads.
                    if (columnType == evtColumnType)
                    {
                        selectedNode = treeNavigationPanel.SelectedNode;
                        treeNavigationPanel.SelectedNode = null;
                        treeNavigationPanel.SelectedNode = selectedNode;
                    }
                    else
                    {
                        selectedNode = treeNavigationPanelActivityHistory.SelectedNode;
                        treeNavigationPanelActivityHistory.SelectedNode = null;
                        treeNavigationPanelActivityHistory.SelectedNode = selectedNode;
                    }
                }
            }
            catch (Exception ex)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
            }
        }

        /// <summary>
        /// Clear the status bar (connection error)
        /// </summary>
        public override void OnLeave()
        {
            try
            {
                // While this is false, SetViewerTitle stops writing the event count to the status
                // bar, which other pages share.
                pluginSelected = false;

                // Clear infobar
                this.Framework.SetStatusBar("", -1, false);
            }
            catch (Exception ex)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
            }
        }

        public override void OnClose()
        {
            try
            {
                //Controls if the window is closing to avoid errors during plugin termination
                closing = true;

                //Cancel backgroundworkers if they're busy
                if (backgroundWorkerClearEvents.IsBusy)
                {
                    backgroundWorkerClearEvents.CancelAsync();
                }

                if (backgroundWorkerDeleteEvents.IsBusy)
                {
                    backgroundWorkerDeleteEvents.CancelAsync();
                }

                if (backgroundWorkerExportList.IsBusy)
                {
                    backgroundWorkerExportList.CancelAsync();
                }

                if (backgroundWorkerGetData.IsBusy)
                {
                    backgroundWorkerGetData.CancelAsync();
                }

                if (backgroundWorkerRefreshConnection.IsBusy)
                {
                    backgroundWorkerRefreshConnection.CancelAsync();
                }
            }
            catch (Exception ex)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
            }
        }

        private void WinEventsBrowserView_Load(object sender, System.EventArgs e)
        {
            try
            {
                // The grid's multi-row selection comes from the "multiselect" setting. It is off
                // when that setting cannot be read.
                dataGridView.MultiSelect = GetGridSelectionMode();
                splitContainer.Tag = false;

                findResults = false;
                sortedColumnIndex = -1;

                // The two column-set codes. The rest of the class compares columnType against them
                // to choose the tree, the column headers and the query method.
                this.evtColumnType = 0;
                this.actColumnType = 3;

                this.columnType = this.evtColumnType;
                this.logType = selmcrmi.DbStructure.LogType.Windows;
                descriptionsTable = new Hashtable();
                colorFiltersList = new List<FilterModuleWrapper.FilterWr>();

                //Initialize database gateway
                databaseGateway = new DatabaseGateway(false, false);
                descriptionsDb = new DatabaseGateway(false, false);

                //Initialize crmi gateway
                crmiGateway = new CrmiGateway(selmcrmi.DbStructure.LogType.Windows);

                //Load action panel
                actionsNavigationPanelActions.RefreshList();
                actionsNavigationPanelCommonTasks.RefreshList();

                //Load navigation panels
                LoadAllLogs(selmcrmi.DbStructure.LogType.Windows, treeNavigationPanel);
                LoadAllLogs(selmcrmi.DbStructure.LogType.ActivityHistory, treeNavigationPanelActivityHistory);

                int height = this.navigationControl.Height - this.panelPlaceHolder.Height - this.actionsNavigationPanelActions.Height
                            - this.actionsNavigationPanelCommonTasks.Height - this.actionsNavigationPanelEx.Height - 10;

                treeNavigationPanel.AutoResize(150, height);
                treeNavigationPanelActivityHistory.AutoResize(100, 200);

                //Load headers and select first node
                LoadColumnHeaders(columnType);
                SetColumnHeaderImage();
                // Selecting the first root node runs treeNavigationPanel_AfterSelect, which loads
                // that log. If no logs were loaded, Nodes[0] throws and the catch skips the
                // renderer, description location and splitter setup.
                treeNavigationPanel.SelectedNode = treeNavigationPanel.Nodes[0];

                toolStripFind.Renderer = new SysRenderer();

                GetDescriptionLocation();
                // The radio buttons for the description location are set first, then the stored
                // panel size.
                splitContainer.SplitterDistance = crmiGateway.GetDescriptionPanelSize(moduleName);

                LANDETROLog.LogEntry(LANDETROLogType.Info, "Load complete on Windows Events Browser plugin");
            }
            catch (Exception ex)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
            }
        }

        // Handlers
        private void OnCreateFilter()
        {
            // Becomes the number of lines in the prepared copy, less one for the custom logs
            // table, and is passed to the dialog.
            int nColor = 0;
            FilterLineCollection lines = new FilterLineCollection();
            FilterLineCollection liveLines = null;

            if (this.databaseGateway.Filter != null)
            {
                // The live lines are snapshotted, so a cancelled dialog puts the find line back.
                liveLines = crmiGateway.CloneFilterLineCollection(databaseGateway.Filter.Lines, 0);
                // In find mode the last line is the find line. Removing it and taking one bracket
                // off the first line's open count and off the new last line's closed count undoes
                // the wrap. If no lines remain, no bracket counts are changed.
                if (findResults)
                {
                    //Quit find filter
                    databaseGateway.Filter.Lines.Lines.RemoveAt(databaseGateway.Filter.Lines.Count - 1);

                    if (databaseGateway.Filter.Lines.Count > 0)
                    {
                        databaseGateway.Filter.Lines.Lines[0].OpenBracketsCount--;
                        databaseGateway.Filter.Lines.Lines[databaseGateway.Filter.Lines.Count - 1].ClosedBracketsCount--;
                    }
                }

                // The dialog works on a copy, so edits to it do not reach the live filter until it
                // is saved.
                lines = crmiGateway.CloneFilterLineCollection(databaseGateway.Filter.Lines, 0);

                //Add patenthesis to 'lines'
                if (databaseGateway.ParentLinesCount > 0)
                {
                    lines.Lines[databaseGateway.ParentLinesCount].OpenBracketsCount++;
                    lines.Lines[lines.Lines.Count - 1].ClosedBracketsCount++;
                }

                if (lines.Lines.Count > 0)
                {
                    lines.Lines[0].OpenBracketsCount++;
                    lines.Lines[lines.Lines.Count - 1].ClosedBracketsCount++;
                }

                nColor = lines.Lines.Count;

            }
            else
            {
                lines = new FilterLineCollection();
            }

            // Retrieve the tag of the selected node
            int nFilterType = 0;
            // The selected node's tag is passed to the dialog as a filter type. This throws if the
            // live tree has no selection.
            if (columnType == evtColumnType)
            {
                nFilterType = (int)treeNavigationPanel.SelectedNode.Tag;
            }
            else
            {
                nFilterType = (int)treeNavigationPanelActivityHistory.SelectedNode.Tag;
            }

            int isCustomLogsTable = 0;
            if (string.Compare(databaseGateway.TableName, customLogsTableName, true) == 0)
            {
                isCustomLogsTable = 1;
                nColor--;
            }

            DialogFilter dialogFilter = new DialogFilter(logType, IsSecurityNode(), columnType, databaseGateway.TableName, databaseGateway.IsBackupDatabase, nColor, nFilterType, isCustomLogsTable);
            dialogFilter.ExtTagField = extTagField;

            // A saved dialog result reaches AddNewFilter.
            dialogFilter.OnSaveFilter += new DialogFilter.DelegateSaveFilter(this.AddNewFilter);
            dialogFilter.Filter = new Filter();
            dialogFilter.Filter.Lines = lines;

            // Only a cancelled dialog restores the snapshot, and only when a filter existed. After
            // OK, the live lines keep the find line removed.
            if (dialogFilter.ShowDialog() != DialogResult.OK && liveLines != null)
            {
                databaseGateway.Filter.Lines = liveLines;
            }
        }

        private void OnEditFilter()
        {
            // The parent node's tag, which stays 0 when the selected node is a root.
            int nColor = 0;

            if (columnType == evtColumnType)
            {
                if (treeNavigationPanel.SelectedNode.Parent != null)
                {
                    nColor = (int)treeNavigationPanel.SelectedNode.Parent.Tag;
                }
            }
            else
            {
                if (treeNavigationPanelActivityHistory.SelectedNode.Parent != null)
                {
                    nColor = (int)treeNavigationPanelActivityHistory.SelectedNode.Parent.Tag;
                }
            }

            int isCustomLogsTable = 0;
            if (string.Compare(databaseGateway.TableName, customLogsTableName, true) == 0)
            {
                isCustomLogsTable = 1;
            }

            // Unlike create, edit passes ParentLinesCount and the parent's tag, so the dialog can
            // tell inherited lines from the filter's own. ParentLinesCount already counts a
            // custom log's line, which the dialog adds back as its offset.
            DialogFilter dialogFilter = new DialogFilter(logType, IsSecurityNode(), columnType, databaseGateway.TableName, databaseGateway.IsBackupDatabase, databaseGateway.ParentLinesCount - isCustomLogsTable, nColor, isCustomLogsTable);
            dialogFilter.ExtTagField = extTagField;

            // A saved dialog result reaches UpdateFilter.
            dialogFilter.OnSaveFilter += new DialogFilter.DelegateSaveFilter(this.UpdateFilter);
            // The find line is removed before the clone is taken, so the copy given to the
            // dialog does not hold it; a cancelled dialog puts the snapshot back.
            FilterLineCollection liveLines = crmiGateway.CloneFilterLineCollection(databaseGateway.Filter.Lines, 0);
            if (findResults)
            {
                //Quit find filter
                databaseGateway.Filter.Lines.Lines.RemoveAt(databaseGateway.Filter.Lines.Count - 1);

                if (databaseGateway.Filter.Lines.Count > 0)
                {
                    databaseGateway.Filter.Lines.Lines[0].OpenBracketsCount--;
                    databaseGateway.Filter.Lines.Lines[databaseGateway.Filter.Lines.Count - 1].ClosedBracketsCount--;
                }
            }

            // The dialog gets a copy of the whole filter, already without the find line.
            dialogFilter.Filter = crmiGateway.CloneFilter(databaseGateway.Filter, 0);

            if (dialogFilter.ShowDialog() != DialogResult.OK)
            {
                databaseGateway.Filter.Lines = liveLines;
            }
        }

        private void OnDeleteFilter()
        {
            // No is the default button, so pressing Enter does not delete.
            if (MsgBox.Show(WindowsEventsBrowser.Properties.Resources.DeleteFilterConfirmation, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
            {
                // The filter is deleted from storage before its tree node is removed.
                crmiGateway.DeleteFilter(databaseGateway.Filter);

                TreeNode selectedNode;
                if (columnType == evtColumnType)
                {
                    selectedNode = treeNavigationPanel.SelectedNode;
                    // The parent is selected before the child is removed, so the view reloads the
                    // parent's data. On a root node Parent is null and the next line throws;
                    // treeNavigationPanel_TreeKeyDown checks for this before calling.
                    treeNavigationPanel.SelectedNode = selectedNode.Parent;
                    treeNavigationPanel.SelectedNode.Nodes.Remove(selectedNode);

                    int height = this.navigationControl.Height - this.panelPlaceHolder.Height - this.actionsNavigationPanelActions.Height
                            - this.actionsNavigationPanelCommonTasks.Height - this.actionsNavigationPanelEx.Height - 10;
                    treeNavigationPanel.AutoResize(150, height);
                }
                else
                {
                    selectedNode = treeNavigationPanelActivityHistory.SelectedNode;
                    treeNavigationPanelActivityHistory.SelectedNode = selectedNode.Parent;
                    treeNavigationPanelActivityHistory.SelectedNode.Nodes.Remove(selectedNode);
                }
            }
        }

        private void OnFindEvents()
        {
            if (!toolStripFind.Visible)
            {
                // The earlier column choice is saved before the list is rebuilt from the current
                // column set.
                int nSaveIndex = cbColumn.SelectedIndex;
                cbColumn.Items.Clear();

                List<ColumnHeaderItem> headers = GetColumnHeaders(this.columnType);

                for (int i = 0; i < headers.Count; i++)
                {
                    ColumnHeaderItem item = headers[i];
                    cbColumn.Items.Add(item);

					// For activity history, columns whose Id contains "action" are added and then
					// removed at once, so they are never offered for searching.
					if (columnType == this.actColumnType)
					{   // Skip action columns for Activity History

                    	if (item.Id.Contains("action"))
                    	{
							cbColumn.Items.Remove(item);
						}
					}
				}

				// The earlier column choice is kept across reopenings; if nothing was chosen, or
				// the index is past the end of a shorter list, the first column is used.
				cbColumn.SelectedIndex = (nSaveIndex > 0 && nSaveIndex < cbColumn.Items.Count ? nSaveIndex : 0);

                toolStripFind.Show();
                cbLookFor.Focus();
            }
            else
            {
                // Hiding the find toolbar also leaves find mode through FindClose.
                toolStripFind.Hide();
                FindClose();
            }
        }

        private void FindClose()
        {
            // Does nothing unless a find is active.
            if (findResults)
            {
                findResults = false;

                //Filter find
                databaseGateway.Filter.Lines.Lines.RemoveAt(databaseGateway.Filter.Lines.Count - 1);

                if (databaseGateway.Filter.Lines.Count > 0)
                {
                    databaseGateway.Filter.Lines.Lines[0].OpenBracketsCount--;
                    databaseGateway.Filter.Lines.Lines[databaseGateway.Filter.Lines.Count - 1].ClosedBracketsCount--;
                }

                // The grid is emptied before the query so it asks for no rows while the gateway's
                // data is being replaced.
                dataGridView.RowCount = 0;

                // Events are read with GetTable and activity history with ExecuteSql.
                if (columnType == evtColumnType)
                {
                    databaseGateway.GetTable();
                }
                else
                {
                    databaseGateway.ExecuteSql();
                }

                // findResults is already false, so the title no longer has the find prefix and
                // shows the new count.
                SetViewerTitle();
                // The count goes to 0 and then to ItemCount, so every row is requested again even
                // when the count has not changed.
                dataGridView.RowCount = 0;
                dataGridView.RowCount = databaseGateway.ItemCount;

                if (dataGridView.RowCount == 0)
                {
                    lblNoEvents.Show();
                }
                else
                {
                    lblNoEvents.Hide();
                }

                // The description pane is refreshed from the new data.
                richTextBox.Text = GetDescription();

                dataGridView.Focus();
            }
        }

        private void OnCustomizeView()
        {
            if (!panelCustomizeView.Visible)
            {
                panelCustomizeView.Show();
            }
            else
            {
                panelCustomizeView.Hide();
            }
        }

        private void OnBackupEvents()
        {
            BackupEvents();
        }

        private void OnClearAll()
        {
            try
            {
                // Only the live events database offers the dialog with a backup choice. A backup
                // database or activity history gets a plain yes/no confirmation that clears.
                if (!databaseGateway.IsBackupDatabase && columnType != actColumnType)
                {
                    DialogClearEvents dlg = new DialogClearEvents();

                    if (dlg.ShowDialog() == DialogResult.OK)
                    {
                        // Inside this branch columnType is never actColumnType, so the ternary
                        // always passes treeNavigationPanel.
                        if (dlg.Result == DialogClearEvents.Action.Backup)
                        {
                            BackupAllEvents();
                            RefreshEventsLog(columnType == evtColumnType ? treeNavigationPanel : treeNavigationPanelActivityHistory);
                        }
                        else
                        {
                            // Clear
                            if (dataGridView.RowCount > 0)
                            {
								// The job state is stored in fields so OnSelect can show it again
								// if the user switches pages while clearing runs.
								workInProgress = true;
								workDescription = WindowsEventsBrowser.Properties.Resources.ClearingEvents;
								workProgress = 0;
								workMarquee = true;

								this.Framework.SetStatusBar(workDescription, workProgress, workMarquee);

                                // The cursor, navigation and grid are disabled before the worker
                                // starts, so no other action starts while clearing runs.
                                this.Cursor = Cursors.WaitCursor;
                                navigationControl.Enabled = false;
                                dataGridView.Enabled = false;

                                // The worker gets IsSecurityNode() as its argument. The other
                                // branch always passes false.
                                backgroundWorkerClearEvents.RunWorkerAsync(IsSecurityNode());
                            }
                        }
                    }
                }
                else
                {
                    if (MsgBox.Show(this, WindowsEventsBrowser.Properties.Resources.ConfirmClearAllEvents, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        if (dataGridView.RowCount > 0)
                        {
							workInProgress = true;
							workDescription = WindowsEventsBrowser.Properties.Resources.ClearingEvents;
							workProgress = 0;
							workMarquee = true;

							this.Framework.SetStatusBar(workDescription, workProgress, workMarquee);

                            this.Cursor = Cursors.WaitCursor;
                            navigationControl.Enabled = false;
                            dataGridView.Enabled = false;

                            backgroundWorkerClearEvents.RunWorkerAsync(false);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
            }
        }

        /// <summary>
        /// Label editing starts here. The BeforeLabelEdit handlers cancel it for root nodes, and
        /// AfterLabelEdit checks and saves the name.
        /// </summary>
        private void OnRenameFilter()
        {
            if (columnType == evtColumnType)
            {
                treeNavigationPanel.SelectedNode.BeginEdit();
            }
            else
            {
                treeNavigationPanelActivityHistory.SelectedNode.BeginEdit();
            }
        }

        private void SetViewerTitle()
        {
            // Get Title
            lblViewerTitle.Text = "";

            if (findResults)
            {
                lblViewerTitle.Text += WindowsEventsBrowser.Properties.Resources.FindResults + " ";
            }

            if (columnType == evtColumnType)
            {
                lblViewerTitle.Text += this.treeNavigationPanel.SelectedNode.Text;
            }
            else
            {
                lblViewerTitle.Text += this.treeNavigationPanelActivityHistory.SelectedNode.Text;
            }

            // The count is shown only when a database is configured and the shared static
            // connection is up.
            if (isDatabaseConfigured && DatabaseGateway.IsConnected)
            {
                lblViewerTitle.Text += " " + databaseGateway.ItemCount + " " + WindowsEventsBrowser.Properties.Resources.events;
            }

            if (databaseGateway.IsBackupDatabase)
            {
                lblViewerTitle.Text += " - " + WindowsEventsBrowser.Properties.Resources.BackupDatabase;
            }

            if (!isDatabaseConfigured)
            {
                lblViewerTitle.Text += " (" + WindowsEventsBrowser.Properties.Resources.databaseNotConfigured + ") ";
            }
            else if (!DatabaseGateway.IsConnected)
            {
                lblViewerTitle.Text += " (" + WindowsEventsBrowser.Properties.Resources.dbConnectionInactive + ") ";
            }

			// Set status bar
            if (pluginSelected)
			{
				this.Framework.SetStatusBar((databaseGateway.ItemCount + " " + WindowsEventsBrowser.Properties.Resources.events), -1, false);
			}
        }

        private void treeNavigationPanel_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            // Choosing a node leaves find mode. Clearing the other tree's selection keeps at most
            // one tree selected.
            findResults = false;
            treeNavigationPanelActivityHistory.SelectedNode = null;

            // A root node passes its tag to InitializePlugin. A child node passes its own tag and
            // its ancestors' tags, root first. For example, root 1 > category 5 > node 9 gives
            // InitializeFilter(9, [1, 5]).
            if (e.Node.Parent == null)
            {
                InitializePlugin((int)e.Node.Tag);
            }
            else
            {
                TreeNode tmpNode = e.Node;
                List<int> indexCategories = new List<int>();

                while (tmpNode.Parent != null)
                {
                    tmpNode = tmpNode.Parent;
                    indexCategories.Add((int)tmpNode.Tag);
                }

                indexCategories.Reverse();
                InitializeFilter((int)e.Node.Tag, indexCategories);
            }

            //Show button bar
            lblCreateFilter.Visible = true;
            lblClearAllEvents.Visible = true;
            lblBackupEvents.Visible = true;
            lblEditFilter.Visible = true;
            lblDeleteFilter.Visible = true;

            // Root nodes have depth 0. Creating a filter is allowed only while the depth is below
            // the maximum level; with a maximum of 3, a node at depth 3 disables all three create
            // controls.
            if (GetDeepness() < crmiGateway.GetMaxLevelNumber())
            {
                lblCreateFilter.Enabled = true;
                createFilterToolStripMenuItem1.Enabled = true;
                createAltFilterToolStripMenuItem1.Enabled = true;
            }
            else
            {
                lblCreateFilter.Enabled = false;
                createFilterToolStripMenuItem1.Enabled = false;
                createAltFilterToolStripMenuItem1.Enabled = false;
            }

            actionsNavigationPanelActions.RefreshList();
            actionsNavigationPanelCommonTasks.RefreshList();
        }

        private void treeNavigationPanel_AfterExpand(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            int height = this.navigationControl.Height - this.panelPlaceHolder.Height - this.actionsNavigationPanelActions.Height
                    - this.actionsNavigationPanelCommonTasks.Height - this.actionsNavigationPanelEx.Height - 10;
            treeNavigationPanel.AutoResize(150, height);
        }

        private void treeNavigationPanel_AfterCollapse(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            int height = this.navigationControl.Height - this.panelPlaceHolder.Height - this.actionsNavigationPanelActions.Height
                    - this.actionsNavigationPanelCommonTasks.Height - this.actionsNavigationPanelEx.Height - 10;
            treeNavigationPanel.AutoResize(150, height);
        }

        private void treeNavigationPanel_BeforeLabelEdit(object sender, System.Windows.Forms.NodeLabelEditEventArgs e)
        {
            //Root nodes cannot be renamed
            if (treeNavigationPanel.SelectedNode.Parent == null)
            {
                e.CancelEdit = true;
            }
        }

        private void treeNavigationPanel_AfterLabelEdit(object sender, System.Windows.Forms.NodeLabelEditEventArgs e)
        {
            // e.Label is null when the user cancels the edit.
            if (e.Label != null)
            {
                string newName = e.Label.Trim();

                // The names are compared case-insensitively, so a name that only changes case is
                // ignored.
                if (string.Compare(newName, databaseGateway.Filter.Name, true) != 0)
                {
                    // A name must be non-empty and unique among filters under the parent's tag.
                    if (crmiGateway.ExistFilterName((int)e.Node.Parent.Tag, newName) || newName.Length == 0)
                    {
                        MsgBox.Show(this, WindowsEventsBrowser.Properties.Resources.NameMustBeUnique, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                    else
                    {
                        databaseGateway.Filter.Name = newName;
                        // The find line and its bracket pair are left out of the saved copy; the
                        // shown lines are restored afterwards.
                        FilterLineCollection lines = crmiGateway.CloneFilterLineCollection(databaseGateway.Filter.Lines, 0);
                        if (findResults)
                        {
                            databaseGateway.Filter.Lines.Lines.RemoveAt(databaseGateway.Filter.Lines.Count - 1);
                            if (databaseGateway.Filter.Lines.Count > 0)
                            {
                                databaseGateway.Filter.Lines.Lines[0].OpenBracketsCount--;
                                databaseGateway.Filter.Lines.Lines[databaseGateway.Filter.Lines.Count - 1].ClosedBracketsCount--;
                            }
                        }
                        // Unlike create and edit, the save copy is made with ParentLinesCount as
                        // its argument.
                        Filter filter = crmiGateway.CloneFilter(databaseGateway.Filter, databaseGateway.ParentLinesCount);
                        crmiGateway.UpdateFilter(filter);
                        databaseGateway.Filter.Lines = lines;

                        e.Node.Text = newName;
                        SetViewerTitle();
                    }
                }
            }

            // The edit is always cancelled, so the tree never takes the typed label itself. Only
            // an accepted name reaches the node, through e.Node.Text above; a rejected name leaves
            // the old text.
            e.CancelEdit = true;
        }

        private void treeNavigationPanel_TreeKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete && treeNavigationPanel.SelectedNode.Parent != null)
            {
                OnDeleteFilter();
            }
        }

        private void treeNavigationPanelActivityHistory_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            findResults = false;
            // Clearing the events tree's selection makes IsSecurityNode return false while
            // activity history is shown.
            treeNavigationPanel.SelectedNode = null;

            if (e.Node.Parent == null)
            {
                // The tags are gathered the same way as in treeNavigationPanel_AfterSelect, but
                // the activity history initialisers are called.
                InitializeActivityHistory((int)e.Node.Tag);
            }
            else
            {
                TreeNode tmpNode = e.Node;
                List<int> indexCategories = new List<int>();

                while (tmpNode.Parent != null)
                {
                    tmpNode = tmpNode.Parent;
                    indexCategories.Add((int)tmpNode.Tag);
                }

                indexCategories.Reverse();
                InitializeActivityHistoryFilter((int)e.Node.Tag, indexCategories);
            }

            //Show filter buttons, hide clear and backup buttons
            lblCreateFilter.Visible = true;
            // Clear and backup are hidden for activity history, while the filter actions stay
            // visible.
            lblClearAllEvents.Visible = false;
            lblBackupEvents.Visible = false;
            lblEditFilter.Visible = true;
            lblDeleteFilter.Visible = true;

            if (GetDeepness() < crmiGateway.GetMaxLevelNumber())
            {
                lblCreateFilter.Enabled = true;
                createFilterToolStripMenuItem1.Enabled = true;
                createAltFilterToolStripMenuItem1.Enabled = true;
            }
            else
            {
                lblCreateFilter.Enabled = false;
                createFilterToolStripMenuItem1.Enabled = false;
                createAltFilterToolStripMenuItem1.Enabled = false;
            }

            actionsNavigationPanelActions.RefreshList();
            actionsNavigationPanelCommonTasks.RefreshList();
        }

        private void treeNavigationPanelActivityHistory_BeforeLabelEdit(object sender, System.Windows.Forms.NodeLabelEditEventArgs e)
        {
            //Root nodes cannot be renamed
            if (treeNavigationPanelActivityHistory.SelectedNode.Parent == null)
            {
                e.CancelEdit = true;
            }
        }

        /// <summary>
        /// Always checks the events tree, whatever columnType is. It climbs to the root and returns
        /// true only when the root's tag is 1. With no selection it returns false.
        /// </summary>
        private bool IsSecurityNode()
        {
            TreeNode selectedNode = treeNavigationPanel.SelectedNode;

            if (selectedNode != null)
            {
                while (selectedNode.Parent != null)
                {
                    selectedNode = selectedNode.Parent;
                }

                if ((int)selectedNode.Tag == 1)
                {
                    return true;
                }
            }

            return false;
        }

        private void GetDescriptionLocation()
        {
            // Stored values 0, 1 and 2 check the none, right and bottom radio buttons. Any other
            // value leaves the buttons as they are.
            switch (crmiGateway.GetDescriptionLocation(moduleName))
            {
                case 0:
                    radioNoDescription.Checked = true;
                    break;
                case 1:
                    radioDescriptionRight.Checked = true;
                    break;
                case 2:
                    radioDescriptionBottom.Checked = true;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Counts the parent links from the live tree's selected node up to its root. A root node
        /// gives 0 and no selection also gives 0.
        /// </summary>
        private int GetDeepness()
        {
            TreeNode tmpNode = null;

            if (columnType == evtColumnType)
            {
                tmpNode = treeNavigationPanel.SelectedNode;
            }
            else
            {
                tmpNode = treeNavigationPanelActivityHistory.SelectedNode;
            }

            int i = 0;
            if (tmpNode != null)
            {
                while (tmpNode.Parent != null)
                {
                    tmpNode = tmpNode.Parent;
                    i++;
                }
            }
            return i;
        }

        private void SetColorFilterValue()
        {
            // The value box is filled only when the customize panel is shown in colour mode and
            // exactly one row is selected.
            if (panelCustomizeView.Visible && btnColors.Checked)
            {
                if (dataGridView.SelectedRows.Count == 1)
                {
                    int index = dataGridView.SelectedRows[0].Index;
                    // The row's data is made available before its text is read.
                    databaseGateway.EnsureItemExist(index);

                    if (columnType == evtColumnType)
                    {
                        // The colour column combo starts at 0 while column indexes start at 1. For
                        // example, entry 2 reads column 3.
                        edValue.Text = RetriveVirtualItemText(index, cbColumnColor.SelectedIndex + 1);
                    }
                    else
                    {
                        edValue.Text = RetriveActivityHistoryItemText(index, cbColumnColor.SelectedIndex + 1);
                    }
                }
            }
        }

        private void SetColorFilterOperator(string fieldName)
        {
            cbOperator.Items.Clear();

            // Date, time and event id get the comparison operators. Type, alert level, security
            // level and work-hours get only Equal. Every other field gets the text operators.
            switch (fieldName)
            {
                case "event_date":
                    cbOperator.Items.Add(WindowsEventsBrowser.Properties.Resources.Equal);
                    cbOperator.Items.Add(WindowsEventsBrowser.Properties.Resources.NotEqual);
                    cbOperator.Items.Add(WindowsEventsBrowser.Properties.Resources.LessThan);
                    cbOperator.Items.Add(WindowsEventsBrowser.Properties.Resources.GreaterThan);
                    break;
                case "event_time":
                    cbOperator.Items.Add(WindowsEventsBrowser.Properties.Resources.Equal);
                    cbOperator.Items.Add(WindowsEventsBrowser.Properties.Resources.NotEqual);
                    cbOperator.Items.Add(WindowsEventsBrowser.Properties.Resources.LessThan);
                    cbOperator.Items.Add(WindowsEventsBrowser.Properties.Resources.GreaterThan);
                    break;
                case "eventid":
                    cbOperator.Items.Add(WindowsEventsBrowser.Properties.Resources.Equal);
                    cbOperator.Items.Add(WindowsEventsBrowser.Properties.Resources.NotEqual);
                    cbOperator.Items.Add(WindowsEventsBrowser.Properties.Resources.LessThan);
                    cbOperator.Items.Add(WindowsEventsBrowser.Properties.Resources.GreaterThan);
                    break;
                case "type":
                    cbOperator.Items.Add(WindowsEventsBrowser.Properties.Resources.Equal);
                    break;
                case "pc_alert_level":
                    cbOperator.Items.Add(WindowsEventsBrowser.Properties.Resources.Equal);
                    break;
                case "pc_security_level":
                    cbOperator.Items.Add(WindowsEventsBrowser.Properties.Resources.Equal);
                    break;
                case "in_work_hours":
                    cbOperator.Items.Add(WindowsEventsBrowser.Properties.Resources.Equal);
                    break;
                default:
                    cbOperator.Items.Add(WindowsEventsBrowser.Properties.Resources.Equal);
                    cbOperator.Items.Add(WindowsEventsBrowser.Properties.Resources.NotEqual);
                    cbOperator.Items.Add(WindowsEventsBrowser.Properties.Resources.Like);
                    cbOperator.Items.Add(WindowsEventsBrowser.Properties.Resources.Contains);
                    break;
            }
            // Equal is first in every branch, so it becomes the default choice.
            cbOperator.SelectedIndex = 0;
        }

        /// <summary>
        /// Reads whether multiple row selection is enabled
        /// <returns>
        /// true - multiselect is enabled
        /// false - multiselect is disabled or could not be read
        /// </returns>
        /// </summary>
        private bool GetGridSelectionMode()
        {
            try
            {
                selmcrmi.Settings crmiSettings = new selmcrmi.Settings();
                crmiSettings.SetModule("eventsbrowser");

                // Only "1", compared case-insensitively, turns multi-selection on. Any other value
                // turns it off.
                return (String.Compare(crmiSettings.GetString("multiselect"), "1", true) == 0 ? true : false);
            }
            catch (Exception ex)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Warning, "Exception: {0}", ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Launches selected topic in the help file
        /// </summary>
        /// <param name="topicId"></param>
        private void LaunchHelp(string topicId)
        {
            // The Convert.ToInt32 call only tests the format; its result is not used. A null
            // topicId converts to 0 and so counts as numeric.
            bool isNumeric = true;

            //Check if topicId is a number
            try
            {
                int helpTopicId = System.Convert.ToInt32(topicId);
            }
            catch
            {
                isNumeric = false;
            }

            if (isNumeric)
            {
                //Topic id is refered  by its id number (numeric) - alias was not found in help file
                Help.ShowHelp(this, this.helpFile, HelpNavigator.TopicId, topicId);
            }
            else
            {
                //Topic id is refered by its alias
                Help.ShowHelp(this, this.helpFile, topicId);
            }
        }

        /// <summary>
        /// Loads help topic alias and help file from xml file
        /// </summary>
        private void LoadHelpTopics()
        {
            selmcrmi.GlobalConfig globalConfig = new selmcrmi.GlobalConfig();
            // The help settings XML sits in the data folder. The help file path read from it is
            // relative to the home folder.
            string filePath = globalConfig.DataFolder + @"\toolcfg_helpTopics.xml";

            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, external references in the XML are not fetched.
            xmlDoc.XmlResolver = null;

            try
            {

                xmlDoc.Load(filePath);

                this.helpFile = globalConfig.HomeFolder + GetHelpTopicValue(xmlDoc, "HelpFile");
                this.topicId = GetHelpTopicValue(xmlDoc, "WindowsBrowserTopicId");

            }
            catch (Exception ex)
            {
                // A load or parse failure is only logged, and helpFile and topicId keep their
                // earlier values.
                LANDETROLog.LogError(ex.Message);
            }


        }

        /// <summary>
        /// Gets topic alias requested from xml document
        /// </summary>
        /// <param name="xmlDoc"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        private string GetHelpTopicValue(XmlDocument xmlDoc, string name)
        {
            // The XPath takes the first child of the HelpTopics root with the given name. If no
            // such element exists, an empty string is returned.
            XmlNode node = xmlDoc.SelectSingleNode("/HelpTopics/" + name);

            if (node != null)
            {
                return node.InnerText;
            }
            return "";
        }

    }
}

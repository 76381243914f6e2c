/*
 * Presents syslog events stored in a database as a page with a tree of logs and saved filters, a
 * virtual-mode grid, a description pane and a customise panel for columns and colour rules.
 * Selecting a tree node builds a filter in databaseGateway from that node and its ancestors.
 * backgroundWorkerGetData then loads the table, and its completion handler sizes the grid, whose
 * CellValueNeeded handler pulls each cell from databaseGateway on demand. Settings, filters,
 * column layout and colour rules are read and saved through crmiGateway. Clear, delete, export and
 * connection refresh each run on their own background worker, coordinated with the status bar,
 * page switching and the find toolbar through the shared fields workInProgress, closing and
 * findResults.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Text;
using System.Xml;
using CalvaTro;
using CalvaTro.UI;
using GarreNo;
using LogBrowsersUtils;
using LogBrowsersUtils.Dialogs;
using selmcrmi;
using selmcrmi.DbStructure;
using static selmcrmi.FiltersSettings;
using FilterModuleWrapper;
using ODBCModuleWrapper;
using CommonUtils;

namespace SyslogEventsBrowser
{
	[Page()]
	public partial class SyslogEventsBrowserView : PageControl
	{
		/// <summary>
		/// Holds the active table name, filter, sort state and loaded rows. Grid cells, find, sort,
		/// backup and the background workers all read or change this one instance.
		/// </summary>
		private DatabaseGateway databaseGateway;
		/// <summary>
		/// Reads and writes stored settings: the log list, filters, column headers, colour rules,
		/// the description layout, and conversions between field names, values and display text.
		/// </summary>
		private CrmiGateway crmiGateway;
		private LogType logType;
		private LogTableInfo logTableInfo;
		/// <summary>
		/// Group id under which column headers and colour filters are stored. It is set to the
		/// syslog LogType value on load and passed to every header and colour-filter call.
		/// </summary>
		private int columnType;
		private Hashtable descriptionsTable;
		/// <summary>
		/// Colour rules in match priority order. GetItemColor returns the colour of the first rule
		/// in this list that matches a row.
		/// </summary>
		private List<FilterWr> colorFiltersList;
		/// <summary>
		/// Grid index of the last column the user sorted, or -1 before any sort. Only indexes 1 to
		/// Count-2 are data columns.
		/// </summary>
		private int sortedColumnIndex;
		/// <summary>
		/// True while the last filter line is a search line added by btnFind_Click. Every path that
		/// saves or edits the filter removes that line and its bracket pair first, and FindClose
		/// undoes the search.
		/// </summary>
		private bool findResults;
		/// <summary>
		/// Caches a positive answer from crmiGateway. Once true, it is only set again by the
		/// connection refresh worker.
		/// </summary>
		private bool isDatabaseConfigured;
		/// <summary>
		/// workInProgress, workDescription, workProgress and workMarquee remember the status bar
		/// state of a running clear, delete or export. OnSelect shows that state again when the
		/// user returns to this page.
		/// </summary>
		private bool workInProgress;
		private string workDescription;
		private int workProgress;
		private bool workMarquee;
		/// <summary>
		/// True while this page is the selected one. Progress handlers and SetViewerTitle write to
		/// the shared status bar only then.
		/// </summary>
		private bool pluginSelected;
		/// <summary>
		/// Set by OnClose. The export and delete loops stop when they see it, and the completion
		/// handlers skip all UI work.
		/// </summary>
		private bool closing;

		public SyslogEventsBrowserView()
		{
			InitializeComponent();
		}

        /// <summary>
        /// Handles requests from other pages. Only the method name "refreshConnection" (compared
        /// case-insensitively) is acted on, and a request that arrives while a refresh is running
        /// is dropped, not queued. It always returns null.
        /// </summary>
        public override object OnRequest(string senderId, string method, params object[] list)
        {
            try
            {
                if (string.Compare(method, "refreshConnection", true) == 0)
                {
                    if (!backgroundWorkerRefreshConnection.IsBusy)
                    {
                        backgroundWorkerRefreshConnection.RunWorkerAsync();
                    }
                }
            }
            catch (Exception ex)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
            }
            return null;
        }

		public override void OnSelect()
		{
			try
			{
				// Availability is re-read on each selection, so it can change while the page stays
				// open. When it is false, a local web page replaces the viewer and navigation is
				// disabled.
				isPluginAvailable = IsPluginAvailable();
				if (!isPluginAvailable)
				{
					// localPath is loaded only once; it stays empty until LoadExtraInfo finds a
					// path.
					if (string.IsNullOrEmpty(localPath))
					{
						LoadExtraInfo();
					}
					panelTop.Hide();
					panelMain.Hide();
					webBrowser.Show();
					webBrowser.Navigate(localPath);
					navigationControl.Enabled = false;
				}
				else
				{
					webBrowser.Hide();
					panelTop.Show();
					panelMain.Show();
					navigationControl.Enabled = true;

					pluginSelected = true;
					// While a clear, delete or export still runs, its status text is shown again
					// and the grid is not reloaded under it.
					if (workInProgress)
					{
						Framework.SetStatusBar(workDescription, workProgress, workMarquee);
					}
					else
					{
						// Setting the node to null and then back raises AfterSelect again, which
						// reloads the selected log or filter with current data.
						TreeNode selectedNode = treeNavigationPanel.SelectedNode;
						treeNavigationPanel.SelectedNode = null;
						treeNavigationPanel.SelectedNode = selectedNode;
					}
				}
			}
			catch (Exception ex)
			{
				LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
			}
		}

		public override void OnLeave()
		{
			try
			{
				// Stops progress handlers from writing to the status bar, which other pages also
				// use, and clears it.
				pluginSelected = false;
				Framework.SetStatusBar("", -1, false);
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
				// The DoWork code of the workers checks closing, not CancellationPending, so this
				// flag is what ends the export and delete loops; CancelAsync only sets the
				// cancellation request on each busy worker.
				closing = true;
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

		private void SyslogEventsBrowserView_Load(object sender, EventArgs e)
		{
			try
			{
				// The order of setup matters. The gateways must exist before the tree, column
				// headers and colour filters are loaded through them, and the tree must be filled
				// before its first node is selected.
				dataGridView.MultiSelect = GetGridSelectionMode();
				findResults = false;
				sortedColumnIndex = -1;
				// The same LogType value also serves as the column type key for headers and colour
				// filters.
				columnType = (int)LogType.Syslog;
				logType = LogType.Syslog;
				descriptionsTable = new Hashtable();
				colorFiltersList = new List<FilterWr>();
				databaseGateway = new DatabaseGateway(false, false);
				crmiGateway = new CrmiGateway(logType);

				actionsNavigationPanelActions.RefreshList();
				actionsNavigationPanelCommonTasks.RefreshList();
				LoadAllLogs(logType, treeNavigationPanel);
				// The tree gets whatever height is left in the navigation control after the
				// placeholder, the three action panels and a 10 pixel margin. For example, a 600
				// pixel control with panels of 40, 100, 80 and 60 pixels leaves 310. The same
				// formula is repeated wherever the tree or its surroundings change size.
				int height = navigationControl.Height - panelPlaceHolder.Height - actionsNavigationPanelActions.Height - actionsNavigationPanelCommonTasks.Height - actionsNavigationPanelEx.Height - 10;
				treeNavigationPanel.AutoResize(150, height);
				
				CreateDescriptionTable();
				LoadColorFilters();
				LoadColumnHeaders(columnType);
				// No column is sorted yet, since sortedColumnIndex is -1, so no sort glyph is
				// drawn here.
				SetColumnHeaderImage(databaseGateway.SortAscending);

				// Selecting the first log raises AfterSelect, which starts the first data load.
				treeNavigationPanel.SelectedNode = treeNavigationPanel.Nodes[0];
				toolStripFind.Renderer = new SysRenderer();

				GetDescriptionLocation();
				// Restores the saved splitter position. GetDescriptionLocation has already applied
				// the saved orientation through the radio buttons' handlers.
				splitContainer.SplitterDistance = crmiGateway.GetDescriptionPanelSize(moduleName);

				LANDETROLog.LogEntry(LANDETROLogType.Info, "Load complete on Syslog Events Browser plugin");
			}
			catch (Exception ex)
			{
				LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
			}
		}


        /// <summary>
        /// Asks crmiGateway only until it answers true once; a false answer is asked again on the
        /// next node selection.
        /// </summary>
        private bool VerifyDatabaseSettings()
        {
            if (!isDatabaseConfigured)
            {
                isDatabaseConfigured = crmiGateway.IsDatabaseConfigured();
            }
            return isDatabaseConfigured;
        }

		/// <summary>
		/// Turning actions off always applies. Turning them on leaves the filter menu's
		/// create-filter item and both backup items off if they were already off, because those
		/// items are switched off elsewhere: by the tree depth check in AfterSelect and while the
		/// backup database is shown.
		/// </summary>
		private void SetContextMenuActions(bool value)
		{
			createFilterToolStripMenuItem.Enabled = value;

			if (!value || createFilterToolStripMenuItem1.Enabled)
			{
				createFilterToolStripMenuItem1.Enabled = value;
			}
			clearAllEventsToolStripMenuItem.Enabled = value;
			clearAllEventsToolStripMenuItem1.Enabled = value;

			if (!value || backupEventsToolStripMenuItem.Enabled)
			{
				backupEventsToolStripMenuItem.Enabled = value;
				backupEventsToolStripMenuItem1.Enabled = value;
			}

			findEventsToolStripMenuItem.Enabled = value;
			findEventsToolStripMenuItem1.Enabled = value;
			exportListToolStripMenuItem.Enabled = value;
			exportListToolStripMenuItem1.Enabled = value;
			deleteFilterToolStripMenuItem.Enabled = value;
			renameToolStripMenuItem.Enabled = value;
			editFilterToolStripMenuItem.Enabled = value;
		}

		/// <summary>
		/// Shows a whole log with no filter. It resets the gateway's filter and parent line count,
		/// points the gateway at the log's table and starts the background load with the tree as
		/// the control to refocus. Without database settings, it only updates the title and
		/// disables the actions and the grid.
		/// </summary>
		private void InitializePlugin(int id)
		{
			try
			{
                treeNavigationPanel.TreeContextMenu = contextMenuStripNode;
                if (VerifyDatabaseSettings())
                {
                    logTableInfo = crmiGateway.GetLogTablesInfo(id);
                    databaseGateway.Filter = null;
                    databaseGateway.ParentLinesCount = 0;
                    databaseGateway.TableName = logTableInfo.TableName;

                    Cursor = Cursors.WaitCursor;
                    // Setting RowCount to 0 empties the virtual grid so no cell is requested from
                    // the old table during the load. The grid and navigation stay disabled until
                    // backgroundWorkerGetData_RunWorkerCompleted.
                    dataGridView.RowCount = 0;
                    navigationControl.Enabled = false;
                    dataGridView.Enabled = false;

                    // A selection made while a load is already running starts no new load.
                    if (!backgroundWorkerGetData.IsBusy)
                    {
                        backgroundWorkerGetData.RunWorkerAsync(treeNavigationPanel);
                    }

                    // A log root has no saved filter that could be edited or deleted.
                    lblEditFilter.Enabled = false;
                    lblDeleteFilter.Enabled = false;
                    SetContextMenuActions(true);
                    // The find toolbar is hidden because AfterSelect has already cleared the
                    // search state.
                    toolStripFind.Hide();
                }
                else
                {
                    SetViewerTitle();

                    actionsNavigationPanelActions.Enabled = false;
                    actionsNavigationPanelCommonTasks.Enabled = false;
                    dataGridView.Enabled = false;
                    SetContextMenuActions(false);
                }
			}
			catch (Exception ex)
			{
				LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
			}
		}

		/// <summary>
		/// Builds the filter for a saved filter node. parentsId holds the root log id first, then
		/// each ancestor filter id down to the node's parent. Ancestor lines come first and are
		/// counted in ParentLinesCount, which lets later edits tell the inherited lines from the
		/// node's own lines.
		/// </summary>
		private void InitializeFilter(int id, List<int> parentsId)
		{
			try
			{
                treeNavigationPanel.TreeContextMenu = contextMenuStripFilterNode;
                if (VerifyDatabaseSettings())
                {
                    FilterLineCollection filterLines = new FilterLineCollection();
                    // Index 0 is the log id, so ancestor filters start at index 1. Each ancestor's
                    // lines are wrapped in one bracket pair to keep that ancestor's logic grouped.
                    for (int i = 1; i < parentsId.Count; i++)
                    {
                        int l = filterLines.Lines.Count;
                        List<FilterLine> lines = crmiGateway.GetFilterLines(parentsId[i]).Lines;
                        for (int j = 0; j < lines.Count; j++)
                        {
                            filterLines.Add(lines[j]);
                        }

                        // An ancestor with no lines adds no brackets.
                        if (filterLines.Lines.Count > l)
                        {
                            filterLines.Lines[l].OpenBracketsCount += 1;
                            filterLines.Lines[filterLines.Lines.Count - 1].ClosedBracketsCount += 1;
                        }
                    }

                    // With two or more ancestor filters, the whole inherited part gets one more
                    // pair. Example: log R, filter A with 2 lines, filter B with 1 line, node C.
                    // parentsId is [R, A, B], A's lines become (a1 a2) and B's line becomes (b1).
                    // The outer pair then gives ((a1 a2)(b1)), ParentLinesCount is 3, and C's own
                    // lines follow from index 3.
                    if (filterLines.Lines.Count > 0 && parentsId.Count > 2)
                    {
                        filterLines.Lines[0].OpenBracketsCount += 1;
                        filterLines.Lines[filterLines.Lines.Count - 1].ClosedBracketsCount += 1;
                    }
                    databaseGateway.ParentLinesCount = filterLines.Count;

                    // Every filter node shows events from its root log's table.
                    logTableInfo = crmiGateway.GetLogTablesInfo(parentsId[0]);
                    databaseGateway.TableName = logTableInfo.TableName;

                    Filter filter = crmiGateway.GetFilter(id);
                    databaseGateway.Filter = filter;
                    for (int k = 0; k < filter.Lines.Count; k++)
                    {
                        filterLines.Add(filter.Lines.Lines[k]);
                    }
                    // The fetched filter keeps its own name and id, but its lines are replaced by
                    // the inherited lines followed by its own.
                    databaseGateway.Filter.Lines = filterLines;

                    Cursor = Cursors.WaitCursor;
                    dataGridView.RowCount = 0;
                    navigationControl.Enabled = false;
                    dataGridView.Enabled = false;

                    if (!backgroundWorkerGetData.IsBusy)
                    {
                        backgroundWorkerGetData.RunWorkerAsync(treeNavigationPanel);
                    }

                    lblEditFilter.Enabled = true;
                    lblDeleteFilter.Enabled = true;
                    toolStripFind.Hide();
                }
                else
                {
                    SetViewerTitle();

                    actionsNavigationPanelActions.Enabled = false;
                    actionsNavigationPanelCommonTasks.Enabled = false;
                    dataGridView.Enabled = false;
                    SetContextMenuActions(false);
                }
			}
			catch (Exception ex)
			{
				LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
			}
		}

		/// <summary>
		/// Switches to another filter while keeping the inherited lines already in the gateway. The
		/// lines from ParentLinesCount onward are dropped and replaced by the new filter's own
		/// lines.
		/// </summary>
		private void InitializeFilter(int id)
		{
			try
			{
				treeNavigationPanel.TreeContextMenu = contextMenuStripFilterNode;
				Filter filter = crmiGateway.GetFilter(id);

				if (databaseGateway.ParentLinesCount > 0)
				{
                    FilterLineCollection lines = databaseGateway.Filter.Lines;
                    // Removing from the end keeps the lower indexes valid during deletion.
                    for (int i = lines.Lines.Count - 1; i >= databaseGateway.ParentLinesCount; i--)
                    {
                        lines.Lines.RemoveAt(i);
                    }
                    
                    for (int j = 0; j < filter.Lines.Count; j++)
                    {
                        lines.Add(filter.Lines.Lines[j]);
                    }

                    filter.Lines = lines;
				}
				databaseGateway.Filter = filter;

                dataGridView.RowCount = 0;
                databaseGateway.GetTable();

				Cursor = Cursors.WaitCursor;
				dataGridView.RowCount = 0;
				navigationControl.Enabled = false;
				dataGridView.Enabled = false;

				if (!backgroundWorkerGetData.IsBusy)
				{
					backgroundWorkerGetData.RunWorkerAsync(treeNavigationPanel);
				}

				lblEditFilter.Enabled = true;
				lblDeleteFilter.Enabled = true;
				toolStripFind.Hide();
			}
			catch (Exception ex)
			{
				LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
			}
		}

		/// <summary>
		/// Adds a node for each viewer filter stored under the parent's Tag id, then recurses. Each
		/// filter's id serves as the group id of its children, so the tree depth follows the stored
		/// nesting.
		/// </summary>
		private void LoadFilterByParent(TreeNode parentTreeNode)
		{
			try
			{
                ArrayList filters = crmiGateway.GetViewerFiltersByGroupId((int)parentTreeNode.Tag);
                // The list is walked from its last entry, so the nodes appear in the reverse of
                // the returned order.
                for (int i = filters.Count - 1; i >= 0; i--)
				{
                    Filter filter = (Filter)filters[i];
                    TreeNode filterTreeNode = new TreeNode(filter.Name);
                    filterTreeNode.ToolTipText = filter.Description;
                    filterTreeNode.Tag = filter.Id;
                    // In imageList, image index 1 marks filter nodes and index 0 marks log roots.
                    filterTreeNode.ImageIndex = 1;
                    filterTreeNode.SelectedImageIndex = 1;
                    parentTreeNode.Nodes.Add(filterTreeNode);
					LoadFilterByParent(filterTreeNode);
				}
			}
			catch (Exception ex)
			{
				LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
			}
		}

        /// <summary>
        /// Creates one root node per log, tagged with the log's id for InitializePlugin, then fills
        /// that node's filter subtree and expands it.
        /// </summary>
        private void LoadAllLogs(LogType logType, TreeNavigationPanel tree)
		{
			try
			{
				ArrayList logs = crmiGateway.GetLogsInfo(logType);
                for (int i = 0; i < logs.Count; i++)
				{
                    LogTableInfo logTableInfo = (LogTableInfo)logs[i];
                    TreeNode logTreeNode = new TreeNode(logTableInfo.DisplayString);
                    logTreeNode.ToolTipText = logTreeNode.Text;
                    logTreeNode.Tag = logTableInfo.Id;
                    logTreeNode.ImageIndex = 0;
                    logTreeNode.SelectedImageIndex = 0;
                    tree.Nodes.Add(logTreeNode);
					LoadFilterByParent(logTreeNode);
					tree.Nodes[i].Expand();
				}
			}
			catch (Exception ex)
			{
				LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
			}
		}

		private void SetColumnHeaderImage(bool sortedAscending)
		{
			// Only data columns carry a glyph: index 0 is the icon column and the last index is
			// the fill column. The glyph is therefore drawn only for indexes 1 to Count-2, after
			// every other data column is reset.
			if ((sortedColumnIndex > 0) && (sortedColumnIndex < dataGridView.Columns.Count - 1))
			{
				for (int i = 1; i < dataGridView.Columns.Count - 1; i++)
				{
					dataGridView.Columns[i].HeaderCell.SortGlyphDirection = SortOrder.None;
				}
				dataGridView.Columns[sortedColumnIndex].HeaderCell.SortGlyphDirection = sortedAscending ? SortOrder.Ascending : SortOrder.Descending;
			}
		}

		/// <summary>
		/// Clicking the sorted column again flips the direction, while clicking another column
		/// sorts it ascending. The sort takes effect through a background reload that refocuses the
		/// grid.
		/// </summary>
		private void SortDataGridView(int columnIndex)
		{
		    sortedColumnIndex = columnIndex;
			string columnName = crmiGateway.GetFieldName(dataGridView.Columns[columnIndex].HeaderText);
			
			// Sorting by DATE also orders by TIME, so events on the same day stay in time order.
			// The combined name is what SortingColumn holds and what the next click compares
			// against.
			if (string.Compare(columnName, "DATE", false) == 0)
			{
				columnName = "DATE,TIME";
			}

			if ((databaseGateway.IsSorted) && columnName.Equals(databaseGateway.SortingColumn))
			{
				databaseGateway.SortAscending = !databaseGateway.SortAscending;
			}
			else
			{
				databaseGateway.SortAscending = true;
			}
			databaseGateway.IsSorted = true;
			databaseGateway.SortingColumn = columnName;

			Cursor = Cursors.WaitCursor;
			navigationControl.Enabled = false;
			dataGridView.Enabled = false;

			if (!backgroundWorkerGetData.IsBusy)
			{
				backgroundWorkerGetData.RunWorkerAsync(dataGridView);
			}
		}

		/// <summary>
		/// Rebuilds the grid columns in a fixed layout: the designer's icon column at index 0, one
		/// text column per stored header at indexes 1 to n, and an unsortable fill column last.
		/// Much of this class relies on that layout, mapping header item i to grid column i+1 and
		/// skipping the first and last columns.
		/// </summary>
		private void LoadColumnHeaders(int columnType)
		{
			try
			{
				DataGridViewColumn imageColumn = dataGridView.Columns[0];
				dataGridView.Columns.Clear();
				dataGridView.Columns.Add(imageColumn);


				List<ColumnHeaderItem> columnHeaders = crmiGateway.GetColumnHeaderList(columnType);
				for (int i = 0; i < columnHeaders.Count; i++)
				{
					ColumnHeaderItem headerItem = columnHeaders[i];
					DataGridViewTextBoxColumn textColumn = new DataGridViewTextBoxColumn();
					textColumn.HeaderText = headerItem.Text;
					textColumn.DisplayIndex = headerItem.Index + 1;
					textColumn.Width = headerItem.Width;
					textColumn.Name = headerItem.Id;
					// The header item is kept in Tag so changes to width, order and visibility can
					// be saved back through crmiGateway.
					textColumn.Tag = headerItem;
					textColumn.Visible = headerItem.Visible;
					dataGridView.Columns.Add(textColumn);
				}

				// The fill column takes the remaining width so the data columns keep their stored
				// widths.
				DataGridViewTextBoxColumn lastColumn = new DataGridViewTextBoxColumn();
				lastColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
				lastColumn.HeaderText = "";
				lastColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
				lastColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
				dataGridView.Columns.Add(lastColumn);
			}
			catch (Exception ex)
			{
				LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
			}
		}

		/// <summary>
		/// Returns null and logs the error when crmiGateway throws.
		/// </summary>
		private List<ColumnHeaderItem> GetColumnHeaders(int columnType)
		{
			try
			{
				return crmiGateway.GetColumnHeaderList(columnType);
			}
			catch (Exception ex)
			{
				LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
				return null;
			}
		}

		/// <summary>
		/// Copies the grid column's current width into its header item and stores it, so widths
		/// survive reloads.
		/// </summary>
		private void SetColumnHeaderWidth(int columnType, int columnIndex)
		{
			try
			{
				DataGridViewColumn column = dataGridView.Columns[columnIndex];
				ColumnHeaderItem headerItem = (ColumnHeaderItem)dataGridView.Columns[columnIndex].Tag;
				headerItem.Width = column.Width;
				crmiGateway.SetColumnHeader(columnType, headerItem);
			}
			catch (Exception ex)
			{
				LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
			}
		}

		private void UpdateColumnHeader(int columnType, ColumnHeaderItem columnHeaderItem)
		{
			crmiGateway.SetColumnHeader(columnType, columnHeaderItem);
		}

		private void PopulateColumnHeadersList()
		{
			// Tag is false while the list is rebuilt, so the ItemChecked and SelectedIndexChanged
			// handlers ignore the events raised by adding checked items. It is set back to true at
			// the end.
			listViewColumns.Tag = false;
			listViewColumns.Items.Clear();
			List<ColumnHeaderItem> columnHeaders = GetColumnHeaders(columnType);
			
			for (int i = 0; i < columnHeaders.Count; i++)
			{
				ColumnHeaderItem columnHeaderItem = columnHeaders[i];
				ListViewItem item = new ListViewItem(columnHeaderItem.Text);
				item.Checked = columnHeaderItem.Visible;
				item.Tag = columnHeaderItem;
				listViewColumns.Items.Add(item);
			}
			listViewColumns.Tag = true;
		}

		/// <summary>
		/// Fills the colour rule column combo in stored header order, so combo index i matches grid
		/// column i+1.
		/// </summary>
		private void PopulateColumnHeadersCombo()
		{
			cbColumnColor.Items.Clear();
			List<ColumnHeaderItem> columnHeaders = GetColumnHeaders(columnType);

			for (int i = 0; i < columnHeaders.Count; i++)
			{
				ColumnHeaderItem columnHeaderItem = columnHeaders[i];
				cbColumnColor.Items.Add(columnHeaderItem.Text);
			}
		}

		private int GetListViewItemImageIndex(string fieldValue)
		{
			switch (fieldValue)
			{
				case "1":
					return 0;
				case "2":
					return 1;
				case "4":
					return 2;
				case "8":
					return 3;
				case "16":
					return 4;
				default:
					return -1;
			}
		}
		
        private void CreateDescriptionTable()
		{
		}
		
		/// <summary>
		/// Builds the text for the description pane. Zero or several selected rows give a fixed
		/// message. A single selected row gives its fields, read from databaseGateway by fixed
		/// field position and joined with labels from the resources.
		/// </summary>
		public string GetDescription()
		{
			try
			{
                string description = "";
                if (dataGridView.SelectedRows.Count == 0)
                {
                    description = Properties.Resources.NoEventSelected;
                }
                else if (dataGridView.SelectedRows.Count > 1)
                {
                    description = Properties.Resources.ManyEventsSelectd;
                }
                else
                {
                    // The row must be loaded in the gateway before its fields are read by
                    // position.
                    databaseGateway.EnsureItemExist(dataGridView.SelectedRows[0].Index);
                    string message = (string)databaseGateway.GetFieldValue(dataGridView.SelectedRows[0].Index, 2);
                    string host = (string)databaseGateway.GetFieldValue(dataGridView.SelectedRows[0].Index, 11);
                    // Facility and severity are read as integers and turned into display text by
                    // crmiGateway.
                    string facility = crmiGateway.GetFacilityDisplayValue((Int32)databaseGateway.GetFieldValue(dataGridView.SelectedRows[0].Index, 4));
                    string severity = crmiGateway.GetSeverityDisplayValue((Int32)databaseGateway.GetFieldValue(dataGridView.SelectedRows[0].Index, 5));
                    string classname = (string)databaseGateway.GetFieldValue(dataGridView.SelectedRows[0].Index, 10);
                    string id = (string)databaseGateway.GetFieldValue(dataGridView.SelectedRows[0].Index, 13);
                    string date = ((DateTime)databaseGateway.GetFieldValue(dataGridView.SelectedRows[0].Index, 6)).ToShortDateString();
                    string time = ((DateTime)databaseGateway.GetFieldValue(dataGridView.SelectedRows[0].Index, 7)).ToLongTimeString();

                    // An empty class name is shown as the not-available text instead of a blank
                    // value.
                    if (string.IsNullOrEmpty(classname))
                    {
                        classname = Properties.Resources.NA;
                    }

                    // Layout: the raw message, a blank line, a heading, then each origin field on
                    // its own tab-indented line.
                    description = Properties.Resources.RawMessage + " " + message + "\n\n";
                    description = description + Properties.Resources.MessageOriginDetails + "\n\t";
                    description = description + Properties.Resources.Date + " " + date + "\n\t";
                    description = description + Properties.Resources.Time + " " + time + "\n\t";
                    description = description + Properties.Resources.SourceComputer + " " + host + "\n\t";
                    description = description + Properties.Resources.Facility + " " + facility + "\n\t";
                    description = description + Properties.Resources.Severity + " " + severity + "\n\t";
                    description = description + Properties.Resources.RuleName + " " + classname + "\n\t";
                    description = description + Properties.Resources.InternalEventId + " " + id;
                }

				return description;
			}
			catch (Exception ex)
			{
				LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
				return "";
			}
		}

		/// <summary>
		/// Creates or reuses a colour rule from the column, operator, value and colour chosen on
		/// the colours panel, and stores it as the first rule.
		/// </summary>
		public void AddColorFilter()
		{
			string fieldName = crmiGateway.GetFieldName(cbColumnColor.Text);
			Filter filter = new Filter();
			filter.Color =  colorBtn.Color.ToArgb();

			FilterLine filterLine = new FilterLine();
			// Not-equal is stored as the Equal operator with NotOperator set.
			if (cbOperator.SelectedItem.Equals(Properties.Resources.NotEqual))
			{
				filterLine.FieldOperator = FieldOperator.Equal;
				filterLine.NotOperator = true;
			}
			else
			{
			    filterLine.FieldOperator = crmiGateway.GetFieldOperatorValue((String)cbOperator.SelectedItem);
			}

			// The typed text is converted into the stored value form. The last argument tells the
			// conversion whether the operator is Contains.
			string fieldValue = crmiGateway.GetFieldValue(fieldName, edValue.Text, filterLine.FieldOperator == FieldOperator.Contains);
			filterLine.DisplayValue = edValue.Text;
			filterLine.FieldName = cbColumnColor.Text;
			filterLine.SqlFieldName = fieldName;
			filterLine.Value = fieldValue;
			filterLine.FieldType = crmiGateway.GetFieldType(fieldName);

			FilterLineCollection lines = new FilterLineCollection();
			lines.Add(filterLine);
			filter.Lines = lines;

			filter.GroupId = columnType;
			filter.IsColor = true;
			// Index 1 puts the new rule first. When crmiGateway reports the rule did not already
			// exist, the current rules are renumbered from 2 in list order; with three existing
			// rules, the new rule is 1 and the others become 2, 3 and 4.
			filter.Index = 1;
            bool existingFilter = false;
            filter.Id = crmiGateway.GetColorFilterId(columnType, filter, out existingFilter);
			// The name ends with the rule's id, so two rules with the same field, operator and
			// value text still get different names.
			filter.Name = filterLine.FieldName + " " + crmiGateway.GetFieldOperatorDisplayValue(filterLine.FieldOperator) + " " + filterLine.DisplayValue + " " + filter.Id;
			crmiGateway.UpdateFilter(filter);

            if (!existingFilter)
            {
                for (int i = 0; i < colorFiltersList.Count; i++)
                {
                    Filter fltr = (Filter)colorFiltersList[i].Tag;
                    fltr.Index = i + 2;
                    crmiGateway.UpdateFilter(fltr);
                }
            }
            // Reloading rebuilds the match objects so the grid repaints with the new rule order.
            LoadColorFilters();
            dataGridView.Refresh();
		}

		/// <summary>
		/// Rebuilds colorFiltersList from the stored rules. Each rule gets its lines loaded and is
		/// wrapped in a FilterWr that does the row matching, with the Filter kept in Tag for its
		/// colour and index.
		/// </summary>
		public void LoadColorFilters()
		{
			try
			{
                colorFiltersList.Clear();
                ArrayList filters = crmiGateway.GetColorFiltersByGroupId(columnType);
                // The stored list is read from its end, so the match priority in colorFiltersList
                // is the reverse of the returned order.
                for (int i = filters.Count - 1; i >= 0; i--)
				{
                    Filter filter = (Filter)filters[i];
                    FilterLineCollection lines = crmiGateway.GetFilterLines(filter.Id);
                    filter.Lines = lines;
                    FilterWr filterWr = new FilterWr();
                    filterWr.CreateNewFilter();
                    filterWr.InitFilter(filter);
                    filterWr.Tag = filter;
                    colorFiltersList.Add(filterWr);
				}

				dataGridView.Refresh();
			}
			catch (Exception ex)
			{
				LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
			}
		}

        /// <summary>
        /// Returns the colour of the first rule in colorFiltersList that matches the row. It
        /// returns black when there are no rules, the index lies outside the loaded items (such as
        /// -1 for the header row), the row cannot be fetched, or no rule matches. It is called for
        /// every painted cell.
        /// </summary>
        private Color GetItemColor(int itemIndex)
        {
            try
            {
                if (colorFiltersList.Count > 0 && itemIndex >= 0 && itemIndex < databaseGateway.ItemCount)
                {
                    ODBCRowWr row = databaseGateway.GetRowAt(itemIndex);
                    if (row != null)
                    {
                        for (int i = 0; i < colorFiltersList.Count; i++)
                        {
                            FilterWr filterWr = colorFiltersList[i];
                            if (filterWr.IsMatch(row))
                            {
                                Color color = Color.FromArgb((int)((Filter)filterWr.Tag).Color);
                                return color;
                            }
                        }
                    }
                }

                return Color.Black;
            }
            catch (Exception ex)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
                return Color.Black;
            }
        }
		
        /// <summary>
        /// Writes a text file with a header line of column captions, then one line per event, each
        /// value followed by two tab characters. It runs on the export worker and uses the gateway
        /// passed in.
        /// </summary>
        private void ExportList(DatabaseGateway dbGateway, string fileName, string[] columnNames, int itemCount)
        {
            try
            {
                StreamWriter sw = new StreamWriter(fileName);
                try
                {
                    for (int i = 0; i < columnNames.Length; i++)
                        sw.Write(columnNames[i] + "\t\t");
                    sw.WriteLine("");

                    // When itemCount is 0, only the header line is written and no percentage is
                    // computed.
                    for (int itemIndex = 0; itemIndex < itemCount; itemIndex++)
                    {
                        if (closing) break;
                        dbGateway.EnsureItemExist(itemIndex);

                        // Reports the percentage done before this item; item 50 of 200 reports 25.
                        backgroundWorkerExportList.ReportProgress(itemIndex * 100 / itemCount, Properties.Resources.ExportEventsListTo + " " + fileName);

                        for (int i = 0; i < columnNames.Length; i++)
                        {
                            if (closing) break;
                            // Each caption is mapped back to its field name, and the value gets
                            // the same display conversion the grid uses.
                            string columnName = crmiGateway.GetFieldName(columnNames[i]);
                            string columnValue = crmiGateway.GetFieldDisplayValue(columnName, dbGateway.GetFieldValue(itemIndex, columnName));
                            // Newlines are removed so every event stays on one line of the file.
                            columnValue = columnValue.Replace("\n", "");
                            sw.Write(columnValue + "\t\t");
                        }

                        sw.WriteLine("");
                    }
                }
                finally
                {
                    // The file is closed and the gateway's session ended even when writing throws
                    // or the loop stops on closing.
                    sw.Close();
                    dbGateway.DestroySession();
                }
            }
            catch (Exception ex)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
            }
        }

		/// <summary>
		/// Runs on backgroundWorkerClearEvents and deletes the records through the object returned
		/// by Clone, not through the gateway the grid reads.
		/// </summary>
		private void ClearEvents()
		{
			DatabaseGateway dg = databaseGateway.Clone();
			dg.DeleteRecords();
		}

		/// <summary>
		/// Backs up the events in the current filter against a cut-off time set by the hours chosen
		/// in the dialog, then shows the progress dialog and reloads. Nothing happens when the grid
		/// is empty.
		/// </summary>
		private void BackupEvents()
		{
			DialogBackupEvents dlg = new DialogBackupEvents();

			if (dlg.ShowDialog() == DialogResult.OK)
			{
				if (dataGridView.RowCount > 0)
                {
                    TimeSpan time = new TimeSpan((Int32)dlg.spinHours.Value, 0, 0);
                    // dt is the cut-off time; 24 hours at 10:00 gives 10:00 on the previous day.
                    DateTime dt = DateTime.Now - time;

                    FilterLineCollection lines;
                    if (databaseGateway.Filter != null)
                    {
                        // The current filter lines are cloned and wrapped in one bracket pair, so
                        // the date lines appended below combine with them as a single unit.
                        lines = crmiGateway.CloneFilterLineCollection(databaseGateway.Filter.Lines, 0);
                        if (lines.Count > 0)
                        {
                            FilterLine l = lines.Lines[0];
                            l.OpenBracketsCount += 1;
                            l = lines.Lines[lines.Count - 1];
                            l.ClosedBracketsCount += 1;
                        }
                    }
                    else
                    {
                        lines = new FilterLineCollection();
                    }

                    // The three lines below compare DATE and TIME with dt. Their brackets open 2,
                    // 2 and 1 and close 1, 1 and 3, five of each, which groups them as ((DATE > d)
                    // ((DATE = d) (TIME > t))), so the same-day DATE test and the TIME test form
                    // one group.
                    FilterLine lastFilterLine = new FilterLine();
                    lastFilterLine.OpenBracketsCount = 2;
                    lastFilterLine.ClosedBracketsCount = 1;
                    lastFilterLine.FieldOperator = FieldOperator.GreaterThan;
                    lastFilterLine.FieldType = FieldType.Date;
                    lastFilterLine.SqlFieldName = "DATE";
                    lastFilterLine.LineLinkOperator = LineLinkOperator.Or;
                    // Dates and times are passed as culture-formatted strings from
                    // ToShortDateString and ToLongTimeString.
                    lastFilterLine.Value = dt.ToShortDateString();
                    lines.Add(lastFilterLine);

                    lastFilterLine = new FilterLine();
                    lastFilterLine.OpenBracketsCount = 2;
                    lastFilterLine.ClosedBracketsCount = 1;
                    lastFilterLine.FieldOperator = FieldOperator.Equal;
                    lastFilterLine.FieldType = FieldType.Date;
                    lastFilterLine.SqlFieldName = "DATE";
                    lastFilterLine.LineLinkOperator = LineLinkOperator.And;
                    lastFilterLine.Value = dt.ToShortDateString();
                    lines.Add(lastFilterLine);

                    lastFilterLine = new FilterLine();
                    lastFilterLine.OpenBracketsCount = 1;
                    lastFilterLine.ClosedBracketsCount = 3;
                    lastFilterLine.FieldOperator = FieldOperator.GreaterThan;
                    lastFilterLine.FieldType = FieldType.Time;
                    lastFilterLine.SqlFieldName = "TIME";
                    lastFilterLine.LineLinkOperator = LineLinkOperator.And;
                    lastFilterLine.Value = dt.ToLongTimeString();
                    lines.Add(lastFilterLine);

					int recordCount = databaseGateway.BackupEvents(lines);
					DialogBackupProgress progressDlg = new DialogBackupProgress(recordCount);
					progressDlg.ShowDialog();
					RefreshEventsLog(treeNavigationPanel);
				}
			}
		}

		/// <summary>
		/// Backs up every event that matches the current filter, or the whole table when there is
		/// no filter, with no time limit. The caller reloads afterwards.
		/// </summary>
		private void BackupAllEvents()
		{
			if (dataGridView.RowCount > 0)
			{
                FilterLineCollection filterLines = null;
                if (databaseGateway.Filter != null)
                {
                    filterLines = databaseGateway.Filter.Lines;
                }
				int recordCount = databaseGateway.BackupEvents(filterLines);
				DialogBackupProgress progressDlg = new DialogBackupProgress(recordCount);
				progressDlg.ShowDialog();
			}
		}

		/// <summary>
		/// sender is the control that gets focus when the load completes. A refresh requested
		/// during a running load is ignored. lblNoEvents stays hidden until the load reports the
		/// new count.
		/// </summary>
		private void RefreshEventsLog(object sender)
		{
			if (!backgroundWorkerGetData.IsBusy)
			{
				Cursor = Cursors.WaitCursor;
				dataGridView.RowCount = 0;
				navigationControl.Enabled = false;
				dataGridView.Enabled = false;
				lblNoEvents.Hide();
				backgroundWorkerGetData.RunWorkerAsync(sender);
			}
		}

        /// <summary>
        /// Deletes the selected rows one by one through the gateway passed in, reporting progress
        /// before each row, and applies the deletions with UpdateData at the end. Returning because
        /// of closing skips UpdateData.
        /// </summary>
        private void DeleteSelectedEvents(DatabaseGateway dbGateway)
        {
            try
            {
                for (int i = 0; i < dataGridView.SelectedRows.Count; i++)
                {
                    if (closing) return;

                    dbGateway.EnsureItemExist(dataGridView.SelectedRows[i].Index, true);
                    // With 4 selected rows the reports are 0, 25, 50 and 75.
                    backgroundWorkerDeleteEvents.ReportProgress(i * 100 / dataGridView.SelectedRows.Count, Properties.Resources.DeletingEvents);
                    dbGateway.DeleteRow(dataGridView.SelectedRows[i].Index);
                }
                dbGateway.UpdateData();
            }
            catch (Exception ex)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
            }
        }

        /// <summary>
        /// Called when the filter dialog saves a new filter. It stores the filter under the
        /// selected node, keeps only the filter's own lines (from parentLinesCount + offset
        /// onward), and adds and selects a tree node for it; the selection raises AfterSelect,
        /// which loads the filtered events. The dialog's handler is then switched to UpdateFilter,
        /// so saving again from the same dialog updates this filter instead of adding another.
        /// </summary>
        private void AddNewFilter(object sender, Filter filter, int parentLinesCount, int offset)
        {
            findResults = false;
            filter.IsViewer = true;
            filter.GroupId = (int)treeNavigationPanel.SelectedNode.Tag;
            crmiGateway.AddFilter(filter);

            FilterLineCollection lines = new FilterLineCollection();
            for (int i = parentLinesCount + offset; i < filter.Lines.Count; i++)
                lines.Add(filter.Lines.Lines[i]);
            crmiGateway.UpdateFilterLines(filter.Id, lines);

            TreeNode n = new TreeNode(filter.Name);
            n.Tag = filter.Id;
            n.ToolTipText = filter.Description;
            n.ImageIndex = 1;
            n.SelectedImageIndex = 1;
            treeNavigationPanel.SelectedNode.Nodes.Add(n);
            treeNavigationPanel.SelectedNode = n;

            int height = navigationControl.Height - panelPlaceHolder.Height - actionsNavigationPanelActions.Height -
                        actionsNavigationPanelCommonTasks.Height - actionsNavigationPanelEx.Height - 10;
            treeNavigationPanel.AutoResize(150, height);

            ((DialogFilter)sender).OnSaveFilter -= AddNewFilter;
            ((DialogFilter)sender).OnSaveFilter += UpdateFilter;
        }

        /// <summary>
        /// Called when the dialog saves an existing filter. It stores a copy without the inherited
        /// lines, renames the node, and rebuilds the combined filter from the node's ancestors. The
        /// ancestor ids are collected upward and then reversed, so parentsId starts with the root
        /// log id, as InitializeFilter expects.
        /// </summary>
        private void UpdateFilter(object sender, Filter filter, int parentLinesCount, int offset)
        {
            findResults = false;
            Filter fltr = crmiGateway.CloneFilter(filter, parentLinesCount + offset);
            crmiGateway.UpdateFilter(fltr);
            treeNavigationPanel.SelectedNode.Text = filter.Name;

            TreeNode n = treeNavigationPanel.SelectedNode;
            List<int> parentsId = new List<int>();
            while (n.Parent != null)
            {
                n = n.Parent;
                parentsId.Add((Int32)n.Tag);
            }

            parentsId.Reverse();
            InitializeFilter((Int32)treeNavigationPanel.SelectedNode.Tag, parentsId);
        }

		/// <summary>
		/// Undoes btnFind_Click. It removes the trailing search line and the bracket pair that
		/// wrapped the earlier lines, reloads synchronously, then updates the title, the empty-list
		/// label and the description. It does nothing when no search is active.
		/// </summary>
		private void FindClose()
		{
			if (findResults)
			{
				findResults = false;
				databaseGateway.Filter.Lines.Lines.RemoveAt(databaseGateway.Filter.Lines.Count - 1);
				if (databaseGateway.Filter.Lines.Count > 0)
				{
                    databaseGateway.Filter.Lines.Lines[0].OpenBracketsCount -= 1;
                    databaseGateway.Filter.Lines.Lines[databaseGateway.Filter.Lines.Count - 1].ClosedBracketsCount -= 1;
				}

				// RowCount goes to 0 before and after the reload so the virtual grid drops its old
				// rows before taking the new count.
				dataGridView.RowCount = 0;
				databaseGateway.GetTable();
				dataGridView.RowCount = 0;
				dataGridView.RowCount = databaseGateway.ItemCount;
				SetViewerTitle();

				if (dataGridView.RowCount == 0)
				{
					lblNoEvents.Show();
				}
				else
				{
					lblNoEvents.Hide();
				}
				richTextBox.Text = GetDescription();
				dataGridView.Focus();
			}
		}

		/// <summary>
		/// Composes the title from the find prefix, the selected node's text, the event count when
		/// connected, a backup marker, and a note when the database is not configured or not
		/// connected. For example, a node "Errors" with 42 events on the main database gives
		/// "Errors", a space, 42 and the events resource text.
		/// </summary>
		private void SetViewerTitle()
		{
			lblViewerTitle.Text = "";
			if (findResults)
			{
				lblViewerTitle.Text += Properties.Resources.FindResults + " ";
			}
			lblViewerTitle.Text += treeNavigationPanel.SelectedNode.Text;

            if (isDatabaseConfigured && DatabaseGateway.IsConnected)
            {
                lblViewerTitle.Text += " " + databaseGateway.ItemCount + " " + Properties.Resources.events;
            }

			if (databaseGateway.IsBackupDatabase)
			{
				lblViewerTitle.Text += " - " + Properties.Resources.BackupDatabase;
			}

            if (!isDatabaseConfigured)
            {
                lblViewerTitle.Text += " (" + Properties.Resources.databaseNotConfigured + ") ";
            } 
            else if (!DatabaseGateway.IsConnected)
            {
                lblViewerTitle.Text += " (" + Properties.Resources.dbConnectionInactive + ") ";
            }

            if (pluginSelected)
            {
                Framework.SetStatusBar(databaseGateway.ItemCount + " " + Properties.Resources.events, -1, false);
            }
		}

		/// <summary>
		/// Applies the stored description position: 0 means none, 1 means right and 2 means bottom.
		/// Setting Checked raises that radio button's CheckedChanged handler, which lays out the
		/// split container. Any other value leaves the designer's choice.
		/// </summary>
		private void GetDescriptionLocation()
		{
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
			}
		}

		/// <summary>
		/// Counts the steps from the selected node up to its root: 0 for a log, 1 for a filter
		/// directly under it, and 0 when nothing is selected.
		/// </summary>
		private int GetDeepness()
		{
			TreeNode node = treeNavigationPanel.SelectedNode;
			int deepness = 0;
			
			if (node != null)
			{
			    while (node.Parent != null)
			    {
			        node = node.Parent;
			        deepness++;
			    }
			}
			return deepness;
		}

		/// <summary>
		/// Maps a grid column's caption to its field name, reads that field of the row from
		/// databaseGateway, and returns its display text trimmed. An exception at any step gives an
		/// empty string.
		/// </summary>
		private String RetriveVirtualItemText(int rowIndex, int columnIndex)
		{
			try
			{
				String columnName = crmiGateway.GetFieldName(dataGridView.Columns[columnIndex].HeaderText);
				object value = databaseGateway.GetFieldValue(rowIndex, columnName);
				string displayValue = crmiGateway.GetFieldDisplayValue(columnName, value);
			    return displayValue.Trim();
            }
            catch (Exception ex)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
                return "";
            }
        }
		
        /// <summary>
        /// Pre-fills the colour rule value with the selected event's text in the chosen column.
        /// This happens only while the colours tab is open and exactly one row is selected; combo
        /// index i maps to grid column i+1.
        /// </summary>
        private void SetColorFilterValue()
        {
            if (panelCustomizeView.Visible && btnColors.Checked &&
                dataGridView.SelectedRows.Count == 1)
            {
                int index = dataGridView.SelectedRows[0].Index;
                databaseGateway.EnsureItemExist(index);
                edValue.Text = RetriveVirtualItemText(index, cbColumnColor.SelectedIndex + 1);
            }
        }

		/// <summary>
		/// Lists the operators offered for a field id: date, time and source_pid get comparison
		/// operators, facility and severity only equality, and all other fields text operators. The
		/// first entry is then selected, so an operator is always chosen.
		/// </summary>
		private void SetColorFilterOperator(String fieldName)
		{
			cbOperator.Items.Clear();
			switch (fieldName)
			{
				case "date":
				    cbOperator.Items.Add(Properties.Resources.Equal);
                    cbOperator.Items.Add(Properties.Resources.NotEqual);
                    cbOperator.Items.Add(Properties.Resources.LessThan);
                    cbOperator.Items.Add(Properties.Resources.GreaterThan);
				    break;
				
				case "time":
				    cbOperator.Items.Add(Properties.Resources.Equal);
                    cbOperator.Items.Add(Properties.Resources.NotEqual);
                    cbOperator.Items.Add(Properties.Resources.LessThan);
                    cbOperator.Items.Add(Properties.Resources.GreaterThan);
				    break;
				
				case "source_pid":
				    cbOperator.Items.Add(Properties.Resources.Equal);
                    cbOperator.Items.Add(Properties.Resources.NotEqual);
                    cbOperator.Items.Add(Properties.Resources.LessThan);
                    cbOperator.Items.Add(Properties.Resources.GreaterThan);
				    break;
				
				case "facility":
				    cbOperator.Items.Add(Properties.Resources.Equal);
				    break;
				
				case "severity":
				    cbOperator.Items.Add(Properties.Resources.Equal);
				    break;
				
				default:
				    cbOperator.Items.Add(Properties.Resources.Equal);
                    cbOperator.Items.Add(Properties.Resources.NotEqual);
                    cbOperator.Items.Add(Properties.Resources.Like);
                    cbOperator.Items.Add(Properties.Resources.Contains);
				    break;
			}
			cbOperator.SelectedIndex = 0;
		}
		
        /// <summary>
        /// Multi-row selection is on only when the "multiselect" value of the "eventsbrowser"
        /// settings module is "1" (compared case-insensitively). A read error gives single
        /// selection.
        /// </summary>
        private bool GetGridSelectionMode()
        {
            try
            {
                selmcrmi.Settings participant = new selmcrmi.Settings();
                participant.SetModule("eventsbrowser");
                String value = participant.GetString("multiselect");
                if (string.Compare(value, "1", true) == 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
                return false;
            }
        }

		/// <summary>
		/// Key under which the description position and the panel size are stored.
		/// </summary>
		private string moduleName = "EventsBrowsers.SyslogEventsBrowser";

		/// <summary>
		/// helpFile and topicId are filled on the first help click by LoadHelpTopics.
		/// </summary>
		private string helpFile = "";

		private string topicId = "";

		/// <summary>
		/// Updated on each OnSelect. The tree selection handler and the data load both check it.
		/// </summary>
		private bool isPluginAvailable = true;

		/// <summary>
		/// Path of the local page shown when the plugin is unavailable.
		/// </summary>
		private string localPath = "";

		#region Actions

		/// <summary>
		/// A topic id that parses as an integer opens as a numeric help topic. Any other text is
		/// passed to ShowHelp as a keyword.
		/// </summary>
		private void LaunchHelp(string topicId)
		{
			bool intValue = true;
			
		    try
			{
				Convert.ToInt32(topicId);
			}
			catch 
			{
				intValue = false;
			}

			if (intValue)
			{
				Help.ShowHelp(this, helpFile, HelpNavigator.TopicId, topicId);
			}
			else
			{
				Help.ShowHelp(this, helpFile, topicId);
			}
		}

		/// <summary>
		/// Reads the help file name and topic id from toolcfg_helpTopics.xml in the data folder and
		/// joins the file name to the home folder. A load failure is logged and leaves both values
		/// unchanged.
		/// </summary>
		private void LoadHelpTopics()
		{
			GlobalConfig config = new GlobalConfig();
			string fileName = config.DataFolder + @"\toolcfg_helpTopics.xml";
			XmlDocument xmlDoc = new XmlDocument();
			try
			{
				xmlDoc.Load(fileName);
				helpFile = config.HomeFolder + GetHelpTopicValue(xmlDoc, "HelpFile");
				topicId = GetHelpTopicValue(xmlDoc, "SyslogBrowserTopicId");
			}
			catch (Exception ex)
			{
				LANDETROLog.LogError(ex.Message);
			}
		}

		/// <summary>
		/// Returns the text of the /HelpTopics/ child element with the given name, or an empty
		/// string when it is absent.
		/// </summary>
		private string GetHelpTopicValue(XmlDocument xmlDoc, string name)
		{
			XmlNode node = xmlDoc.SelectSingleNode("/HelpTopics/" + name);
			if (node != null)
			{
				return node.InnerText;
			}
			return "";
		}

		/// <summary>
		/// Reads the boolean shared object "licHasSyslog" from the framework. A missing object or a
		/// read error counts as unavailable.
		/// </summary>
		private bool IsPluginAvailable()
		{
			try
			{
				return ((Framework.GetSharedObject("licHasSyslog") != null) ? (bool)Framework.GetSharedObject("licHasSyslog") : false);
			}
			catch (Exception ex)
			{
				LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
			}
			return false;
		}

		/// <summary>
		/// Builds localPath from the LogBrowsersSyslogLocalPath element of toolcfg_extraInfo.xml,
		/// under the Templates folder in the data folder. On failure localPath stays empty, and
		/// OnSelect tries again next time.
		/// </summary>
		private void LoadExtraInfo()
		{
			GlobalConfig config = new GlobalConfig();
			string fileName = config.DataFolder + @"\toolcfg_extraInfo.xml";
			XmlDocument xmlDoc = new XmlDocument();
			try
			{
				xmlDoc.Load(fileName);
				localPath = config.DataFolder + "\\Templates\\" + GetExtraInfoValue(xmlDoc, "LogBrowsersSyslogLocalPath");
			}
			catch (Exception ex)
			{
				LANDETROLog.LogError(ex.Message);
			}
		}

		private string GetExtraInfoValue(XmlDocument xmlDoc, string name)
		{
			XmlNode node = xmlDoc.SelectSingleNode("/ExtraInfo/" + name);
			if (node != null)
			{
				return node.InnerText;
			}
			return "";
		}

		#endregion
		
		#region Live Filter
		
		/// <summary>
		/// Opens the filter dialog to create a child of the selected node, seeded with the lines
		/// now in effect. The seeded lines get extra bracket pairs: the node's own lines are
		/// wrapped when there are inherited lines, then all lines are wrapped. This lets lines
		/// added in the dialog combine with the existing set as one unit. currentFilterCount tells
		/// the dialog how many lines came in from outside.
		/// </summary>
		private void OnCreateFilter()
		{
			int currentFilterCount = 0;
			FilterLineCollection lines = new FilterLineCollection();
			FilterLineCollection liveLines = null;
			if (databaseGateway.Filter != null)
			{
                // Any active search line is removed first, together with its bracket wrap, so
                // it does not become part of the new filter; a cancelled dialog puts it back.
                liveLines = crmiGateway.CloneFilterLineCollection(databaseGateway.Filter.Lines, 0);
                if (findResults)
                {
                    databaseGateway.Filter.Lines.Lines.RemoveAt(databaseGateway.Filter.Lines.Count - 1);
                    if (databaseGateway.Filter.Lines.Count > 0)
                    {
                        databaseGateway.Filter.Lines.Lines[0].OpenBracketsCount -= 1;
                        databaseGateway.Filter.Lines.Lines[databaseGateway.Filter.Lines.Count - 1].ClosedBracketsCount -= 1;
                    }
                }

				lines = crmiGateway.CloneFilterLineCollection(databaseGateway.Filter.Lines, 0);
				if (databaseGateway.ParentLinesCount > 0)
				{
				    // The node's own lines start at index ParentLinesCount.
				    lines.Lines[databaseGateway.ParentLinesCount].OpenBracketsCount += 1;
				    lines.Lines[lines.Count - 1].ClosedBracketsCount += 1;
				}

			    if (lines.Lines.Count > 0)
				{   
				    lines.Lines[0].OpenBracketsCount += 1;
				    lines.Lines[lines.Count - 1].ClosedBracketsCount += 1;
				}

				currentFilterCount = lines.Lines.Count;
			}
			else
			{
				lines = new FilterLineCollection();
			}

			int groupId = (int)treeNavigationPanel.SelectedNode.Tag;
		    DialogFilter dlg = new DialogFilter(logType, false, columnType, databaseGateway.TableName, databaseGateway.IsBackupDatabase, currentFilterCount, groupId);
			dlg.OnSaveFilter += AddNewFilter;
		    dlg.Filter = new Filter();
			dlg.Filter.Lines = lines;
			if (dlg.ShowDialog() != DialogResult.OK && liveLines != null)
			{
				databaseGateway.Filter.Lines = liveLines;
			}
		}

		/// <summary>
		/// Opens the filter dialog on the current filter itself, with the count of inherited lines
		/// and the parent's id; a save goes through UpdateFilter. A copy of the lines, taken before
		/// any search line is removed, is restored if the dialog is not confirmed.
		/// </summary>
		private void OnEditFilter()
		{
			// A root node has no parent, so the id stays 0.
			int parentId = 0;
			if (treeNavigationPanel.SelectedNode.Parent != null)
			{
				parentId = (int)treeNavigationPanel.SelectedNode.Parent.Tag;
			}
            DialogFilter dlg = new DialogFilter(logType, false, columnType, databaseGateway.TableName, databaseGateway.IsBackupDatabase, databaseGateway.ParentLinesCount, parentId);
			dlg.OnSaveFilter += UpdateFilter;
			dlg.Filter = databaseGateway.Filter;

			FilterLineCollection lines = crmiGateway.CloneFilterLineCollection(dlg.Filter.Lines, 0);
            if (findResults)
            {
                databaseGateway.Filter.Lines.Lines.RemoveAt(databaseGateway.Filter.Lines.Count - 1);
                if (databaseGateway.Filter.Lines.Count > 0)
                {
                    databaseGateway.Filter.Lines.Lines[0].OpenBracketsCount -= 1;
                    databaseGateway.Filter.Lines.Lines[databaseGateway.Filter.Lines.Count - 1].ClosedBracketsCount -= 1;
                }
            }

			if (dlg.ShowDialog() != DialogResult.OK)
			{
				databaseGateway.Filter.Lines = lines;
			}
		}

		/// <summary>
		/// After confirmation, with No as the default button, deletes the current filter. It
		/// selects the parent first so the view reloads for it, then removes the node and resizes
		/// the tree.
		/// </summary>
		private void OnDeleteFilter()
		{
			if (MsgBox.Show(Properties.Resources.DeleteFilterConfirmation, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
			{
				crmiGateway.DeleteFilter(databaseGateway.Filter);
				TreeNode n = treeNavigationPanel.SelectedNode;
				treeNavigationPanel.SelectedNode = n.Parent;
				treeNavigationPanel.SelectedNode.Nodes.Remove(n);

                int height = navigationControl.Height - panelPlaceHolder.Height - actionsNavigationPanelActions.Height -
                            actionsNavigationPanelCommonTasks.Height - actionsNavigationPanelEx.Height - 10;
                treeNavigationPanel.AutoResize(150, height);
			}
		}

		/// <summary>
		/// Toggles the find toolbar. The column combo is filled only when it does not already hold
		/// Columns.Count - 2 entries, the data captions without the icon and fill columns. Hiding
		/// the toolbar also ends any active search.
		/// </summary>
		private void OnFindEvents()
		{
			if (!toolStripFind.Visible)
			{
				int selectedIndex = cbColumn.SelectedIndex;
				if (cbColumn.Items.Count != dataGridView.Columns.Count - 2)
				{
					for (int i = 1; i < dataGridView.Columns.Count - 1; i++)
					{
						cbColumn.Items.Add(dataGridView.Columns[i].HeaderText);
					}
				}

				// Keeps the previous column choice and falls back to the first column.
				cbColumn.SelectedIndex = selectedIndex > 0 ? selectedIndex : 0;
				toolStripFind.Show();
				cbLookFor.Focus();
			}
			else
			{
				toolStripFind.Hide();
				FindClose();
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

		/// <summary>
		/// On the main database, a dialog offers to back up all events or delete them; on the
		/// backup database, only a confirmation with No as the default is asked. Deleting runs on
		/// backgroundWorkerClearEvents with a marquee status while the grid and navigation are
		/// disabled. An empty grid starts no work.
		/// </summary>
		private void OnClearAll()
		{
			try
			{
				if (!databaseGateway.IsBackupDatabase)
				{
					DialogClearEvents dlg = new DialogClearEvents();
					if (dlg.ShowDialog() == DialogResult.OK)
					{
						// Backup Option
						if (dlg.Result == DialogClearEvents.Action.BackupAllOption)
						{
							// The backup option backs up and reloads without deleting.
							BackupAllEvents();
							RefreshEventsLog(treeNavigationPanel);
						}
						// Delete Option
						else
						{
							if (dataGridView.RowCount > 0)
							{
								workInProgress = true;
								workDescription = Properties.Resources.ClearingEvents;
								workProgress = 0;
								workMarquee = true;
								Framework.SetStatusBar(workDescription, workProgress, workMarquee);
								
                                Cursor = Cursors.WaitCursor;
								navigationControl.Enabled = false;
								dataGridView.Enabled = false;
								backgroundWorkerClearEvents.RunWorkerAsync();
							}
						}
					}
				}
				else
				{
					string message = Properties.Resources.ConfirmClearAllEvents;
					if (MsgBox.Show(this, message, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
					{
						if (dataGridView.RowCount > 0)
						{
							workInProgress = true;
							workDescription = Properties.Resources.ClearingEvents;
							workProgress = 0;
							workMarquee = true;
							Framework.SetStatusBar(workDescription, workProgress, workMarquee);

                            Cursor = Cursors.WaitCursor;
                            navigationControl.Enabled = false;
							dataGridView.Enabled = false;
							backgroundWorkerClearEvents.RunWorkerAsync();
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
		/// Starts label editing. treeNavigationPanel_BeforeLabelEdit refuses it for root nodes, and
		/// AfterLabelEdit saves the new name.
		/// </summary>
		private void OnRenameFilter()
		{
			treeNavigationPanel.SelectedNode.BeginEdit();
		}

		#endregion

		#region Log/Filter Navigation Method's

		/// <summary>
		/// Every tree selection clears the search state and reloads: a root loads its whole log,
		/// and a filter node loads the combined filter built from its ancestor chain.
		/// </summary>
		private void treeNavigationPanel_AfterSelect(object sender, TreeViewEventArgs e)
		{
			if (isPluginAvailable)
			{
				Cursor = Cursors.WaitCursor;
				findResults = false;
				if (e.Node.Parent == null)
				{
					InitializePlugin((int)e.Node.Tag);
				}
				else
				{
					TreeNode n = e.Node;
					// Ids are gathered from the parent up to the root and then reversed, so
					// parentsId starts with the log id.
					List<int> parentsId = new List<int>();
					while (n.Parent != null)
					{
						n = n.Parent;
						parentsId.Add((int)n.Tag);
					}
					
					parentsId.Reverse();
					InitializeFilter((int)e.Node.Tag, parentsId);
				}

				// A child can be created only while the node's depth is below the stored maximum
				// level; with a maximum of 3, a node at depth 3 cannot get children.
				if (GetDeepness() < crmiGateway.GetMaxLevelNumber())
				{
					lblCreateFilter.Enabled = true;
					createFilterToolStripMenuItem1.Enabled = true;
				}
				else
				{
					lblCreateFilter.Enabled = false;
					createFilterToolStripMenuItem1.Enabled = false;
				}
			}

			// Both action panels are refreshed so their links reflect the enabled states just set.
			actionsNavigationPanelActions.RefreshList();
			actionsNavigationPanelCommonTasks.RefreshList();
		}

		private void treeNavigationPanel_AfterExpand(object sender, TreeViewEventArgs e)
		{
            int height = navigationControl.Height - panelPlaceHolder.Height - actionsNavigationPanelActions.Height -
                        actionsNavigationPanelCommonTasks.Height - actionsNavigationPanelEx.Height - 10;
            treeNavigationPanel.AutoResize(150, height);
		}

		private void treeNavigationPanel_AfterCollapse(object sender, TreeViewEventArgs e)
		{
            int height = navigationControl.Height - panelPlaceHolder.Height - actionsNavigationPanelActions.Height -
                        actionsNavigationPanelCommonTasks.Height - actionsNavigationPanelEx.Height - 10;
            treeNavigationPanel.AutoResize(150, height);
		}

		private void treeNavigationPanel_BeforeLabelEdit(object sender, NodeLabelEditEventArgs e)
		{
			// Log root nodes keep their names; only filters can be renamed.
			if (treeNavigationPanel.SelectedNode.Parent == null)
			{
				e.CancelEdit = true;
			}
		}

		/// <summary>
		/// Saves a new filter name typed in the tree. e.Label is null when the edit was cancelled.
		/// A name equal to the current one (ignoring case) is not saved, and an empty name or one
		/// already used under the same parent is refused with a warning.
		/// </summary>
		private void treeNavigationPanel_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
		{
			if (e.Label != null)
			{
				string s = e.Label.Trim();
				if (string.Compare(s, databaseGateway.Filter.Name, true) != 0)
				{
					if (crmiGateway.ExistFilterName((int)e.Node.Parent.Tag, s) || (s.Length==0)) 
					{
						MsgBox.Show(this, Properties.Resources.NameMustBeUnique, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					}
					else
					{
						databaseGateway.Filter.Name = s;
						// The search line and its bracket pair are left out of the saved copy; the
						// shown lines are restored afterwards.
						FilterLineCollection lines = crmiGateway.CloneFilterLineCollection(databaseGateway.Filter.Lines, 0);
						if (findResults)
						{
							databaseGateway.Filter.Lines.Lines.RemoveAt(databaseGateway.Filter.Lines.Count - 1);
							if (databaseGateway.Filter.Lines.Count > 0)
							{
								databaseGateway.Filter.Lines.Lines[0].OpenBracketsCount -= 1;
								databaseGateway.Filter.Lines.Lines[databaseGateway.Filter.Lines.Count - 1].ClosedBracketsCount -= 1;
							}
						}
						// CloneFilter leaves out the inherited lines, so only the filter's own
						// lines are stored.
						Filter filter = crmiGateway.CloneFilter(databaseGateway.Filter, databaseGateway.ParentLinesCount);
						crmiGateway.UpdateFilter(filter);
						databaseGateway.Filter.Lines = lines;
						e.Node.Text = s;
						SetViewerTitle();
					}
				}
			}
			// The edit is always cancelled, and the node text is set by hand above only on
			// success, so a refused name reverts to the old one.
			e.CancelEdit = true;
		}

		private void treeNavigationPanel_TreeKeyDown(object sender, KeyEventArgs e)
		{
			// Delete removes the selected filter after confirmation; it does nothing on a log
			// root.
			if (e.KeyCode == Keys.Delete)
			{
				if (treeNavigationPanel.SelectedNode.Parent != null)
				{
					OnDeleteFilter();
				}
			}
		}

		#endregion

		#region Customize View Method's

		/// <summary>
		/// Keeps at least one column visible by turning an uncheck back into a check when no other
		/// item is checked. visibleColumnExits ends true only when the loop finds no other checked
		/// item.
		/// </summary>
		private void listViewColumns_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			if ((int)e.NewValue == (int)CheckState.Unchecked)
			{
				bool visibleColumnExits = true;
				foreach (ListViewItem i in listViewColumns.Items)
				{
				    if (i.Checked && (i.Index != e.Index))
				    {
				        visibleColumnExits = false;
				        break;
				    }
				}

				if (visibleColumnExits)
				{
				    e.NewValue = CheckState.Checked;
				}
			}
		}

		/// <summary>
		/// Saves a visibility change. List item i is grid column i+1, and the stored header gets
		/// that index and the new checked state.
		/// </summary>
		private void listViewColumns_ItemChecked(object sender, ItemCheckedEventArgs e)
		{
			if ((bool)listViewColumns.Tag)
			{
				ColumnHeaderItem item = (ColumnHeaderItem)e.Item.Tag;
				item.Index = e.Item.Index + 1;
				item.Visible = e.Item.Checked;

				UpdateColumnHeader(columnType, item);
				dataGridView.Columns[e.Item.Index + 1].Tag = item;

				dataGridView.Columns[e.Item.Index + 1].Visible = e.Item.Checked;
			}
		}

		/// <summary>
		/// Up is disabled on the first item and Down on the last, so the move handlers always have
		/// a neighbour to swap with.
		/// </summary>
		private void listViewColumns_SelectedIndexChanged(object sender, EventArgs e)
		{
			if ((bool)listViewColumns.Tag)
			{
				if (listViewColumns.SelectedIndices.Count > 0)
				{
					if (listViewColumns.SelectedIndices[0] == 0)
					{
						btnUp.Enabled = false;
					}
					else
					{
						btnUp.Enabled = true;
					}

					if (listViewColumns.SelectedIndices[0] == listViewColumns.Items.Count - 1)
					{
						btnDown.Enabled = false;
					}
					else
					{
						btnDown.Enabled = true;
					}
				}
				else
				{
					btnUp.Enabled = false;
					btnDown.Enabled = false;
				}
			}
		}

		private void listViewColumns_Resize(object sender, EventArgs e)
		{
			// The single column fills the list width less 23 pixels.
			listViewColumns.Columns[0].Width = listViewColumns.Width - 23;
		}

		/// <summary>
		/// The tab buttons are radio buttons, so checking one also raises CheckedChanged on the one
		/// that was checked before; each handler acts only when its own button becomes checked.
		/// </summary>
		private void btnDescription_CheckedChanged(object sender, EventArgs e)
		{
			if (btnDescription.Checked)
			{
				panelDescription.Show();
				panelDescription.BringToFront();
			}
		}

		private void btnColors_CheckedChanged(object sender, EventArgs e)
		{
			if (btnColors.Checked)
			{
				// The indexes are saved before the combo is refilled, because clearing it drops
				// the selection; negative indexes fall back to 0.
				int columnIndex = cbColumnColor.SelectedIndex < 0 ? 0 : cbColumnColor.SelectedIndex;
				int operatorIndex = cbOperator.SelectedIndex < 0 ? 0 : cbOperator.SelectedIndex;

				panelDescription.Hide();
				PopulateColumnHeadersCombo();
				// Setting the column raises cbColumnColor_SelectedIndexChanged, which rebuilds the
				// operator list before the saved operator index is restored.
				cbColumnColor.SelectedIndex = columnIndex;
				cbOperator.SelectedIndex = operatorIndex;

				SetColorFilterValue();

                panelColors.BringToFront();
			}
		}

		private void btnColumns_CheckedChanged(object sender, EventArgs e)
		{
			if (btnColumns.Checked)
			{
				panelDescription.Hide();
				// Rebuilds the column list from the stored headers each time this tab opens.
				PopulateColumnHeadersList();
				panelColumns.BringToFront();
			}
		}

        private void radioDescriptionRight_CheckedChanged(object sender, EventArgs e)
        {
            if (radioDescriptionRight.Checked)
			{
				if (splitContainer.Panel2Collapsed)
				{
					splitContainer.Panel2Collapsed = false;
				}
				
				// Vertical orientation places the description to the right of the grid. The choice
				// is stored as 1 only when it differs from the stored value.
				splitContainer.Orientation = Orientation.Vertical;
                if (crmiGateway.GetDescriptionLocation(moduleName) != 1)
				{
	                crmiGateway.SetDescriptionLocation(moduleName, 1);
				}
			}
        }

        private void radioDescriptionBottom_CheckedChanged(object sender, EventArgs e)
        {
            if (radioDescriptionBottom.Checked)
			{
				if (splitContainer.Panel2Collapsed)
				{
					splitContainer.Panel2Collapsed = false;
				}

				// Horizontal orientation places the description below the grid; the choice is
				// stored as 2.
				splitContainer.Orientation = Orientation.Horizontal;
				if (crmiGateway.GetDescriptionLocation(moduleName) != 2)
				{
					crmiGateway.SetDescriptionLocation(moduleName, 2);
				}
			}
        }

        private void radioNoDescription_CheckedChanged(object sender, EventArgs e)
        {
            if (radioNoDescription.Checked)
			{
				// Collapses the description panel, and the choice is stored as 0.
				if ((btnDescription.Checked) && (radioNoDescription.Checked))
				{
					splitContainer.Panel2Collapsed = true;
				}

				if (crmiGateway.GetDescriptionLocation(moduleName) != 0)
				{
					crmiGateway.SetDescriptionLocation(moduleName, 0);
				}
			}
        }

        private void splitContainer_SplitterMoved(object sender, SplitterEventArgs e)
        {
        }

		private void splitContainer_SplitterMoving(object sender, SplitterCancelEventArgs e)
		{
			splitContainer.Tag = true;
		}

		private void btnCloseColorPanel_Click(object sender, EventArgs e)
		{
			panelCustomizeView.Hide();
		}

		/// <summary>
		/// Moves the selected column one place right. Grid column i+1 swaps places with i+2, in
		/// both DisplayIndex and collection order. The sort glyph is kept, both headers are saved
		/// with their new indexes, and the list item moves down. Example: list item 2 moves grid
		/// column 3 to 4.
		/// </summary>
		private void btnDown_Click(object sender, EventArgs e)
		{
			if (listViewColumns.SelectedIndices.Count > 0 && listViewColumns.SelectedIndices[0] < listViewColumns.Items.Count - 1)
			{
				int selectedIndex = listViewColumns.SelectedIndices[0];
				ListViewItem item = listViewColumns.Items[selectedIndex];

				dataGridView.Columns[selectedIndex + 1].DisplayIndex = selectedIndex + 2;
				dataGridView.Columns[selectedIndex + 2].DisplayIndex = selectedIndex + 1;
				DataGridViewColumn column = dataGridView.Columns[selectedIndex + 1];
				// The glyph is saved and put back because the column is removed and reinserted.
				SortOrder sortOrder = column.HeaderCell.SortGlyphDirection;
				dataGridView.Columns.RemoveAt(selectedIndex + 1);
				dataGridView.Columns.Insert(selectedIndex + 2, column);
				column.HeaderCell.SortGlyphDirection = sortOrder;

				ColumnHeaderItem headerItem = (ColumnHeaderItem)dataGridView.Columns[selectedIndex + 1].Tag;
				headerItem.Index = dataGridView.Columns[selectedIndex + 1].Index;
				UpdateColumnHeader(columnType, headerItem);

				headerItem = (ColumnHeaderItem)dataGridView.Columns[selectedIndex + 2].Tag;
				headerItem.Index = dataGridView.Columns[selectedIndex + 2].Index;
				UpdateColumnHeader(columnType, headerItem);

				listViewColumns.Items.RemoveAt(selectedIndex);
				listViewColumns.Items.Insert(selectedIndex + 1, item);
				listViewColumns.EnsureVisible(selectedIndex + 1);
			}
		}

		/// <summary>
		/// Mirrors btnDown_Click in the other direction: grid column i+1 moves to index i, so list
		/// item 2 moves grid column 3 to 2. btnUp is disabled for the first item, so i is at least
		/// 1 whenever the button can be used.
		/// </summary>
		private void btnUp_Click(object sender, EventArgs e)
		{
			if (listViewColumns.SelectedIndices.Count > 0)
			{
				int selectedIndex = listViewColumns.SelectedIndices[0];
				ListViewItem item = listViewColumns.Items[selectedIndex];

				dataGridView.Columns[selectedIndex + 1].DisplayIndex = selectedIndex;
				dataGridView.Columns[selectedIndex].DisplayIndex = selectedIndex + 1;
				DataGridViewColumn column = dataGridView.Columns[selectedIndex + 1];
				SortOrder sortOrder = column.HeaderCell.SortGlyphDirection;
				dataGridView.Columns.RemoveAt(selectedIndex + 1);
				dataGridView.Columns.Insert(selectedIndex, column);
				column.HeaderCell.SortGlyphDirection = sortOrder;

				ColumnHeaderItem headerItem = (ColumnHeaderItem)dataGridView.Columns[selectedIndex + 1].Tag;
				headerItem.Index = dataGridView.Columns[selectedIndex + 1].Index;
				UpdateColumnHeader(columnType, headerItem);

				headerItem = (ColumnHeaderItem)dataGridView.Columns[selectedIndex].Tag;
				headerItem.Index = dataGridView.Columns[selectedIndex].Index;
				UpdateColumnHeader(columnType, headerItem);

				listViewColumns.Items.RemoveAt(selectedIndex);
				listViewColumns.Items.Insert(selectedIndex - 1, item);
				listViewColumns.EnsureVisible(selectedIndex - 1);
			}
		}

		private void btnApply_Click(object sender, EventArgs e)
		{
			// A wait cursor is shown while the rule is stored and the colour list reloaded.
			Cursor = Cursors.WaitCursor;
			AddColorFilter();
			Cursor = Cursors.Default;
		}
		#endregion

		#region toolStripFind Related

		private void btnClose_Click(object sender, EventArgs e)
		{
			// Closing the toolbar also ends the active search.
			toolStripFind.Hide();
			FindClose();
		}

		private void backgroundWorkerClearEvents_DoWork(object sender, DoWorkEventArgs e)
		{
			ClearEvents();
		}

		private void backgroundWorkerClearEvents_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// Skipped while closing; otherwise clears the remembered status and reloads the log,
			// which re-enables the grid and navigation.
			if (!closing)
			{
				workInProgress = false;
				workDescription = "";
				workProgress = 0;
				workMarquee = false;
				RefreshEventsLog(treeNavigationPanel);
				Cursor = Cursors.Default;
			}
		}

		private void backgroundWorkerExportList_DoWork(object sender, DoWorkEventArgs e)
		{			
			// The captions of data columns 1 to Count-2 become the export columns. The file name
			// arrives as the worker argument, and the row count is the grid's current count.
			string[] columnNames = new string[dataGridView.Columns.Count - 2];
			for (int i = 1; i < dataGridView.Columns.Count - 1; i++)
			{
				columnNames[i - 1] = dataGridView.Columns[i].HeaderText;
			}
            ExportList(databaseGateway.Clone(), (string)e.Argument, columnNames, dataGridView.RowCount);
        }

		private void backgroundWorkerExportList_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			// Progress is remembered, and shown only while this page is selected.
			if (pluginSelected)
			{
				workProgress = e.ProgressPercentage;
				Framework.SetStatusBar((string)e.UserState, e.ProgressPercentage, false);
			}
		}

		private void backgroundWorkerExportList_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			if (!closing)
			{
				// Restores navigation and the status bar; the grid is not disabled during an
				// export.
				navigationControl.Enabled = true;
				Cursor = Cursors.Default;
				workInProgress = false;
				workDescription = "";
				workProgress = 0;
				workMarquee = false;

				if (pluginSelected)
				{
					Framework.SetStatusBar(databaseGateway.ItemCount + " " + Properties.Resources.events, -1, false);
				}
			}
		}

		#endregion

		#region Toolbar & Context Menu Method's

		private void refreshToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// The focused control, grid or tree, gets focus back after the reload.
			object arg;
			if (!dataGridView.Focused)
			{
				arg = treeNavigationPanel;
			}
			else
			{
				arg = dataGridView;
			}
			RefreshEventsLog(arg);
		}

		private void exportListToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// The file name is passed to the worker as its argument, and the status bar shows a
			// percentage instead of a marquee.
			if (saveFileDialog.ShowDialog() == DialogResult.OK)
			{
				Cursor = Cursors.WaitCursor;
				navigationControl.Enabled = false;

				workInProgress = true;
				workDescription = Properties.Resources.ExportEventsListTo + " " + saveFileDialog.FileName;
				workProgress = 0;
				workMarquee = false;
				Framework.SetStatusBar(workDescription, workProgress, workMarquee);
				
				backgroundWorkerExportList.RunWorkerAsync(saveFileDialog.FileName);
			}
		}

		private void selectAllToolStripMenuItem_Click(object sender, EventArgs e)
		{
			richTextBox.SelectAll();
		}

		private void copyToolStripMenuItem_Click(object sender, EventArgs e)
		{
			richTextBox.Copy();
		}

		private void contextMenuStripRichTextBox_Opening(object sender, CancelEventArgs e)
		{
			// Focuses the description box so Copy and Select All act on it; Copy is enabled only
			// when text is selected.
			if (!richTextBox.Focused)
			{
				richTextBox.Focus();
			}

			if (richTextBox.SelectedText.Length > 0)
			{
				copyToolStripMenuItem.Enabled = true;
			}
			else
			{
				copyToolStripMenuItem.Enabled = false;
			}
		}

		private void backgroundWorkerDeleteEvents_DoWork(object sender, DoWorkEventArgs e)
		{
			// Deletes through the object returned by Clone.
			DeleteSelectedEvents(databaseGateway.Clone());
		}

		private void backgroundWorkerDeleteEvents_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			if (pluginSelected)
			{
				workProgress = e.ProgressPercentage;
				Framework.SetStatusBar((string)e.UserState, e.ProgressPercentage, false);
			}
		}

		private void backgroundWorkerDeleteEvents_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			if (!closing)
			{
				// Re-enables the UI and reloads with the grid as the focus target.
				navigationControl.Enabled = true;
				dataGridView.Enabled = true;
				Cursor = Cursors.Default;
				workInProgress = false;
				workDescription = "";
				workProgress = 0;
				workMarquee = false;
                RefreshEventsLog(dataGridView);
            }
		}

		private void deleteToolStripMenuItem_Click(object sender, EventArgs e)
		{
			string message = Properties.Resources.DeleteConfirmation;
			// After confirmation, the selected rows are deleted on backgroundWorkerDeleteEvents
			// with a percentage status.
			if (MsgBox.Show(this, message, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
			{
				workInProgress = true;
				workDescription = Properties.Resources.DeletingEvents;
				workProgress = 0;
				workMarquee = false;
				Framework.SetStatusBar(workDescription, workProgress, workMarquee);
				
				Cursor = Cursors.WaitCursor;
				navigationControl.Enabled = false;
				dataGridView.Enabled = false;
				backgroundWorkerDeleteEvents.RunWorkerAsync();
			}
		}

		#endregion

		#region Action Links

		private void panelColors_Scroll(object sender, ScrollEventArgs e)
		{
			// The colour button is repainted when the panel scrolls or resizes.
			colorBtn.Invalidate();
		}

		private void panelColors_Resize(object sender, EventArgs e)
		{
			colorBtn.Invalidate();
		}

		private void lblCustomizeView_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			OnCustomizeView();
		}

		private void lblBackupEvents_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			OnBackupEvents();
		}

		private void lblSwitchToBackup_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// Toggles between the main and backup databases. The backup actions are off while the
			// backup database is shown, and SetContextMenuActions keeps them off. The log then
			// reloads from the other database.
			databaseGateway.SwitchDatabase();
			if (databaseGateway.IsBackupDatabase)
			{
				lblSwitchToBackup.Text = Properties.Resources.SwitchToMainDatabase;
				lblBackupEvents.Enabled = false;
				backupEventsToolStripMenuItem.Enabled = false;
				backupEventsToolStripMenuItem1.Enabled = false;
			}
			else
			{
				lblSwitchToBackup.Text = Properties.Resources.SwitchToBackupDatabase;
				lblBackupEvents.Enabled = true;
				backupEventsToolStripMenuItem.Enabled = true;
				backupEventsToolStripMenuItem1.Enabled = true;
			}
            RefreshEventsLog(treeNavigationPanel);
		}

		private void lblClearAllEvents_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			OnClearAll();
		}

		private void lblClearColorFilters_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// Removes all colour rules from memory and from storage, so the grid repaints in the
			// default colour.
			colorFiltersList.Clear();
            crmiGateway.ClearColorFilters(columnType);
			dataGridView.Refresh();
		}

		private void lblAdvanced_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// The dialog works on colorFiltersList and asks for a reload through its callback when
			// the rules change.
			DialogAdvancedColorFilter dlg = new DialogAdvancedColorFilter(colorFiltersList, columnType, logType);
			dlg.OnReloadColorFilters += dlgAdvancedColorFilter_OnReloadColorFilters;
			dlg.ShowDialog();
		}

		private void dlgAdvancedColorFilter_OnReloadColorFilters()
		{
			LoadColorFilters();
		}

		private void lblFindEvents_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			OnFindEvents();
		}

		private void lblCreateFilter_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			OnCreateFilter();
		}

		private void lblEditFilter_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			OnEditFilter();
		}

		private void lblDeleteFilter_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			OnDeleteFilter();
		}

		private void lblHelp_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			try
			{
				// Help settings are read on the first click, while helpFile is still empty.
				if (string.IsNullOrEmpty(helpFile))
				{
					LoadHelpTopics();
				}
				LaunchHelp(topicId);
			}
			catch { }
		}

		#endregion

		#region Context Menu Action Links

		private void createFilterToolStripMenuItem_Click(object sender, EventArgs e)
		{
			OnCreateFilter();
		}

		private void deleteFilterToolStripMenuItem_Click(object sender, EventArgs e)
		{
			OnDeleteFilter();
		}

		private void renameToolStripMenuItem_Click(object sender, EventArgs e)
		{
			OnRenameFilter();
		}

		private void editFilterToolStripMenuItem_Click(object sender, EventArgs e)
		{
			OnEditFilter();
		}

		private void clearAllEventsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			OnClearAll();
		}

		private void backupEventsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			OnBackupEvents();
		}

		private void findEventsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			OnFindEvents();
		}

		#endregion

		#region DataGridView Related

		/// <summary>
		/// Runs a search by appending one search line to the current filter and reloading
		/// synchronously. The first search wraps the existing lines in an extra bracket pair. A
		/// repeated search replaces the previous search line and keeps that pair, so FindClose
		/// always has exactly one pair and one line to remove.
		/// </summary>
		private void btnFind_Click(object sender, EventArgs e)
		{
			string currentValue = cbLookFor.ComboBox.Text;
			// The history keeps at most 10 entries: at 10, the last entry is dropped before the
			// new text is added at the top, and text already in the list moves to the top.
			if (cbLookFor.ComboBox.Items.Count == 10)
			{
				cbLookFor.Items.RemoveAt(9);
			}

			if (!cbLookFor.ComboBox.Items.Contains(cbLookFor.ComboBox.Text))
			{
				cbLookFor.ComboBox.Items.Insert(0, cbLookFor.ComboBox.Text);
			}
			else
			{
				cbLookFor.ComboBox.Items.Remove(currentValue);
				cbLookFor.ComboBox.Items.Insert(0, currentValue);
				cbLookFor.SelectedIndex = 0;
			}

			FilterLine filterLine = new FilterLine();
			filterLine.FieldName = (String)cbColumn.SelectedItem;
			filterLine.SqlFieldName = crmiGateway.GetFieldName(filterLine.FieldName);
			filterLine.DisplayValue = currentValue;
			// Operator choice: Contains by default, Equal with Match case or for DATE and TIME,
			// and Equal for FACILITY and SEVERITY after the value has been converted.
			filterLine.FieldOperator = FieldOperator.Contains;
			if (mnuMatchCase.Checked)
			{
				filterLine.FieldOperator = FieldOperator.Equal;
			}
			else if (filterLine.SqlFieldName.Equals("DATE") || filterLine.SqlFieldName.Equals("TIME"))
			{
				filterLine.FieldOperator = FieldOperator.Equal;
			}

			filterLine.Value = crmiGateway.GetFieldValue(filterLine.SqlFieldName, filterLine.DisplayValue, filterLine.FieldOperator == FieldOperator.Contains);
			filterLine.FieldType = crmiGateway.GetFieldType(filterLine.SqlFieldName);
			// The search line has its own bracket pair.
			filterLine.OpenBracketsCount = filterLine.ClosedBracketsCount = 1;

			if (filterLine.SqlFieldName.Equals("FACILITY") || filterLine.SqlFieldName.Equals("SEVERITY"))
			{
				filterLine.FieldOperator = FieldOperator.Equal;
			}

			// A log root has no filter yet, so a search there creates an empty one.
			if (databaseGateway.Filter == null)
			{
				databaseGateway.Filter = new Filter();
			}

            if (databaseGateway.Filter.Lines.Count > 0)
            {
                if (findResults)
                {
                    databaseGateway.Filter.Lines.Lines.RemoveAt(databaseGateway.Filter.Lines.Count - 1);
                }
                else
                {
                    databaseGateway.Filter.Lines.Lines[0].OpenBracketsCount += 1;
                    databaseGateway.Filter.Lines.Lines[databaseGateway.Filter.Lines.Count - 1].ClosedBracketsCount += 1;
                }
            }

			DateTime dt;
			// Date and time searches must match exactly; text that does not parse as a date or
			// time becomes an empty value.
			if (filterLine.FieldType == FieldType.Date || filterLine.FieldType == FieldType.Time)
			{
				filterLine.FieldOperator = FieldOperator.Equal;
				if (!DateTime.TryParse(filterLine.Value, out dt))
				{
					filterLine.Value = "";
				}
			}

			databaseGateway.Filter.Lines.Add(filterLine);

			// RowCount goes to 0 around the reload so the virtual grid drops its old rows before
			// the new count is set.
			dataGridView.RowCount = 0;
			databaseGateway.GetTable();
			dataGridView.RowCount = 0;
			dataGridView.RowCount = databaseGateway.ItemCount;
			findResults = true;
			
            SetViewerTitle();

			if (dataGridView.RowCount == 0)
			{
				lblNoEvents.Show();
			}
			else
			{
				lblNoEvents.Hide();
			}
			richTextBox.Text = GetDescription();
		}

		private void cbLookFor_KeyDown(object sender, KeyEventArgs e)
		{
			// Pressing Return in the text or column combo runs the search.
			if (e.KeyCode == Keys.Return)
			{
				btnFind_Click(null, null);
			}
		}

		private void dataGridView_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
		{
			// Each cell's text colour comes from the colour rules matching its row.
			e.CellStyle.ForeColor = GetItemColor(e.RowIndex);
		}

		/// <summary>
		/// Supplies virtual-mode values: the fill column gets none, column 0 gets the row icon, and
		/// every other column gets the row's display text.
		/// </summary>
		private void dataGridView_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
		{
			try
			{
                databaseGateway.EnsureItemExist(e.RowIndex);
			    if (e.ColumnIndex != dataGridView.Columns.Count - 1)
			    {
				    databaseGateway.EnsureItemExist(e.RowIndex);
				    if (e.ColumnIndex == 0)
				    {
				        e.Value = imageListGrid.Images[0];
				    }
				    else
				    {
                        e.Value = RetriveVirtualItemText(e.RowIndex, e.ColumnIndex);
				    }
			    }
			}
			catch (Exception ex)
			{
				LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
			}
		}

		private void dataGridView_ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
		{
			// Only data columns have stored widths; the empty-list label is brought back over the
			// grid after a resize.
			if (e.Column.Index > 0 && e.Column.Index < dataGridView.Columns.Count - 1)
			{
				SetColumnHeaderWidth(columnType, e.Column.Index);
				if (lblNoEvents.Visible)
				{
					lblNoEvents.BringToFront();
					lblNoEvents.Invalidate();
				}
			}
		}

		private void dataGridView_SelectionChanged(object sender, EventArgs e)
		{
			// Updates the description and the colour rule value for the new selection.
			richTextBox.Text = GetDescription();
			SetColorFilterValue();
		}

		private void dataGridView_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
		{
			// The icon and fill columns cannot be sorted.
			if ((e.ColumnIndex > 0) && (e.ColumnIndex < dataGridView.Columns.Count - 1))
			{
				SortDataGridView(e.ColumnIndex);
			}
		}

		private void dataGridView_Scroll(object sender, ScrollEventArgs e)
		{
			// Horizontal scrolling repaints the whole grid.
			if (e.ScrollOrientation == ScrollOrientation.HorizontalScroll)
			{
				dataGridView.Invalidate();
			}
		}

		private void dataGridView_RowPrePaint(object sender, DataGridViewRowPrePaintEventArgs e)
		{
			// Removes the focus rectangle from painted rows.
			e.PaintParts &= ~DataGridViewPaintParts.Focus;
		}

        /// <summary>
        /// A right click on an unselected data row makes it current, and so selected, before the
        /// menu opens. The Tag tells contextMenuStripGrid_Opening whether to open the menu, and a
        /// right click on a header sets it to false so no menu appears.
        /// </summary>
        private void dataGridView_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                if (e.RowIndex >= 0)
                {
                    if (!dataGridView.Rows[e.RowIndex].Selected)
                    {
                        dataGridView.CurrentCell = dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex];
                    }

                    contextMenuStripGrid.Tag = true;
                    dataGridView.Focus();
                }
                else
                {
                    contextMenuStripGrid.Tag = false;
                }
            }
        }

		private void dataGridView_KeyDown(object sender, KeyEventArgs e)
		{
			// Suppresses Ctrl+A, Shift+PageUp, Shift+PageDown and any key pressed with both Ctrl
			// and Shift.
			if ((e.KeyCode == Keys.A && e.Modifiers == Keys.Control) || 
                (e.KeyCode == Keys.PageUp && e.Modifiers == Keys.Shift) || 
                (e.KeyCode == Keys.PageDown && e.Modifiers == Keys.Shift) || 
                (e.Shift == true && e.Control == true))
			{
				e.SuppressKeyPress = true;
			}
		}

		/// <summary>
		/// Selected rows use highlight colours only while the grid has focus, and plain control
		/// colours otherwise.
		/// </summary>
		private void dataGridView_Enter(object sender, EventArgs e)
		{
			dataGridView.DefaultCellStyle.SelectionBackColor = SystemColors.Highlight;
			dataGridView.DefaultCellStyle.SelectionForeColor = SystemColors.HighlightText;
		}

		private void dataGridView_Leave(object sender, EventArgs e)
		{
			dataGridView.DefaultCellStyle.SelectionBackColor = SystemColors.Control;
			dataGridView.DefaultCellStyle.SelectionForeColor = SystemColors.ControlText;
		}

		/// <summary>
		/// Connects and loads the table only when the plugin is available, first waiting for any
		/// running connection refresh to finish. The worker argument is always passed on as the
		/// result, even after an error, so the completion handler can restore focus.
		/// </summary>
		private void backgroundWorkerGetData_DoWork(object sender, DoWorkEventArgs e)
		{
			try
			{
                if (isPluginAvailable && databaseGateway.TryConnect())
                {
                    while (backgroundWorkerRefreshConnection.IsBusy)
                    {
                        // Sleep(0) yields the thread between checks.
                        Thread.Sleep(0);
                    }
                    databaseGateway.GetTable();
                }
			}
			catch (Exception ex)
			{
              	LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
            }
			e.Result = e.Argument;
		}

		/// <summary>
		/// Without a connection, the tree and grid stay usable but the actions are disabled. With
		/// one, the grid is sized to the item count, the sort glyph and description are updated,
		/// and all actions are enabled. In both cases, unless closing, the title and empty-list
		/// label are updated and the control passed to RunWorkerAsync gets focus.
		/// </summary>
		private void backgroundWorkerGetData_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
            try
            {
                if (isPluginAvailable)
                {
                    if (!closing)
                    {
                        if (!DatabaseGateway.IsConnected)
                        {
                            navigationControl.Enabled = true;
                            actionsNavigationPanelActions.Enabled = false;
                            actionsNavigationPanelCommonTasks.Enabled = false;
                            dataGridView.Enabled = true;
                            SetContextMenuActions(false);

                        }
                        else
                        {
                            lblNoEvents.Hide();
                            // Setting RowCount to 0 first makes the virtual grid request every
                            // cell again, even when the count is unchanged.
                            dataGridView.RowCount = 0;
                            dataGridView.RowCount = databaseGateway.ItemCount;

                            if (databaseGateway.IsSorted)
                            {
                                SetColumnHeaderImage(databaseGateway.SortAscending);
                            }

                            richTextBox.Text = GetDescription();
                            actionsNavigationPanelActions.Enabled = true;
                            actionsNavigationPanelCommonTasks.Enabled = true;
                            navigationControl.Enabled = true;
                            SetContextMenuActions(true);
                            dataGridView.Enabled = true;
                            dataGridView.Refresh();
                        }
                        SetViewerTitle();

                        if (dataGridView.RowCount == 0)
                        {
                            lblNoEvents.Show();
                        }
                        else
                        {
                            lblNoEvents.Hide();
                        }

                        if (e.Result != null)
                        {
                            ((Control)e.Result).Focus();
                        }
                    }
                }
                // The wait cursor is cleared even when the page is closing or unavailable.
                Cursor = Cursors.Default;
            }
            catch (Exception ex)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
            }
		}

		/// <summary>
		/// Delete is offered only when rows are selected. A false Tag from a header right click
		/// cancels this one opening, then the Tag is reset to true so the next opening is allowed.
		/// </summary>
		private void contextMenuStripGrid_Opening(object sender, CancelEventArgs e)
		{
            if (dataGridView.SelectedRows.Count > 0)
            {
                deleteToolStripMenuItem.Enabled = true;
            }
            else
            {
                deleteToolStripMenuItem.Enabled = false;
            }

            if (contextMenuStripGrid.Tag != null)
            {
                e.Cancel = !((bool)contextMenuStripGrid.Tag);
                contextMenuStripGrid.Tag = true;
            }
		}

		#endregion

		private void richTextBox_LinkClicked(object sender, LinkClickedEventArgs e)
		{
			string linkText = e.LinkText == null ? "" : e.LinkText.Trim();
			Uri uri;
			if (!Uri.TryCreate(linkText, UriKind.Absolute, out uri) &&
				linkText.StartsWith("www.", StringComparison.OrdinalIgnoreCase))
			{
				Uri.TryCreate(Uri.UriSchemeHttp + Uri.SchemeDelimiter + linkText, UriKind.Absolute, out uri);
			}

			if (uri != null && IsBrowsableLink(uri))
			{
				Process.Start(uri.AbsoluteUri);
			}
		}

		private static bool IsBrowsableLink(Uri uri)
		{
			return uri.Scheme == Uri.UriSchemeHttp ||
				uri.Scheme == Uri.UriSchemeHttps ||
				uri.Scheme == Uri.UriSchemeFtp ||
				uri.Scheme == Uri.UriSchemeMailto;
		}

		/// <summary>
		/// Combo index i maps to grid column i+1. That header's Id picks the operator list, and the
		/// value is read again for the new column.
		/// </summary>
		private void cbColumnColor_SelectedIndexChanged(object sender, EventArgs e)
		{
			ColumnHeaderItem item = (ColumnHeaderItem)dataGridView.Columns[cbColumnColor.SelectedIndex + 1].Tag;
			SetColorFilterOperator(item.Id);
			SetColorFilterValue();
		}

		private void SyslogEventsBrowserView_Resize(object sender, EventArgs e)
		{
            // Recomputes the tree height whenever the page is resized.
            int height = navigationControl.Height - panelPlaceHolder.Height - actionsNavigationPanelActions.Height -
                        actionsNavigationPanelCommonTasks.Height - actionsNavigationPanelEx.Height - 10;
            treeNavigationPanel.AutoResize(150, height);
		}

        /// <summary>
        /// Refreshes the existing gateway's connection, or creates a default gateway when none
        /// exists yet. backgroundWorkerGetData_DoWork waits for this worker before it loads.
        /// </summary>
        private void backgroundWorkerRefreshConnection_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                if (databaseGateway != null)
                {
                    databaseGateway.RefreshConnection();
                }
                else
                {
                    databaseGateway = new DatabaseGateway();
                }
            }
            catch (Exception ex)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
            }
        }

        private void backgroundWorkerRefreshConnection_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // Unless closing, the database is treated as configured and the actions and grid
                // are re-enabled; the data itself is not reloaded here.
                if (!closing)
                {
                    isDatabaseConfigured = true;
                    actionsNavigationPanelActions.Enabled = true;
                    actionsNavigationPanelCommonTasks.Enabled = true;
                    SetContextMenuActions(true);
                    dataGridView.Enabled = true;
                }
            }
            catch (Exception ex)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
            }
        }
	}
}

/*
 * Drives the browser grid from the navigation trees. For a log, filter or activity-history node
 * id, each Initialize method sets up databaseGateway (table, SQL statement, filter lines,
 * ParentLinesCount, extended-tag field), disables navigation and grid, and hands the tree to
 * backgroundWorkerGetData to load rows. A filter node combines the lines of its ancestor filters,
 * each wrapped in brackets, with its own lines. InitializeFilter(int) later swaps only the lines
 * after the ParentLinesCount kept from the previous call. The column methods rebuild grid columns
 * from stored ColumnHeaderItem lists, save width changes, and keep separate sort state for the
 * event and activity views. The remaining helpers build tree nodes, map event types to image
 * indexes, and fill '%n'-style placeholders in message descriptions from tag strings.
 */
namespace WindowsEventsBrowser
{
	using System;
    using System.Collections;
    using System.Collections.Generic;
	using System.Data;
    using System.Windows.Forms;
 
	using CalvaTro;
	using CalvaTro.UI;	
	using GarreNo;

    using CommonUtils;

    /// <summary>
    /// WinEventsBrowserView description.
    /// </summary>
	public partial class WinEventsBrowserView : PageControl
	{
        #region Events

        /// <summary>
        /// Verify Database Settings.
        /// </summary>
        private bool VerifyDatabaseSettings()
        {
            // A true result is cached in isDatabaseConfigured, so the gateway is asked only until
            // it first reports a configured database; a false result is checked again on every
            // call.
            if (!isDatabaseConfigured)
            {
                isDatabaseConfigured = crmiGateway.IsDatabaseConfigured();
            }

            return isDatabaseConfigured;
        }

        /// <summary>
        /// Context menu actions (Enable/ Disable).
        /// </summary>
        /// <param name="value"></param>
        private void SetContextMenuActions(bool value)
        {
            // Log context menu
            createFilterToolStripMenuItem.Enabled = value;
            createAltFilterToolStripMenuItem.Enabled = value;
            // Disabling always reaches this pair, but enabling only happens while
            // createFilterToolStripMenuItem1 is already enabled, so after a false call this method
            // never turns the pair back on; createAltFilterToolStripMenuItem1 just follows that
            // item's state.
            if (value == false || createFilterToolStripMenuItem1.Enabled)
            {
                createFilterToolStripMenuItem1.Enabled = value;
                createAltFilterToolStripMenuItem1.Enabled = value;
            }

            clearAllEventsToolStripMenuItem.Enabled = value;
            clearAllEventsToolStripMenuItem1.Enabled = value;
            // Same rule for the backup pair, keyed on backupEventsToolStripMenuItem: once disabled
            // here, a later true call leaves both items disabled.
            if (value == false || backupEventsToolStripMenuItem.Enabled)
            {
                backupEventsToolStripMenuItem.Enabled = value;
                backupEventsToolStripMenuItem1.Enabled = value;
            }

            findEventsToolStripMenuItem.Enabled = value;
            findEventsToolStripMenuItem1.Enabled = value;
            findEventsAltToolStripMenuItem.Enabled = value;
            findEventsAltToolStripMenuItem.Enabled = value;
            exportListToolStripMenuItem.Enabled = value;
            exportListToolStripMenuItem1.Enabled = value;
            exportListAltToolStripMenuItem.Enabled = value;
            exportAltListToolStripMenuItem1.Enabled = value;

            // Filter context menu
            deleteAltFilterToolStripMenuItem.Enabled = value;
            deleteFilterToolStripMenuItem.Enabled = value;
            renameAltFilterToolStripMenuItem.Enabled = value;
            renameToolStripMenuItem.Enabled = value;
            editAltFilterToolStripMenuItem.Enabled = value;
            editFilterToolStripMenuItem.Enabled = value;
        }

        /// <summary>
        /// Returns a new filter with the TableName = logName.
        /// </summary>
        /// <param name="logName"></param>
        /// <returns></returns>
        private selmcrmi.FiltersSettings.FilterLine GetCustomLogFilterLine(string logName)
        {
            // Builds one self-bracketed line, ( customLogsLogName = logName ), with an And link,
            // so rows of one log can be picked out of the table named customLogsTableName; if a
            // setter throws, the partly filled line is still returned after logging.
            selmcrmi.FiltersSettings.FilterLine filterLine = new selmcrmi.FiltersSettings.FilterLine();
            try
            {
                // Sets filter line for own filter. TableName = xx
                filterLine.OpenBracketsCount = 1;
                filterLine.ClosedBracketsCount = 1;
                filterLine.FieldOperator = selmcrmi.FiltersSettings.FieldOperator.Equal;
                filterLine.FieldType = selmcrmi.FiltersSettings.FieldType.String;
                filterLine.SqlFieldName = customLogsLogName;
                filterLine.LineLinkOperator = selmcrmi.FiltersSettings.LineLinkOperator.And;
                filterLine.Value = logName;
            }
            catch (Exception exception)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", exception.Message);
            }

            return filterLine;
        }

        /// <summary>
        /// Initializes plugin execution.
        /// </summary>
        private void InitializePlugin(int id)
        {
            // Loads a whole log: id goes to GetLogTablesInfo, the gateway is pointed at that log's
            // table with no filter lines except the custom-log line, and the event tree is handed
            // to the background worker.
            try
            {
                treeNavigationPanel.TreeContextMenu = contextMenuStripNode;

                // Restore column type values to Event Log view.
                if (columnType != evtColumnType)
                {
                    btnDescription.Checked = true;
                    panelCustomizeView.Hide();
                    // columnType has to change before the two calls below: LoadColumnHeaders gets
                    // it as an argument, and SetColumnHeaderImage reads the field to pick the
                    // event or activity sort state.
                    columnType = evtColumnType;
                    LoadColumnHeaders(columnType);
                    SetColumnHeaderImage();
                }

                if (VerifyDatabaseSettings())
                {
                    // logTableInfo stays in a field because InitializeFilter(int) later reads its
                    // TableName and LogName without looking the log up again.
                    logTableInfo = crmiGateway.GetLogTablesInfo(id);
                    // Clearing Filter and ParentLinesCount drops the lines left by a previously
                    // selected filter node; with ParentLinesCount at zero, a later
                    // InitializeFilter(int) keeps no leading lines.
                    databaseGateway.Filter = null;
                    databaseGateway.ParentLinesCount = 0;
                    databaseGateway.TableName = logTableInfo.TableName;
                    // The extended-tag field differs for the security node; it is stored both in
                    // extTagField and on the gateway.
                    extTagField = IsSecurityNode() ? relExtTags : extTags;
                    databaseGateway.ExtTagField = extTagField;

                    // If it's a customized log set filter line for own filter. TableName = xx
                    if (string.Compare(logTableInfo.TableName, customLogsTableName, true) == 0)
                    {
                        // Several logs can share the table named customLogsTableName (compared
                        // ignoring case), so a fresh filter holding only the log-name line narrows
                        // the query to this log.
                        databaseGateway.Filter = new selmcrmi.FiltersSettings.Filter();
                        databaseGateway.Filter.Lines.Add(GetCustomLogFilterLine(logTableInfo.LogName));
                    }

                    // The grid is emptied and navigation and grid are disabled before the worker
                    // is started, so stale rows are gone while the load runs.
                    this.Cursor = Cursors.WaitCursor;
                    dataGridView.RowCount = 0;
                    navigationControl.Enabled = false;
                    dataGridView.Enabled = false;

                    // When the worker is still busy (a tree that takes the focus with no node
                    // selected selects its first one), this load starts once the running one ends.
                    reloadData = backgroundWorkerGetData.IsBusy;
                    if (!backgroundWorkerGetData.IsBusy)
                    {
                        backgroundWorkerGetData.RunWorkerAsync(treeNavigationPanel);
                    }

                    // This runs right after the worker is started, not after it finishes; plain
                    // log nodes get no filter edit or delete, while the context menu actions are
                    // enabled.
                    LoadColorFilters();
                    lblEditFilter.Enabled = false;
                    lblDeleteFilter.Enabled = false;
                    SetContextMenuActions(true);
                    toolStripFind.Hide();
                }
                else
                {
                    // Without a configured database the view shows only its title, the action
                    // panels, grid and context menu actions stay disabled, and no load is started.
                    SetViewerTitle();
                    actionsNavigationPanelActions.Enabled = false;
                    actionsNavigationPanelCommonTasks.Enabled = false;
                    dataGridView.Enabled = false;
                    SetContextMenuActions(false);
                }
            }
            catch (Exception exception)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", exception.Message);
            }
        }

        /// <summary>
        /// Initialize filter.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="parentsId"></param>
        private void InitializeFilter(int id, List<int> parentsId)
        {
            // parentsId holds the log id at index 0 and the ids of the ancestor filters from index
            // 1 on; id is the selected filter. The gateway filter ends up as the ancestor lines
            // followed by the selected filter's lines.
            try
            {
                treeNavigationPanel.TreeContextMenu = contextMenuStripFilterNode;

                // Restore column type values to Event Log view.
                if (columnType != evtColumnType)
                {
                    btnDescription.Checked = true;
                    panelCustomizeView.Hide();
                    columnType = evtColumnType;
                    LoadColumnHeaders(columnType);
                    SetColumnHeaderImage();
                }

                // Initialize filters
                if (VerifyDatabaseSettings())
                {
                    selmcrmi.FiltersSettings.FilterLineCollection filterLineCol = new selmcrmi.FiltersSettings.FilterLineCollection();

                    // Get group values / filter lines
                    for (int j = 1; j < parentsId.Count; j++)
                    {
                        int currentIndex = filterLineCol.Lines.Count;

                        List<selmcrmi.FiltersSettings.FilterLine> lines = crmiGateway.GetFilterLines(parentsId[j]).Lines;
                        for (int i = 0; i < lines.Count; i++)
                        {
                            filterLineCol.Add(lines[i]);
                        }

                        // Add brackets for parenthesis to agrupate $OR clause.
                        if (filterLineCol.Lines.Count > currentIndex)
                        {
                            filterLineCol.Lines[currentIndex].OpenBracketsCount += 1;
                            filterLineCol.Lines[filterLineCol.Lines.Count - 1].ClosedBracketsCount += 1;
                        }
                    }

                    // Add brackets for parenthesis between parent filter $AND child filter.
                    if (filterLineCol.Lines.Count > 0 && parentsId.Count > 2)
                    {
                        filterLineCol.Lines[0].OpenBracketsCount += 1;
                        filterLineCol.Lines[filterLineCol.Lines.Count - 1].ClosedBracketsCount += 1;
                    }

                    // ParentLinesCount records how many leading lines come from ancestors (3 in
                    // the example); InitializeFilter(int) keeps exactly that many when it swaps
                    // the trailing lines.
                    databaseGateway.ParentLinesCount = filterLineCol.Count;
                    // The table comes from the log at parentsId[0], not from the filter.
                    logTableInfo = crmiGateway.GetLogTablesInfo(parentsId[0]);
                    databaseGateway.TableName = logTableInfo.TableName;
                    extTagField = IsSecurityNode() ? relExtTags : extTags;
                    databaseGateway.ExtTagField = extTagField;

                    // Add filters of the child node
                    selmcrmi.FiltersSettings.Filter selectedFilter = crmiGateway.GetFilter(id);
                    // The gateway holds the selected Filter object itself; its Lines are replaced
                    // below by the combined collection once the selected lines have been appended
                    // to it.
                    databaseGateway.Filter = selectedFilter;

                    for (int i = 0; i < selectedFilter.Lines.Count; i++)
                    {
                        filterLineCol.Add(selectedFilter.Lines.Lines[i]);
                    }

                    // If it's a customized log set filter line for own filter. TableName = xx
                    if (string.Compare(logTableInfo.TableName, customLogsTableName, true) == 0)
                    {
                        // The custom-log line goes in at index 0, ahead of the ParentLinesCount
                        // lines counted above, and is counted with them so it is kept as a
                        // leading line.
                        filterLineCol.Lines.Insert(0, GetCustomLogFilterLine(logTableInfo.LogName));
                        databaseGateway.ParentLinesCount += 1;
                    }
                 
                    databaseGateway.Filter.Lines = filterLineCol;

                    this.Cursor = Cursors.WaitCursor;
                    dataGridView.RowCount = 0;
                    navigationControl.Enabled = false;
                    dataGridView.Enabled = false;

                    reloadData = backgroundWorkerGetData.IsBusy;
                    if (!backgroundWorkerGetData.IsBusy)
                    {
                        backgroundWorkerGetData.RunWorkerAsync(treeNavigationPanel);
                    }

                    // Filter nodes allow edit and delete, unlike log nodes.
                    lblEditFilter.Enabled = true;
                    lblDeleteFilter.Enabled = true;
                    SetContextMenuActions(true);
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
            catch (Exception exception)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", exception.Message);
            }
        }

        /// <summary>
        /// Initialize filter.
        /// </summary>
        /// <param name="id"></param>
        private void InitializeFilter(int id)
        {
            // Swaps only the trailing lines of the filter already on the gateway, so it relies on
            // an earlier InitializeFilter(int, List<int>) or InitializePlugin having set Filter
            // and ParentLinesCount; logTableInfo and the gateway's table are left as they are.
            try
            {
                treeNavigationPanel.TreeContextMenu = contextMenuStripFilterNode;

                // Set parent filter.
                selmcrmi.FiltersSettings.Filter selectedFilter = crmiGateway.GetFilter(id);
     
                // With no leading ancestor lines, the selected filter is used unchanged, without a
                // custom-log line.
                if (databaseGateway.ParentLinesCount > 0)
                {
                    selmcrmi.FiltersSettings.FilterLineCollection filterLineCol = databaseGateway.Filter.Lines;

                    for (int i = databaseGateway.Filter.Lines.Count - 1; i >= databaseGateway.ParentLinesCount; i--)
                    {
                        filterLineCol.Lines.RemoveAt(i);
                    }

                    for (int i = 0; i < selectedFilter.Lines.Count; i++)
                    {
                        filterLineCol.Add(selectedFilter.Lines.Lines[i]);
                    }

                    // If it's a customized log set filter line for own filter. TableName = xx
                    if (string.Compare(logTableInfo.TableName, customLogsTableName, true) == 0)
                    {
                        // A custom-log line is inserted at index 0 only when the lines kept above
                        // do not already begin with one.
                        if (filterLineCol.Lines.Count == 0 || string.Compare(filterLineCol.Lines[0].SqlFieldName, customLogsLogName, true) != 0)
                        {
                            filterLineCol.Lines.Insert(0, GetCustomLogFilterLine(logTableInfo.LogName));
                        }
                    }

                    // The kept collection, now holding the new filter's lines, replaces the
                    // selected filter's own Lines, and that filter then becomes the gateway
                    // filter.
                    selectedFilter.Lines = filterLineCol;                   
                }

                databaseGateway.Filter = selectedFilter;

                this.Cursor = Cursors.WaitCursor;
                dataGridView.RowCount = 0;
                navigationControl.Enabled = false;
                dataGridView.Enabled = false;

                // If the worker is busy, no load is started here.
                if (!backgroundWorkerGetData.IsBusy)
                {
                    backgroundWorkerGetData.RunWorkerAsync(treeNavigationPanel);
                }

                lblEditFilter.Enabled = true;
                lblDeleteFilter.Enabled = true;
                toolStripFind.Hide();
            }
            catch (Exception exception)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", exception.Message);
            }
        }

        /// <summary>
        /// Initialize Activity history.
        /// </summary>
        /// <param name="id"></param>
        private void InitializeActivityHistory(int id)
        {
            // Loads the full activity history: the gateway runs the query from
            // GetActivityHistoryQuery with no filter, and the activity tree is passed to the
            // worker.
            try
            {
                treeNavigationPanelActivityHistory.TreeContextMenu = contextMenuStripActivityHistory;

                // Restore column type values to Activity History view.
                if (columnType != actColumnType)
                {
                    btnDescription.Checked = true;
                    panelCustomizeView.Hide();
                    columnType = actColumnType;
                    LoadColumnHeaders(columnType);
                    SetColumnHeaderImage();
                }

                if (VerifyDatabaseSettings())
                {
                    databaseGateway.SqlStatement = crmiGateway.GetActivityHistoryQuery();
                    this.Cursor = Cursors.WaitCursor;
                    navigationControl.Enabled = false;
                    dataGridView.RowCount = 0;
                    dataGridView.Enabled = false;
                    // Filter and ParentLinesCount are cleared so filter lines from an earlier node
                    // do not narrow the history query.
                    databaseGateway.Filter = null;
                    databaseGateway.ParentLinesCount = 0;

                    reloadData = backgroundWorkerGetData.IsBusy;
                    if (!backgroundWorkerGetData.IsBusy)
                    {
                        backgroundWorkerGetData.RunWorkerAsync(treeNavigationPanelActivityHistory);
                    }
                    
                    LoadColorFilters();
                    lblEditFilter.Enabled = false;
                    lblDeleteFilter.Enabled = false;
                    SetContextMenuActions(true);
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
            catch (Exception exception)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", exception.Message);
            }
        }

        /// <summary>
        /// Initialize activity history filter.
        /// </summary>
        private void InitializeActivityHistoryFilter(int id, List<int> parentsId)
        {
            // Activity-history counterpart of InitializeFilter(int, List<int>): the same ancestor
            // and bracket handling, but the query comes from GetActivityHistoryQuery, and no log
            // table or custom-log line is used.
            try
            {
                treeNavigationPanelActivityHistory.TreeContextMenu = contextMenuStripAltFilterNode;

                // Restore column type values to Activity History view.
                if (columnType != actColumnType)
                {
                    btnDescription.Checked = true;
                    panelCustomizeView.Hide();
                    columnType = actColumnType;
                    LoadColumnHeaders(columnType);
                    SetColumnHeaderImage();
                }

                if (VerifyDatabaseSettings())
                {
                    // Cleared first, so if a lookup below throws, the gateway is left with no
                    // filter rather than the previous one.
                    databaseGateway.Filter = null;
                    selmcrmi.FiltersSettings.FilterLineCollection filterLineCol = new selmcrmi.FiltersSettings.FilterLineCollection();

                    // Get group values / filter lines
                    for (int j = 1; j < parentsId.Count; j++)
                    {
                        int currentIndex = filterLineCol.Lines.Count;

                        List<selmcrmi.FiltersSettings.FilterLine> lines = crmiGateway.GetFilterLines(parentsId[j]).Lines;
                        for (int i = 0; i < lines.Count; i++)
                        {
                            filterLineCol.Add(lines[i]);
                        }

                        // Add brackets for parenthesis to agrupate $OR clause.
                        if (filterLineCol.Lines.Count > currentIndex)
                        {
                            filterLineCol.Lines[currentIndex].OpenBracketsCount += 1;
                            filterLineCol.Lines[filterLineCol.Lines.Count - 1].ClosedBracketsCount += 1;
                        }
                    }

                    // Add brackets for parenthesis between parent filter $AND child filter.
                    if (filterLineCol.Lines.Count > 0 && parentsId.Count > 2)
                    {
                        filterLineCol.Lines[0].OpenBracketsCount += 1;
                        filterLineCol.Lines[filterLineCol.Lines.Count - 1].ClosedBracketsCount += 1;
                    }
                    // The activity history version brackets each parent's lines and the ancestor
                    // block in the same way as the log filters.
                    databaseGateway.ParentLinesCount = filterLineCol.Count;

                    // Add filters of the child node
                    selmcrmi.FiltersSettings.Filter selectedFilter = crmiGateway.GetFilter(id);
                    databaseGateway.Filter = selectedFilter;

                    for (int i = 0; i < selectedFilter.Lines.Count; i++)
                    {
                        filterLineCol.Add(selectedFilter.Lines.Lines[i]);
                    }
                    // As in the log version, the selected Filter object ends up holding the
                    // ancestor lines followed by its own.
                    databaseGateway.Filter.Lines = filterLineCol;

                    databaseGateway.SqlStatement = crmiGateway.GetActivityHistoryQuery();
                    this.Cursor = Cursors.WaitCursor;
                    dataGridView.RowCount = 0;
                    navigationControl.Enabled = false;
                    dataGridView.Enabled = false;

                    reloadData = backgroundWorkerGetData.IsBusy;
                    if (!backgroundWorkerGetData.IsBusy)
                    {
                        backgroundWorkerGetData.RunWorkerAsync(treeNavigationPanelActivityHistory);
                    }

                    lblEditFilter.Enabled = true;
                    lblDeleteFilter.Enabled = true;
                    SetContextMenuActions(true);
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
            catch (Exception exception)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", exception.Message);
            }
        }

        /// <summary>
        /// Initialize filter.
        /// </summary>
        private void LoadFilterByParent(TreeNode parentTreeNode)
        {
            // Recursively adds, under parentTreeNode, a node for each filter whose group id equals
            // the node's Tag, which must hold a boxed int. Each new node's Tag is its filter id,
            // so it serves as the group id one level down.
            try
            {
                // Search filters from the lower hierarchical level with the current parent node as groupId.
                ArrayList viewerFiltersList = crmiGateway.GetViewerFiltersByGroupId((int)parentTreeNode.Tag);

                // Walking the list backwards adds the child nodes in the reverse of the order
                // GetViewerFiltersByGroupId returns them.
                for (int i = viewerFiltersList.Count - 1; i >= 0; i--)
                {
                    selmcrmi.FiltersSettings.Filter viewerFilter = (selmcrmi.FiltersSettings.Filter)viewerFiltersList[i];

                    // Creates filter node.
                    TreeNode filter = new TreeNode(viewerFilter.Name);
                    filter.ToolTipText = viewerFilter.Description;
                    filter.Tag = viewerFilter.Id;
                    filter.ImageIndex = 1;
                    filter.SelectedImageIndex = 1;
                    // Each call has its own try, so a failure deeper in the tree is logged there
                    // and the siblings at this level still load.
                    parentTreeNode.Nodes.Add(filter);

                    // Look for filters nodes.
                    LoadFilterByParent(filter);
                }
            }
            catch (Exception exception)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", exception.Message);
            }
        }

        /// <summary>
        /// Load all logs.
        /// </summary>
        private void LoadAllLogs(selmcrmi.DbStructure.LogType logType, TreeNavigationPanel tree)
        {
            // Adds one top-level node per log of the given type, with image 0 and the log id in
            // Tag, fills in its filter subtree and expands it.
            try
            {
                // Search logs from the lower hierarchical level according to the LogType.
                ArrayList logsInfoList = crmiGateway.GetLogsInfo(logType); 

                for (int i = 0; i < logsInfoList.Count; i++)
                {
                    selmcrmi.DbStructure.LogTableInfo log = (selmcrmi.DbStructure.LogTableInfo)logsInfoList[i];

                    // Creates the  log node with its filters.
                    TreeNode logParentNode = new TreeNode(log.DisplayString);
                    logParentNode.ToolTipText = logParentNode.Text;
                    logParentNode.Tag = log.Id;
                    logParentNode.ImageIndex = 0;
                    logParentNode.SelectedImageIndex = 0;
                    tree.Nodes.Add(logParentNode);
                    LoadFilterByParent(logParentNode);
                    // Nodes[i] is the node just added only when tree had no nodes before the call.
                    tree.Nodes[i].Expand();
                }
            }
            catch (Exception exception)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", exception.Message);
            }
        }

        /// <summary>
        /// Set column header image.
        /// </summary>
        private void SetColumnHeaderImage()
        {
            // Clears the glyph on every sortable column except column 0 and the last fill column,
            // then sets it on the stored sort column of the current view.
            for (int j = 1; j < dataGridView.Columns.Count - 1; j++)
            {
                if (dataGridView.Columns[j].SortMode != DataGridViewColumnSortMode.NotSortable)
                {
                    dataGridView.Columns[j].HeaderCell.SortGlyphDirection = SortOrder.None;
                }
            }

            if (columnType == evtColumnType)
            {
                // The stored index counts only when it falls on a data column, 1 to Count - 2; the
                // event view uses sortedColumnIndex and SortAscending, the activity view
                // sortedActColumnIndex and SortActAscending.
                if (sortedColumnIndex > 0 && sortedColumnIndex < dataGridView.Columns.Count - 1)
                {
                    dataGridView.Columns[sortedColumnIndex].HeaderCell.SortGlyphDirection = 
                        databaseGateway.SortAscending ? SortOrder.Ascending : SortOrder.Descending;
                }
            }
            else
            {
                if (sortedActColumnIndex > 0 && sortedActColumnIndex < dataGridView.Columns.Count - 1)
                {
                    dataGridView.Columns[sortedActColumnIndex].HeaderCell.SortGlyphDirection = 
                        databaseGateway.SortActAscending ? SortOrder.Ascending : SortOrder.Descending;
                }
            }
        }

        /// <summary>
        /// Sort dataGridView.
        /// </summary>
        /// <param name="columnIndex">Index.</param>
        /// <param name="isExtendedField">Is extended field.</param>
        private void SortDataGridView(int columnIndex, bool isExtendedField)
        {
            // Maps the clicked header text to a field name via GetFieldName, updates the gateway's
            // sort state and starts a reload with the grid, not a tree, as the worker argument.
            sortedColumnIndex = columnIndex;
            string sortingColumn = crmiGateway.GetFieldName(dataGridView.Columns[columnIndex].HeaderText);

            // Sort by date and then by time.
            if (string.Compare(sortingColumn, "EVENT_DATE", false) == 0)
            {
                sortingColumn = "EVENT_DATE,EVENT_TIME";
            }

            // To avoid the exception in the conversion int to string.
            if (isExtendedField)
            {
                // For an extended field, the name keeps only the text after its first space (all
                // of it if there is none), and a one-character result is padded, so 'X 7' becomes
                // '07'.
                sortingColumn = sortingColumn.Substring(sortingColumn.IndexOf(" ") + 1);
                if (sortingColumn.Length == 1)
                {
                    sortingColumn = "0" + sortingColumn;
                }
            }

            // Clicking the column that is already sorted flips the direction; any other column
            // starts ascending. The comparison uses the adjusted name, so the date column matches
            // the 'EVENT_DATE,EVENT_TIME' stored from the previous click.
            if (databaseGateway.IsSorted && sortingColumn.Equals(databaseGateway.SortingColumn))
            {
                databaseGateway.SortAscending = !databaseGateway.SortAscending;
            }
            else
            {
                databaseGateway.SortAscending = true;
            }

            databaseGateway.IsSorted = true;
            databaseGateway.SortingColumn = sortingColumn;
            databaseGateway.SortExtendedField = isExtendedField;
            this.Cursor = Cursors.WaitCursor;
            navigationControl.Enabled = false;
            dataGridView.Enabled = false;

            // SORT: Add it to worker thread.
            if (!backgroundWorkerGetData.IsBusy)
            {
                // When the worker is busy, the new sort state is stored but no reload is started
                // here.
                backgroundWorkerGetData.RunWorkerAsync(dataGridView);
            }
        }

        /// <summary>
        /// Sort AltdataGridView.
        /// </summary>
        /// <param name="columnIndex">Index.</param>
        private void SortAltDataGridView(int columnIndex)
        {
            // Activity-view sort: the field name comes from the Id of the ColumnHeaderItem in the
            // column's Tag rather than from the header text, and separate index, flag and
            // direction fields are used, so the event view's sort state is untouched.
            sortedActColumnIndex = columnIndex;
            string sortingColumn = crmiGateway.GetActFieldName(((LogBrowsersUtils.ColumnHeaderItem)dataGridView.Columns[columnIndex].Tag).Id);

            // Sort by date and then by time.
            if (string.Compare(sortingColumn, "EVENT_DATE", false) == 0)
            {
                sortingColumn = "EVENT_DATE,EVENT_TIME";
            }

            if (databaseGateway.IsAltSorted && sortingColumn.Equals(databaseGateway.SortingActColumn))
            {
                databaseGateway.SortActAscending = !databaseGateway.SortActAscending;
            }
            else
            {
                databaseGateway.SortActAscending = true;
            }

            databaseGateway.IsAltSorted = true;
            databaseGateway.SortingActColumn = sortingColumn;
            this.Cursor = Cursors.WaitCursor;
            navigationControl.Enabled = false;
            dataGridView.Enabled = false;

            // SORT: Add it to worker thread.
            if (!backgroundWorkerGetData.IsBusy)
            {
                backgroundWorkerGetData.RunWorkerAsync(dataGridView);
            }
        }

        /// <summary>
        /// Load column headers.
        /// </summary>
        private void LoadColumnHeaders(int columnType)
        {
            try
            {
                // Column 0 is kept as the same object and re-added first; every other column is
                // rebuilt from the stored header list.
                DataGridViewColumn firstColumn = dataGridView.Columns[0];
                dataGridView.Columns.Clear();
                dataGridView.Columns.Add(firstColumn);

                List<LogBrowsersUtils.ColumnHeaderItem> ColumnHeaderList = crmiGateway.GetColumnHeaderList(columnType);
                DataGridViewTextBoxColumn dataGridTextColumn;

                // Add columns.
                for (int i = 0; i < ColumnHeaderList.Count; i++)
                {
                    LogBrowsersUtils.ColumnHeaderItem columnHeader = ColumnHeaderList[i];

                    dataGridTextColumn = new DataGridViewTextBoxColumn();
                    dataGridTextColumn.HeaderText = columnHeader.Text;
                    // DisplayIndex is offset by one so the stored order starts after column 0.
                    dataGridTextColumn.DisplayIndex = columnHeader.Index + 1;
                    dataGridTextColumn.Width = columnHeader.Width;
                    dataGridTextColumn.Name = columnHeader.Id;
                    // Tag keeps the ColumnHeaderItem; SortAltDataGridView, SetColumnHeaderWidth
                    // and the action check below read it back from here.
                    dataGridTextColumn.Tag = columnHeader;
                    dataGridTextColumn.Visible = columnHeader.Visible;
                    dataGridView.Columns.Add(dataGridTextColumn);
                }

                // Set 'not sortable =' activity history for action columns.
                if (columnType == actColumnType)
                {
                    // This runs before the fill column is added, because that column has no Tag
                    // and reading Id from its null Tag would throw.
                    for (int i = 1; i < dataGridView.Columns.Count; i++)
                    {
                        LogBrowsersUtils.ColumnHeaderItem columnHeader = (LogBrowsersUtils.ColumnHeaderItem)dataGridView.Columns[i].Tag;
                        if (columnHeader.Id.Contains("action"))
                        {
                            dataGridView.Columns[i].SortMode = DataGridViewColumnSortMode.NotSortable;
                        }
                    }                
                }

                // Add last column used to autofit the other columns.
                dataGridTextColumn = new DataGridViewTextBoxColumn();
                // The last column takes the leftover width, cannot be sorted or resized, and has
                // no Tag; SetColumnHeaderImage leaves it out by stopping at Count - 1.
                dataGridTextColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                dataGridTextColumn.HeaderText = string.Empty;
                dataGridTextColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
                dataGridTextColumn.Resizable = DataGridViewTriState.False;
                dataGridView.Columns.Add(dataGridTextColumn);
            }
            catch (Exception exception)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", exception.Message);
            }
        }

        /// <summary>
        /// Gets the column header list.
        /// </summary>
        /// <returns></returns>
        private List<LogBrowsersUtils.ColumnHeaderItem> GetColumnHeaders(int columnType)
        {
            // Returns null after logging when the lookup throws.
            try
            {
                // Select the columns to load.
                return crmiGateway.GetColumnHeaderList(columnType);                
            }
            catch (Exception exception)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", exception.Message);
                return null;
            }
        }

        /// <summary>
        /// Update column header width.
        /// </summary>
        /// <param name="columnType"></param>
        /// <param name="columnIndex"></param>
        private void SetColumnHeaderWidth(int columnType, int columnIndex)
        {
            try
            {
                // The item is the ColumnHeaderItem held in the column's Tag, so the width written
                // into it is the one saved for columnType. The fill column has no Tag, so for it
                // the assignment throws and is only logged.
                DataGridViewColumn column = dataGridView.Columns[columnIndex];
                LogBrowsersUtils.ColumnHeaderItem item = (LogBrowsersUtils.ColumnHeaderItem)dataGridView.Columns[columnIndex].Tag;
                item.Width = column.Width;
                crmiGateway.SetColumnHeader(columnType, item);
            }
            catch (Exception exception)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", exception.Message);
            }
        }

        /// <summary>
        /// Update column header value.
        /// </summary>
        /// <param name="columnHeaderItem"></param>
        private void UpdateColumnHeader(int columnType, LogBrowsersUtils.ColumnHeaderItem columnHeaderItem)
        {
            // Unlike SetColumnHeaderWidth, this has no try, so a failure reaches the caller.
            crmiGateway.SetColumnHeader(columnType, columnHeaderItem);
        }

        /// <summary>
        /// Populate column headers list.
        /// </summary>
        private void PopulateColumnHeadersList()
        {
            // listViewColumns.Tag is false while items are added and is set to true only once the
            // list is complete, so code reading the flag can tell the two states apart.
            listViewColumns.Tag = false;
            listViewColumns.Items.Clear();

            List<LogBrowsersUtils.ColumnHeaderItem> ColumnHeaderList= GetColumnHeaders(columnType);

            for (int i = 0; i < ColumnHeaderList.Count; i++)
            {
                LogBrowsersUtils.ColumnHeaderItem columnHeader = ColumnHeaderList[i];
                ListViewItem item = new ListViewItem(columnHeader.Text);
                item.Checked = columnHeader.Visible;
                item.Tag = columnHeader;
                listViewColumns.Items.Add(item);
            } 
            listViewColumns.Tag = true;
        }

        /// <summary>
        /// Populate column headers combo.
        /// </summary>
        private void PopulateColumnHeadersCombo()
        {
            // Fills the color combo with the current view's headers; in the activity view each
            // action column is removed right after being added, so only non-action columns remain.
            cbColumnColor.Items.Clear();
            List<LogBrowsersUtils.ColumnHeaderItem> ColumnHeaderList = GetColumnHeaders(columnType);

            for (int i = 0; i < ColumnHeaderList.Count; i++)
            {
                LogBrowsersUtils.ColumnHeaderItem columnHeader = ColumnHeaderList[i];
                cbColumnColor.Items.Add(columnHeader);
                if (columnType == actColumnType)
                {
                    if (columnHeader.Id.Contains("action"))
                    {
                        cbColumnColor.Items.Remove(columnHeader);
                    }
                }
            }
        }

        /// <summary>
        /// Gets item image index.
        /// </summary>
        /// <returns></returns>
        private int GetItemImageIndex(int fieldValue)
        {
		    // Error gives 0, Warning 1, Information and Success Audit both 2, Failure Audit 3,
		    // Critical 4; any other value, including a combined one such as 0x0003, gives -1.
		    if (fieldValue == 0x0000) // Success Audit
            {
                return 2;
            }
            if (fieldValue == 0x0001) // Error
            {
                return 0;
            }
            if (fieldValue == 0x0002) // Warning
            {
                return 1;
            }
            if (fieldValue == 0x0004) // Information
            {
                return 2;
            }
            else if (fieldValue == 0x0008) // Failure Audit
            {
                return 3;
            }
            else if (fieldValue == 0x0010) // Critical
            {
                return 4;
            }
		    else
            {
                return -1;
            }
        }

        /// <summary>
        /// Get extended tag value.
        /// </summary>
        private string GetExtTagValue(string extTags, string position)
        {
            // Looks up one extended tag by its position key. Example: extTags '%@3@C:~%~' splits
            // into '3@C:~'; with position '3' the text before '@' matches, and the value between
            // '@' and '~' is 'C:'. Entries without both '@' and '~' are skipped, and '' is
            // returned when no key matches.
            string[] extTagsStringSeparators = new string[] { "%@", "%~" };
            string[] extTagsArray = null;
            extTagsArray = extTags.Split(extTagsStringSeparators, StringSplitOptions.RemoveEmptyEntries);
            Hashtable extTagTable = new Hashtable();
            foreach (string item in extTagsArray)
            {
                if (item.Contains("@") && item.Contains("~"))
                {
                    // If it's the extended tag which were looking for.
                    if (item.Substring(0, item.IndexOf("@")).Equals(position))
                    {
                        // The length assumes the first '~' comes after the first '@'; otherwise
                        // Substring throws, and with no try here the exception reaches the caller.
                        return item.Substring(item.IndexOf("@") + 1, item.IndexOf("~") - 1 - item.IndexOf("@"));
                    }
                }
            }
            return "";
        }

        /// <summary>
        /// Parses the message description with the data description.
        /// </summary>
        /// <param name="description"></param>
        /// <param name="tags"></param>
        private string ParseDescription(string description, string tags, int startPos, int step)
        {
            // desc is the fallback returned on failure: the raw description until the
            // normalization below succeeds, then the normalized text.
            string desc = description;
            try
            {
                // Deletes not necessaqry tags '%n' and '%r'.
                description = description.Replace("%n", "");
                description = description.Replace("%r", "");
                description = description.Replace("%0", "\n");
                description = description.Replace("%t", "\t");
                // The double CRLF is collapsed before the single one; in the other order, each
                // blank-line pair would become two '\n'.
                description = description.Replace("\r\n\r\n", "\n");
                description = description.Replace("\r\n", "\n");
                description = description.Replace("\r", "");
                desc = description;

                // Replaces message text tags.
                string[] serviceTagsSeparators = new string[] { "%@", "%~" };
                string[] tagsArray = null;
                // Tag values are numbered by their position in the split list, not by the text
                // before '@'. Example: tags '%@1@disk~%~%@2@full~%~' give 'disk' as %1 and 'full'
                // as %2.
                tagsArray = tags.Split(serviceTagsSeparators, StringSplitOptions.RemoveEmptyEntries);

                List<string> tagValue = new List<string>();
                for (int i = 0; i < tagsArray.Length; ++i)
                {
                    string item = tagsArray[i];
                    // Without '@', the value starts at index 0. An entry with no '~', or with
                    // nothing between the markers, still adds '' so later positions keep their
                    // numbers.
                    int indexBeg = item.IndexOf("@") + 1;
                    int indexEnd = item.IndexOf("~");
                    if (indexEnd - indexBeg > 0)
                        tagValue.Add(item.Substring(indexBeg, indexEnd - indexBeg));
                    else
                        tagValue.Add("");
                }

                int tagCount = tagValue.Count;
                // Replaces from the highest number down so that, with ten or more values, '%10' is
                // filled before the '%1' replacement could turn it into the first value followed
                // by '0'. Example: 'Drive %1 is %2' becomes 'Drive disk is full'.
                for (int i = tagCount; i > 0; i--)
                {
                    description = description.Replace("%" + i, tagValue[i - 1]);
                }

                // Deletes unused tags.
                string strTagNumber = "%";
                string tmp = description;
                // Strips any '%' plus digits still left, scanning the unchanged description
                // backwards while removing from tmp, so scan positions never shift. Example: with
                // two values, 'Code %7 set' becomes 'Code  set'.
                int pos = description.LastIndexOf("%");
                while (pos >= 0)
                {
                    int j = pos + 1;
                    // While it is a number.
                    while (j < description.Length && description[j] != ' ' && description[j] >= '0' && description[j] <= '9')
                    {
                        strTagNumber += description[j];
                        j++;
                    }
                    // A '%' with no digit after it leaves strTagNumber as '%' alone, and this
                    // Replace then removes every '%' still in tmp.
                    tmp = tmp.Replace(strTagNumber, "");
                    strTagNumber = "%";
                    // Searches for the next tags from the end.
                    pos = description.Substring(0, pos).LastIndexOf("%");
                }
                return tmp;
            }
            catch (Exception exception)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Warning, "Exception: {0}", exception.Message);
                return desc;
            }
        }

        /// <summary>
        /// Creates description table.
        /// </summary>
        private void CreateDescriptionTable()
        {
            // Rebuilds descriptionsTable only when the descriptions database connects; otherwise
            // the existing entries are kept.
            if(descriptionsDb.TryConnect())
            {
                descriptionsTable.Clear();
                descriptionsDb.TableName = "DESCRIPTIONS";
                descriptionsDb.IdColumnName = "DESCRIPTION_ID";
                descriptionsDb.GetTable();

                for (int i = 0; i < descriptionsDb.ItemCount; i++)
                {
                    // EnsureItemExist is called before each row is read. Field 1 is taken as the
                    // id and field 3 as the message, and the casts throw if their types differ,
                    // with no catch here.
                    descriptionsDb.EnsureItemExist(i);

                    int descriptionId = (int)descriptionsDb.GetFieldValue(i, 1);

                    string message = (string)descriptionsDb.GetFieldValue(i, 3);

                    // For a duplicate id, only the first row is kept.
                    if (!descriptionsTable.Contains(descriptionId))
                    {
                        descriptionsTable.Add(descriptionId, message);
                    }                                       
                }
            }
        }
        #endregion

    } // End of WinEventsBrowser Class.
}

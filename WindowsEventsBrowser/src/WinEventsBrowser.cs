/*
 * Handles the events of an events browser page, where background workers load data, refresh the
 * database connection, clear, export and delete events. Each worker's completion handler
 * re-enables the controls that were disabled before it started and resets the shared status fields
 * workInProgress, workDescription, workProgress and workMarquee, but only while closing is false.
 * The grid is virtual: its row count comes from databaseGateway.ItemCount and each cell is asked
 * for through CellValueNeeded, and columnType chooses between event-log text and activity-history
 * text. Grid column 0 holds the event type image and the last grid column is a filler, so
 * Customize View list item n is grid column n + 1; MoveColumn and the check handlers keep the two
 * in step and store each change through UpdateColumnHeader. Find appends one line to the gateway's
 * filter and reloads the grid in place on the UI thread. SysRenderer is a tool strip renderer
 * drawn without rounded edges.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

using CalvaTro;
using CalvaTro.UI;
using CalvaTro.UI_Controls;
using CommonUtils;
using GarreNo;
using LogBrowsersUtils;
using LogBrowsersUtils.Dialogs;
using static selmcrmi.FiltersSettings;

namespace WindowsEventsBrowser
{
  public partial class WinEventsBrowserView : PageControl
  {
    #region Event Handlers
    /// <summary>
    /// Handles the callback for the getting data in the background worker thread.
    /// </summary>
    /// <param name="sender">The widget calling the callback.</param>
    /// <param name="e">Run worker complete callback parameters.</param>
    private void backgroundWorkerGetData_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
    {
      // Exceptions are logged and not rethrown, so a failure part way through leaves the controls
      // as the steps before it set them.
      try
      {
        if (!closing)
        {
          // When reloadData is set, the worker is started again at once with the same focus target
          // (e.Result), and the controls are updated only when that later run completes.
          if (reloadData)
          {
            reloadData = false;
            backgroundWorkerGetData.RunWorkerAsync(e.Result);
            return;
          }

          // Without a connection, only the navigation and the grid are re-enabled; the action
          // panels and the context menu actions stay off.
          if (LogBrowsersUtils.DatabaseGateway.IsConnected == false)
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
            // Resetting to 0 before setting the new count removes every old row, even when the
            // count has not changed, so no row state from the earlier data remains.
            dataGridView.RowCount = 0;
            dataGridView.RowCount = databaseGateway.ItemCount;
            // The sort glyph is redrawn only when the gateway reports a normal or an alternate
            // sort.
            if (databaseGateway.IsSorted || databaseGateway.IsAltSorted)
            {
              SetColumnHeaderImage();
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

          // e.Result is the control that the caller passed to RunWorkerAsync, because DoWork
          // copies the Argument into the Result, so focus returns to it.
          if (e.Result != null)
          {
            (e.Result as Control).Focus();
          }

          Cursor = Cursors.Default;
        }
      }
      catch (Exception ex)
      {
        LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
      }
    }

    private void contextMenuStripGrid_Opening(object sender, System.ComponentModel.CancelEventArgs e)
    {
      // Delete is enabled only when rows are selected, and it is shown, with its separator, only
      // in the event-log view.
      if (dataGridView.SelectedRows.Count > 0)
      {
        deleteToolStripMenuItem.Enabled = true;
      }
      else
      {
        deleteToolStripMenuItem.Enabled = false;
      }

      if (columnType == evtColumnType)
      {
        deleteToolStripMenuItem.Visible = true;
        toolStripSeparator7.Visible = true;
      }
      else
      {
        deleteToolStripMenuItem.Visible = false;
        toolStripSeparator7.Visible = false;
      }

      // CellMouseDown sets Tag to true for a right click on a row and to false for one on a
      // header. When Tag is false, this opening is cancelled and Tag is set back to true. For
      // example, a right click on a header gives Tag false, so the menu stays closed, and the next
      // opening is allowed.
      if (contextMenuStripGrid.Tag != null)
      {
        e.Cancel = !(bool)contextMenuStripGrid.Tag;
        contextMenuStripGrid.Tag = true;
      }
    }

    private void richTextBox_LinkClicked(object sender, LinkClickedEventArgs e)
    {
      System.Diagnostics.Process.Start(e.LinkText);
    }

    private void cbColumnColor_SelectedIndexChanged(object sender, EventArgs e)
    {
      // Combo entry n is read from grid column n + 1, past the image column, and its Id chooses
      // the operators offered for the colour filter.
      LogBrowsersUtils.ColumnHeaderItem i = (LogBrowsersUtils.ColumnHeaderItem)(dataGridView.Columns[cbColumnColor.SelectedIndex + 1].Tag);
      SetColorFilterOperator(i.Id);
      SetColorFilterValue();
    }

    private void WinEventsBrowserView_Resize(object sender, EventArgs e)
    {
      // The tree gets whatever height the other panels leave, less a 10 pixel margin; for example,
      // 700 - 40 - 120 - 90 - 60 - 10 = 380.
      int height = navigationControl.Height
                   - panelPlaceHolder.Height
                   - actionsNavigationPanelActions.Height
                   - actionsNavigationPanelCommonTasks.Height
                   - actionsNavigationPanelEx.Height
                   - 10;

      this.treeNavigationPanel.AutoResize(150, height);
    }
    #endregion

    #region Background worker threads
    private void backgroundWorkerRefreshConnection_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
    {
      try
      {
        // This runs on the worker thread. With an existing gateway, the descriptions connection is
        // refreshed only when the main refresh returns true; without one, both gateways are
        // created.
        if (databaseGateway != null)
        {
          if (databaseGateway.RefreshConnection())
          {
            descriptionsDb.RefreshConnection();
          }
        }
        else
        {
          databaseGateway = new LogBrowsersUtils.DatabaseGateway();
          descriptionsDb = new LogBrowsersUtils.DatabaseGateway();
        }
      }
      catch (Exception ex)
      {
        LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
      }
    }

    private void backgroundWorkerRefreshConnection_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
    {
      try
      {
        if (!closing)
        {
          // The completion handler does not look at e.Error or at what DoWork achieved; it marks
          // the database as configured and enables the actions whenever the view is not closing.
          isDatabaseConfigured = true;
          actionsNavigationPanelActions.Enabled = true;
          actionsNavigationPanelCommonTasks.Enabled = true;
          dataGridView.Enabled = true;
          SetContextMenuActions(true);
        }
      }
      catch (Exception ex)
      {
        LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
      }
    }
    #endregion

    #region Customize View
    private void listViewColumns_ItemCheck(object sender, ItemCheckEventArgs e)
    {
      // At least one column stays visible: unchecking the last checked item is reverted.
      if (e.NewValue == CheckState.Unchecked)
      {
        // The loop returns as soon as another item is found checked. If none is found, the uncheck
        // is turned back into a check; for example, with A checked and B unchecked, unchecking A
        // keeps A checked.
        foreach (ListViewItem i in listViewColumns.Items)
        {
          if (i.Checked && i.Index != e.Index)
          {
            return;
          }
        }
        e.NewValue = CheckState.Checked;
      }
    }

    private void listViewColumns_ItemChecked(object sender, ItemCheckedEventArgs e)
    {
      // Tag is false while the list is filled, so those checks are not stored.
      if ((bool)listViewColumns.Tag)
      {
        // List item n is grid column n + 1; column 0 is the image column.
        ColumnHeaderItem item = (ColumnHeaderItem)e.Item.Tag;
        // Index holds the grid position of the column, not the list position.
        item.Index = e.Item.Index + 1;
        item.Visible = e.Item.Checked;
        UpdateColumnHeader(columnType, item);
        dataGridView.Columns[e.Item.Index + 1].Tag = item;
        dataGridView.Columns[e.Item.Index + 1].Visible = e.Item.Checked;
      }
    }

    private void listViewColumns_SelectedIndexChanged(object sender, EventArgs e)
    {
      if ((bool)listViewColumns.Tag)
      {
        // Up is enabled only when the selection is not the first item, and Down only when it is
        // not the last item.
        bool selected = listViewColumns.SelectedIndices.Count > 0;
        btnUp.Enabled = selected && listViewColumns.SelectedIndices[0] > 0;
        btnDown.Enabled = selected && listViewColumns.SelectedIndices[0] < listViewColumns.Items.Count - 1;
      }
    }

    private void listViewColumns_Resize(object sender, EventArgs e)
    {
      listViewColumns.Columns[0].Width = listViewColumns.Width - 23;
    }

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
        // The current combo choices are read before PopulateColumnHeadersCombo runs and are set
        // back after it; when nothing is selected (-1), the first entry is used.
        int columnIndex = cbColumnColor.SelectedIndex < 0 ? 0 : cbColumnColor.SelectedIndex;
        int operatorIndex = cbOperator.SelectedIndex < 0 ? 0 : cbOperator.SelectedIndex;

        panelDescription.Hide();
        PopulateColumnHeadersCombo();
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
        PopulateColumnHeadersList();
        panelColumns.BringToFront();
      }
    }

    private void radioDescriptionRight_CheckedChanged(object sender, EventArgs e)
    {
      if (radioDescriptionRight.Checked)
      {
        splitContainer.Panel2Collapsed = false;
        splitContainer.Orientation = Orientation.Vertical;
        // The stored location codes are 1 for right, 2 for bottom and 0 for none, and each one is
        // written only when it differs from the stored value.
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
        splitContainer.Panel2Collapsed = false;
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
        if (btnDescription.Checked)
        {
          // The description pane is collapsed only while the description panel button is checked.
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
      // Tag is set while the user drags the splitter (Load clears it); only then the size is kept.
      if ((bool)splitContainer.Tag)
      {
        // Tag is cleared so that a later SplitterMoved that comes from layout rather than from a
        // drag does not store a size.
        splitContainer.Tag = false;
        crmiGateway.SetDescriptionPanelSize(moduleName, splitContainer.SplitterDistance);
      }
    }

    private void splitContainer_SplitterMoving(object sender, SplitterCancelEventArgs e)
    {
      splitContainer.Tag = true;
    }

    private void btnCloseColorPanel_Click(object sender, EventArgs e)
    {
      panelCustomizeView.Hide();
    }

    private void btnDown_Click(object sender, EventArgs e)
    {
      if (listViewColumns.SelectedIndices.Count > 0 && listViewColumns.SelectedIndices[0] < listViewColumns.Items.Count - 1)
      {
        MoveColumn(listViewColumns.SelectedIndices[0], 1);
      }
    }

    private void btnUp_Click(object sender, EventArgs e)
    {
      if (listViewColumns.SelectedIndices.Count > 0 && listViewColumns.SelectedIndices[0] > 0)
      {
        MoveColumn(listViewColumns.SelectedIndices[0], -1);
      }
    }

    /// <summary>
    /// Swaps list item selectedIndex with its neighbour (step -1 up, +1 down) and the grid columns
    /// behind them (list item n is grid column n + 1), keeping the sort glyph, and stores both
    /// columns' new index.
    /// </summary>
    private void MoveColumn(int selectedIndex, int step)
    {
      // For example, with selectedIndex 2 and step 1, grid column 4 gets DisplayIndex 3 and column
      // 3 gets 4, then column 3 is removed and inserted again at 4. The sort glyph is read before
      // the removal and set again after the insertion.
      ListViewItem item = listViewColumns.Items[selectedIndex];
      DataGridViewColumn column = dataGridView.Columns[selectedIndex + 1];
      SortOrder sortOrder = column.HeaderCell.SortGlyphDirection;
      dataGridView.Columns[selectedIndex + 1 + step].DisplayIndex = selectedIndex + 1;
      column.DisplayIndex = selectedIndex + 1 + step;
      dataGridView.Columns.RemoveAt(selectedIndex + 1);
      dataGridView.Columns.Insert(selectedIndex + 1 + step, column);
      column.HeaderCell.SortGlyphDirection = sortOrder;

      // Both moved columns store their new grid Index, so the saved header order follows the swap.
      foreach (int i in new int[] { selectedIndex + 1, selectedIndex + 1 + step })
      {
        ColumnHeaderItem headerItem = (ColumnHeaderItem)dataGridView.Columns[i].Tag;
        headerItem.Index = dataGridView.Columns[i].Index;
        UpdateColumnHeader(columnType, headerItem);
        dataGridView.Columns[i].Tag = headerItem;
      }

      // The list item moves the same way as the grid column and is scrolled into view, so list
      // item n still matches grid column n + 1.
      listViewColumns.Items.RemoveAt(selectedIndex);
      listViewColumns.Items.Insert(selectedIndex + step, item);
      listViewColumns.EnsureVisible(selectedIndex + step);
    }

    private void btnApply_Click(object sender, EventArgs e)
    {
      Cursor = Cursors.WaitCursor;
      // AddColorFilter runs on the UI thread, so the wait cursor shows until it returns.
      AddColorFilter();
      Cursor = Cursors.Default;
    }

    private void panelColors_Scroll(object sender, ScrollEventArgs e)
    {
      // The colour button is repainted whenever its panel scrolls or resizes.
      colorBtn.Invalidate();
    }

    private void panelColors_Resize(object sender, EventArgs e)
    {
      colorBtn.Invalidate();
    }

    private void lblClearColorFilters_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      // Both the in-memory list and the stored filters for this column type are cleared, and the
      // refresh repaints the rows through GetItemColor.
      colorFiltersList.Clear();
      crmiGateway.ClearColorFilters(columnType);
      dataGridView.Refresh();
    }

    private void lblAdvanced_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      DialogAdvancedColorFilter dlg = new DialogAdvancedColorFilter(colorFiltersList, columnType, logType);
      // The dialog can ask for the filters to be reloaded through LoadColorFilters while it is
      // open.
      dlg.OnReloadColorFilters += LoadColorFilters;
      dlg.ShowDialog();
    }
    #endregion

    #region Action links and menus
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
      // Backing up is offered only while the main database is shown.
      databaseGateway.SwitchDatabase();
      // The label names the database that the next click would switch to, and the log is reloaded
      // with focus on the current tree.
      bool main = !databaseGateway.IsBackupDatabase;
      lblSwitchToBackup.Text = main ? WindowsEventsBrowser.Properties.Resources.SwitchToBackupDatabase : WindowsEventsBrowser.Properties.Resources.SwitchToMainDatabase;
      lblBackupEvents.Enabled = main;
      backupEventsToolStripMenuItem.Enabled = main;
      backupEventsToolStripMenuItem1.Enabled = main;
      RefreshEventsLog(CurrentTree());
    }

    private void lblClearAllEvents_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      OnClearAll();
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
        // Help topics are loaded on first use, when helpFile is still empty; any exception from
        // loading or launching them is dropped.
        if (string.IsNullOrEmpty(helpFile))
        {
          LoadHelpTopics();
        }
        LaunchHelp(topicId);
      }
      catch { }
    }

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

    private void refreshToolStripMenuItem_Click(object sender, EventArgs e)
    {
      // Refresh returns focus to the grid if it had it, and to the tree of the view otherwise.
      RefreshEventsLog(dataGridView.Focused ? dataGridView : CurrentTree());
    }

    /// <summary>
    /// The tree of the view shown: the logs or the activity history.
    /// </summary>
    private TreeNavigationPanel CurrentTree()
    {
      return columnType == evtColumnType ? treeNavigationPanel : treeNavigationPanelActivityHistory;
    }

    private void exportListToolStripMenuItem_Click(object sender, EventArgs e)
    {
      if (saveFileDialog.ShowDialog() == DialogResult.OK)
      {
        // Navigation stays disabled and the status bar shows the target file until the export
        // worker's completion handler restores them.
        Cursor = Cursors.WaitCursor;
        navigationControl.Enabled = false;

        workInProgress = true;
        workDescription = WindowsEventsBrowser.Properties.Resources.ExportEventsListTo + " " + saveFileDialog.FileName;
        workProgress = 0;
        workMarquee = false;
        Framework.SetStatusBar(workDescription, workProgress, workMarquee);

        backgroundWorkerExportList.RunWorkerAsync(saveFileDialog.FileName);
      }
    }

    private void deleteToolStripMenuItem_Click(object sender, EventArgs e)
    {
      if (MsgBox.Show(this, WindowsEventsBrowser.Properties.Resources.DeleteConfirmation, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
      {
        workInProgress = true;
        workDescription = WindowsEventsBrowser.Properties.Resources.DeletingEvents;
        workProgress = 0;
        workMarquee = false;
        Framework.SetStatusBar(workDescription, workProgress, workMarquee);

        // The grid is also disabled, so the selection cannot change while the worker deletes from
        // a clone of the gateway.
        Cursor = Cursors.WaitCursor;
        navigationControl.Enabled = false;
        dataGridView.Enabled = false;
        // The security log also loses the parameter rows no event refers to any more.
        backgroundWorkerDeleteEvents.RunWorkerAsync(IsSecurityNode());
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
      // The box takes the focus so that Copy acts on it, and Copy is enabled only when some text
      // is selected.
      if (!richTextBox.Focused)
      {
        richTextBox.Focus();
      }
      copyToolStripMenuItem.Enabled = richTextBox.SelectedText.Length > 0;
    }

    private void treeNavigationPanelActivityHistory_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
    {
      // The rename works on the shown filter and the edited node, whichever tree holds it.
      treeNavigationPanel_AfterLabelEdit(sender, e);
    }

    private void treeNavigationPanelActivityHistory_TreeKeyDown(object sender, KeyEventArgs e)
    {
      // Root nodes cannot be deleted; Delete acts only on filter nodes.
      if (e.KeyCode == Keys.Delete && treeNavigationPanelActivityHistory.SelectedNode.Parent != null)
      {
        OnDeleteFilter();
      }
    }
    #endregion

    #region Find
    private void btnClose_Click(object sender, EventArgs e)
    {
      toolStripFind.Hide();
      FindClose();
    }

    private void cbLookFor_KeyDown(object sender, KeyEventArgs e)
    {
      if (e.KeyCode == Keys.Return)
      {
        btnFind_Click(null, null);
      }
    }

    private void btnFind_Click(object sender, EventArgs e)
    {
      // The term is removed and then inserted at the top, so it never appears twice. For example,
      // with ten entries and a new term, the tenth entry is dropped first.
      string currentValue = cbLookFor.ComboBox.Text;
      // The search history holds at most ten terms, the latest at the top.
      cbLookFor.ComboBox.Items.Remove(currentValue);
      if (cbLookFor.ComboBox.Items.Count == 10)
      {
        cbLookFor.Items.RemoveAt(9);
      }
      cbLookFor.ComboBox.Items.Insert(0, currentValue);
      cbLookFor.SelectedIndex = 0;

      ColumnHeaderItem column = (ColumnHeaderItem)cbColumn.SelectedItem;
      FilterLine filterLine = new FilterLine();
      filterLine.FieldName = column.Text;
      filterLine.DisplayValue = currentValue;
      // Each search line is wrapped in its own pair of brackets.
      filterLine.OpenBracketsCount = filterLine.ClosedBracketsCount = 1;
      if (column.Id.Contains("field"))
      {
        // An extended tag is matched inside the tags column by its two-digit number, as AddColorFilter does.
        string tag = column.Id.Substring(column.Id.IndexOf(" ") + 1);
        filterLine.IsExtended = true;
        filterLine.SqlFieldName = extTagField;
        filterLine.ExtendedFieldName = tag.Length == 1 ? "0" + tag : tag;
        filterLine.FieldType = FieldType.String;
        filterLine.FieldOperator = mnuMatchCase.Checked ? FieldOperator.Equal : FieldOperator.Contains;
        filterLine.Value = currentValue;
      }
      else
      {
        // The activity history is a query over joined tables, so its columns are named by the query.
        filterLine.SqlFieldName = columnType == evtColumnType ? crmiGateway.GetFieldName(column.Text) : crmiGateway.GetActFieldName(column.Id);
        filterLine.FieldOperator = mnuMatchCase.Checked ? FieldOperator.Equal : FieldOperator.Contains;
        // GetFieldValue is told whether Contains is in use, so it can fit the value to that
        // operator.
        filterLine.Value = crmiGateway.GetFieldValue(filterLine.SqlFieldName, currentValue, filterLine.FieldOperator == FieldOperator.Contains);
        filterLine.FieldType = crmiGateway.GetFieldType(filterLine.SqlFieldName);

        // Coded fields (their value is the code of the text found), dates and times are compared for equality.
        switch (filterLine.SqlFieldName)
        {
          case "TYPE":
          case "IN_WORK_HOURS":
          case "PC_ALERT_LEVEL":
            filterLine.FieldOperator = FieldOperator.Equal;
            break;
        }
        DateTime dt;
        if (filterLine.FieldType == FieldType.Date || filterLine.FieldType == FieldType.Time)
        {
          filterLine.FieldOperator = FieldOperator.Equal;
          // A date or time value that DateTime cannot parse is emptied instead of being sent on.
          if (!DateTime.TryParse(filterLine.Value, out dt))
          {
            filterLine.Value = "";
          }
        }
      }

      if (databaseGateway.Filter == null)
      {
        databaseGateway.Filter = new Filter();
      }

      // The first search wraps the lines shown in one bracket pair; a repeated search replaces its line.
      if (databaseGateway.Filter.Lines.Count > 0)
      {
        if (findResults)
        {
          // findResults means the last line belongs to the previous search, so that line is
          // replaced instead of stacking a new one.
          databaseGateway.Filter.Lines.Lines.RemoveAt(databaseGateway.Filter.Lines.Count - 1);
        }
        else
        {
          // The first search adds one open bracket to the first line and one closed bracket to the
          // last line, so the lines already there form one group next to the search line.
          databaseGateway.Filter.Lines.Lines[0].OpenBracketsCount += 1;
          databaseGateway.Filter.Lines.Lines[databaseGateway.Filter.Lines.Count - 1].ClosedBracketsCount += 1;
        }
      }
      databaseGateway.Filter.Lines.Add(filterLine);

      // The reload runs on the UI thread, unlike the worker-based load, and the grid is emptied
      // first so no old row stays.
      dataGridView.RowCount = 0;
      if (columnType == evtColumnType)
      {
        databaseGateway.GetTable();
      }
      else
      {
        databaseGateway.ExecuteSql();
      }
      dataGridView.RowCount = databaseGateway.ItemCount;
      findResults = true;

      SetViewerTitle();
      lblNoEvents.Visible = dataGridView.RowCount == 0;
      richTextBox.Text = GetDescription();
    }
    #endregion

    #region Grid
    private void dataGridView_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
    {
      // The text colour is worked out again for every cell paint from that row's colour filters.
      e.CellStyle.ForeColor = GetItemColor(e.RowIndex);
    }

    private void dataGridView_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
    {
      try
      {
        // The filler column never gets a value; column 0 shows the image of the event type.
        if (e.ColumnIndex != dataGridView.Columns.Count - 1)
        {
          // EnsureItemExist runs before any read, so the gateway has the row in hand for the
          // values asked for below.
          databaseGateway.EnsureItemExist(e.RowIndex);
          if (e.ColumnIndex == 0)
          {
            int image = GetItemImageIndex(databaseGateway.GetIntValue(e.RowIndex, "TYPE"));
            // A negative image index shows no image in the cell.
            e.Value = image < 0 ? null : imageListGrid.Images[image];
          }
          else if (columnType == evtColumnType)
          {
            e.Value = RetriveVirtualItemText(e.RowIndex, e.ColumnIndex);
          }
          else
          {
            e.Value = RetriveActivityHistoryItemText(e.RowIndex, e.ColumnIndex);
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
      // Only data columns store their width; the no-events label is brought forward and redrawn so
      // that it stays over the grid.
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
      // The description and the colour filter value both follow the current row.
      richTextBox.Text = GetDescription();
      SetColorFilterValue();
    }

    private void dataGridView_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
    {
      // The image column, the filler column and the activity "action" columns do not sort.
      if (e.ColumnIndex > 0 && e.ColumnIndex < dataGridView.Columns.Count - 1
          && dataGridView.Columns[e.ColumnIndex].SortMode != DataGridViewColumnSortMode.NotSortable)
      {
        if (columnType == evtColumnType)
        {
          // The flag tells SortDataGridView whether the column is an extended tag column, which is
          // known from its Id containing "field".
          SortDataGridView(e.ColumnIndex, ((ColumnHeaderItem)dataGridView.Columns[e.ColumnIndex].Tag).Id.Contains("field"));
        }
        else
        {
          SortAltDataGridView(e.ColumnIndex);
        }
      }
    }

    private void dataGridView_Scroll(object sender, ScrollEventArgs e)
    {
      if (e.ScrollOrientation == ScrollOrientation.HorizontalScroll)
      {
        // Only a horizontal scroll repaints the whole grid.
        dataGridView.Invalidate();
      }
    }

    private void dataGridView_RowPrePaint(object sender, DataGridViewRowPrePaintEventArgs e)
    {
      // Full-row selection already marks the row, so no focus rectangle is painted.
      e.PaintParts &= ~DataGridViewPaintParts.Focus;
    }

    private void dataGridView_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
    {
      if (e.Button == MouseButtons.Right)
      {
        if (e.RowIndex >= 0)
        {
          // A right click on an unselected row selects it; a selected row keeps the selection.
          if (!dataGridView.Rows[e.RowIndex].Selected)
          {
            dataGridView.CurrentCell = dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex];
          }
          // Tag is read in contextMenuStripGrid_Opening to decide whether the menu may open.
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
      // Keyboard selections of large parts of the virtual grid are swallowed.
      if ((e.KeyCode == Keys.A && e.Modifiers == Keys.Control) ||
          (e.KeyCode == Keys.PageUp && e.Modifiers == Keys.Shift) ||
          (e.KeyCode == Keys.PageDown && e.Modifiers == Keys.Shift) ||
          (e.Shift && e.Control))
      {
        e.SuppressKeyPress = true;
      }
    }

    private void dataGridView_Enter(object sender, EventArgs e)
    {
      // The selection shows in highlight colours only while the grid has the focus.
      dataGridView.DefaultCellStyle.SelectionBackColor = SystemColors.Highlight;
      dataGridView.DefaultCellStyle.SelectionForeColor = SystemColors.HighlightText;
    }

    private void dataGridView_Leave(object sender, EventArgs e)
    {
      dataGridView.DefaultCellStyle.SelectionBackColor = SystemColors.Control;
      dataGridView.DefaultCellStyle.SelectionForeColor = SystemColors.ControlText;
    }
    #endregion

    #region Workers
    private void backgroundWorkerGetData_DoWork(object sender, DoWorkEventArgs e)
    {
      try
      {
        // This runs on the worker thread. If TryConnect fails, nothing is loaded, but the result
        // is still set so that focus can return.
        if (databaseGateway.TryConnect())
        {
          // Loading waits for a running connection refresh, so it never uses a session being replaced.
          while (backgroundWorkerRefreshConnection.IsBusy)
          {
            // Sleep(0) only gives up the rest of the time slice, so the loop spins until the
            // refresh worker ends.
            Thread.Sleep(0);
          }

          // Event logs are read by table, with the message texts of their descriptions; the
          // activity history by its query.
          if (columnType == evtColumnType)
          {
            // The description table is created before GetTable, so event rows can be read together
            // with their message texts.
            CreateDescriptionTable();
            databaseGateway.GetTable();
          }
          else
          {
            databaseGateway.ExecuteSql();
          }
        }
      }
      catch (Exception ex)
      {
        LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
      }
      // The control to focus once loading ends.
      e.Result = e.Argument;
    }

    private void backgroundWorkerClearEvents_DoWork(object sender, DoWorkEventArgs e)
    {
      // The flag is passed on unchanged to ClearEvents.
      ClearEvents((bool)e.Argument);
    }

    private void backgroundWorkerClearEvents_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
      if (!closing)
      {
        workInProgress = false;
        workDescription = "";
        workProgress = 0;
        workMarquee = false;
        // The log is reloaded with focus on the tree of the current view.
        RefreshEventsLog(CurrentTree());
        Cursor = Cursors.Default;
      }
    }

    private void backgroundWorkerExportList_DoWork(object sender, DoWorkEventArgs e)
    {
      // The data columns only, without the image and filler columns.
      List<ColumnHeaderItem> columns = new List<ColumnHeaderItem>();
      // Only data columns are exported; with 6 grid columns, for example, columns 1 to 4 are used.
      for (int i = 1; i < dataGridView.Columns.Count - 1; i++)
      {
        columns.Add((ColumnHeaderItem)dataGridView.Columns[i].Tag);
      }
      // The export uses a clone of the gateway and the row count read at this point, so later
      // reloads do not change what is written.
      ExportList(databaseGateway.Clone(), (string)e.Argument, columns, dataGridView.RowCount);
    }

    private void backgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
    {
      // Progress reaches the status bar, and workProgress is updated, only while the plugin is
      // selected.
      if (pluginSelected)
      {
        workProgress = e.ProgressPercentage;
        Framework.SetStatusBar((string)e.UserState, e.ProgressPercentage, false);
      }
    }

    private void backgroundWorkerExportList_ProgressChanged(object sender, ProgressChangedEventArgs e)
    {
      backgroundWorker_ProgressChanged(sender, e);
    }

    private void backgroundWorkerDeleteEvents_ProgressChanged(object sender, ProgressChangedEventArgs e)
    {
      backgroundWorker_ProgressChanged(sender, e);
    }

    private void backgroundWorkerExportList_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
      if (!closing)
      {
        navigationControl.Enabled = true;
        Cursor = Cursors.Default;
        workInProgress = false;
        workDescription = "";
        workProgress = 0;
        workMarquee = false;

        if (pluginSelected)
        {
          // The status bar goes back to the event count, with -1 passed as the progress.
          Framework.SetStatusBar(databaseGateway.ItemCount + " " + WindowsEventsBrowser.Properties.Resources.events, -1, false);
        }
      }
    }

    private void backgroundWorkerDeleteEvents_DoWork(object sender, DoWorkEventArgs e)
    {
      // The flag, which comes from IsSecurityNode, decides whether orphaned parameter rows are
      // also removed.
      DeleteSelectedEvents(databaseGateway.Clone(), (bool)e.Argument);
    }

    private void backgroundWorkerDeleteEvents_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
      if (!closing)
      {
        navigationControl.Enabled = true;
        dataGridView.Enabled = true;
        Cursor = Cursors.Default;
        workInProgress = false;
        workDescription = "";
        workProgress = 0;
        workMarquee = false;
        // The log is reloaded with focus back on the grid.
        RefreshEventsLog(dataGridView);
      }
    }
    #endregion
  }

  public class SysRenderer : ToolStripProfessionalRenderer
  {
    public SysRenderer() 
      : base()
    {
      // Square tool strip edges are the only change from the base professional renderer.
      RoundedEdges = false;
    }
  }
}

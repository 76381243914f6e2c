using System;
using System.Windows.Forms;

using CalvaTro;
using CalvaTro.UI;
using CalvaTro.UI_Controls;
using GarreNo;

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
      try
      {
        // The worker may finish after the page starts closing; touching controls then could hit
        // disposed objects, so all UI updates are skipped.
        if (!closing)
        {
          if (LogBrowsersUtils.DatabaseGateway.IsConnected == false)
          {
            // With no connection the navigation stays usable so the user can reconfigure, while
            // actions and the context menu stay disabled.
            navigationControl.Enabled = true;
            actionsNavigationPanelActions.Enabled = false;
            actionsNavigationPanelCommonTasks.Enabled = false;
            dataGridView.Enabled = true;
            SetContextMenuActions(false);
          }
          else
          {
            lblNoEvents.Hide();
            // Setting RowCount to zero first discards all existing virtual rows, so the grid
            // re-requests every cell even when the new ItemCount matches the old one.
            dataGridView.RowCount = 0;
            dataGridView.RowCount = databaseGateway.ItemCount;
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

          // The worker may return the control that should regain focus once loading ends.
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

      if (contextMenuStripGrid.Tag != null)
      {
        // A non-null Tag acts as a one-shot suppress flag: Tag false cancels this single opening,
        // then Tag is reset to true so the next opening proceeds normally.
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
      // Grid column 0 has no entry in the combo box, so combo index n maps to grid column n + 1;
      // for example index 0 reads column 1's header item.
      LogBrowsersUtils.ColumnHeaderItem i = (LogBrowsersUtils.ColumnHeaderItem)(dataGridView.Columns[cbColumnColor.SelectedIndex + 1].Tag);
      SetColorFilterOperator(i.Id);
      SetColorFilterValue();
    }

    private void WinEventsBrowserView_Resize(object sender, EventArgs e)
    {
      // The tree panel receives whatever height the other navigation panels leave, less a 10-pixel
      // margin; a small window can make this negative.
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
    /// <summary>
    /// Runs off the UI thread, so this only touches the gateways, never controls.
    /// </summary>
    private void backgroundWorkerRefreshConnection_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
    {
      try
      {
        if (databaseGateway != null)
        {
          // The descriptions connection is refreshed only when the main gateway reports a
          // successful refresh.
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
  }

  public class SysRenderer : ToolStripProfessionalRenderer
  {
    public SysRenderer() 
      : base()
    {
      // Square corners replace the professional renderer's default rounded tool strip edges.
      RoundedEdges = false;
    }
  }
}

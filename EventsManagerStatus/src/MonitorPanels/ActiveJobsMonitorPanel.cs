/*
 * Shows the jobs that are currently running in a virtual-mode grid that draws every cell from the
 * in-memory jobInfos list. Job records arrive through OnRequest as "jobInfoReceived" and
 * ReceivedNewJobInfo merges them: it adds new jobs, moves progress forward on known ones and drops
 * jobs at 100 percent, re-sorting when a sort is active. SetNewData then runs on the grid's thread
 * through Invoke, sets the row count and shows or hides the empty-list label. Clicking a column
 * header sets the sort column and direction shared by SortList, SetColumnHeaderImage and the
 * job-merging code. A "refreshData" request empties the list on a background worker and redraws
 * once the worker completes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using monitorop;
using JobInfo = monitorop.MonitorData.JobInfo;

namespace EventsManagerStatus.MonitorPanels
{
    public partial class ActiveJobsMonitorPanel : MonitorPanel
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private new System.ComponentModel.IContainer components;

        /// <summary>
        /// Delegate wrapping SetNewData so it can be passed to Control.Invoke from threads other
        /// than the grid's; one instance is created in the constructor and reused.
        /// </summary>
        private delegate void DelegateSetNewData();
        private DelegateSetNewData delegateSetNewData;

        /// <summary>
        /// Backing store for the virtual-mode grid: row i shows jobInfos[i], so any reordering of
        /// this list reorders the rows on screen.
        /// </summary>
        private List<JobInfo> jobInfos = new List<JobInfo>();

        /// <summary>
        /// Starts as SortOrder.None (the enum default) until a header is clicked; indices 1 to 4
        /// match the JobId, TargetID, Progress and LogSource columns, column 0 being the icon, and
        /// -1 means no column chosen.
        /// </summary>
        private SortOrder sortOrder;        
        private int sortedColumnIndex = -1;


        public ActiveJobsMonitorPanel()
        {
            InitializeComponent();
            // Created after InitializeComponent, and before any request can arrive that would need
            // to Invoke it.
            delegateSetNewData = new DelegateSetNewData(SetNewData);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Only the explicitly managed components container is released here; the base class
            // handles the rest.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Removes the first entry whose JobId matches, ignoring case, and does nothing when there
        /// is no match. The break right after Remove matters, because changing a List during
        /// foreach makes the next enumeration step throw.
        /// </summary>
        private void RemoveJob(JobInfo jobInfo)
        {
            foreach (JobInfo item in jobInfos)
            {
                if (string.Compare(jobInfo.JobId, item.JobId, true) == 0)
                {
                    jobInfos.Remove(item);
                    break;
                }
            }
        }

        /// <summary>
        /// Returns true whenever a job with the same JobId, ignoring case, already exists, even if
        /// nothing changed. Progress only moves forward: with 40 stored, an incoming 30 keeps 40
        /// and an incoming 55 stores 55. Only Progress is copied; the stored entry's other fields
        /// stay as they were.
        /// </summary>
        private bool UpdateJob(JobInfo jobInfo)
        {
            foreach (JobInfo item in jobInfos)
            {
                if (string.Compare(jobInfo.JobId, item.JobId, true) == 0)
                {
                    if (item.Progress < jobInfo.Progress)
                    {
                        item.Progress = jobInfo.Progress;

                        // Re-sorts only when the list is ordered by the progress column, since a
                        // progress change cannot move rows under any other sort key.
                        if ((sortOrder != SortOrder.None) && (sortedColumnIndex == 3))
                        {
                            SortList(sortedColumnIndex);
                        }
                    }
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Applies one job update. Jobs whose Started flag is false are ignored entirely, and a job
        /// that reports 100 or more is removed rather than updated.
        /// </summary>
        private void ReceivedNewJobInfo(JobInfo jobInfo)
        {
            try
            {
                if (jobInfo.Started)
                {
                    if (jobInfo.Progress >= 100)
                    {
                        RemoveJob(jobInfo);
                    }
                    else if (!UpdateJob(jobInfo))
                    {
                        // New jobs are appended at the end, so the whole list is re-sorted when a
                        // sort is active to put the newcomer in place.
                        jobInfos.Add(jobInfo);

                        if (sortOrder != SortOrder.None)
                        {
                            SortList(sortedColumnIndex);
                        }
                    }


                    // Invoke runs SetNewData on the grid's thread and blocks this caller until it
                    // finishes; this redraw happens only for started jobs.
                    dataGridView.Invoke(delegateSetNewData);
                }
            }			
            catch (Exception e)
			{
				
                // Exceptions are logged and swallowed, so the sender of the request never sees a
                // failure.
                GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.InformationType,
                                          "Exception: {0}",
				                          e.Message);
			}
        }

        /// <summary>
        /// Runs on the background worker's thread and only empties the list; the rows come back
        /// through later "jobInfoReceived" requests.
        /// </summary>
        private void RefreshData()
        {
            try
            {
                jobInfos.Clear();
            }
            catch (Exception e)
            {

                GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.InformationType,
                                          "Exception: {0}",
                                          e.Message);
            }
        }

        /// <summary>
        /// Must run on the grid's thread, since it touches controls directly.
        /// </summary>
        private void SetNewData()
        {
            try
            {
                lblLoading.Hide();
                dataGridView.Show();

                // Asks another panel through PanelsCreator whether the service is running; when
                // the answer is false the list is cleared so no stale jobs stay on screen. A reply
                // that is not a boxed bool makes the cast throw, which lands in the catch below
                // before the row count is set.
                if (!((bool)PanelsCreator.SendRequest(Name, "ServiceStatusMonitorPanel", "isServiceRunning", null)))
                {
                    jobInfos.Clear();
                }

                // In virtual mode RowCount alone decides how many rows the grid asks
                // CellValueNeeded about, so it has to match the list before the repaint.
                dataGridView.RowCount = jobInfos.Count;

                // Determine whether to show empty list.
                if (dataGridView.RowCount == 0)
                {
                    // Show empty list
                    lblEmptyList.BringToFront();
                    // BringToFront raises the label above the grid in z-order so it covers the
                    // empty grid area.
                    lblEmptyList.Show();
                }
                else
                {
                    // Do not show empty list
                    lblEmptyList.Hide();
                }

                // Forces a repaint so visible cells re-query their values even when the row count
                // did not change.
                dataGridView.Refresh();
            }
            catch (Exception e)
            {

                GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.InformationType,
                                          "Exception: {0}",
                                          e.Message);
            }
        }

        /// <summary>
        /// The loop starts at 1 so the icon column is never touched. A glyph is drawn only for an
        /// index above 0, so the initial -1 shows none.
        /// </summary>
        private void SetColumnHeaderImage()
        {
            // Clear all the column header sort glyph
            for (int i = 1; i < dataGridView.Columns.Count; i++)
            {
                if (dataGridView.Columns[i].SortMode != DataGridViewColumnSortMode.NotSortable)
                {
                    dataGridView.Columns[i].HeaderCell.SortGlyphDirection = SortOrder.None;
                }
            }

            if ((sortedColumnIndex > 0) && (sortedColumnIndex < dataGridView.Columns.Count))
            {
                dataGridView.Columns[sortedColumnIndex].HeaderCell.SortGlyphDirection = sortOrder;
            }
        }

        /// <summary>
        /// Sorts jobInfos in place. Any order other than Ascending, including None, uses the
        /// descending comparers, and a column index outside 1 to 4 leaves the list unchanged.
        /// List.Sort is not stable, so rows with equal keys may swap places.
        /// </summary>
        private void SortList(int columnIndex)
        {
            if (sortOrder == SortOrder.Ascending)
            {
                switch (columnIndex)
                {
                    case 1:
                        {
                            jobInfos.Sort(SortByJobId);

                            break;
                        }
                    case 2:
                        {
                            jobInfos.Sort(SortByTargetComputer);

                            break;
                        }
                    case 3:
                        {
                            jobInfos.Sort(SortByProgress);

                            break;
                        }
                    case 4:
                        {
                            jobInfos.Sort(SortByTargetLog);

                            break;
                        }
                }
            }
            else
            {
                switch (columnIndex)
                {
                    case 1:
                        {
                            jobInfos.Sort(SortByJobIdDesc);

                            break;
                        }
                    case 2:
                        {
                            jobInfos.Sort(SortByTargetComputerDesc);

                            break;
                        }
                    case 3:
                        {
                            jobInfos.Sort(SortByProgressDesc);

                            break;
                        }
                    case 4:
                        {
                            jobInfos.Sort(SortByTargetLogDesc);

                            break;
                        }
                }
            }
        }

        #region Sorting

        /// <summary>
        /// Ascending comparers put null entries last (x null returns 1); non-null entries compare
        /// their JobId strings with string.CompareTo, which is culture-sensitive.
        /// </summary>
        private int SortByJobId(JobInfo x, JobInfo y)
        {
            if ((x != null) && (y != null))
            {
                return x.JobId.CompareTo(y.JobId);
            }
            else if ((x == null) && (y == null))
            {
                return 0;
            }
            else if (x == null && y != null)
            {
                return 1;
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Swaps the operands and mirrors the null handling, so in descending order null entries
        /// come first.
        /// </summary>
        private int SortByJobIdDesc(JobInfo x, JobInfo y)
        {
            if ((x != null) && (y != null))
            {
                return y.JobId.CompareTo(x.JobId);
            }
            else if ((x == null) && (y == null))
            {
                return 0;
            }
            else if (x == null && y != null)
            {
                return -1;
            }
            else
            {
                return 1;
            }
        }

        /// <summary>
        /// Compares Progress as a number, so 9 sorts before 10, unlike the displayed text "9%" and
        /// "10%".
        /// </summary>
        private int SortByProgress(JobInfo x, JobInfo y)
        {
            if ((x != null) && (y != null))
            {
                return x.Progress.CompareTo(y.Progress);
            }
            else if ((x == null) && (y == null))
            {
                return 0;
            }
            else if (x == null && y != null)
            {
                return 1;
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Same reversal pattern as the descending JobId comparer, applied to Progress.
        /// </summary>
        private int SortByProgressDesc(JobInfo x, JobInfo y)
        {
            if ((x != null) && (y != null))
            {
                return y.Progress.CompareTo(x.Progress);
            }
            else if ((x == null) && (y == null))
            {
                return 0;
            }
            else if (x == null && y != null)
            {
                return -1;
            }
            else
            {
                return 1;
            }
        }

        /// <summary>
        /// Orders by TargetComputer, which fills the TargetID column (index 2).
        /// </summary>
        private int SortByTargetComputer(JobInfo x, JobInfo y)
        {
            if ((x != null) && (y != null))
            {
                return x.TargetComputer.CompareTo(y.TargetComputer);
            }
            else if ((x == null) && (y == null))
            {
                return 0;
            }
            else if (x == null && y != null)
            {
                return 1;
            }
            else
            {
                return -1;
            }
        }

        private int SortByTargetComputerDesc(JobInfo x, JobInfo y)
        {
            if ((x != null) && (y != null))
            {
                return y.TargetComputer.CompareTo(x.TargetComputer);
            }
            else if ((x == null) && (y == null))
            {
                return 0;
            }
            else if (x == null && y != null)
            {
                return -1;
            }
            else
            {
                return 1;
            }
        }

        /// <summary>
        /// Orders by TargetLog, which fills the LogSource column (index 4).
        /// </summary>
        private int SortByTargetLog(JobInfo x, JobInfo y)
        {
            if ((x != null) && (y != null))
            {
                return x.TargetLog.CompareTo(y.TargetLog);
            }
            else if ((x == null) && (y == null))
            {
                return 0;
            }
            else if (x == null && y != null)
            {
                return 1;
            }
            else
            {
                return -1;
            }
        }

        private int SortByTargetLogDesc(JobInfo x, JobInfo y)
        {
            if ((x != null) && (y != null))
            {
                return y.TargetLog.CompareTo(x.TargetLog);
            }
            else if ((x == null) && (y == null))
            {
                return 0;
            }
            else if (x == null && y != null)
            {
                return -1;
            }
            else
            {
                return 1;
            }
        }

        /// <summary>
        /// Scans in list order and returns the first index where comparing jobInfo's key for the
        /// current sort column with jobInfos[i]'s key gives exactly value; the string keys are
        /// compared ignoring case. For example, with column 1 and value 0 it finds the first job
        /// with the same JobId. It returns -1 when nothing matches or the sort column is outside 1
        /// to 4.
        /// </summary>
        private int GetPosition(JobInfo jobInfo, int value)
        {
            for (int i = 0; i < jobInfos.Count; i++)
            {
                switch (sortedColumnIndex)
                {
                    case 1:
                        {
                            if (string.Compare(jobInfo.JobId, jobInfos[i].JobId, true) == value)
                            {
                                return i;
                            }

                            break;
                        }
                    case 2:
                        {
                            if (string.Compare(jobInfo.TargetComputer, jobInfos[i].TargetComputer, true) == value)
                            {
                                return i;
                            }

                            break;
                        }
                    case 3:
                        {
                            if (jobInfo.Progress.CompareTo(jobInfos[i].Progress) == value)
                            {
                                return i;
                            }

                            break;
                        }
                    case 4:
                        {
                            if (string.Compare(jobInfo.TargetLog, jobInfos[i].TargetLog, true) == value)
                            {
                                return i;
                            }

                            break;
                        }
                }
            }

            return -1;
        }

        #endregion

        #region BackgroundWorker events

        /// <summary>
        /// Runs on a thread-pool thread, not the UI thread.
        /// </summary>
        private void backgroundWorkerRefreshData_DoWork(object sender, DoWorkEventArgs e)
        {
            RefreshData();
        }

        private void backgroundWorkerRefreshData_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Invoke routes the redraw to the grid's thread regardless of which thread raises this
            // completion event.
            dataGridView.Invoke(delegateSetNewData);
        }

        #endregion

        #region DataGridView events

        /// <summary>
        /// In virtual mode the grid asks for each visible cell here. A row index past the end of
        /// the list, as when the list shrank before RowCount was updated, gets the template icon
        /// and empty text instead of an index error.
        /// </summary>
        private void dataGridView_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            try
            {
                if (e.RowIndex < jobInfos.Count)
                {
                    JobInfo jobInfo = jobInfos[e.RowIndex];

                    switch (e.ColumnIndex)
                    {
                        // Every row shows the same template image; the icon does not depend on the
                        // job.
                        case 0: { e.Value = EventsManagerStatus.Properties.Resources.Template; }
                            break;
                        case 1: { e.Value = jobInfo.JobId; }
                            break;
                        case 2: { e.Value = jobInfo.TargetComputer; }
                            break;
                        // The string has no format placeholders, so String.Format returns it
                        // unchanged: progress 45 shows as "45%".
                        case 3: { e.Value = String.Format("" + jobInfo.Progress + "%"); }
                            break;
                        case 4: { e.Value = jobInfo.TargetLog; }
                            break;
                    }
                }
                else
                {
                    if (e.ColumnIndex == 0)
                    {
                        e.Value = EventsManagerStatus.Properties.Resources.Template;
                    }
                    else
                    {
                        e.Value = "";
                    }
                }
            }

            catch (Exception err)
            {

                // On any failure the cell still gets a value of the type its column expects, an
                // image for column 0 and text elsewhere.
                GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.InformationType,
                                          "Exception: {0}",
                                          err.Message);

                if (e.ColumnIndex == 0)
                {
                    e.Value = EventsManagerStatus.Properties.Resources.Template;
                }
                else
                {
                    e.Value = "";
                }
            }
        }

        /// <summary>
        /// Update the first column with the correct alert status icon.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataGridView_Scroll(object sender, ScrollEventArgs e)
        {
            // Only horizontal scrolling forces a full invalidate; vertical scrolling is left to
            // the grid's own repaint.
            if (e.ScrollOrientation == ScrollOrientation.HorizontalScroll)
            {
                dataGridView.Invalidate();
            }
        }

        /// <summary>
        /// Clearing the Focus flag stops the grid from drawing a focus rectangle around the current
        /// cell.
        /// </summary>
        private void dataGridView_RowPrePaint(object sender, DataGridViewRowPrePaintEventArgs e)
        {
            // Hide focus
            e.PaintParts &= ~DataGridViewPaintParts.Focus;
        }

        /// <summary>
        /// Uses highlight colours for the selected row while the grid has focus.
        /// </summary>
        private void dataGridView_Enter(object sender, System.EventArgs e)
        {
            dataGridView.DefaultCellStyle.SelectionBackColor = SystemColors.Highlight;
            dataGridView.DefaultCellStyle.SelectionForeColor = SystemColors.HighlightText;
        }

        /// <summary>
        /// Switches back to the muted Control colours set in the designer, so the selection looks
        /// inactive once focus leaves.
        /// </summary>
        private void dataGridView_Leave(object sender, System.EventArgs e)
        {
            dataGridView.DefaultCellStyle.SelectionBackColor = SystemColors.Control;
            dataGridView.DefaultCellStyle.SelectionForeColor = SystemColors.ControlText;
        }

        private void dataGridView_ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
        {
            // Applies only to columns between the first and the last; the last column fills the
            // remaining width. Resizing can redraw the grid over the label, so it is raised and
            // repainted again.
            if ((e.Column.Index > 0) &&
                (e.Column.Index < dataGridView.Columns.Count - 1) &&
                lblEmptyList.Visible)
            {
                lblEmptyList.BringToFront();
                lblEmptyList.Invalidate();
            }
        }

        /// <summary>
        /// A first left click on a sortable column sorts it ascending, and further clicks on the
        /// same column toggle direction. For example, Progress goes ascending, then descending, and
        /// clicking JobId then gives JobId ascending. SetNewData is called directly because this
        /// handler already runs on the grid's thread.
        /// </summary>
        private void dataGridView_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if((e.Button == MouseButtons.Left) && 
               (dataGridView.Columns[e.ColumnIndex].SortMode != DataGridViewColumnSortMode.NotSortable))
            {
                if (sortedColumnIndex != e.ColumnIndex)
                {
                    sortedColumnIndex = e.ColumnIndex;
                    sortOrder = SortOrder.Ascending;
                }
                else
                {
                    sortOrder = (sortOrder == SortOrder.Descending) ? SortOrder.Ascending : SortOrder.Descending;
                }                

                SetColumnHeaderImage();
                SortList(e.ColumnIndex);
                SetNewData();
            }
        }
        #endregion


        /// <summary>
        /// Receives requests from other panels. Method names match ignoring case, unknown names are
        /// ignored, and the return value is null in every case.
        /// </summary>
        public override object OnRequest(string senderId, string method, params object[] list)
        {
            if (String.Compare(method, "refreshData", true) == 0)
            {
                // A refresh that arrives while the worker is still busy is dropped rather than
                // queued.
                if (!backgroundWorkerRefreshData.IsBusy)
                {
                    backgroundWorkerRefreshData.RunWorkerAsync();
                }
            }
            else if (String.Compare(method, "jobInfoReceived", true) == 0)
            {
                // Expects the first argument to be a JobInfo; anything else makes the cast throw.
                ReceivedNewJobInfo((JobInfo)list[0]);
            }
            else if (String.Compare(method, "cancelWorker", true) == 0)
            {
                if (backgroundWorkerRefreshData.IsBusy)
                {
                    // CancelAsync only sets CancellationPending; it does not stop the DoWork
                    // handler by itself.
                    backgroundWorkerRefreshData.CancelAsync();
                }
            }

            return null;
        }
    }
}

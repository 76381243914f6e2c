using System.Windows.Forms;
using EventsManagerStatus.Properties;
using JobInfo = monitorop.MonitorData.JobInfo;

namespace EventsManagerStatus.MonitorPanels
{
    /// <summary>
    /// Queued Jobs monitor panel: the jobs the service has queued and not started yet, from the
    /// observer's job reports. A job leaves the list when it starts.
    /// </summary>
    public class QueuedJobsMonitorPanel : ListMonitorPanel
    {
        public QueuedJobsMonitorPanel()
            : base("Job ID", "Computer", "Log", "Queued")
        {
            Name = "QueuedJobsMonitorPanel";
            Title = "Queued Jobs";
            TitleIcon = Resources.Template;
        }

        private void ReceivedJobInfo(JobInfo jobInfo)
        {
            ListViewItem item = listView.Items[jobInfo.JobId];
            if (jobInfo.Started)
            {
                if (item != null)
                    listView.Items.Remove(item);
            }
            else if (item == null)
            {
                item = listView.Items.Add(jobInfo.JobId, jobInfo.JobId, -1);
                item.SubItems.Add(jobInfo.TargetComputer);
                item.SubItems.Add(jobInfo.TargetLog);
                item.SubItems.Add(jobInfo.StartTime.ToString());
            }
        }

        public override object OnRequest(string senderId, string method, params object[] list)
        {
            if (string.Compare(method, "refreshData", true) == 0)
            {
                // Jobs come only from the observer: a refresh starts an empty list.
                OnPanelThread(delegate { listView.Items.Clear(); });
            }
            else if (string.Compare(method, "jobInfoReceived", true) == 0)
            {
                OnPanelThread(delegate { ReceivedJobInfo((JobInfo)list[0]); });
            }
            return null;
        }
    }
}

namespace EventsManagerStatus.Views
{
	/// <summary>
	/// "Job Activity" view: the panels of the "JobActivity" view of the panel settings (active and
	/// queued jobs, the scanning activity per computer, the syslog messages), laid out by the
	/// general view.
	/// </summary>
	public class JobActivityStatusView : EventsManagerStatus.Views.GeneralStatusView
	{
		public JobActivityStatusView(IMonitorPanelsCreator panelsCreator)
			: base(panelsCreator, "JobActivity")
		{
			Name = "JobActivityStatusView";
			Title = "Job Activity";
			TitleDescription = "The Job Activity lists the jobs that EventsManager is running and those waiting to run, " +
				"the collection performed for each computer and the messages received by the syslog server.";
		}
	}
}

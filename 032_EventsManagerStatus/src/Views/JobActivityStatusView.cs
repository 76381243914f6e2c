#region using...
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using GarreNo;
using selmcrmi.PannelSettings;

#endregion

namespace EventsManagerStatus.Views
{
	/// <summary>
	/// "Job Activity" view: the panels of the "JobActivity" view of the panel settings (active and
	/// queued jobs, the scanning activity per computer, the syslog messages), laid out as the
	/// general view lays out its own.
	/// </summary>
	public class JobActivityStatusView : EventsManagerStatus.Views.StatusView
	{
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;

		PannelManager panelsManager = new PannelManager();

		public JobActivityStatusView(IMonitorPanelsCreator panelsCreator)
		{
			tableLayoutPanel = new TableLayoutPanel();
			tableLayoutPanel.Dock = DockStyle.Top;
			tableLayoutPanel.AutoSize = true;
			tableLayoutPanel.BackColor = System.Drawing.Color.Transparent;
			tableLayoutPanel.Name = "tableLayoutPanel";
			panelMain.Controls.Add(tableLayoutPanel);
			Name = "JobActivityStatusView";
			Title = "Job Activity";
			TitleDescription = "The Job Activity lists the jobs that EventsManager is running and those waiting to run, " +
				"the collection performed for each computer and the messages received by the syslog server.";

			this.panelsCreator = panelsCreator;
			AddPanels();
		}

		private void AddPanels()
		{
			try {
				ViewInfo view = panelsManager.GetViewInfo("JobActivity");
				tableLayoutPanel.ColumnCount = view.Cols;
				tableLayoutPanel.RowCount = view.Rows;
				for (int i = 0; i < view.Cols; i++) {
					tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
				}
				foreach (PannelInfo pannelInfo in panelsManager.GetPannelInfosForView(view.Id)) {
					try {
						MonitorPanels.MonitorPanel monitorPanel = (MonitorPanels.MonitorPanel)Activator.CreateInstance(Type.GetType("EventsManagerStatus.MonitorPanels." + pannelInfo.Name));
						monitorPanel.PanelsCreator = panelsCreator;
						monitorPanel.Tag = pannelInfo;
						monitorPanel.Expanded = pannelInfo.Status.Equals("1");
						monitorPanel.Height = pannelInfo.Height;
						monitorPanel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
						monitorPanel.TabStop = false;
						tableLayoutPanel.Controls.Add(monitorPanel, pannelInfo.Column, pannelInfo.Row);
						tableLayoutPanel.SetColumnSpan(monitorPanel, pannelInfo.ColumnSpan);
						tableLayoutPanel.SetRowSpan(monitorPanel, pannelInfo.RowSpan);
						panelsList.Add(monitorPanel);
					}
					catch (Exception ex) {
						LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
					}
				}
			}
			catch (Exception ex) {
				LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
			}
		}
	}
}

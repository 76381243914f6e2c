/*
 * Charts today's event counts for three groups of logs, drawn either from a database query or from
 * stats pushed in live, and optionally filtered to one machine. OnRequest starts background
 * workers: "refreshData" reloads everything from the database, and "machineChanged" refilters the
 * cached stats into the three point lists without a new query. Each worker's completion handler
 * calls SetNewData on the UI thread. SetNewData filters each list to today, sums it into 15-minute
 * buckets and replaces the chart series. The chart is only created on the first tick of timer;
 * after that, timerChart redraws every second while neither worker is running.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using EventsManagerStatus.Charts;
using EventsManagerStatus.DatabaseModel;
using EventsManagerStatus.Properties;
using GarreNo;
namespace EventsManagerStatus.MonitorPanels
{
	public partial class TodayEventsCountMonitorPanel : MonitorPanel
	{
		#region Private Fields

		/// <summary>
		/// Null or empty means all machines; otherwise stats are matched against it
		/// case-insensitively.
		/// </summary>
		private string machineName;
		/// <summary>
		/// The three log-name lists are loaded together by GetLogNames; a null winLogs means they
		/// have not been loaded yet.
		/// </summary>
		private List<string> winLogs;
		private List<string> w3cLogs;
		private List<string> sysLogs;
		/// <summary>
		/// Taken by RefreshData and MachineChanged, so the two workers never rebuild the shared
		/// lists at the same time.
		/// </summary>
		private readonly object statsLock = new object();
		#endregion

		#region Constructor

		public TodayEventsCountMonitorPanel()
		{
			InitializeComponent();
			delegateSetNewData = new DelegateSetNewData(SetNewData);
			// Used only to format the OLE Automation date in the query: seven decimals and a group
			// size of 9, so day numbers of five digits get no group separator.
			formatInfo = new NumberFormatInfo();
			formatInfo.NumberGroupSizes = groupSizes;
			formatInfo.NumberDecimalDigits = 7;
			// Overrides the 30000 ms set in InitializeComponent, so the chart is redrawn every
			// second.
			timerChart.Interval = 1000;
			// A copy of the current culture's number format (user overrides ignored) with zero
			// decimals, used for point tooltips.
			numberFormatInfo = new CultureInfo(CultureInfo.CurrentCulture.LCID, false).NumberFormat;
			numberFormatInfo.NumberDecimalDigits = 0;
		}
		#endregion

		#region Public Methods

		/// <summary>
		/// Method names are compared case-insensitively and the result is always null. A request
		/// that arrives while its worker is busy is dropped, not queued.
		/// </summary>
		public override object OnRequest(string senderId, string method, params object[] list)
		{
			if (string.Compare(method, "refreshData", true) == 0)
			{
				// An optional first argument of "refreshConnection" makes the gateway reset its
				// connection before the reload.
				if (list.Length > 0)
				{
					if (string.Compare((string)list[0], "refreshConnection", true) == 0)
					{
						databaseGateway.RefreshConnection();
					}
				}
				if (!backgroundWorkerRefreshData.IsBusy)
				{
					// Stopping the redraw timer keeps SetNewData from reading the point lists
					// while the worker clears and refills them; the completion handlers restart
					// it.
					timerChart.Stop();
					backgroundWorkerRefreshData.RunWorkerAsync();
				}
			}
			else if (string.Compare(method, "machineStatsReceived", true) == 0)
			{
				// list[0] must be a MachineStats; any other type makes the cast throw here.
				ReceivedNewStats((monitorop.MonitorData.MachineStats)list[0]);
			}
			else if (string.Compare(method, "machineChanged", true) == 0)
			{
				machineName = (string)list[0];
				if (!backgroundWorkerChangeMachine.IsBusy)
				{
					timerChart.Stop();
					backgroundWorkerChangeMachine.RunWorkerAsync();
				}
			}
			else if (string.Compare(method, "cancelWorker", true) == 0)
			{
				if (backgroundWorkerRefreshData.IsBusy)
				{
					backgroundWorkerRefreshData.CancelAsync();
				}
				if (backgroundWorkerChangeMachine.IsBusy)
				{
					backgroundWorkerChangeMachine.CancelAsync();
				}
			}
			return null;
		}
		#endregion

		#region Private Methods

		/// <summary>
		/// Sends the point to the first group whose log names contain its LogName, checking win,
		/// then w3c, then syslog; a log name in none of the three is not charted. The log lists
		/// must already be loaded.
		/// </summary>
		private void AddMachineStats(monitorop.MonitorData.MachineStats machineStats)
		{
			ChartPoint newChartPoint = new ChartPoint();
			newChartPoint.DateTime = machineStats.TimeStamp;
			newChartPoint.Value = machineStats.ScannedMessages;
			if (winLogs.Contains(machineStats.LogName))
				winPoints.Add(newChartPoint);
			else if (w3cLogs.Contains(machineStats.LogName))
				w3cPoints.Add(newChartPoint);
			else if (sysLogs.Contains(machineStats.LogName))
				syslogPoints.Add(newChartPoint);
		}
		/// <summary>
		/// Rebuilds the three point lists from machineStatsList alone, so switching machines needs
		/// no database round trip. It also retitles the clear menu for all machines or for the
		/// chosen one.
		/// </summary>
		private void MachineChanged()
		{
			lock (statsLock)
			try
			{
				winPoints.Clear();
				w3cPoints.Clear();
				syslogPoints.Clear();
				if (string.IsNullOrEmpty(machineName))
				{
					clearStatisticsToolStripMenuItem.Text = Resources.clearAllStatistics;
					foreach (monitorop.MonitorData.MachineStats ms in machineStatsList)
					{
						AddMachineStats(ms);
					}
				}
				else
				{
					clearStatisticsToolStripMenuItem.Text = string.Format(Resources.clearAllStatisticsMachine, machineName);
					foreach (monitorop.MonitorData.MachineStats ms in machineStatsList)
					{
						if (string.Compare(ms.Machine, machineName, true) == 0)
							AddMachineStats(ms);
					}
				}
			}
			catch (Exception ex)
			{
				LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
			}
		}
		/// <summary>
		/// Every received stat is kept in machineStatsList so a later machine change can include
		/// it. It becomes a chart point only if it matches the selected machine.
		/// </summary>
		private void ReceivedNewStats(monitorop.MonitorData.MachineStats machineStats)
		{
			try
			{
				if (winLogs == null)
				{
					GetLogNames();
				}
				machineStatsList.Add(machineStats);
				if (string.IsNullOrEmpty(machineName))
				{
					// if there is no selected machine, add all the stats
					AddMachineStats(machineStats);
				}
				else
				{
					if (string.Compare(machineStats.Machine, machineName, true) == 0)
					{
						AddMachineStats(machineStats);
					}
				}
			}
			catch (Exception ex)
			{
				LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
			}
		}
		private void GetLogNames()
		{
			// Expects an object[] whose first three items are the win, w3c and syslog name lists,
			// in that order.
			object[] logNames = (object[])PanelsCreator.SendRequest(Name, "", "getLogNames", null);
			winLogs = (List<string>)logNames[0];
			w3cLogs = (List<string>)logNames[1];
			sysLogs = (List<string>)logNames[2];
		}
		/// <summary>
		/// Returns a new list of the points at or after local midnight today; the input list is not
		/// changed. If an exception occurs, it returns the points kept so far.
		/// </summary>
		private List<ChartPoint> CleanupList(List<ChartPoint> list)
		{
			List<ChartPoint> newList = new List<ChartPoint>();
			try
			{
				DateTime startDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0, 0);
				for (int i = 0; i < list.Count; i++)
				{
					if (list[i].DateTime >= startDate)
						newList.Add(list[i]);
				}
			}
			catch (Exception ex)
			{
				LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
			}
			return newList;
		}
		/// <summary>
		/// Sums point values into 15-minute buckets from midnight to now. The result starts with a
		/// zero point at midnight, and each later point sits at its bucket's end, with the last one
		/// clamped to now. Example at 00:40: points at 00:00 (0), 00:15 for [00:00,00:15), 00:30
		/// for [00:15,00:30), and 00:40 for [00:30,00:45).
		/// </summary>
		private List<ChartPoint> ProcessMachineStats(List<ChartPoint> list)
		{
			List<ChartPoint> temporaryList = new List<ChartPoint>();
			int interval = 15;
			try
			{
				DateTime startDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0, 0);
				DateTime endDate = DateTime.Now;
				DateTime start = startDate;
				DateTime end = startDate;

				ChartPoint startPoint = new ChartPoint();
				startPoint.Value = 0;
				startPoint.DateTime = startDate;
				temporaryList.Add(startPoint);

				while (start < endDate)
				{
					end = end.AddMinutes(interval);
					ChartPoint temporaryPoint = new ChartPoint();
					temporaryPoint.Value = 0;
					temporaryPoint.DateTime = end;
					if (end >= endDate)
						temporaryPoint.DateTime = endDate;
					for (int i = 0; i < list.Count; i++)
					{
						if ((list[i].DateTime >= start) && (list[i].DateTime < end))
							temporaryPoint.Value += list[i].Value;
					}
					start = end;
					temporaryList.Add(temporaryPoint);
				}
			}
			catch (Exception ex)
			{
				LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
			}
			return temporaryList;
		}
		/// <summary>
		/// Empties the cache and all three point lists before reading, so a failed or disconnected
		/// reload leaves an empty chart rather than stale data. It reads only when the database
		/// panel reports it is connected.
		/// </summary>
		private void GetStats()
		{
			try
			{
				winPoints.Clear();
				w3cPoints.Clear();
				syslogPoints.Clear();
				machineStatsList.Clear();
				bool connected = (bool)PanelsCreator.SendRequest(Name, "DatabaseBackendMonitorPanel", "isConnected", null);
				if (connected)
				{
					SqlDataReader reader = databaseGateway.GetData();
					while (reader.Read())
					{
						try
						{
							// Columns follow the query: machine, log name, timestamp and summed
							// message count. A null column leaves that field at its default.
							monitorop.MonitorData.MachineStats machineStats = new monitorop.MonitorData.MachineStats();
							if (!reader.IsDBNull(0))
							{
								machineStats.Machine = reader.GetString(0);
							}
							if (!reader.IsDBNull(1))
							{
								machineStats.LogName = reader.GetString(1);
							}
							if (!reader.IsDBNull(2))
							{
								machineStats.TimeStamp = reader.GetDateTime(2);
							}
							if (!reader.IsDBNull(3))
							{
								machineStats.ScannedMessages = reader.GetInt32(3);
							}
							machineStatsList.Add(machineStats);
							if (string.IsNullOrEmpty(machineName))
							{
								// if there is no selected machine, add all the stats
								AddMachineStats(machineStats);
							}
							else
							{
								if (string.Compare(machineStats.Machine, machineName, true) == 0)
								{
									AddMachineStats(machineStats);
								}
							}
						}
						catch (Exception ex)
						{
							LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
						}
					}
					reader.Close();
					databaseGateway.CloseConnection();
				}
			}
			catch (Exception ex)
			{
				LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
			}
		}
		private void RefreshData()
		{
			lock (statsLock)
			try
			{
				if (winLogs == null)
				{
					GetLogNames();
				}
				// Midnight today, local time.
				DateTime now = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0);
				// OLE Automation dates count days as a double, so subtracting 2.0 fetches from two
				// days before today's midnight. For example, 45000.0 becomes "44998.0000000".
				// CleanupList later drops points before today, but those rows still stay in
				// machineStatsList.
				string date = (now.ToOADate() - 2.0).ToString("N", formatInfo);
				databaseGateway.CmdText = string.Format(query, date);
				GetStats();
			}
			catch (Exception ex)
			{
				LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
			}
		}
		/// <summary>
		/// Runs on the UI thread: from the completion handlers and the timer ticks. Until the chart
		/// exists it only starts timer, whose tick creates the chart and calls back here.
		/// </summary>
		private void SetNewData()
		{
			try
			{
				if (todayEventsCountChart != null)
				{
					// Series 0, 1 and 2 hold the win, w3c and syslog groups.
					AddPoints(winPoints, 0);
					AddPoints(w3cPoints, 1);
					AddPoints(syslogPoints, 2);
					todayEventsCountChart.Chart.Invalidate();
				}
				else
				{
					timer.Start();
				}
			}
			catch (Exception ex)
			{
				LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
			}
		}
		/// <summary>
		/// Replaces the series with today's bucketed points, using the OLE Automation date as X.
		/// Zero buckets get no marker, and non-zero buckets get a tooltip with the count and no
		/// decimals.
		/// </summary>
		private void AddPoints(List<ChartPoint> points, int seriesIndex)
		{
			try
			{
				todayEventsCountChart.Chart.Series[seriesIndex].Points.Clear();
				points = CleanupList(points);
				points = ProcessMachineStats(points);
				for (int i = 0; i < points.Count; i++)
				{
					ChartPoint point = points[i];
					int idx = todayEventsCountChart.Chart.Series[seriesIndex].Points.AddXY(point.DateTime.ToOADate(), point.Value);
					if (point.Value == 0)
					{
						todayEventsCountChart.Chart.Series[seriesIndex].Points[idx].MarkerStyle = Dundas.Charting.WinControl.MarkerStyle.None;
					}
					else
					{
						todayEventsCountChart.Chart.Series[seriesIndex].Points[idx].ToolTip = point.Value.ToString("N", numberFormatInfo);
					}
				}
			}
			catch (Exception ex)
			{
				LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
			}
		}
		/// <summary>
		/// Orders points by ascending timestamp, for use as a List.Sort comparison.
		/// </summary>
		private int SorterByDate(ChartPoint x, ChartPoint y)
		{
			return x.DateTime.CompareTo(y.DateTime);
		}
		/// <summary>
		/// True when every point in the series has a Y value of zero, when the series is empty, or
		/// when an exception was logged partway through.
		/// </summary>
		private bool HasOnlyNullValues(int seriesIndex)
		{
			try
			{
				for (int i = 0; i < todayEventsCountChart.Chart.Series[seriesIndex].Points.Count; i++)
				{
					if (todayEventsCountChart.Chart.Series[seriesIndex].Points[i].YValues[0] != 0)
					{
						return false;
					}
				}
			}
			catch (Exception ex)
			{
				LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
			}
			return true;
		}
		#endregion

		#region Events handling

		private void backgroundWorkerRefreshData_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
		{
			RefreshData();
		}
		/// <summary>
		/// The redraw timer restarts only if the other worker has also finished, so periodic
		/// redraws resume once both are done.
		/// </summary>
		private void backgroundWorkerRefreshData_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
		{
			SetNewData();
			if (todayEventsCountChart != null && !backgroundWorkerChangeMachine.IsBusy)
			{
				timerChart.Start();
			}
		}
		private void backgroundWorkerChangeMachine_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
		{
			MachineChanged();
		}
		private void backgroundWorkerChangeMachine_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
		{
			// Tells the panels creator the machine switch is done before the chart is redrawn.
			PanelsCreator.SendRequest(Name, "", "computerChangedFinished");
			SetNewData();
			if (todayEventsCountChart != null && !backgroundWorkerRefreshData.IsBusy)
			{
				timerChart.Start();
			}
		}
		/// <summary>
		/// Fires once: it stops itself, swaps the loading label for the chart, draws, and starts
		/// the periodic redraw.
		/// </summary>
		private void timer_Tick(object sender, EventArgs e)
		{
			timer.Stop();
			lblLoading.Hide();
			// create chart
			todayEventsCountChart = new TodayEventsCountChart();
			todayEventsCountChart.Dock = DockStyle.Fill;
			todayEventsCountChart.Parent = panel;
			panel.Show();
			SetNewData();
			timerChart.Start();
		}
		private void timerChart_Tick(object sender, EventArgs e)
		{
			SetNewData();
		}
		private void clearStatisticsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Passes the selected machine; this is null or empty when all machines are shown,
			// matching the menu text set in MachineChanged.
			PanelsCreator.SendRequest(Name, "", "clearStatistics", machineName);
		}
		private void contextMenuStrip_Opening(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// The loading label stays visible until timer_Tick creates the chart, so cancelling
			// here avoids touching a null chart.
			if (lblLoading.Visible)
			{
				e.Cancel = true;
			}
			else
			{
				// enable the clear statistics menu
				bool allZeroValues = true;
				for (int i = 0; i < todayEventsCountChart.Chart.Series.Count; i++)
				{
					if (!HasOnlyNullValues(i))
					{
						allZeroValues = false;
						break;
					}
				}
				// Clearing is offered only when at least one series has a non-zero bucket.
				clearStatisticsToolStripMenuItem.Enabled = allZeroValues ? false : true;
			}
		}
		#endregion
	}
}

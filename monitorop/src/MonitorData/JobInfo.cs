/*
 * Serializable record of a job: its id, target computer and log, started flag, progress and start
 * time. It is handed to observers through OnJobInfo, and being [Serializable] lets remoting copy
 * it by value. The setters accept any value without checks.
 */
using System;

namespace monitorop.MonitorData
{
	[Serializable]
	public class JobInfo
	{
		private string m_jobId;
		private string m_targetComputer;
		private bool m_started;
		private int m_progress;
		private string m_targetLog;
		private DateTime m_startTime;

		public string JobId
		{
			get
			{
				return m_jobId;
			}
			set
			{
				m_jobId = value;
			}
		}

		public string TargetComputer
		{
			get
			{
				return m_targetComputer;
			}
			set
			{
				m_targetComputer = value;
			}
		}

		public bool Started
		{
			get
			{
				return m_started;
			}
			set
			{
				m_started = value;
			}
		}
		public int Progress
		{
			get
			{
				return m_progress;
			}
			set
			{
				m_progress = value;
			}
		}

		public string TargetLog
		{
			get
			{
				return m_targetLog;
			}
			set
			{
				m_targetLog = value;
			}
		}

		public DateTime StartTime
		{
			get
			{
				return m_startTime;
			}
			set
			{
				m_startTime = value;
			}
		}
	}
}

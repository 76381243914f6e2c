/*
 * Serializable snapshot of syslog message counts for one machine at a point in time: how many were
 * received, rejected and archived. It is passed by value to observers through
 * OnSyslogMessagesInfo. The properties are plain fields with no checks.
 */
using System;

namespace monitorop.MonitorData
{
	[Serializable]
	public class SyslogMessagesInfo
	{
		private DateTime		m_timeStamp;
		private string			m_machine;
		private int				m_messagesRejected;
		private int				m_messagesCount;
		private int				m_archivedMessagesCount;
		
		public DateTime TimeStamp
		{
			get
			{
				return m_timeStamp;
			}
			set
			{
				m_timeStamp = value;
			}
		}

		public string Machine
		{
			get
			{
				return m_machine;
			}
			set
			{
				m_machine = value;
			}
		}

		public int MessagesRejected
		{
			get
			{
				return m_messagesRejected;
			}
			set
			{
				m_messagesRejected = value;
			}
		}

		public int MessagesCount
		{
			get
			{
				return m_messagesCount;
			}
			set
			{
				m_messagesCount = value;
			}
		}

		public int ArchivedMessagesCount
		{
			get
			{
				return m_archivedMessagesCount;
			}
			set
			{
				m_archivedMessagesCount = value;
			}
		}
	}
}

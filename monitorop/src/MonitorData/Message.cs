/*
 * Serializable record of one monitored message: type, source, text, machine, log name, job id and
 * timestamp. It is written to the MESSAGES table and sent to observers through OnMessage. The
 * constructor gives every string field an empty value instead of null.
 */
using System;

namespace monitorop.MonitorData
{
	[Serializable]
	public class Message
	{
		private DateTime m_timeStamp;
		private MessageType m_type;
		private MessageSource m_source;
		private string m_jobId;
		private string m_machine;
		private string m_messageText;
		private string m_logName;

		public Message()
		{
			this.MessageText = "";
			this.Machine = "";
			this.LogName = "";
			this.JobId = "";
			// Defaults to the local time at construction, via DateTime.Now.
			this.TimeStamp = DateTime.Now;
		}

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

		public MessageType Type
		{
			get
			{
				return m_type;
			}
			set
			{
				m_type = value;
			}
		}

		public MessageSource Source
		{
			get
			{
				return m_source;
			}
			set
			{
				m_source = value;
			}
		}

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


		public string MessageText
		{
			get
			{
				return m_messageText;
			}
			set
			{
				m_messageText = value;
			}
		}

		public string LogName
		{
			get
			{
				return m_logName;
			}
			set
			{
				m_logName = value;
			}
		}
	}
}

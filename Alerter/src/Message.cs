/*
 * Carries one outgoing alert to an IMessageSender: its recipients, body, subject, channel type and
 * plain-text flag. A new message starts with an empty recipient list and IsPlainText true, so
 * EmailSender sends plain text unless the flag is changed.
 */
namespace Alerter
{
	using System;
	using System.Collections;
	
	public class Message
	{
		public enum MessageType 
		{
			mtEmail, 
			mtNetwork,
			mtSMS
		}

		/// <summary>
		/// Each sender casts every element to Recipient.
		/// </summary>
		private ArrayList m_recipientList;

		private string m_messageBody;

		private string m_messageSubject;

		private MessageType m_type;

		private bool m_isPlainText;

		public Message() 
		{
			m_recipientList = new ArrayList();
			m_isPlainText = true;
		}

		public ArrayList RecipientList
		{
			// The setter installs the given list as the message's recipients.
			set{ m_recipientList = value; }
			get{ return m_recipientList;            }
		}

		public string MessageBody
		{
			set {m_messageBody = value; }
			get {return m_messageBody;  }
		}

		public MessageType Type
		{
			set {m_type = value; }
			get {return m_type;  }
		}

		public string MessageSubject
		{
			set {m_messageSubject = value; }
			get {return m_messageSubject;  }
		}
		public bool IsPlainText
		{
			set {m_isPlainText = value; }
			get {return m_isPlainText;  }
		}
	}
}

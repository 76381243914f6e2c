#region Header

//SendAlert.cs

//Created: 01/23/2009

#endregion

#region Using Directives
using System;
using System.Collections.Generic;
#endregion

namespace AlerterDataProtocols
{ 
    /// <summary>
    /// Carries one alert for several channels at once: an email subject and body with an HTML flag,
    /// an SMS text and a network message, addressed to lists of user and group ids. Marked
    /// serializable, so runtime formatters copy its private fields, and renaming a field changes
    /// the serialized shape.
    /// </summary>
    [Serializable]
    public class SendAlert
    {
        private List<int> m_users;

        private List<int> m_groups;

        private string m_emailMessage;

        private string m_emailSubject;

        private bool m_sendHtmlEmail;

        private string m_smsMessage;

        private string m_networkMessage;

        /// <summary>
        /// Both id lists start empty rather than null, so callers can add ids straight away; the
        /// message strings stay null until set, and the HTML flag starts false.
        /// </summary>
        public SendAlert()
        {
            m_users = new List<int>();

            m_groups = new List<int>();

            m_sendHtmlEmail = false;
        }

        public List<int> Users
        {
            get
            {
                return m_users;
            }
            // Unlike the single-channel alert classes, the lists here can be replaced, even with
            // null, which undoes the empty list the constructor made.
            set
            {
                m_users = value;
            }
        }

        public List<int> Groups
        {
            get
            {
                return m_groups;
            }
            set
            {
                m_groups = value;
            }
        }

        public string EmailSubject
        {
            get
            {
                return m_emailSubject;
            }
            set
            {
                m_emailSubject = value;
            }
        }

        public string EmailMessage
        {
            get
            {
                return m_emailMessage;
            }
            set
            {
                m_emailMessage = value;
            }
        }

        public bool SendHtmlEmail
        {
            get
            {
                return m_sendHtmlEmail;
            }
            set
            {
                m_sendHtmlEmail = value;
            }
        }

        public string SmsMessage
        {
            get
            {
                return m_smsMessage;
            }
            set
            {
                m_smsMessage = value;
            }
        }

        public string NetworkMessage
        {
            get
            {
                return m_networkMessage;
            }
            set
            {
                m_networkMessage = value;
            }
        }
    }
}

#region Header
// SendEmailAlert.cs
//
// Created: 01/22/2009
#endregion

#region Using Directives
using System;
using System.Collections.Generic;
#endregion

namespace AlerterDataProtocols
{
    /// <summary>
    /// Carries one email alert: subject, body, an HTML flag and the user and group ids it goes to.
    /// It is serializable like the other alert types.
    /// </summary>
    [Serializable]
    public class SendEmailAlert
    {
        private string m_messageBody;

        private string m_messageSubject;

        private bool m_sendHtmlEmail;

        private List<int> m_groupsIds;

        private List<int> m_usersIds;

        /// <summary>
        /// Only the id lists are created here; subject and body stay null until set, and
        /// SendHtmlEmail keeps the bool default, so an unset flag reads false.
        /// </summary>
        public SendEmailAlert()
        {
            m_usersIds = new List<int>();
            m_groupsIds = new List<int>();
        }

        public string MessageBody
        {
            get
            {
                return m_messageBody;
            }
            set
            {
                m_messageBody = value;
            }
        }

        public string MessageSubject
        {
            get
            {
                return m_messageSubject;
            }
            set
            {
                m_messageSubject = value;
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

        /// <summary>
        /// Read-only over a list made once in the constructor: callers add or remove ids in place
        /// on the returned list but cannot swap it or set it to null.
        /// </summary>
        public List<int> GroupsIds
        {
            get
            {
                return m_groupsIds;
            }
        }

        public List<int> UsersIds
        {
            get
            {
                return m_usersIds;
            }
        }
    }
}

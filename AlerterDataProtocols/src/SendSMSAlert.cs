#region Header
// SendSMSAlert.cs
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
    /// Carries an SMS alert with the same shape as the network alert: one message body and the user
    /// and group ids to reach.
    /// </summary>
    [Serializable]
    public class SendSMSAlert
    {
        private string m_messageBody;

        private List<int> m_groupsIds;

        private List<int> m_usersIds;

        public SendSMSAlert()
        {
           m_groupsIds = new List<int>();
            m_usersIds = new List<int>();
        }

        /// <summary>
        /// The body is null until set; the id lists below are made in the constructor and can only
        /// be changed in place, never replaced.
        /// </summary>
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

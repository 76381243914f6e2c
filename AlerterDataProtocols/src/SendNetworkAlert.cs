#region Header
// SendNetworkAlert.cs
//
// Created: 01/23/2009
#endregion

#region Using Directives
using System;
using System.Collections.Generic;
#endregion

namespace AlerterDataProtocols
{
    /// <summary>
    /// Carries a network alert: just a message body plus the user and group ids it is for. It is
    /// serializable like the other alert types.
    /// </summary>
    [Serializable]
    public class SendNetworkAlert
    {
        private string m_messageBody;

        private List<int> m_usersIds;

        private List<int> m_groupsIds;

        public SendNetworkAlert()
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

        /// <summary>
        /// Both id lists are created in the constructor and have no setters, so they are never null
        /// and are filled in place through the returned list.
        /// </summary>
        public List<int> UsersIds
        {
            get
            {
                return m_usersIds;
            }
        }

        public List<int> GroupsIds
        {
            get
            {
                return m_groupsIds;
            }
        }

    }
}

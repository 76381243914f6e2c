/*
 * Stores, for one user, whether SMS, email and network alerts are enabled and the address to use
 * for each. The properties only read and write fields, with no check tying an enabled flag to a
 * non-empty address.
 */
namespace Alerter
{
	public class UserDefinition
	{
		/// <summary>
		/// Flags start false and addresses null until they are set.
		/// </summary>
		private bool m_sendSmsMessage;

		private bool m_sendEmailMessage;
        private bool m_sendNetworkMessage;

		private string m_smsAddress;

		private string m_emailAddress;
        private string m_networkAddress;

		public UserDefinition() {}

		public bool SendSmsMessage
		{
			set { m_sendSmsMessage = value; }
			get { return m_sendSmsMessage;  }
		}

        public bool SendEmailMessage
        {
            set { m_sendEmailMessage = value; }
            get { return m_sendEmailMessage; }
        }
		
        public bool SendNetworkMessage
        {
            set { m_sendNetworkMessage = value; }
            get { return m_sendNetworkMessage; }
        }

		public string SmsAddress
		{
			set { m_smsAddress = value; }
			get { return m_smsAddress;  }
		}

        public string EmailAddress
        {
            set { m_emailAddress = value; }
            get { return m_emailAddress; }
        }
		
        public string NetworkAddress
        {
            set { m_networkAddress = value; }
            get { return m_networkAddress; }
        }
	}
}

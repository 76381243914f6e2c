/*
 * Holds the protocol names the plug-in registers and compares in ProcessData: four are the simple
 * type names of the AlerterDataProtocols classes, such as "SendAlert", and one is the fixed string
 * "TextSendAlert" for XML text input.
 */
namespace Alerter
{
	using AlerterDataProtocols;
	
	public class DataProtocols
	{
		public string SEND_ALERT_PROTOCOL; 
		public string SEND_EMAIL_ALERT_PROTOCOL;
		public string SEND_SMS_ALERT_PROTOCOL;
		public string SEND_NETWORK_ALERT_PROTOCOL;
		

		public string TEXT_SEND_ALERT_PROTOCOL;

		public DataProtocols()
		{
			InitDataProtocolStrings();
		}

		private void InitDataProtocolStrings()
		{
			SEND_ALERT_PROTOCOL         = typeof(SendAlert).Name;
			TEXT_SEND_ALERT_PROTOCOL    = "TextSendAlert";
			SEND_EMAIL_ALERT_PROTOCOL   = typeof(SendEmailAlert).Name;
			SEND_SMS_ALERT_PROTOCOL     = typeof(SendSMSAlert).Name;
            SEND_NETWORK_ALERT_PROTOCOL = typeof(SendNetworkAlert).Name;

		}
	}
}

/*
 * Sends an alert Message as mail through System.Web.Mail, trying the configured mail servers in
 * turn. Send asks AlertingOptions for the first server, loads its settings into the fields, builds
 * a MailMessage and sends it. On an exception it moves to the next server and retries until one
 * send succeeds or no server remains. FetchServerData must run before MessageToMailMessage,
 * because the sender address, port and credentials come from the fields it fills.
 */
using System;
using System.Web.Mail;
using GarreNo;
using selmcrmi;

namespace Alerter
{
	public class EmailSender : IMessageSender
	{
		private const string passPhrase        = "PASS_PHRASE_PLACEHOLDER";        // can be any string
		private const string saltValue         = "SALT_VALUE_PLACEHOLDER";        // can be any string
		private const string hashAlgorithm     = "SHA1";             // can be "MD5"
		private const int    passwordIterations = 5;                  // can be any number
		private const string initVector          = "0123456789012345"; // must be 16 bytes
		private const int    keySize             = 256;                // can be 192 or 128

		/// <summary>
		/// Settings of the currently selected server, overwritten by each FetchServerData call.
		/// </summary>
		private string m_smtpServer;
		private string m_smtpServerPort;
		private bool m_useSmptAuthentication;
		private string m_smptUser;
		private string m_smtpPass;
		private string m_senderEmail;
		private string m_senderDisplayName;


		private AlertingOptions m_options;

		private MailMessage MessageToMailMessage(Message message)
		{
			MailMessage newMessage = new MailMessage();
			
			newMessage.Body = message.MessageBody;
			newMessage.To = "";
			// Addresses are joined with semicolons and no trailing separator, so recipients a and
			// b give a;b. Each element is cast to Recipient, and any other type throws inside
			// Send's try block.
			for(int i = 0; i < message.RecipientList.Count; i++)
			{
				Recipient rec = (Recipient)message.RecipientList[i];
				newMessage.To = newMessage.To + rec.Address;

				if(i < message.RecipientList.Count - 1)
				{
					newMessage.To = newMessage.To + ";";
				}
			}
			newMessage.From = String.Format("\"{0}\"<{1}>",
											m_senderDisplayName,
											m_senderEmail);
			newMessage.Subject = message.MessageSubject;

			if(message.IsPlainText)
				newMessage.BodyFormat = MailFormat.Text;
			else
				newMessage.BodyFormat = MailFormat.Html;
			


			// The port is always set through the CDO configuration field; the three authentication
			// fields are added only when the server requires logon.
			newMessage.Fields.Add("http://schemas.microsoft.com/cdo/configuration/smtpserverport", m_smtpServerPort);

			if(m_useSmptAuthentication)
			{
				newMessage.Fields.Add("http://schemas.microsoft.com/cdo/configuration/smtpauthenticate", "1");
				newMessage.Fields.Add("http://schemas.microsoft.com/cdo/configuration/sendusername", m_smptUser);
				newMessage.Fields.Add("http://schemas.microsoft.com/cdo/configuration/sendpassword", 
									  m_smtpPass);
			}
			

			return newMessage;
		}

		private void FetchServerData()
		{
			LANDETROLog.LogEntry(LANDETROLogType.ltInfo,"Fetching server data ...");

			m_smtpServer = m_options.GetMailServerProperty("ServerName");
			m_smtpServerPort = m_options.GetMailServerProperty("Port");

			// LogonRequired must parse as an integer, and anything else throws so that the calling
			// Select method reports failure; only the value 1 enables authentication.
			m_useSmptAuthentication = 1 == int.Parse(m_options.GetMailServerProperty("LogonRequired"));
			m_smptUser = m_options.GetMailServerProperty("Username");
			m_smtpPass = m_options.GetMailServerProperty("Password");
			
			m_senderEmail = m_options.GetMailServerProperty("SenderEmail");
			m_senderDisplayName = m_options.GetMailServerProperty("SenderDisplayName");
		}

		private bool SelectFirstServer()
		{
            bool status = true;
            
			try
			{
				m_options = new AlertingOptions();

				if(0 != m_options.MoveFirstMailServer())
				{
					FetchServerData();
				}
				else
					status = false;
			}
			catch(Exception e)
			{
				LANDETROLog.LogEntry(LANDETROLogType.ltError,"Unhanded exception when attempting to get data from CRMI : {0} ", e.Message);
				status = false;
			}

			return status;			
		}

		/// <summary>
		/// Returns false when MoveNextMailServer reports no further server or reading its settings
		/// throws, which ends the retry loop in Send.
		/// </summary>
		private bool SelectNextServer()
		{
			bool status = true;

			try
			{
				m_options = new AlertingOptions();

				if(0 != m_options.MoveNextMailServer())
				{
					FetchServerData();
				}
				else
				{
					status = false;
				}
			}
			catch(Exception e)
			{
				LANDETROLog.LogEntry(LANDETROLogType.ltError, "Unexpected exception when attempting to get data from CRMI : {0} ", e.Message);
				status = false;
			}

			return status;
		}

		public EmailSender() {}

		public ulong Send(Message message)
		{
			ulong status = 0;

			// If not even the first server can be selected, no send is attempted and 0xFFFFFFFF is
			// returned.
			if(SelectFirstServer())
			{
				// status is reset on each pass so an earlier failure does not carry over; the loop
				// exits after the first successful send or when SelectNextServer returns false.
				do
				{
					status = 0;

					try
					{
						// SmtpMail.SmtpServer is a static setting, so it is reassigned before
						// every attempt to target the server currently selected.
						System.Web.Mail.SmtpMail.SmtpServer = m_smtpServer;
						System.Web.Mail.SmtpMail.Send(MessageToMailMessage(message));
					}
					catch(Exception e)
					{
						LANDETROLog.LogEntry(LANDETROLogType.ltError, "Exception occurred when sending email message: {0}", e.Message);
						status = 0xFFFFFFFF;
					}
				}
				while(status != 0 && SelectNextServer());

				if(status != 0)
					LANDETROLog.LogEntry(LANDETROLogType.ltError, "Failed to send email alert.");
			}
			else
				status = 0xFFFFFFFF;

			return status;
		}
	}
}

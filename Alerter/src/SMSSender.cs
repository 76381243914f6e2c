/*
 * Sends a message as a single SMS request covering all recipients through the native
 * SendSmsMessage export. It uses the configuration path and selected service that the constructor
 * reads once from LandetroComms.
 */
using selmcrmi;
namespace Alerter
{
	using System;
	using GarreNo;

	public class SMSSender : IMessageSender
	{
		private string m_transportProtocol;
		private string m_configFilePath;
		public  SMSSender() 
		{
			
			LandetroComms landetroCommsInst = new LandetroComms();
			m_configFilePath = landetroCommsInst.GetXMLPath();
			// Without a selectedservice option the transport protocol stays null; it appears only
			// in log entries.
			if (landetroCommsInst.Configuration.MoveToOptionByName("selectedservice"))
			{
				m_transportProtocol = landetroCommsInst.Configuration.GetOptionAttribute("value");
			}
		}
		
		[System.Runtime.InteropServices.DllImport("LANDETROCommsWrapper.dll", EntryPoint="SendSmsMessage")]
		private static extern bool SendSmsMessage(string numbers, string text, string configFilePath, String regKey);
		public ulong Send(Message message)
		{
			ulong status = 0;

			try
			{
				// Numbers are joined with semicolons and no trailing separator, so two recipients
				// 1 and 2 give 1;2.
				string numbers = "";
				for(int i = 0; i < message.RecipientList.Count; i++)
				{
					Recipient rec = (Recipient)message.RecipientList[i];
					numbers = numbers + rec.Address;

					if(i < message.RecipientList.Count - 1)
					{
						numbers = numbers + ";";
					}
				}

				// The registry key is passed with an HKLM\ prefix. A false result becomes
				// 0xFFFFFFFF with a critical log entry, and exceptions are caught and reported the
				// same way.
				if(false == SendSmsMessage(numbers, message.MessageBody, m_configFilePath, "HKLM\\" + GlobalConfig.RegKey))
				{
					status = 0xFFFFFFFF;
					LANDETROLog.LogEntry(LANDETROLogType.ltCritical, "Failed to send sms: {0}, {1}, {2}, {3}", 
						numbers, message.MessageBody, m_configFilePath, m_transportProtocol);
				}
				else
				{
					LANDETROLog.LogEntry(LANDETROLogType.ltInfo, "Success sendin sms: {0}, {1}, {2}, {3}", 
						numbers, message.MessageBody, m_configFilePath, m_transportProtocol);
				}
				
			}
			catch(Exception e)
			{
				LANDETROLog.LogEntry(LANDETROLogType.ltCritical, "Unexpected exception when attempting to send SMS message: {0}", e.Message);
				status = 0xFFFFFFFF;
			}

			return status;
		}
	}
}

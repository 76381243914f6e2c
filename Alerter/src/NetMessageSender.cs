/*
 * Delivers a message body as a Windows network message to each recipient through the Netapi32
 * NetMessageBufferSend function, with one call per Recipient address.
 */
namespace Alerter
{
	using System;
	using System.Runtime.InteropServices;

	using GarreNo;

	
	
	public class NetMessageSender : IMessageSender
	{
		[DllImport("Netapi32", CharSet = CharSet.Unicode, EntryPoint = "NetMessageBufferSend")]
		private static extern int NetMessageBufferSend(string servername, string msgname, string fromname, string buf, int buflen);public NetMessageSender() {}
		
		public ulong Send(Message message)
		{
			ulong status = 0;
            
			try
			{
				Recipient rec;

				foreach(Recipient msg in message.RecipientList)
				{
					rec = msg;

					// The buffer length counts UTF-16 bytes plus the terminator, so a 5-character
					// body gives 5 * 2 + 2 = 12. The function's integer result does not affect the
					// status; only an exception, such as a null body, yields 0xFFFFFFFF and skips
					// the remaining recipients.
					NetMessageSender.NetMessageBufferSend(null, rec.Address, 
						null, 
						message.MessageBody, 
						message.MessageBody.Length * 2 + 2 /*Length specified in bytes rather then characters because of the special DLL import*/);
				}
			}
			catch(Exception e)
			{
				LANDETROLog.LogEntry(LANDETROLogType.ltCritical, "Unexpected exception occurred when attempting to send network messages : {0}", e.Message);
				return 0xFFFFFFFF;
			}

			return status;
		}
	}
}

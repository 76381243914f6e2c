/*
 * Receives alert requests from a host through IPluginInterface and passes them to
 * MessageDispatcher. Initialize registers the five protocol names it accepts and keeps the
 * configuration object. ProcessData refuses work until that has happened, and again after
 * UnInitialize clears it. Requests arrive either as ready-made protocol objects, which are cast
 * and dispatched directly, or as XML text under the text protocol. That text is split into alert
 * elements, converted into those objects and fed back through ProcessData. Results use 0 for
 * success and 0xFFFFFFFF for failure, and errors are logged rather than thrown.
 */
namespace Alerter
{
	using System;
	using System.Xml;
	using System.Collections.Generic;

	using AlerterDataProtocols;
	using GarreNo;

	public class AlerterPlugin : IPluginInterface
	{
		private const string IMPLEMENTOR_NAME = "SELM 6 - Alerter plug-in";

		private MessageDispatcher m_messageDispatcher;
		private DataProtocols     m_dataProtocols;

		/// <summary>
		/// Non-null only between a successful Initialize and UnInitialize; ProcessData checks only
		/// that it is non-null.
		/// </summary>
		ConfigurationObject       m_initData;

		public AlerterPlugin()
		{
			m_messageDispatcher = new MessageDispatcher();
			m_dataProtocols = new DataProtocols();

			m_initData = null;
		}

		public string ImplementorName
		{
			get
			{
				return IMPLEMENTOR_NAME;
			}
		}

		public ulong Initialize(object initializeObject) 
		{
			ulong status = 0;

			try
			{
				// A null argument or one of another type throws here or on the next line; the
				// catch then returns 0xFFFFFFFF and m_initData stays null, so later ProcessData
				// calls fail too.
				ConfigurationObject confObj = (ConfigurationObject)initializeObject;
				
				// These are the names ProcessData compares dataProtocol against; a null list is
				// skipped and initialization still succeeds.
				if(confObj.DataProtocols != null)
				{
					confObj.DataProtocols.Add(m_dataProtocols.TEXT_SEND_ALERT_PROTOCOL);
					confObj.DataProtocols.Add(m_dataProtocols.SEND_ALERT_PROTOCOL);
					confObj.DataProtocols.Add(m_dataProtocols.SEND_EMAIL_ALERT_PROTOCOL);
					confObj.DataProtocols.Add(m_dataProtocols.SEND_NETWORK_ALERT_PROTOCOL);
					confObj.DataProtocols.Add(m_dataProtocols.SEND_SMS_ALERT_PROTOCOL);
				}

				m_initData = confObj;
			}
			catch(Exception e)
			{
				LANDETROLog.LogEntry(LANDETROLogType.ltError, "Unexpected exception when initializing plug-in : {0}", e.Message);

				status = 0xFFFFFFFF;
			}
			
	
			return status;
		}

		public ulong UnInitialize(object uninitializeObject) 
		{
			m_initData = null;

			return 0;
		}

		/// <summary>
		/// Maps the first attribute of the document's first node to a protocol name, read by
		/// position rather than by name: the value "email" gives SEND_EMAIL_ALERT_PROTOCOL, which
		/// is "SendEmailAlert". Malformed XML, a node without attributes or an unknown value yields
		/// an empty string, which matches no branch in ProcessData. The text protocol is never
		/// returned.
		/// </summary>
		private string GetProtocol(string text)
		{
			string alertingMode = "";
		
			try
			{
				XmlDocument xmldoc = new XmlDocument();
				xmldoc.XmlResolver = null;
				xmldoc.LoadXml(text);
				
				XmlNode node = xmldoc.FirstChild;
				alertingMode= node.Attributes.Item(0).Value;
			}
			catch(Exception e)
			{
				LANDETROLog.LogEntry(LANDETROLogType.ltError, "Cannot extract protocol: {0}", e.Message);
			}

			switch(alertingMode)
			{
				case("general" ): return m_dataProtocols.SEND_ALERT_PROTOCOL;
				case("email"   ): return m_dataProtocols.SEND_EMAIL_ALERT_PROTOCOL;
				case("sms"     ): return m_dataProtocols.SEND_SMS_ALERT_PROTOCOL;
                case("network" ): return m_dataProtocols.SEND_NETWORK_ALERT_PROTOCOL;
			}

			return "";
		}

		/// <summary>
		/// Builds one protocol object from an alert element whose first attribute selects the type;
		/// users and groups texts are parsed by MessageDispatcher.ConvertStringIdsToList, and
		/// absent or empty ones stay empty lists. Any exception, such as a body element with no
		/// child node, makes the result null, and an unrecognized type assigns nothing.
		/// </summary>
		private object TextProtocolToObjectProtocol(string text)
		{
			object processedData = null;
			string type = "";

			try
			{
				LANDETROLog.LogEntry(LANDETROLogType.ltInfo, "Processing text protocol, the text is: {0}.", text);

				XmlDocument xmldoc = new XmlDocument();
				xmldoc.XmlResolver = null;
				xmldoc.LoadXml(text);

				foreach(XmlNode node in xmldoc.ChildNodes)
				{
					type =  node.Attributes.Item(0).Value;

					List<int> users = new List<int>();
					List<int> groups = new List<int>();
					foreach(XmlNode child in node.ChildNodes)
					{
						if(child.Name == "users" && child.InnerText.Length != 0)
						{
							users = MessageDispatcher.ConvertStringIdsToList(child.InnerText);
						}
						if(child.Name == "groups" && child.InnerText.Length != 0)
						{
							groups = MessageDispatcher.ConvertStringIdsToList(child.InnerText);
						}
					}


					switch(type)
					{
						// A general alert keeps a separate body per channel, chosen by each body
						// element's first attribute; a repeated channel keeps the last body seen.
						case("general"):
							SendAlert general = new SendAlert();
							general.Users  = users;
							general.Groups = groups;

							foreach(XmlNode child in node.ChildNodes)
							{
								if(child.Name == "body")
								{
									string bodyType = child.Attributes.Item(0).Value;

									if(bodyType == "email")
									{
										general.EmailMessage = child.FirstChild.Value;
									}
									if(bodyType == "sms")
									{
										general.SmsMessage = child.FirstChild.Value;
									}
									if(bodyType == "network")
									{
										general.NetworkMessage = child.FirstChild.Value;
									}
								}

								if(child.Name  == "message_subject")
								{
									general.EmailSubject = child.FirstChild.Value;
								}

								if(child.Name == "send_html_email")
								{
									// Only the exact, case-sensitive text "true" turns HTML on;
									// "True" or any other text turns it off.
									if("true" == child.InnerText)
										general.SendHtmlEmail = true;
									else
										general.SendHtmlEmail = false;
								}
							}

							processedData = general;
							break;

						case("email"):
							SendEmailAlert email = new SendEmailAlert();
							email.UsersIds.AddRange(users);
							email.GroupsIds.AddRange(groups);

							foreach(XmlNode child in node.ChildNodes)
							{
								if(child.Name == "body")
								{
									email.MessageBody = child.FirstChild.Value;
								}

								if(child.Name  == "message_subject")
								{
									email.MessageSubject = child.FirstChild.Value;
								}

								if(child.Name == "send_html_email")
								{
									if("true" == child.InnerText)
										email.SendHtmlEmail = true;
									else
										email.SendHtmlEmail = false;
								}
							}

							processedData = email;
							break;

						case("sms"):
							SendSMSAlert sms = new SendSMSAlert();
							sms.UsersIds.AddRange(users);
							sms.GroupsIds.AddRange(groups);

							foreach(XmlNode child in node.ChildNodes)
							{
								if(child.Name == "body")
								{
									sms.MessageBody = child.FirstChild.Value;
								}
							}

							processedData = sms;
							break;

                        case ("network"):
                            SendNetworkAlert network = new SendNetworkAlert();
                            network.UsersIds.AddRange(users);
                            network.GroupsIds.AddRange(groups);

                            foreach (XmlNode child in node.ChildNodes)
                            {
                                if (child.Name == "body")
                                {
                                    network.MessageBody = child.FirstChild.Value;
                                }
                            }

                            processedData = network;
                            break;
					
					}
				}
			}
			catch(Exception e)
			{
				LANDETROLog.LogEntry(LANDETROLogType.ltError, "Failed to create protocol object: {0}", e.Message);
                processedData = null;
			}

			return processedData;
		}

		/// <summary>
		/// Returns 0 when the request was handled or matched no protocol, and 0xFFFFFFFF when the
		/// plug-in is not initialized or an exception was caught.
		/// </summary>
		public object ProcessData(string dataProtocol, object inputObject, bool expectResults, string senderName, bool sync)
		{
			object returnValue = (ulong)0;

			if(null != m_initData)
			{
				try
				{
					if(dataProtocol == m_dataProtocols.TEXT_SEND_ALERT_PROTOCOL)
					{
						string inputObjectString = inputObject.ToString();
						// Splitting on the closing tag and re-appending it turns a batch of two
						// alert elements into two standalone documents; RemoveEmptyEntries drops
						// the empty piece after the final tag.
						string[] tokens = { "</alert>" };
						string[] commnds = inputObjectString.Split(tokens, StringSplitOptions.RemoveEmptyEntries);

						foreach(string commnd in commnds)
						{	
							string temp = commnd + "</alert>";
							inputObject = TextProtocolToObjectProtocol(temp);
							dataProtocol = GetProtocol(temp);

							// The recursive call's result is discarded, so a failing element
							// neither stops the rest nor changes the 0 returned here. Since
							// GetProtocol never yields the text protocol, the recursion goes only
							// one level deep.
							ProcessData(dataProtocol, inputObject, false, "Alerter plugin", false);
						}
						return returnValue;
					}

					// The checks are separate ifs, but the names are distinct type names, so at
					// most one matches; a non-null object of another type makes the cast throw and
					// the call return 0xFFFFFFFF.
					if(dataProtocol == m_dataProtocols.SEND_ALERT_PROTOCOL)
					{
						SendAlert alertSend = (SendAlert)inputObject;

						// The last argument is the negation of SendHtmlEmail, so a request for
						// HTML mail is passed as false.
						m_messageDispatcher.SendMessage(alertSend.Users, alertSend.Groups, alertSend.SmsMessage,  alertSend.EmailMessage, alertSend.NetworkMessage,
														alertSend.EmailSubject, !alertSend.SendHtmlEmail);
					}
					if(dataProtocol == m_dataProtocols.SEND_EMAIL_ALERT_PROTOCOL)
					{
						SendEmailAlert emailSend = (SendEmailAlert)inputObject;

							m_messageDispatcher.SendEmailMessage(emailSend);
					}
					if(dataProtocol == m_dataProtocols.SEND_SMS_ALERT_PROTOCOL)
					{
						SendSMSAlert smsSend = (SendSMSAlert)inputObject;

						m_messageDispatcher.SendSMSMessage(smsSend);
					}
					if(dataProtocol == m_dataProtocols.SEND_NETWORK_ALERT_PROTOCOL)
					{
						SendNetworkAlert networkSend = (SendNetworkAlert)inputObject;

						m_messageDispatcher.SendNetworkMessage(networkSend);
					}
				}
				catch(Exception e)
				{
					LANDETROLog.LogEntry(LANDETROLogType.ltError, "Unexpected exception when processing data : {0}", e.Message);
					returnValue = (ulong)0xFFFFFFFF;
				}
			}
			else
				returnValue = (ulong)0xFFFFFFFF;
			
			return returnValue;
		}

	}
}

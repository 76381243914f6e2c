/*
 * Sends alert texts to users picked by user or group id, over email, SMS and network channels. One
 * of the public entry points builds a table of recipient settings from the user store. Each
 * channel builder turns that table into Message objects in one shared list. Every message then
 * goes through SendMessage(Message), which looks up the static sender for its type under a lock.
 * Results come back as ulong codes: 0 for success, 1 when a builder failed, 0xFFFFFFFF after an
 * exception, or otherwise the first nonzero code a sender returned.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using AlerterDataProtocols;
using selmcrmi.UsersSettings;
using selmcrmi;
using GarreNo;


namespace Alerter
{
    /// <summary>
    /// Contract for one delivery channel; Send returns 0 on success and a nonzero code otherwise,
    /// and the dispatcher passes that code on to its callers.
    /// </summary>
    public interface IMessageSender
	{
        ulong Send(Message message);
	}


    /// <summary>
    /// Instance methods hold no instance state, so every MessageDispatcher shares the same three
    /// senders and the same lock object.
    /// </summary>
    public class MessageDispatcher
    {
        /// <summary>
        /// this table contains all Message-type-to-MessageSender pairs
        /// </summary>
        static Hashtable m_messageSenders;

        static EmailSender m_emailMessageSender;
        static SMSSender m_smsMessageSender;
        static NetMessageSender m_netMessageSender;

        /// <summary>
        /// Runs once per application domain before first use, so each channel has exactly one
        /// sender instance shared by all callers.
        /// </summary>
        static MessageDispatcher()
        {
            m_messageSenders = new Hashtable();

            m_emailMessageSender = new EmailSender();
            m_smsMessageSender  = new SMSSender();
            m_netMessageSender  = new NetMessageSender();

            // Hashtable.Add throws on a duplicate key, so each message type can be registered here
            // only once.
            m_messageSenders.Add(Message.MessageType.mtEmail, m_emailMessageSender);
            m_messageSenders.Add(Message.MessageType.mtNetwork, m_netMessageSender);
            m_messageSenders.Add(Message.MessageType.mtSMS, m_smsMessageSender);
        }

        /// <summary>
        /// Linear scan that stops at the first equal id; an empty list gives false.
        /// </summary>
        private bool IdInList(int id, List<int> list)
        {
            bool bIdInList = false;

            foreach (int itemId in list)
            {
                if (id == itemId)
                {
                    bIdInList = true;
                    break;
                }
            }

            return bIdInList;
        }

        /// <summary>
        /// Returns true as soon as the two lists share any id, leaving both loops early; if either
        /// list is empty the result is false.
        /// </summary>
        private bool IsOneMatchingId(List<int> ids1, List<int> ids2)
        {
            bool bResult = false;

			foreach (int itemId1 in ids1)
			{
				foreach (int itemId2 in ids2) 
				{
					if (itemId1 == itemId2)
					{
						bResult = true;
						break;
					}
				}

				if (bResult)
				{
					break;
				}
			}

            return bResult;
        }

        /// <summary>
        /// Splits on commas and parses each piece, so "3,7,12" gives [3, 7, 12]. int.Parse accepts
        /// surrounding spaces such as " 7", but an empty string, a trailing comma or a non-numeric
        /// piece throws FormatException to the caller.
        /// </summary>
        static public List<int> ConvertStringIdsToList(string ids)
        {
            List<string>  stringIds = new List<string>(ids.Split(','));
            List<int>     idList    = new List<int>();

            foreach (string itemId in stringIds)
            {
                idList.Add(int.Parse(itemId));
            }

            return idList;
        }

        /// <summary>
        /// Note the order: group ids come first and user ids second. Results go into the caller's
        /// table keyed by user.Name, so two selected users with the same name leave only the later
        /// one. Returns 0 on success or 0xFFFFFFFF after logging any exception; the table may then
        /// be partly filled.
        /// </summary>
        private ulong CreateUserDefinitionsFromIds(List<int> groupsIds, List<int> usersIds, Hashtable userDefinitions)
        {
            ulong kerror = 0;

            try
            {
                UsersManager   um = new UsersManager();
                List<User>     users = um.GetUsers();
                List<int>      groups;
                UserDefinition newUserDefinition;
                NormalOpTimeEncoder noe;
                // Read once so every user is checked against the same moment, even if the loop
                // crosses an hour boundary.
                DateTime dt = DateTime.Now;

                foreach (User user in users)
                {
                    groups = user.Groups;

                    // A user is selected if listed by id or if at least one of their groups is
                    // among the requested groups; a user matched both ways is still added once.
                    if (this.IdInList(user.Id, usersIds) ||
                        this.IsOneMatchingId(groups, groupsIds))
                    {
                        newUserDefinition = new UserDefinition();

                        // Each address is read in its own try, so a failing getter leaves that one
                        // address empty and the user is still included.
                        try
                        {
                            newUserDefinition.EmailAddress = user.EmailAddress;
                        }
                        catch (Exception)
                        {
                            newUserDefinition.EmailAddress="";
                        }
                        
                        try
                        {
                            newUserDefinition.NetworkAddress = user.NetworkMessage;
                        }
                        catch (Exception)
                        {
                            newUserDefinition.NetworkAddress="";
                        }

                        try
                        {
                            newUserDefinition.SmsAddress = user.MobileNumber;
                        }
                        catch (Exception)
                        {
                            newUserDefinition.SmsAddress="";
                        }

                        // The encoder is indexed by day of week (DayOfWeek gives Sunday = 0) and
                        // hour (0 to 23). A true cell makes the working-hours channel flags apply;
                        // a false one picks the out-of-hours flags.
                        noe = new NormalOpTimeEncoder(user.WorkingHours);

                        if (noe[(int)dt.DayOfWeek, dt.Hour])
                        {
                            newUserDefinition.SendEmailMessage = user.SendEmailWorkingHours;
                            newUserDefinition.SendNetworkMessage = user.NetSendWorkingHours;
                            newUserDefinition.SendSmsMessage = user.SendSMSWorkingHours;
                        }
                        else
                        {
                            newUserDefinition.SendEmailMessage = user.SendEmailNotWorkingHours;
                            newUserDefinition.SendNetworkMessage = user.NetSendNotWorkingHours;
                            newUserDefinition.SendSmsMessage = user.SendSMSNotWorkingHours;
                        }

                        userDefinitions[user.Name] = newUserDefinition;
                    }
                }
            }
            catch (Exception exc)
            {
                LANDETROLog.LogEntry(LANDETROLogType.etError, "Unexpected exception when creating users definitions: {0}", exc.Message);
                kerror = 0xFFFFFFFF;
            }

            return kerror;
        }

        /// <summary>
        /// Adds one SMS message per selected user whose SMS flag is set, each with that user's
        /// mobile number as its single recipient. Messages added before an exception stay in the
        /// list.
        /// </summary>
        private ulong CreateSmsMessages(ArrayList messages, Hashtable userDefinitions, string smsMessage)
        {
            ulong kerror = 0;
            
            try
            {
                foreach (UserDefinition ud in userDefinitions.Values)
                {
                    if (ud.SendSmsMessage)
                    {   
                        Message message = new Message();
                        message.Type = Message.MessageType.mtSMS;
                        message.MessageBody = smsMessage;

                        Recipient recipient = new Recipient();
                        recipient.Address = ud.SmsAddress;
                        message.RecipientList.Add(recipient);

                        messages.Add(message);
                    }
                }
            }
            catch (Exception exc)
            {
                LANDETROLog.LogEntry(LANDETROLogType.etError, "Unexpected exception when creating SMS messages: {0}", exc.Message);
                kerror = 0xFFFFFFFF;
            }

            return kerror;
        }

        /// <summary>
        /// Same pattern as the SMS builder, but each message also carries the subject and the
        /// plain-text flag.
        /// </summary>
        private ulong CreateEmailMessages(ArrayList messages, Hashtable userDefinitions, string emailMessage, string emailSubject, bool isPlainText)
        {
            ulong kerror = 0;

            try
            {
                foreach (UserDefinition ud in userDefinitions.Values)
                {
                    if (ud.SendEmailMessage)
                    {
                        Message message = new Message();
                        message.Type = Message.MessageType.mtEmail;
                        message.MessageBody = emailMessage;
                        message.MessageSubject = emailSubject;
                        message.IsPlainText = isPlainText;

                        Recipient recipient = new Recipient();
                        recipient.Address = ud.EmailAddress;
                        message.RecipientList.Add(recipient);

                        messages.Add(message);
                    }
                }
            }
            catch (Exception exc)
            {
                LANDETROLog.LogEntry(LANDETROLogType.etError, "Unexpected exception when creating Email messages: {0}", exc.Message);
                kerror = 0xFFFFFFFF;
            }

            return kerror;
        }

        /// <summary>
        /// Builds one network message per flagged user and adds a recipient for each part of the
        /// address.
        /// </summary>
        private ulong CreateNetworkMessages(ArrayList messages, Hashtable userDefinitions, string networkMessage)
        {
            ulong kerror = 0;

            try
            {
                foreach (UserDefinition ud in userDefinitions.Values)
                {
                    if (ud.SendNetworkMessage)
                    {
                        Message message = new Message();
                        message.Type = Message.MessageType.mtNetwork;
                        message.MessageBody = networkMessage;

                        // The address may hold several targets separated by semicolons; "a;;b;"
                        // gives recipients a and b, because empty parts are skipped. A message is
                        // still added when the address yields no recipients at all.
                        ArrayList netAddresses = new ArrayList(ud.NetworkAddress.Split(';'));

                        foreach (string netAddress in netAddresses)
                        {
                            if (netAddress.Length > 0)
                            {
                                Recipient recipient = new Recipient();
                                recipient.Address = netAddress;
                                message.RecipientList.Add(recipient);
                            }
                        }
                        messages.Add(message);
                    }
                }
            }
            catch (Exception exc)
            {
                LANDETROLog.LogEntry(LANDETROLogType.etError, "Unexpected exception when creating Network messages: {0}", exc.Message);
                kerror = 0xFFFFFFFF;
            }

            return kerror;
        }

        /// <summary>
        /// Builds email, then SMS, then network messages into one list and sends them all. If any
        /// builder fails, the result is 1 and later send codes cannot replace it. Messages that
        /// were built are still sent. If no user lookup fails, the first nonzero send code wins:
        /// codes 0, 5 and 7 give 5.
        /// </summary>
        public ulong SendMessage(List<int>  users, List<int>  groups, string smsMessage, string emailMessage, string networkMessage, string emailSubject, bool isPlainText)
        {
            ulong kerror = 0;

            try
            {
                Hashtable userDefinitions = new Hashtable();

                // Arguments are swapped to match the helper's groups-first signature.
                kerror = this.CreateUserDefinitionsFromIds(groups, users, userDefinitions);

                // On a lookup failure nothing is built or sent and 0xFFFFFFFF is returned.
                if (0 == kerror)
                {
                    ArrayList messages = new ArrayList();

                    if (0 != this.CreateEmailMessages(messages, userDefinitions, emailMessage, emailSubject, isPlainText))
                    {
                        kerror = 1;
                    }

                    if (0 != this.CreateSmsMessages(messages, userDefinitions, smsMessage))
                    {
                        kerror = 1;
                    }

                    if (0 != this.CreateNetworkMessages(messages, userDefinitions, networkMessage))
                    {
                        kerror = 1;
                    }

                    foreach (Message message in messages)
                    {
                        // Every message is sent even after a failure; only the first error code is
                        // kept.
                        ulong sendError = this.SendMessage(message);
                        if (0 == kerror)
                        {
                            kerror = sendError;
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                LANDETROLog.LogEntry(LANDETROLogType.etError, "Unexpected exception occurred when attempting to send email messages : {0}", exc.Message);
                kerror = 0xFFFFFFFF;
            }

            return kerror;
        }

        /// <summary>
        /// Sends one message through the sender registered for its type. The lock is taken on the
        /// shared static table, so sends from all threads and all dispatcher instances run one at a
        /// time.
        /// </summary>
        public ulong SendMessage(Message message)
        {
            ulong kerror;

            lock (m_messageSenders)
            {
                kerror = 0;

                try
                {
                    try
                    {
                        // A type with no registered sender gives null here; the call below then
                        // throws, and the catch turns it into 0xFFFFFFFF.
                        IMessageSender messageSender = (IMessageSender)m_messageSenders[message.Type];

                        kerror = messageSender.Send(message);
                    }
                    catch (Exception exc)
                    {
                        LANDETROLog.LogEntry(LANDETROLogType.etError, "Exception occurred when attempting to send message : {0}", exc.Message);
                        kerror = 0xFFFFFFFF;
                    }
                }
                catch (Exception exc)
                {
                    LANDETROLog.LogEntry(LANDETROLogType.etError, "Unexpected exception when attempting to send message: {0}", exc.Message);
                    kerror = 0xFFFFFFFF;
                }
            }

            return kerror;
        }

        /// <summary>
        /// Email-only version of the combined method with the same result codes. Recipients come
        /// from the alert's group and user ids.
        /// </summary>
        public ulong SendEmailMessage(SendEmailAlert sendInfo)
        {
            ulong kerror = 0;

            try
            {
                Hashtable userDefinitions = new Hashtable();

                kerror = this.CreateUserDefinitionsFromIds(sendInfo.GroupsIds, sendInfo.UsersIds, userDefinitions);

                if (0 == kerror)
                {
                    ArrayList messages = new ArrayList();

                    // The builder expects a plain-text flag, so the alert's HTML option is
                    // inverted.
                    if (0 != this.CreateEmailMessages(messages, userDefinitions, sendInfo.MessageBody, sendInfo.MessageSubject, !sendInfo.SendHtmlEmail))
                    {
                        kerror = 1;
                    }

                    foreach (Message message in messages)
                    {
                        ulong sendError = this.SendMessage(message);
                        if (0 == kerror)
                        {
                            kerror = sendError;
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                LANDETROLog.LogEntry(LANDETROLogType.etError, "Unexpected exception occurred when attempting to send email messages : {0}", exc.Message);
                kerror = 0xFFFFFFFF;
            }

            return kerror;
        }

        /// <summary>
        /// Network-only version of the combined method; each flagged user becomes one message with
        /// one recipient per semicolon-separated address.
        /// </summary>
        public ulong SendNetworkMessage(SendNetworkAlert sendInfo)
        {
            ulong kerror = 0;

            try
            {
                Hashtable userDefinitions = new Hashtable();

                kerror = this.CreateUserDefinitionsFromIds(sendInfo.GroupsIds, sendInfo.UsersIds, userDefinitions);

                if (0 == kerror)
                {
                    ArrayList messages = new ArrayList();

                    if (0 != this.CreateNetworkMessages(messages, userDefinitions, sendInfo.MessageBody))
                    {
                        kerror = 1;
                    }

                    foreach (Message message in messages)
                    {
                        ulong sendError = this.SendMessage(message);
                        if (0 == kerror)
                        {
                            kerror = sendError;
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                LANDETROLog.LogEntry(LANDETROLogType.etError, "Unexpected exception occurred when attempting to send network messages : {0}", exc.Message);
                kerror = 0xFFFFFFFF;
            }

            return kerror;
        }

        /// <summary>
        /// SMS-only version of the combined method; each flagged user gets one message addressed to
        /// their mobile number.
        /// </summary>
        public ulong SendSMSMessage(SendSMSAlert sendInfo)
        {
            ulong kerror = 0;

            try
            {
                Hashtable userDefinitions = new Hashtable();

                kerror = this.CreateUserDefinitionsFromIds(sendInfo.GroupsIds, sendInfo.UsersIds, userDefinitions);

                if (0 == kerror)
                {
                    ArrayList messages = new ArrayList();

                    if (0 != this.CreateSmsMessages(messages, userDefinitions, sendInfo.MessageBody))
                    {
                        kerror = 1;
                    }

                    foreach (Message message in messages)
                    {
                        // As in the other entry points, a send code is kept only while no earlier
                        // step has failed.
                        ulong sendError = this.SendMessage(message);
                        if (0 == kerror)
                        {
                            kerror = sendError;
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                LANDETROLog.LogEntry(LANDETROLogType.etError, "Unexpected exception occurred when attempting to send SMS messages : {0}", exc.Message);
                kerror = 0xFFFFFFFF;
            }

            return kerror;
        }
    }
}

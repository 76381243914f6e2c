using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using GarreNo;

namespace LogicProcessorWrapper
{
    /// <summary>
    /// The logic processors of one plug-in, by id. A processor classifies the events of one kind of
    /// log (type 1 syslog, 2 W3C) by the rules stored for it, writes them to their table and
    /// collects the alerts of their action profiles.
    ///
    /// ProcessEvents takes a batch from a collector: a GCHandle (as IntPtr) to an
    /// IEnumerable&lt;IDictionary&lt;string, string&gt;&gt; such as a
    /// List&lt;Dictionary&lt;string, string&gt;&gt;, one dictionary an event, which it frees. A key
    /// that names a column of the table (ignoring case) fills it: numbers as text, DATE and TIME as
    /// date and time text ("2024-05-01", "13:45:10"); other keys go to EXTRA_FIELDS as "name=value"
    /// separated by spaces. Syslog events give RAW_MESSAGE (the datagram) and SOURCE_COMPUTER (the
    /// sender), and the processor reads the RFC 3164 parts of the message. W3C entries give the
    /// fields of their file by their W3C names (date, time, c-ip, cs-username, s-port, cs-method,
    /// cs-uri-stem, cs-uri-query, sc-status, cs(User-Agent), …) and FILE_NAME; the file is listed
    /// in W3CELFS with the computer, and its W3CELF_ID tags the entry unless the entry gives one.
    /// </summary>
    public class LogicProcessorWr
    {
        private readonly Dictionary<int, LogicProcessor> processors = new Dictionary<int, LogicProcessor>();
        private int nextId;

        public int InitLogicProcessor()
        {
            return 0;
        }

        /// <summary>
        /// A new processor for a computer's log of that type; -1 when the type is not handled here
        /// or the database can't be reached.
        /// </summary>
        public int CreateProcessor(int type, string computerName)
        {
            try
            {
                LogicProcessor processor = new LogicProcessor(type, computerName);
                lock (processors)
                {
                    processors[nextId] = processor;
                    return nextId++;
                }
            }
            catch (Exception e)
            {
                LANDETROLog.LogError("Cannot create a logic processor of type {0}: {1}", type, e.Message);
                return -1;
            }
        }

        public void FeedAlertsTemplates(int id, bool emailHtml, string emailSubject, string emailMessage, string smsMessage, string netMessage)
        {
            Processor(id).SetTemplates(emailHtml, emailSubject, emailMessage, smsMessage, netMessage);
        }

        /// <summary>
        /// The text of a coded field's value (FACILITY, SEVERITY, PC_ALERT_LEVEL) in alerts.
        /// </summary>
        public void AddFieldDisplayValue(int id, string field, int value, string displayText)
        {
            Processor(id).AddDisplayValue(field, value, displayText);
        }

        /// <summary>
        /// Processes a batch; answers the entries stored per computer.
        /// </summary>
        public Dictionary<string, int> ProcessEvents(int id, IntPtr data)
        {
            if (data == IntPtr.Zero)
                return new Dictionary<string, int>();
            GCHandle handle = GCHandle.FromIntPtr(data);
            try
            {
                return Processor(id).Process((IEnumerable<IDictionary<string, string>>)handle.Target);
            }
            finally
            {
                handle.Free();
            }
        }

        /// <summary>
        /// The alerts made since the last call, as &lt;alert&gt; elements one after the other.
        /// </summary>
        public string GetAlerts(int id)
        {
            return Processor(id).TakeAlerts();
        }

        public void ReleaseProcessor(int id)
        {
            LogicProcessor processor;
            lock (processors)
            {
                processor = Processor(id);
                processors.Remove(id);
            }
            processor.Close();
        }

        public void ShutDownLogicProcessor()
        {
            lock (processors)
            {
                foreach (LogicProcessor processor in processors.Values)
                    processor.Close();
                processors.Clear();
            }
        }

        private LogicProcessor Processor(int id)
        {
            lock (processors)
            {
                LogicProcessor processor;
                if (!processors.TryGetValue(id, out processor))
                    throw new ArgumentException("No logic processor " + id + ".", "id");
                return processor;
            }
        }
    }
}

/*
 * Exposes a native logic processor wrapper to a plugin host through three data protocols: create a
 * processor, feed it events, and release it. Initialize registers the protocol names and keeps the
 * host's service provider. ProcessData dispatches on the protocol name and maps a Guid given to
 * callers onto the wrapper's integer processor id. Each new processor is fed alert templates and
 * field display values. Processed events produce alert text sent back through the service
 * provider, and failures are reported as 0xFFFFFFFF.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using LogicProcessorDP;
using selmcrmi;
using GarreNo;
using LogicProcessorWrapper;
using selmcrmi.SyslogInfo;

namespace LogicProcessorPlugin
{
    public class LogicProcessorPlugin :IPluginInterface
    {
        /// <summary>
        /// Keys are the Guids returned in CreateLogicProcessorResults, and values are the boxed int
        /// ids from the wrapper; entries are added on create and looked up on process and release.
        /// </summary>
        private Hashtable m_logicProcessors;
        private LogicProcessorWr m_processorWr;
        /// <summary>
        /// Host service provider, used to forward alert text under the "TextSendAlert" protocol.
        /// </summary>
        private IPluginInterface m_sp;

        public LogicProcessorPlugin()
        {
            m_logicProcessors = new Hashtable();
        }

        public string ImplementorName
        {
            get { return "Logic processor plugin"; }
        }

        #region IPluginInterface Members

        /// <summary>
        /// Returns the wrapper's init status, or 0xFFFFFFFF when the configuration has no service
        /// provider or anything throws. The protocol names are added before the service provider
        /// check, so they stay registered even when initialization fails.
        /// </summary>
        public ulong Initialize(object initializeObject)
        {
            ulong status = 0;

            try
            {
                ConfigurationObject configObject = (ConfigurationObject) initializeObject;

                // The registered names are the plain type names, the same strings ProcessData
                // compares dataProtocol against.
                configObject.DataProtocols.Add(typeof(CreateLogicProcessor).Name);
                configObject.DataProtocols.Add(typeof(ProcessEvents).Name);
                configObject.DataProtocols.Add(typeof(ReleaseLogicProcessor).Name);
                m_processorWr = new LogicProcessorWr();
                m_sp = configObject.ServiceProvider;

                if (m_sp == null)
                {
                    status = 0xFFFFFFFF;
                }
                else
                {
                    status = (ulong)m_processorWr.InitLogicProcessor();
                }
            }
            catch (Exception ex)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception on initialize: {0}.", ex.Message);
                status = 0xFFFFFFFF;
            }

            return status;
        }

        /// <summary>
        /// Any type other than SyslogProcessor reads the W3C-prefixed options. HTML format is true
        /// only when the stored value is exactly "1". Exceptions from the options or the template
        /// feed are not caught here and reach the caller's catch; only the display-value part below
        /// has its own handler.
        /// </summary>
        public void FeedAlertingSettings(int processorId, ProcessorType type)
        {
            bool emailHTMLFormat;
            string emailSubject, emailMessage, SMSMessage, NETMessage;
            AlertingOptions options = new AlertingOptions();

            if (ProcessorType.SyslogProcessor == type)
            {
                emailHTMLFormat = options.GetProperty("SyslogEmailHTMLFormat") == "1";
                emailSubject = options.GetProperty("SyslogEmailSubject");
                emailMessage = options.GetProperty("SyslogEmailMessage");
                SMSMessage = options.GetProperty("SyslogSMSMessage");
                NETMessage = options.GetProperty("SyslogNetMessage");
            }
            else
            {
                emailHTMLFormat = options.GetProperty("W3CEmailHTMLFormat") == "1";
                emailSubject = options.GetProperty("W3CEmailSubject");
                emailMessage = options.GetProperty("W3CEmailMessage");
                SMSMessage = options.GetProperty("W3CSMSMessage");
                NETMessage = options.GetProperty("W3CNetMessage");
            }

            m_processorWr.FeedAlertsTemplates(processorId, emailHTMLFormat, emailSubject, 
                emailMessage, SMSMessage, NETMessage);

            try
            {
                lock (this)
                {
                    SyslogInfoManager manager = new SyslogInfoManager();                
                    List<FacilityData> facilitiesList;
                    List<SeverityData> severitiesList;

                    facilitiesList = manager.LoadFacilityData();
                    severitiesList = manager.LoadSeverityData();

                    foreach (FacilityData data in facilitiesList)
                    {
                        m_processorWr.AddFieldDisplayValue(processorId, "FACILITY", data.Value, data.DisplayValue);
                    }

                    foreach (SeverityData data in severitiesList)
                    {
                        m_processorWr.AddFieldDisplayValue(processorId, "SEVERITY", data.Value, data.DisplayValue);
                    }

                    selmcrmi.FieldValuesInfo fInfo = new FieldValuesInfo();
                    ArrayList values;

                    // Alert level texts use their list position as the value, so the third text is
                    // registered with value 2.
                    values = fInfo.GetTexts("SYSLOG.PC_ALERT_LEVEL");
                    for (int i = 0; i < values.Count; i++)
                    {
                        string text = (string)values[i];
                        m_processorWr.AddFieldDisplayValue(processorId, "PC_ALERT_LEVEL", i, text);
                    }
                }
            }
            catch (Exception ex)
            {
                LANDETROLog.LogError("Unhandled exception: {0}", ex.Message);
            }
        }

        /// <summary>
        /// Returns a results object, 0xFFFFFFFF on failure, or the initial 0ul for a successful
        /// release or an unrecognised protocol name.
        /// </summary>
        public object ProcessData(string dataProtocol, object inputObject, 
            bool expectResults, string senderName, bool sync)
        {
            object result = 0ul;

            try
            {
                if (null == m_processorWr)
                {
                    LANDETROLog.LogEntry(LANDETROLogType.Debug, "Logic processor wrapper is null, failing ...");
                    return 0xFFFFFFFFul;
                }

                if (dataProtocol == typeof(CreateLogicProcessor).Name)
                {
                    LANDETROLog.LogEntry(LANDETROLogType.Notify, "Creating logic processor ...");
                    CreateLogicProcessor createProcessorMsg = (CreateLogicProcessor)inputObject;
                    CreateLogicProcessorResults createResults = new CreateLogicProcessorResults();

                    int processorId = m_processorWr.CreateProcessor((int)createProcessorMsg.Type, 
                        createProcessorMsg.ComputerName);

                    LANDETROLog.LogEntry(LANDETROLogType.Notify, "Processor created ...");
                    // Settings are fed before the id is checked, so a negative id from
                    // CreateProcessor is still passed to FeedAlertingSettings.
                    FeedAlertingSettings(processorId, createProcessorMsg.Type);
                    LANDETROLog.LogEntry(LANDETROLogType.Notify, "Alerts settings provided ...");

                    if (processorId >= 0)
                    {
                        // A fresh Guid is handed to the caller, who must pass it back in
                        // ProcessEvents and ReleaseLogicProcessor messages.
                        createResults.ProcessorId = Guid.NewGuid();
                        m_logicProcessors[createResults.ProcessorId] = processorId;
                        result = createResults;
                    }
                    else
                    {
                        result = 0xFFFFFFFFul;
                    }
                }
                else if (dataProtocol == typeof(ProcessEvents).Name)
                {
                    LANDETROLog.LogEntry(LANDETROLogType.Notify, "Processing events ...");
                    ProcessEvents processMsg = (ProcessEvents)inputObject;
                    // A Guid not in the table gives null, and the unboxing cast then throws, so
                    // the catch below returns 0xFFFFFFFF.
                    int processorId = (int)m_logicProcessors[processMsg.ProcessorId];

                    LANDETROLog.LogEntry(LANDETROLogType.Notify, "Invoking native processor ...");
                    Dictionary<string, int> stored = m_processorWr.ProcessEvents(processorId, processMsg.Data);
                    LANDETROLog.LogEntry(LANDETROLogType.Notify, "Getting alerts ...");
                    string alertsString = m_processorWr.GetAlerts(processorId);
                    LANDETROLog.LogEntry(LANDETROLogType.Notify, "Sending alerts ...");
                    // The send uses expectResults and sync set to false, and its return value is
                    // ignored, so a failed send does not change this result.
                    m_sp.ProcessData("TextSendAlert", alertsString,
                        false, ImplementorName, false);

                    ProcessEventsResults processResults = new ProcessEventsResults();                    
                    // Builds one ComputerEventsCount per computer name returned by the native
                    // call, carrying that computer's entry count.
                    foreach (KeyValuePair<string, int> computer in stored)
                    {
                        ComputerEventsCount computerEvents = new ComputerEventsCount();
                        computerEvents.ComputerName = computer.Key;
                        computerEvents.EntriesNo = computer.Value;
                        processResults.ComputersInfo.Add(computerEvents);
                    }
                    result = processResults;
                }
                else if (dataProtocol == typeof(ReleaseLogicProcessor).Name)
                {
                    LANDETROLog.LogEntry(LANDETROLogType.Notify, "Releasing logic processor ...");
                    ReleaseLogicProcessor releaseMsg = (ReleaseLogicProcessor)inputObject;
                    // On success result stays 0ul, and the Guid mapping stays in the table after
                    // release.
                    int processorId = (int)m_logicProcessors[releaseMsg.ProcessorId];
                    m_processorWr.ReleaseProcessor(processorId);
                }
            }
            catch (Exception ex)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception on process data: {0}.", ex.Message);
                result = 0xFFFFFFFFul;
            }

            return result;
        }

        public ulong UnInitialize(object uninitializeObject)
        {
            // Setting the wrapper to null makes any later ProcessData call return 0xFFFFFFFF
            // through its null check.
            m_processorWr.ShutDownLogicProcessor();
            m_processorWr = null;
            return 0;
        }
        #endregion
    }
}

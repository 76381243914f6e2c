/*
 * Runs W3C log collection as a plugin. Initialize registers the scan-start protocol and creates
 * the logic processor plugin that scanners send their data through. ProcessData accepts scan-start
 * requests, keeps one scanner per computer name and runs the scan on the calling thread.
 * UnInitialize asks every scanner to stop and waits until no ProcessData call is still counted.
 * The plugin's own lock guards the initialized flag, the scanner table and the active-scan count.
 * Before Initialize succeeds, ProcessData returns 0xFFFFFFFF.
 */
using System;
using W3celffCollectorWr;
using System.Collections;
using LogicProcessorPlugin;
using LogicProcessorDP;
using System.Threading;
using W3celffDP;
using GarreNo;
using selmcrmi.ComputersSettings;
using monitorop;
using MonitorData = monitorop.MonitorData;

namespace W3CelffCollectorPlugin
{
    public class CollectorPlugin : IPluginInterface
    {
        /*
         *  IPlugInInterface methods
         */
        public CollectorPlugin()
        {
            // Keyed by computer name; each value is the W3CScanner reused by later requests for
            // that computer.
            m_scanners = new Hashtable();
        }
        public string ImplementorName
        {
            get 
            {
                return "W3CELFF Collector plug-in";
            }
        }

        /// <summary>
        /// Returns 0 on success and 0xFFFFFFFF when the configuration has no service provider,
        /// which leaves the plugin uninitialized. initData must be a ConfigurationObject, and the
        /// same object is passed on to the logic processor plugin.
        /// </summary>
        public ulong Initialize(object initData)
        {
            LANDETROLog.LogEntry(LANDETROLogType.ftLog, "Initializing plugin");
            ConfigurationObject obj = (ConfigurationObject)initData;
            obj.DataProtocols.Add("W3celffScanStart");
            m_sp = obj.ServiceProvider;
            if (null == m_sp)
            {
                return 0xFFFFFFFF;
            }
            // Every scanner sends its CreateLogicProcessor, ProcessEvents and
            // ReleaseLogicProcessor requests to this plugin.
            m_lp = new LogicProcessorPlugin.LogicProcessorPlugin();
            m_lp.Initialize(initData);
            lock (this)
            {
                m_isInitialize = true;
            }
            return 0;
        }

        /// <summary>
        /// Blocks until ActiveScansCount reaches zero, polling every 100 ms. Each pass sets
        /// ScanFinished on every scanner. The scanning loops check that flag between folders, files
        /// and batches, so running scans stop early instead of running to the end.
        /// </summary>
        public ulong UnInitialize(object initData)
        {
            LANDETROLog.LogInfo("Shuting down w3c collector.");
            //Wait for all scans to finish
            while (this.ActiveScansCount > 0)
            {
                lock (this)
                {
                    foreach (W3CScanner scanner in m_scanners.Values)
                    {
                        scanner.ScanFinished = true;
                    }
               }
               Thread.Sleep(100);
                LANDETROLog.LogInfo("Active scan count is: {0}", ActiveScansCount);
            }
            lock (this)
            {
                m_isInitialize = false;
            }
            return 0;
        }

        /// <summary>
        /// Returns 0ul on success. It returns 0xFFFFFFFFul when the plugin is uninitialized, when
        /// the protocol is anything other than W3celffScanStart, or after an exception. The scan
        /// runs on the calling thread, so this call lasts as long as the scan.
        /// </summary>
        public object ProcessData(string dataProtocol, object inputObject, bool expectResults,
            string senderName, bool sync)
        {
            object res;
            bool counted = false;
            try
            {
                lock (this)
                {
                    if (false == m_isInitialize)
                    {
                        LANDETROLog.LogEntry(LANDETROLogType.ftError, "Plugin is not initialized, failing ...");
                        res = 0xFFFFFFFFul;
                        return res;
                    }
                }
                LANDETROLog.LogEntry(LANDETROLogType.ftLog, "Processing data ...");

                // The protocol name is compared with the type name, which is the same string
                // Initialize registered.
                if (dataProtocol != typeof(W3celffScanStart).Name)
                {
                	LANDETROLog.LogEntry(LANDETROLogType.ftError, "Invalid data protocol ...");
                    res = 0xFFFFFFFFul;
                    return res;
                }
                lock (this)
                {
                    // The count rises before any branch and falls on a normal return. An
                    // exception lowers it in the handler, so UnInitialize does not keep waiting.
                    ActiveScansCount += 1;
                    counted = true;
                }
                Thread.Sleep(100);
                LANDETROLog.LogEntry(LANDETROLogType.ftLog, "Processing start scan protocol ...");
                W3celffScanStart sp = (W3celffScanStart)inputObject;
                W3CScanner scanner;
                bool newScanner;
                bool startScan;
                lock (this)
                {
                    LANDETROLog.LogEntry(LANDETROLogType.ftLog, "Check for existing scanner ...");
                    if (m_scanners.ContainsKey(sp.ComputerName))
                    {
                        LANDETROLog.LogEntry(LANDETROLogType.ftLog, "Scanner found, reusing ...");
                        scanner = (W3CScanner)m_scanners[sp.ComputerName];
                        newScanner = false;
                    }
                    else
                    {
                        LANDETROLog.LogEntry(LANDETROLogType.ftLog, "Creating new scanner ...");
                        scanner = new W3CScanner(m_lp, ImplementorName);
                        m_scanners[sp.ComputerName] = scanner;
                        newScanner = true;
                    }
                    // The scan is claimed under the lock, so a second request for the computer
                    // finds it running and does not start another one on the same scanner.
                    startScan = scanner.ScanFinished || newScanner;
                    if (startScan)
                    {
                        scanner.ScanFinished = false;
                        scanner.ProcessingDone = false;
                    }
                }
                if (startScan)
                {
                    LANDETROLog.LogEntry(LANDETROLogType.ftLog, "Scanning computer, job id is: {0} ...", sp.JobId);
                    scanner.ScanComputer(inputObject);
                    // Cleared on the request object after the scan returns.
                    sp.StopScanIfRunning = false;
                }
                else if(sp.StopScanIfRunning)
                {
                    LANDETROLog.LogEntry(LANDETROLogType.ftLog, "Waiting for scan to finish.");
                    lock (this)
                    {
                        scanner.ScanFinished = true;
                        while (scanner.ProcessingDone == false)
                        {
                            Thread.Sleep(100);
                        }
                        scanner = new W3CScanner(m_lp, ImplementorName);
                        m_scanners[sp.ComputerName] = scanner;
                    }
                    scanner.ScanComputer(inputObject);
                }
                else
                {
                    LANDETROLog.LogEntry(LANDETROLogType.ftLog, "Scan in progress, new job id: {0}, returning ...",
                            sp.JobId);
                    MonitorData.JobInfo ji = new MonitorData.JobInfo();
                    ji.Progress = 100;
                    ji.JobId = sp.JobId;
                    ji.Started = true;
                    ji.TargetComputer = sp.ComputerName;
                    ji.TargetLog = "W3C";
                    monitorop.MonitorDataManager.AddNotificationObject(ji);
                }

                LANDETROLog.LogEntry(LANDETROLogType.ftLog, "Finished processing start scan ...");
                lock (this)
                {
                    ActiveScansCount -= 1;
                    counted = false;
                }
            }
            catch (Exception e)
            {
                LANDETROLog.LogEntry(LANDETROLogType.ftException, "Unhandled exception: {0}", e.Message);
                if (counted)
                {
                    lock (this)
                    {
                        ActiveScansCount -= 1;
                    }
                }
                res = 0xFFFFFFFFul;
                return res;
            }
            res = 0ul;
            return res;
        }
        /// <summary>
        /// Counts ProcessData calls that passed validation and have not yet returned; UnInitialize
        /// waits for this to reach zero.
        /// </summary>
        public int ActiveScansCount
        {
            get
            {
                int res;
                lock (this)
                {
                    res = m_activeScansCount;
                }
                return res;
            }
            set
            {
                lock (this)
                {
                    m_activeScansCount = value;
                }
            }
        }

        private LogicProcessorPlugin.LogicProcessorPlugin m_lp;
        private Hashtable m_scanners;
        private IPluginInterface m_sp;
        private int m_activeScansCount;
        private bool m_isInitialize;
    }
}

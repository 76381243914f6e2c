/*
 * Scans one computer's W3C log files and passes their entries to a logic processor, posting job
 * progress to the monitor. ScanComputer checks that the computer exists and is enabled and merges
 * inherited group settings. It then walks each folder and file through the collector wrapper,
 * reading new entries in batches through FetchEntries. Per-file read positions are loaded from the
 * scan statistics store first and written back after files are read. A later scan therefore
 * resumes where the last one ended and skips files unchanged since. ScanFinished serves as both
 * the stop request and the finished mark.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using monitorop;
using MonitorData = monitorop.MonitorData;
using LogicProcessorDP;
using selmcrmi;
using selmcrmi.ComputersSettings;
using selmcrmi.W3CScanStats;
using GarreNo;
using W3celffDP;
using W3celffCollectorWr;

namespace W3CelffCollectorPlugin
{
    /// <summary>
    /// The collector wrapper and the file table are created once and reused for every scan this
    /// instance runs.
    /// </summary>
    internal class W3CScanner
    {
        public W3CScanner( IPluginInterface sp, 
            string implementorName)
        {
            m_sp = sp;
            m_implementorName = implementorName;
            m_scanFinished = false;
            // Message texts are looked up in the resource strings of the "monitor" module.
            m_strings = new ResStrings();
            m_strings.SetModule("monitor");
            m_filesInfos = new Hashtable();
            m_collector = new W3celffCollectorWr.W3celffCollectorWr();
        }
        /// <summary>
        /// Asks the provider synchronously for a W3C logic processor bound to m_computerName and
        /// returns its id. ScanComputer sets m_computerName just before calling this.
        /// </summary>
        private Guid CreateLogicProcessor()
        {
            CreateLogicProcessorResults res;
            CreateLogicProcessor cr = new CreateLogicProcessor();
            cr.Type = ProcessorType.ptW3C;
            cr.ComputerName = m_computerName;
            res = (CreateLogicProcessorResults)m_sp.ProcessData(typeof(CreateLogicProcessor).Name,
                cr, true, m_implementorName, true);
            return res.ProcessorId;
        }
        /// <summary>
        /// Posts three notifications for the job: an information message, machine stats marking the
        /// computer as scanning, and job info with progress 0 and the start time.
        /// </summary>
        private void AddStartScanMessage(W3celffScanStart data)
        {
            MonitorData.Message m = new monitorop.MonitorData.Message();
            m.JobId = data.JobId;
            m.LogName = "W3C";
            m.Machine = data.ComputerName;
            m.MessageText = m_strings.GetFormatedString("ID_W3C_START_COLLECTING", data.ComputerName);
            m.Source = monitorop.MonitorData.MessageSource.JobStatus;
            m.Type = monitorop.MonitorData.MessageType.Information;

            monitorop.MonitorDataManager.AddNotificationObject(m);

            MonitorData.MachineStats ms = new MonitorData.MachineStats();
            ms.Machine = data.ComputerName;
            ms.LogName = "W3C";
            ms.IsScanning = true;
            ms.TimeStamp = DateTime.Now;
            ms.LastScanDate = DateTime.Now;
        
            monitorop.MonitorDataManager.AddNotificationObject(ms);

            MonitorData.JobInfo jo = new MonitorData.JobInfo();
            jo.Progress = 0;
            jo.Started = true;
            jo.StartTime = DateTime.Now;
            jo.TargetComputer = data.ComputerName;
            jo.TargetLog = "W3C";
            jo.JobId = data.JobId;
            monitorop.MonitorDataManager.AddNotificationObject(jo);
        }
        /// <summary>
        /// Posts the closing notifications: a stop message, machine stats with either the
        /// successful or the failed scan count set to 1 according to succeded, and job info with
        /// progress 101.
        /// </summary>
        private void AddEndScanMessage(W3celffScanStart data, bool succeded)
        {
            MonitorData.Message m = new monitorop.MonitorData.Message();
            m.JobId = data.JobId;
            m.LogName = "W3C";
            m.Machine = data.ComputerName;
            m.MessageText = m_strings.GetFormatedString("ID_W3C_STOP_COLLECTING", data.ComputerName);
            m.Source = monitorop.MonitorData.MessageSource.JobStatus;
            m.Type = monitorop.MonitorData.MessageType.Information;
            monitorop.MonitorDataManager.AddNotificationObject(m);

            MonitorData.MachineStats ms = new MonitorData.MachineStats();
            ms.Machine = data.ComputerName;
            ms.LogName = "W3C";
            ms.LastScanSucceded = succeded;
            if (ms.LastScanSucceded)
            {
                ms.NoSuccessfullScans = 1;
            }
            else
            {
                ms.NoFailedScans = 1;
            }
            ms.LastScanDate = DateTime.Now;
            ms.TimeStamp = DateTime.Now;
            monitorop.MonitorDataManager.AddNotificationObject(ms);

            MonitorData.JobInfo jo = new MonitorData.JobInfo();
            jo.Progress = 101;
            jo.Started = true;
            jo.TargetComputer = data.ComputerName;
            jo.TargetLog = "W3C";
            jo.JobId = data.JobId;
            monitorop.MonitorDataManager.AddNotificationObject(jo);
        }
        /// <summary>
        /// Posts a message naming the batch size, the computer and the file, plus job info carrying
        /// the progress reached before this file. FetchEntries calls it once per batch, even when
        /// the batch is empty.
        /// </summary>
        private void AddScanProgress(W3celffScanStart data, int count,int progress, string file)
        {
            MonitorData.Message m = new monitorop.MonitorData.Message();
            m.JobId = data.JobId;
            m.LogName = "W3C";
            m.Machine = data.ComputerName;
            m.MessageText = m_strings.GetFormatedString("ID_W3C_COLLECT_PROGRESS", 
                count, data.ComputerName,file);
            m.Source = monitorop.MonitorData.MessageSource.JobStatus;
            m.Type = monitorop.MonitorData.MessageType.Information;
            monitorop.MonitorDataManager.AddNotificationObject(m);

            MonitorData.JobInfo jo = new MonitorData.JobInfo();
            jo.Progress = progress;
            jo.Started = true;
            jo.TargetComputer = data.ComputerName;
            jo.TargetLog = "W3C";
            jo.JobId = data.JobId;
            monitorop.MonitorDataManager.AddNotificationObject(jo);
        }
        /// <summary>
        /// errorCode is the value returned by BeginPath or BeginFile, and codes 1 to 5 each pick a
        /// message. Code 4 uses the collector's last error text when there is one. Any other value
        /// still posts an error message, with no text set.
        /// </summary>
        private void AddErrorMessage(W3celffScanStart data, int errorCode,string lastFile, string remotePath)
        {
            monitorop.MonitorData.Message m = new monitorop.MonitorData.Message();
            m.JobId = data.JobId;
            m.LogName = "W3C";
            m.Machine = data.ComputerName;
            string err;
            switch (errorCode)
            {
                case 1:
                    m.MessageText = m_strings.GetFormatedString("ID_W3C_ERROR_UNEXPECTED", data.ComputerName);
                    break;
                case 2:
                    m.MessageText = m_strings.GetFormatedString("ID_W3C_ERROR_CONNECTING", data.ComputerName,remotePath);
                    break;
                case 3:
                    m.MessageText = m_strings.GetFormatedString("ID_W3C_ERROR_FINDING", data.ComputerName, remotePath);
                    break;
                case 4:
                    err = m_collector.GetLastError();
                    if (String.IsNullOrEmpty(err))
                    {
                        m.MessageText = m_strings.GetFormatedString("ID_W3C_ERROR_OPEN_FILE", 
                            lastFile, data.ComputerName);                
                    }
                    else
                    {
                        m.MessageText = m_strings.GetFormatedString("ID_W3C_ERROR_ACCESS_FILE",
                            lastFile, data.ComputerName, err);  
                    }
                    break;
                case 5:
                    m.MessageText = m_strings.GetFormatedString("ID_W3C_ERROR_DELETE_FILE", 
                        lastFile, data.ComputerName);               
                    break;
                default:
                    break;
            }
            m.Source = monitorop.MonitorData.MessageSource.JobStatus;
            m.Type = monitorop.MonitorData.MessageType.Error;
            monitorop.MonitorDataManager.AddNotificationObject(m);
        }
        /// <summary>
        /// Reads the open file from its stored position in batches of 1000 and sends each non-zero
        /// batch pointer to the logic processor as ProcessEvents. The loop ends on a short batch, a
        /// zero pointer or a stop request. With RecordsCollected 0 and 2500 entries, the batches
        /// return 1000, 1000 and 500. recordsRead then ends at 2500, and the loop stops because 500
        /// is less than 1000.
        /// </summary>
        private void FetchEntries(Guid processorId, W3celffScanStart data,
            int progress, W3CFileInfo fileInfo)
        {
            int recordsRead;
            int count;
            IntPtr events;

            // A zero or negative stored position starts the read at the beginning of the file.
            if (fileInfo.RecordsCollected > 0)
            {
                recordsRead = fileInfo.RecordsCollected;
            }
            else
            {
                recordsRead = 0;
            }

            do
            {
                // This is the requested size; GetLastCount then replaces it with the number
                // actually read.
                count = 1000;
                events = (IntPtr)m_collector.FetchEntries(recordsRead, count);
                count = m_collector.GetLastCount();
                recordsRead += count;

                AddScanProgress(data, count,progress,fileInfo.FileName);
                
                if (IntPtr.Zero != events)
                {
                    ProcessEvents proces = new ProcessEvents();
                    proces.ProcessorId = processorId;
                    proces.Data = events;
                    LANDETROLog.LogEntry(LANDETROLogType.ftLog, "Attempting to process events ...");
                    m_sp.ProcessData(typeof(ProcessEvents).Name, proces, false, m_implementorName, true);
                    LANDETROLog.LogEntry(LANDETROLogType.ftLog, "Events processed ...");
                }
            } while ((count >= 1000) && (IntPtr.Zero != events) && (false == ScanFinished));

            // A file is marked fully collected only when no stop was requested. A stopped file is
            // therefore not skipped as unchanged next time, and the next read resumes from
            // RecordsCollected.
            fileInfo.CollectedAllRecords = (ScanFinished == false);
        
            fileInfo.LastScanDate = System.DateTime.Now;
            fileInfo.Machine = data.ComputerName;
            // The next scan of the file starts after the last entry read.
            fileInfo.RecordsCollected = recordsRead;
        }
        /// <summary>
        /// Replaces m_filesInfos with the stored entries for the computer, keyed by file name.
        /// Locking on the type object serializes store access across all scanner instances.
        /// m_crmiDataReaded records whether the store held any entries.
        /// </summary>
        public void GetFileInfosFromCrmi(W3celffScanStart data)
        {
            lock (typeof(W3CScanner))
            {
                W3CScanStatsManager man = new W3CScanStatsManager();
                List<W3CFileInfo> files = man.GetFileInfosForComputer(data.ComputerName);
                m_filesInfos.Clear();
                foreach (W3CFileInfo info in files)
                {
                    m_filesInfos[info.FileName] = info;
                }
                m_crmiDataReaded = files.Count > 0;
            }
        }
        
        /// <summary>
        /// Writes every entry in m_filesInfos back for the computer. The one exception is when the
        /// store now holds nothing although entries were found at load time; then the stats are
        /// dropped and only an error is logged.
        /// </summary>
        public void PutFileInfosToCrmi(W3celffScanStart data)
        {
            lock (typeof(W3CScanner))
            {
                W3CScanStatsManager man = new W3CScanStatsManager();
                List<W3CFileInfo> files = man.GetFileInfosForComputer(data.ComputerName);
                bool crmiData = files.Count > 0;
                if ((crmiData == false) && (m_crmiDataReaded))
                {
                    LANDETROLog.LogEntry(LANDETROLogType.ftError, "Discarding scan stats");
                }
                else
                {

                    files = new List<W3CFileInfo>();
                    foreach (W3CFileInfo info in m_filesInfos.Values)
                    {
                        files.Add(info);
                    }
                    man.SetFileInfosForComputer(data.ComputerName, files);
                }
            }
        }
        /// <summary>
        /// Runs the whole scan on the calling thread. Every outcome ends by setting ScanFinished
        /// and ProcessingDone, which CollectorPlugin waits for before it replaces a stopped
        /// scanner.
        /// </summary>
        public void ScanComputer(object inputObject)
        {
            lock (this)
            {
                m_scanFinished = false;
                m_processingDone = false;
            }
            Guid processorGuid = Guid.Empty;
            try
            {
                bool haveScanInfo = false;
                W3celffScanStart data = (W3celffScanStart)inputObject;
                ComputersManager mgr = new ComputersManager();
                ComputerInfo info = mgr.GetComputerByName(data.ComputerName);
                // An unknown computer is reported as a failed scan, with no start message and no
                // logic processor.
                if (info == null)
                {
                    AddEndScanMessage(data, false);
                }
                else if (info.Enabled)
                {
                    LANDETROLog.LogEntry(LANDETROLogType.ftLog, "Starting scan ...");
                    AddStartScanMessage(data);
                    m_computerName = data.ComputerName;

                    LANDETROLog.LogEntry(LANDETROLogType.ftLog, "Attempting to create lp instance ... ");
                    processorGuid = CreateLogicProcessor();
                    LANDETROLog.LogEntry(LANDETROLogType.ftLog, "Lp instance created... ");

                    ComputerGroupInfo parent = mgr.GetGroup(info.GroupId);
                    // Folder, archive and purge settings, and separately the credentials, are
                    // copied from the group only where the computer inherits them.
                    if (info.W3cInheritSettings)
                    {
                        info.W3CFolders = parent.W3CFolders;
                        info.W3cArchiveAll = parent.W3cArchiveAll;
                        info.W3cPurgeEvents = parent.W3cPurgeEvents;
                    }
                    if (info.InheritCredentials)
                    {
                        info.UserName = parent.UserName;
                        info.Password = parent.Password;
                    }
                    bool scanSuccedded = true;
                    m_collector.InitCollector(info.Name, info.UserName, info.Password);
                    float progress = 0.0f;
                    float progressSlice;
                    // Each folder gets an equal share of 100, divided on integers before the
                    // conversion, so three folders get 33 each. With no folders the slice is 100,
                    // but the folder loop does not run.
                    if (info.W3CFolders.Count > 0)
                    {
                        progressSlice = 100 / info.W3CFolders.Count;
                    }
                    else
                    {
                        progressSlice = 100;
                    }
                    GetFileInfosFromCrmi(data);
                    LANDETROLog.LogEntry(LANDETROLogType.ftLog, "Begin processing folders");
                    foreach (string folder in info.W3CFolders)
                    {
                        LANDETROLog.LogEntry(LANDETROLogType.ftLog, "Processing folder: {0}", folder);
                        if (true == ScanFinished)
                        {
                            break;
                        }
                        // A non-zero return is an error code for AddErrorMessage. The folder is
                        // then skipped and the scan marked failed, but EndPath still runs.
                        int rc = m_collector.BeginPath(folder);
                        if (0 == rc)
                        {
                            string files = m_collector.GetFileList();
                            if (files.Length > 0)
                            {
                                // GetFileList returns the names joined by commas; an empty string
                                // skips the folder.
                                string[] fileList = files.Split(',');
                                LANDETROLog.LogEntry(LANDETROLogType.ftLog, "Begin processing files");

                                foreach (string file in fileList)
                                {
                                    LANDETROLog.LogEntry(LANDETROLogType.ftLog, "Processing file: {0}", file);
                                    if (true == ScanFinished)
                                    {
                                        break;
                                    }
                                    // Splits the folder's share across its files; for example 33
                                    // across 4 files gives 8.25 per file.
                                    float fileProgressSlice = progressSlice / fileList.Length;
                                    W3CFileInfo fileInfo;
                                    bool validScanInfo;
                                    // validScanInfo is true only for a known file whose last read
                                    // ended without a stop, and only such files may be skipped as
                                    // unchanged. A new file is added to the table so its position
                                    // is saved once read.
                                    if (m_filesInfos.ContainsKey(file))
                                    {
                                        fileInfo = (W3CFileInfo)m_filesInfos[file];
                                        validScanInfo = fileInfo.CollectedAllRecords;
                                    }
                                    else
                                    {
                                        fileInfo = new W3CFileInfo();
                                        fileInfo.FileName = file;
                                        m_filesInfos[file] = fileInfo;
                                        validScanInfo = false;
                                    }

                                    rc = m_collector.BeginFile(file);
                                    if (0 == rc)
                                    {
                                        if (validScanInfo)
                                        {
                                            // The file is unchanged since LastScanDate, so it is
                                            // closed and its share of progress added here.
                                            // continue then bypasses the fetch, the second EndFile
                                            // and the store write.
                                            if (m_collector.IsModified(fileInfo.LastScanDate) == false)
                                            {
                                                LANDETROLog.LogEntry(LANDETROLogType.ftLog, "Skipping unchange file: {0}", file);
                                                progress += fileProgressSlice;
                                                m_collector.EndFile((bool)info.W3cPurgeEvents);
                                                continue;
                                            }
                                            else
                                            {
                                                haveScanInfo = true;
                                            }
                                        }
                                        else
                                        {
                                            haveScanInfo = true;
                                        }
                                        // The progress passed is the share reached before this
                                        // file, truncated to an int.
                                        FetchEntries(processorGuid, data, (int)progress, fileInfo);
                                    }
                                    else
                                    {
                                        AddErrorMessage(data, rc, file, folder);
                                        scanSuccedded = false;
                                    }
                                    m_collector.EndFile((bool)info.W3cPurgeEvents);

                                    progress += fileProgressSlice;

                                    // Once any file has been read, haveScanInfo stays true, so the
                                    // stats are written after every later file too. This keeps
                                    // read positions saved if the scan stops or fails partway.
                                    if (haveScanInfo)
                                    {
                                        PutFileInfosToCrmi(data);
                                    }
                                }
                            }
                        }
                        else
                        {
                            AddErrorMessage(data, rc, "", folder);
                            scanSuccedded = false;
                        }
                        m_collector.EndPath();
                    }
                    // Final write of the stats, made only when at least one file was read.
                    if (haveScanInfo)
                    {
                        PutFileInfosToCrmi(data);
                    }
                    LANDETROLog.LogEntry(LANDETROLogType.ftLog, "Shuting down collector ...");
                    m_collector.ShutDownCollector();
                    LANDETROLog.LogEntry(LANDETROLogType.ftLog, "Ending scan ...");
                    AddEndScanMessage(data, scanSuccedded);
                    // The logic processor is released here on a normal finish (after a failure, in
                    // the handler below). When a stop was requested, the release call is not made.
                    if (false == ScanFinished)
                    {
                        ReleaseLogicProcessor releaseProcessor = new ReleaseLogicProcessor();
                        releaseProcessor.ProcessorId = processorGuid;
                        m_sp.ProcessData("ReleaseLogicProcessor", releaseProcessor, false, m_implementorName, false);
                    }
                }
                else
                {
                    AddEndScanMessage(data, false);
                }
            }
            catch (Exception e)
            {
                LANDETROLog.LogEntry(LANDETROLogType.ftException, "Unhandled exception: {0}", e.Message);
                // A failed scan is closed as failed: the collector is shut down, the job ended and
                // the logic processor released.
                m_collector.ShutDownCollector();
                AddEndScanMessage((W3celffScanStart)inputObject, false);
                if (processorGuid != Guid.Empty)
                {
                    ReleaseLogicProcessor releaseProcessor = new ReleaseLogicProcessor();
                    releaseProcessor.ProcessorId = processorGuid;
                    m_sp.ProcessData("ReleaseLogicProcessor", releaseProcessor, false, m_implementorName, false);
                }
            }
            
            lock (this)
            {
                m_scanFinished = true;
                m_processingDone = true;
            }
        }
        /// <summary>
        /// The caller sets this to true to request a stop. ScanComputer sets it to false when it
        /// starts and to true when it ends.
        /// </summary>
        public bool ScanFinished
        {
            get
            {
                bool res;
                lock (this)
                {
                    res = m_scanFinished;
                }
                return res;
            }
            set
            {
                lock (this)
                {
                    m_scanFinished = value;
                }
            }
        }
        /// <summary>
        /// ScanComputer sets this to true only at its end. CollectorPlugin resets it to false when
        /// it claims the scanner for a new scan.
        /// </summary>
        public bool ProcessingDone
        {
            get
            {
                bool res;
                lock (this)
                {
                    res = m_processingDone;
                }
                return res;
            }
            set
            {
                m_processingDone = value;
            }
        }
        /// <summary>
        /// Whether the store held entries for the computer at the last load; PutFileInfosToCrmi
        /// uses it to decide whether to write.
        /// </summary>
        private bool m_crmiDataReaded;
        /// <summary>
        /// Maps file name to W3CFileInfo; it is reloaded from the store at each scan and written
        /// back to it.
        /// </summary>
        private Hashtable m_filesInfos;

        private bool m_processingDone;
        private string m_computerName;
        private bool m_scanFinished;
        private IPluginInterface m_sp;
        private string m_implementorName;
        private W3celffCollectorWr.W3celffCollectorWr m_collector;
        private ResStrings m_strings;
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using GarreNo;

namespace W3celffCollectorWr
{
    /// <summary>
    /// Reads the W3C extended log files of a computer. A log folder is given as "folder\mask"
    /// (C:\WINDOWS\system32\LogFiles\W3SVC1\*.log); the folder on this machine stands for the
    /// computer's share. The entries of a file are its lines that are not directives, numbered from
    /// 0; each is read by the last #Fields directive before it. A batch handed out is a GCHandle (as
    /// IntPtr) to a List&lt;Dictionary&lt;string, string&gt;&gt;, one entry its fields by their W3C
    /// names and FILE_NAME; LogicProcessorWr.ProcessEvents takes it and frees the handle.
    /// </summary>
    public class W3celffCollectorWr
    {
        /// <summary>Codes of BeginPath, BeginFile and EndFile; 0 is success.</summary>
        public const int ERROR_UNEXPECTED = 1;
        public const int ERROR_CONNECTING = 2;
        public const int ERROR_PATH_NOT_FOUND = 3;
        public const int ERROR_OPEN_FILE = 4;
        public const int ERROR_DELETE_FILE = 5;

        private string computer;
        private string[] files;
        private string fileName;
        private StreamReader reader;
        private string[] fields;
        private int nextRecord;
        private int lastCount;
        private string lastError;
        // Collect: the files of its folder still to read, and the next entry of the first
        private Queue<string> pending;
        private int collected;

        public void InitCollector(string computer, string user, string password)
        {
            this.computer = computer;
        }

        /// <summary>
        /// Lists the files of the folder that match its mask (all files when the last part of the
        /// path has no wildcard).
        /// </summary>
        public int BeginPath(string folder)
        {
            string path = folder, mask = "*";
            int slash = folder.LastIndexOfAny(new char[] { '\\', '/' });
            if (slash >= 0 && folder.IndexOfAny(new char[] { '*', '?' }, slash) >= 0)
            {
                path = folder.Substring(0, slash);
                mask = folder.Substring(slash + 1);
            }
            files = null;
            try
            {
                files = Directory.GetFiles(path, mask);
                Array.Sort(files, StringComparer.OrdinalIgnoreCase);
                return 0;
            }
            catch (DirectoryNotFoundException e)
            {
                lastError = e.Message;
                return ERROR_PATH_NOT_FOUND;
            }
            catch (Exception e)
            {
                lastError = e.Message;
                LANDETROLog.LogError("Cannot list {0} of {1}: {2}", folder, computer, e.Message);
                return e is IOException || e is UnauthorizedAccessException ? ERROR_CONNECTING : ERROR_UNEXPECTED;
            }
        }

        /// <summary>
        /// The files of the current folder, by their path, separated by commas; "" when none.
        /// </summary>
        public string GetFileList()
        {
            return files == null ? "" : String.Join(",", files);
        }

        public int BeginFile(string file)
        {
            EndFile(false);
            try
            {
                reader = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete));
            }
            catch (Exception e)
            {
                lastError = e.Message;
                return ERROR_OPEN_FILE;
            }
            fileName = file;
            fields = null;
            nextRecord = 0;
            lastError = null;
            return 0;
        }

        /// <summary>
        /// Whether the current file was written after that time.
        /// </summary>
        public bool IsModified(DateTime since)
        {
            return File.GetLastWriteTime(fileName) > since;
        }

        /// <summary>
        /// At most count entries of the current file from the entry startRecord on; IntPtr.Zero when
        /// there is none. GetLastCount tells how many.
        /// </summary>
        public IntPtr FetchEntries(int startRecord, int count)
        {
            List<Dictionary<string, string>> batch = new List<Dictionary<string, string>>();
            try
            {
                if (startRecord < nextRecord)
                {
                    reader.BaseStream.Seek(0, SeekOrigin.Begin);
                    reader.DiscardBufferedData();
                    fields = null;
                    nextRecord = 0;
                }
                string line;
                while (batch.Count < count && (line = reader.ReadLine()) != null)
                {
                    if (line.StartsWith("#Fields:"))
                        fields = line.Substring(8).Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    if (line.StartsWith("#") || line.Trim().Length == 0 || nextRecord++ < startRecord)
                        continue;
                    Dictionary<string, string> entry = new Dictionary<string, string>();
                    string[] values = line.Split(' ');
                    for (int i = 0; fields != null && i < fields.Length && i < values.Length; i++)
                        entry[fields[i]] = values[i];
                    entry["FILE_NAME"] = fileName;
                    batch.Add(entry);
                }
            }
            catch (Exception e)
            {
                lastError = e.Message;
                LANDETROLog.LogError("Cannot read {0} of {1}: {2}", fileName, computer, e.Message);
            }
            lastCount = batch.Count;
            return batch.Count == 0 ? IntPtr.Zero : GCHandle.ToIntPtr(GCHandle.Alloc(batch));
        }

        public int GetLastCount()
        {
            return lastCount;
        }

        /// <summary>
        /// Closes the current file, and deletes it when purging.
        /// </summary>
        public int EndFile(bool purge)
        {
            string file = fileName;
            fileName = null;
            if (reader != null)
                reader.Close();
            reader = null;
            if (!purge || file == null)
                return 0;
            try
            {
                File.Delete(file);
                return 0;
            }
            catch (Exception e)
            {
                lastError = e.Message;
                LANDETROLog.LogError("Cannot delete {0} of {1}: {2}", file, computer, e.Message);
                return ERROR_DELETE_FILE;
            }
        }

        public void EndPath()
        {
            files = null;
        }

        public void ShutDownCollector()
        {
            EndFile(false);
            EndPath();
            pending = null;
        }

        /// <summary>
        /// The text of the last failure; null when there is none.
        /// </summary>
        public string GetLastError()
        {
            return lastError;
        }

        /// <summary>
        /// The next chunkSize entries (1000 when not set) of the files of a computer's folder, file
        /// after file; IntPtr.Zero once all are read, and the next call starts over.
        /// </summary>
        public IntPtr Collect(string computer, string folder, string user, string password, int chunkSize)
        {
            if (pending == null)
            {
                InitCollector(computer, user, password);
                pending = new Queue<string>();
                if (BeginPath(folder) == 0 && GetFileList().Length > 0)
                    pending = new Queue<string>(GetFileList().Split(','));
                EndPath();
            }
            while (pending.Count > 0)
            {
                if (fileName == null)
                {
                    collected = 0;
                    if (BeginFile(pending.Peek()) != 0)
                    {
                        pending.Dequeue();
                        continue;
                    }
                }
                IntPtr batch = FetchEntries(collected, chunkSize > 0 ? chunkSize : 1000);
                collected += lastCount;
                if (batch != IntPtr.Zero)
                    return batch;
                EndFile(false);
                pending.Dequeue();
            }
            pending = null;
            return IntPtr.Zero;
        }
    }
}

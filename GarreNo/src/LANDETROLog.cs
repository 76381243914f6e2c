using System;
using System.IO;
using System.Diagnostics;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;


namespace GarreNo
{
	/// <summary>
	/// This class contains an object which is documented to encapsulate LANDETRO specific SYS Logging messages
	/// into user readable format for field troubleshooting
	/// </summary>
	public class LANDETROLog : System.Diagnostics.TextWriterTraceListener, IDisposable
	{
		/// <summary>
		/// The column order matches the fields formatted in LogEntryEx.
		/// </summary>
		private const string LOG_FILE_TITLE = "Date, Time,  Milliseconds, Log Level,  Process ID,  Thread ID,  Event Type,  Source, Class, Method, Description\n\n";
		private const int maxBackupFiles = 3;
		private const int maxFileSize    = 5; // value is in MB
		private const string CrmiIniFile = "crmiini.xml";
		
		/// <summary>
		/// This member will be the only instance of the class avaiable for every overloaded class
		/// initiator. To ensure that, constructor is made private.
		/// </summary>
		private static LANDETROLog loggingObject = null;
		private static object lockObj = new object();

		/// <summary>
		/// To open log file we need some time therefore have as member
		/// </summary>
		private StreamWriter listener = null;

		private int MaxFileSize
		{
			get
			{
				return maxFileSize * 1024 * 1024;
			}
		}

		/// <summary>
		/// Log file name.
		/// </summary>
		private string logFile = null;
		private string LogFile
		{
			get 
			{
				if (logFile == null)
				{
					string folder = "DebugLogs";
					string file = "Log.csv";

					try
					{
						// An empty setting keeps the default folder "DebugLogs".
						if (debugFolder.Length > 0) folder = debugFolder;
					}
					catch
					{
					}

					try
					{
						file = "log" + System.Diagnostics.Process.GetCurrentProcess().MainModule.ModuleName;
						// For "App.exe" this gives "logApp". If the module name has no ".exe",
						// IndexOf returns -1 and Remove throws. The name then keeps its extension,
						// for example "logApp.dll".
						file = file.Remove(file.IndexOf(".exe"), 4);
					}
					catch
					{
					}

					// With no folder configured, the path is relative to the current directory,
					// for example "DebugLogs\logApp.csv".
					logFile = folder + "\\" + file + ".csv";
				}
				return logFile;
			}
		}

		/// <summary>
		/// Create the file and write initial headers to indicate the logging levels.
		/// </summary>
		private void CreateFile()
		{
			using(StreamWriter sw = new StreamWriter(LogFile))
			{
				sw.Write(LOG_FILE_TITLE);
				sw.Flush();
				sw.Close();
			}
		}

		/// <summary>
		/// flag to control logging if debug is present
		/// </summary>
		private bool isDebugEnabled = true;
		
		private string debugFolder = "";
		
		private LANDETROLog()
		{
			LoadDebugInfo();

			try
			{
				BackupLogFile();

				Directory.CreateDirectory(Path.GetDirectoryName(LogFile));

				if (!File.Exists(LogFile))
				{
					CreateFile();
				}
				
				// Append mode keeps entries from earlier runs.
				listener = new StreamWriter(LogFile, true);
			}
			catch(Exception exp)
			{
				System.Diagnostics.Trace.WriteLine("Module: " + System.Diagnostics.Process.GetCurrentProcess().MainModule.ModuleName + " Exception " + exp.Message);
				listener = null;
			}
		}

		public static void InitializeLogging()
		{
			// Double-checked so the lock is taken only while the single instance is still missing.
			if(loggingObject == null)
			{
				lock(lockObj)
				{
					if(loggingObject == null)
					{
						loggingObject = new LANDETROLog();
					}
				}
			}
		}


		private void LoadDebugInfo()
		{
			string assemblylocation = System.IO.Path.GetDirectoryName(Assembly.GetAssembly(typeof(LANDETROLog)).Location);
			// The settings file is looked for beside this assembly. Without it, debug stays on and
			// the default folder is used.
			if(System.IO.File.Exists(assemblylocation+"\\"+CrmiIniFile))
			{
				XmlDocument xmldoc = new XmlDocument();
				try
				{
					xmldoc.Load(assemblylocation+"\\"+CrmiIniFile);

					XmlNode debugfoldernode = xmldoc.SelectSingleNode("Initialization/DebugFolder");
					XmlNode readdebugnode = xmldoc.SelectSingleNode("Initialization/Debug");
					if(debugfoldernode != null)
					{
						debugFolder = debugfoldernode.InnerText;
						// %HOME_FOLDER% expands to the assembly's directory.
						debugFolder = debugFolder.Replace("%HOME_FOLDER%", assemblylocation);
					}
					if(readdebugnode != null)
					{
						// Only the exact text "1" enables debug. Any other value disables it.
						isDebugEnabled = readdebugnode.InnerText == "1";
					}
				}
				catch(Exception ex)
				{
					Trace.WriteLine("Failed to load debug info "+ex.Message);
				}
			}
		}


		public static void LogEntry(LANDETROLogType logType, string message, params object[] param)
		{
			LogEntrySafe(logType,  Assembly.GetCallingAssembly().GetName().Name, new StackTrace(), message, param);
		}

		public static void LogError(string message, params object[] param)
		{
			LogEntrySafe(LANDETROLogType.gfilogError, Assembly.GetCallingAssembly().GetName().Name,new StackTrace(), message, param);
		}

		public static void LogWarning(string message, params object[] param)
		{
			LogEntrySafe(LANDETROLogType.gfilogWarning, Assembly.GetCallingAssembly().GetName().Name, new StackTrace(), message, param);
		}

		public static void LogInfo(string message, params object[] param)
		{
			LogEntrySafe(LANDETROLogType.gfilogInformation, Assembly.GetCallingAssembly().GetName().Name, new StackTrace(), message, param);
		}

		private static void LogEntrySafe(LANDETROLogType logType, string assambly, StackTrace stack, string message, params object[] param)
		{
			if(loggingObject == null)
			{
				InitializeLogging();
			}
			loggingObject.LogEntryEx(logType, assambly, stack, message, param);
		}

		void LogEntryEx(LANDETROLogType logType, string assambly, StackTrace stack, string message, params object[] param)
		{
			try
			{
				// Errors are written even when debug is off. Warnings and information are written
				// only when debug is on.
				if (!isDebugEnabled && (logType != LANDETROLogType.gfilogError)) return;

				BackupLogFile();

				int messageLevel;
				switch (logType)
				{
					case LANDETROLogType.gfilogError:        messageLevel = 0; break;
					case LANDETROLogType.gfilogWarning:      messageLevel = 1; break;
					case LANDETROLogType.gfilogInformation:  messageLevel = 2; break;
					default:                            messageLevel = 2; break;	// Should never get called
				}
					
				string formattedMessage = string.Format(message, param);

				string logMessage = string.Format("{0}, {1}, {2}, {3}, {4:x}, {5:x}, {6}, {7}, {8}, {9}, {10}",
					DateTime.Now.ToShortDateString(),
					DateTime.Now.ToLongTimeString(),
					DateTime.Now.Millisecond,
					messageLevel,
					Process.GetCurrentProcess().Id,
					AppDomain.GetCurrentThreadId(),
					FormatLogType(logType),
					assambly,
					stack.GetFrame(1).GetMethod().ReflectedType.Name,
					stack.GetFrame(1).GetMethod().Name,
					formattedMessage);
				// The lock keeps lines from concurrent threads from interleaving and serialises
				// writes with the rollover in BackupLogFile.
				lock (lockObj)
				{
					listener.WriteLine(logMessage);
				
					System.Diagnostics.Debug.WriteLine(logMessage);
					// call stack is needed here in normal developer debug mode
					if (logType == LANDETROLogType.gfilogError)
					{
						listener.WriteLine("Call Stack listing:");
						logMessage = stack.ToString();
						// drop the first line, which is reported inside this logging library.
						// doing in this convoluted way because the line cursor return is reported as Environment.NewLine, 
						// but also is always '\n` (decimal 10) here
						logMessage = logMessage.Remove(0,logMessage.IndexOf("\n",6)+1);
						listener.Write(logMessage);
					}
					listener.Flush();
				}
			}
			catch
			{
				// On any failure, including a null writer after a failed open, only the raw
				// unformatted message reaches Trace.
				Trace.WriteLine(message);
			} 
		}
		
		private string FormatLogType(LANDETROLogType logType)
		{
			switch (logType)
			{
				case LANDETROLogType.gfilogError:
					return "error";
				case LANDETROLogType.gfilogWarning:
					return "warning";
				case LANDETROLogType.gfilogInformation:
					return "info";
				default:
					return "";
			}
		}

		/// <summary>
		/// Check whether or not the file size of the activity log has reached the specified
		/// maximum file size.
		/// </summary>
		private void BackupLogFile()
		{
			try
			{
				lock (lockObj)
				{
					if (listener != null)
					{
						FileInfo fileInfo = new FileInfo(LogFile);

						// The check runs only while a writer exists. 5 MB is 5 * 1024 * 1024 =
						// 5242880 bytes.
						if (fileInfo.Length > MaxFileSize)
						{
							// The writer must be closed first; otherwise the open handle blocks
							// the copy and the delete of the same file.
							Uninitialize();

							string backupFile = GetNextBackupFile();

							// An empty name is returned only when the log path has no usable
							// folder or name parts, so the copy is skipped and the current log is
							// simply discarded.
							if (backupFile.Length > 0)
							{
								// Copy with overwrite before the delete, so a reused backup slot
								// is replaced and the current log's contents survive the reset.
								File.Copy(LogFile, backupFile, true);
							}
				
							File.Delete(LogFile);
							CreateFile();
				
							listener = new StreamWriter(LogFile, true);
						}
					}
				}
			}
			catch
			{
				lock (lockObj)
				{
					try
					{
						// Reopen the writer if the rollover closed it before failing.
						if (listener == null)
						{
							listener = new StreamWriter(LogFile, true);
						}
					}
					catch
					{}
				}
			}
		}

		private string GetNextBackupFile()
		{
			string fileName = "";
			string folder = Path.GetDirectoryName(LogFile);
			string name = Path.GetFileNameWithoutExtension(LogFile);
			DateTime oldestBackupTime = DateTime.MinValue;
			int oldestBackupIndex=-1;
			// Probe the slots bkp1..bkp3 in order. The first missing slot is returned as is. If
			// all three exist, the one written most recently is found and the next index is used,
			// wrapping 3 to 1. For example, if bkp2 is the newest, bkp3 is overwritten next.
			for(int backupCount = 1; backupCount<= maxBackupFiles; backupCount++)
			{
				fileName = string.Format("{0}\\{1}bkp{2}.csv", folder, name, backupCount);
				if(File.Exists(fileName))
				{
					// get last write time of this file and store index of the newest file; the next one is the oldest when rolling.
					FileInfo fi = new FileInfo(fileName);
					if(fi.LastWriteTimeUtc > oldestBackupTime)
					{
						oldestBackupIndex = backupCount;
						oldestBackupTime = fi.LastWriteTimeUtc;
					}
				}
				else
				{
					// A gap means a free slot, so the newest-file search is dropped and this file
					// name is returned unchanged.
					oldestBackupIndex=-1;
					break;
				}
			}
			// meens all files are maxed we will roll over one
			if(oldestBackupIndex != -1)
			{
				if(oldestBackupIndex+1>maxBackupFiles)
					oldestBackupIndex=1; 
				else 
					oldestBackupIndex++;
				fileName = string.Format("{0}\\{1}bkp{2}.csv", folder, name, oldestBackupIndex);
			}
			return fileName;
		}

		private void Uninitialize()
		{
			if (listener != null)
			{
				listener.Close();
				listener = null;
			}
		}
	
		#region IDisposable Members
		void IDisposable.Dispose()
		{
			Uninitialize();
		}

		#endregion
	}

	public enum LANDETROLogType
	{
		gfilogError			= 0,
		gfilogWarning		= 1,
		gfilogInformation	= 2,

		// Names the callers use for the error level
		Error = gfilogError, error = gfilogError, ERROR = gfilogError, eError = gfilogError,
		etError = gfilogError, ltError = gfilogError, ftError = gfilogError, ftException = gfilogError,
		logError = gfilogError, logERROR = gfilogError, ErrorLog = gfilogError, DbError = gfilogError,
		gfiltERROR = gfilogError, gfilogtypeError = gfilogError, landetroLogError = gfilogError,
		LANDETRO_LOGERROR = gfilogError, Fatal = gfilogError, ltCritical = gfilogError, Alert = gfilogError,

		// Names the callers use for the warning level
		Warning = gfilogWarning, warning = gfilogWarning, WarningLog = gfilogWarning, DbWarning = gfilogWarning,
		gfiltWARNING = gfilogWarning, LANDETRO_LOGWARNING = gfilogWarning, LANDETROMessageW = gfilogWarning,

		// Names the callers use for the information level
		Information = gfilogInformation, Info = gfilogInformation, Informative = gfilogInformation,
		InformationType = gfilogInformation, gfiltINFORMATION = gfilogInformation,
		gfilogtypeInformation = gfilogInformation, ltInfo = gfilogInformation, msg = gfilogInformation,
		Notify = gfilogInformation, Application = gfilogInformation, ftLog = gfilogInformation,
		LANDETRO_LOGOTHER = gfilogInformation, DbGeneral = gfilogInformation, Debug = gfilogInformation,
		Trace = gfilogInformation, ltDebug = gfilogInformation, logDEBUG = gfilogInformation,
		DevelopmentDebugging = gfilogInformation, logDetailedReportingTrace = gfilogInformation
	}
}

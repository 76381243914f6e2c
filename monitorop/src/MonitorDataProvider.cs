/*
 * Fans monitoring events out to remote observers over .NET Remoting. Clients register with a URL,
 * and RegisterObserver turns that URL into a MonitorDataObserverBase proxy stored in a static
 * table shared by every provider instance. Each Notify method takes a snapshot of the registered
 * URLs and calls the matching On method on each proxy. When a call throws, that observer is
 * unregistered and the loop stops, so later observers miss that event. All access to the table is
 * serialized on the MonitorDataProvider type object.
 */
using System;
using System.Collections;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Http;

using monitorop.MonitorData;

namespace monitorop
{
	/// <summary>
	/// Derives from MarshalByRefObject, so the provider holds remote proxies and every On call
	/// crosses the remoting channel and can throw if the client is gone.
	/// </summary>
	public abstract class MonitorDataObserverBase : MarshalByRefObject
	{
        public abstract void OnMachineStats(MachineStats stats);
        public abstract void OnMessage(Message message);
		public abstract void OnJobInfo(JobInfo jobInfo);
		public abstract void OnSyslogMessagesInfo(SyslogMessagesInfo syslogMessagesInfo);
        public abstract void OnResetMonitorData(string machine);
		public abstract void OnStopMonitor();
	}

	[Serializable]
	public class MonitorDataProvider : MarshalByRefObject
	{
		/// <summary>
		/// Static, so all provider instances share one URL-to-proxy table; guarded by
		/// lock(typeof(MonitorDataProvider)).
		/// </summary>
		private static Hashtable m_observers;

		static MonitorDataProvider()
		{
			m_observers = new Hashtable();
		}

		/// <summary>
		/// A URL that is already registered is ignored. For a new URL it calls
		/// MonitorDataManager.FlushData and sleeps 500 ms while holding the lock, so snapshots and
		/// unregistrations wait for it. If creating the proxy throws, it logs and returns without
		/// adding anything.
		/// </summary>
		public void RegisterObserver(String observerUrl)
		{
			GarreNo.LANDETROLog.LogInfo("Entering lock for regobs");
			lock(typeof(MonitorDataProvider))
			{
				GarreNo.LANDETROLog.LogInfo("Entered lock for regobs");
				if(!m_observers.ContainsKey(observerUrl))
				{
					GarreNo.LANDETROLog.LogInfo("New observer in regobs");
					
					MonitorDataManager.FlushData();

					System.Threading.Thread.Sleep(500);
					
					GarreNo.LANDETROLog.LogInfo("Creating observer in regobs");
					MonitorDataObserverBase observerBase;
					try
					{
						// Activator.GetObject normally builds a proxy without contacting the
						// client, so an unreachable URL usually surfaces on the first
						// notification, which then removes it.
						observerBase = 
							(MonitorDataObserverBase)Activator.GetObject(
							typeof(MonitorDataObserverBase), 
							observerUrl);
					}
					catch(Exception ex)
					{
						GarreNo.LANDETROLog.LogError("Unhandled exception: {0}", ex.Message);
						return;
					}
					
					
					GarreNo.LANDETROLog.LogInfo("Adding observer in regobs");
					m_observers[observerUrl] = observerBase;
				}
			
				GarreNo.LANDETROLog.LogInfo("Leaving lock in regobs");
			}
		}

		// The urls of the observers at this moment: RegisterObserver may add one while a
		// notification goes out.
		private static ArrayList Observers()
		{
			lock(typeof(MonitorDataProvider))
			{
				return new ArrayList(m_observers.Keys);
			}
		}

		/// <summary>
		/// A URL that is not registered is left alone, and any exception is logged instead of
		/// thrown.
		/// </summary>
		private static void UnregisterObserver(string observerUrl)
		{
			try
			{
				lock(typeof(MonitorDataProvider))
				{
					if(m_observers.ContainsKey(observerUrl))
					{
						m_observers.Remove(observerUrl);
					}
				}
			}
			catch(Exception ex)
			{
				GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.ErrorLog,
					"Unexpected exception when removing observer: {0}", ex.Message);
			}
		}

        public static void NotifyMachineStatsReceived(MachineStats stats)
		{
			foreach ( string key in Observers() )
			{
				try
				{
					// Looked up outside the lock; if the URL was removed after the snapshot, the
					// indexer yields null, the call throws, and the entry is handled as a failed
					// observer.
					MonitorDataObserverBase observerBase = (MonitorDataObserverBase)m_observers[key];
					observerBase.OnMachineStats(stats);
				}
				catch(Exception ex)
				{
					GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.WarningLog, 
						"Unexpecting data when notifying observer: {0}", ex.Message);
					GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.WarningLog, 
						"Removing observer: {0}", key);
					UnregisterObserver(key);
					// With observers A, B and C, if B throws then B is removed and C is not
					// notified of this event; C receives the next one.
					break;
				}
			}
		}

        public static void NotifyMessageRecevied(Message message)
		{
			GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.DevelopmentDebugging,
				"Sending one message : {0}, {1}",
				message.TimeStamp.ToString(),
				message.MessageText);
			foreach ( string key in Observers() )
			{
				try
				{
					MonitorDataObserverBase observerBase = (MonitorDataObserverBase)m_observers[key];
					observerBase.OnMessage(message);
				}
				catch(Exception ex)
				{
					GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.WarningLog, 
						"Unexpecting data when notifying observer: {0}", ex.Message);
					GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.WarningLog, 
						"Removing observer: {0}", key);
					UnregisterObserver(key);
					break;
				}
			}
			GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.DevelopmentDebugging,
				"Sent one message : {0}, {1}",
				message.TimeStamp.ToString(),
				message.MessageText);
		}

		public static void NotifySyslogMessagesInfoRecevied(SyslogMessagesInfo syslogMessagesInfo)
		{
			foreach ( string key in Observers() )
			{
				try
				{
					MonitorDataObserverBase observerBase = (MonitorDataObserverBase)m_observers[key];
					observerBase.OnSyslogMessagesInfo(syslogMessagesInfo);
				}
				catch(Exception ex)
				{
					GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.WarningLog, 
						"Unexpecting data when notifying observer: {0}", ex.Message);
					GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.WarningLog, 
						"Removing observer: {0}", key);
					UnregisterObserver(key);
					break;
				}
			}
		}
		
		public static void NotifyJobInfoRecevied(JobInfo jobInfo)
		{
			foreach ( string key in Observers() )
			{
				try
				{
					MonitorDataObserverBase observerBase = (MonitorDataObserverBase)m_observers[key];
					observerBase.OnJobInfo(jobInfo);
				}
				catch(Exception ex)
				{
					GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.WarningLog, 
						"Unexpecting data when notifying observer: {0}", ex.Message);
					GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.WarningLog, 
						"Removing observer: {0}", key);
					UnregisterObserver(key);
					break;
				}
			}
		}

        public static void NotifyResetMonitorDataRecevied(string machine)
        {
            foreach (string key in Observers())
            {
                try
                {
                    MonitorDataObserverBase observerBase = (MonitorDataObserverBase)m_observers[key];
                    observerBase.OnResetMonitorData(machine);
                }
                catch (Exception ex)
                {
                    GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.WarningLog,
                        "Unexpecting data when notifying observer: {0}", ex.Message);
                    GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.WarningLog,
                        "Removing observer: {0}", key);
                    UnregisterObserver(key);
                    break;
                }
            }
        }

        /// <summary>
        /// Unlike the other Notify methods, a failing observer is only logged and not unregistered
        /// before the loop stops; the outer catch covers errors from the snapshot.
        /// </summary>
        public static void NotifyStopMonitor()
        {
            try
            {
                foreach (string key in Observers())
                {
                    try
                    {
                        MonitorDataObserverBase observerBase = (MonitorDataObserverBase)m_observers[key];
                        observerBase.OnStopMonitor();
                    }
                    catch (Exception ex)
                    {
                        GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.WarningLog,
                            "Unexpecting data when notifying observer: {0}", ex.Message);
                        GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.WarningLog,
                            "Removing observer: {0}", key);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                GarreNo.LANDETROLog.LogEntry(GarreNo.LANDETROLogType.ErrorLog, "Unhandled exception: {0}", ex.Message);
            }
        }
	}
}

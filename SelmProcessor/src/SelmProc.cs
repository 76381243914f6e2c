/*
 * Runs a Windows service that checks its license key through a native library and a validator,
 * loads a service provider from a dependency file in the configured data folder, and then starts a
 * polling worker thread next to a ScanOrderManager. The worker thread waits on the manager's
 * resetEvent and runs the manager's TimerElapsed handler each time that event is signaled.
 * Stopping the service sets the closeDetected flag that ends the worker loop, stops the manager's
 * timers and its syslog server when one was started, uninitializes the provider and releases the
 * native license handle. ScheduleGroup holds the scan timing and order tables for one computer
 * group.
 */
using System;
using System.Threading;
using System.ServiceProcess;
using System.Diagnostics;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Windows.Forms;

using System.Runtime.InteropServices;
using System.Collections;
using GarreNo;
using System.Data.OleDb;

using selmcrmi;
using monitorop;

namespace SelmProcessor
{
	/// <summary>
	/// EventsManager processor service.
	/// </summary>
	public class SelmProc : System.ServiceProcess.ServiceBase
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Copied into ServiceBase.ServiceName in the constructor, before ServiceBase.Run is
		/// called.
		/// </summary>
		string serviceName = "EventsManager Processor Service";
        ServiceProvider serviceProvider;
        selmcrmi.Branding branding;

		bool processStarted = false;

		/// <summary>
		/// Returns a handle that OnStart treats as a failure when it is 0; the same handle is later
		/// passed to Uninitialize in OnStop.
		/// </summary>
		[DllImport("plmodlop.dll")]
		static extern int	Initialize(string p_strValue); 
		[DllImport("plmodlop.dll")]
		static extern void	Uninitialize(int p_handle); 

		// Attributes
		protected ScanOrderManager manager = null;

		protected System.Threading.Thread		workerThread = null;			// stores the thread reference
		protected System.Threading.ThreadStart	threadDelegate = null;			// stores the thread start delegate
		protected bool							closeDetected = false;			// stores close detected
		/// <summary>
		/// Holds the handle from Initialize; 0 means licensing failed or has not run yet.
		/// </summary>
		protected int							hLicense = 0;

		#region Default methods

		/// <summary>
		/// Runs before OnStart, so the remoting server started here is already up even when the
		/// license check later stops the service.
		/// </summary>
		public SelmProc() : base()
		{
			Process currentProcess = Process.GetCurrentProcess();
		
			LANDETROLog.LogEntry(LANDETROLogType.msg, "Current processor affinity {0:X}, optimizing for all the processors..", currentProcess.ProcessorAffinity);
			
			branding = new selmcrmi.Branding();
			LANDETROLog.LogEntry(LANDETROLogType.msg, branding.ToString());


			LANDETROLog.LogEntry(LANDETROLogType.msg, "Initializing sp..");
			ServiceName = serviceName;
			serviceProvider = new ServiceProvider();

            monitorop.MonitorDataManager.StartRemotingServer();
		}

		// The main entry point for the process
		static void Main()
		{
			System.ServiceProcess.ServiceBase[] ServicesToRun;
	
			ServicesToRun = new System.ServiceProcess.ServiceBase[] { new SelmProc() };

			System.ServiceProcess.ServiceBase.Run(ServicesToRun);
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion
		
		#region PER AD NON SERVICE CLASS METHODS
		public void DoWork()
		{
			LANDETROLog.LogEntry(LANDETROLogType.msg, "Worker thread started");
			// After OnStop sets closeDetected, the loop ends within about 3 seconds: at most 1
			// second of WaitOne plus the 2-second sleep.
			while (!closeDetected)
			{
				// Wait on the ResetEvent for 1 second and trigger the event
				if( manager != null  && manager.resetEvent.WaitOne(1000, true) )
				{
					LANDETROLog.LogEntry(LANDETROLogType.msg,"Reset event detected");
					// The handler is called with null for both sender and event arguments.
					manager.TimerElapsed(null, null);
				}
				System.Threading.Thread.Sleep(2000);
			}
			LANDETROLog.LogEntry(LANDETROLogType.msg, "Worker thread terminated");
		}

		protected override void OnStart( string[] args )
		{
			selmcrmi.Licensing		licensing = new selmcrmi.Licensing();

			hLicense = Initialize(licensing.LicenseKey);
			
			if(hLicense == 0)
			{
				LANDETROLog.LogEntry(LANDETROLogType.error, "Unable to process licensing");
				// ServiceNotification lets a message box from a service process appear on the
				// active desktop.
				System.Windows.Forms.MessageBox.Show(
					"The license key could not be processed. Service will stop. Please contact support.",
					"EventsManager Processor Service",
					MessageBoxButtons.OK,
					MessageBoxIcon.Error, 
					MessageBoxDefaultButton.Button1, 
					MessageBoxOptions.ServiceNotification
					);
				LANDETROLog.LogEntry(LANDETROLogType.warning, "License key is invalid or has expired. Service will stop");

				// Returning right after Stop skips provider setup and the thread start, so OnStop
				// finds manager still null.
				Stop();
				return;
			}

			bool isInvalid = false;
			General.LicenseValidator licenseValidator = new General.LicenseValidator(licensing.LicenseKey);
    
			
			// An expired key and an invalid key lead to the same stop path.
			if(licenseValidator.IsExpired || !licenseValidator.IsValid)
			{
				isInvalid = true;
			}

			if( isInvalid == true )
			{
				System.Windows.Forms.MessageBox.Show(
					"The license key is invalid or has expired. Service will stop. Please contact sales at www.eventsvendor.example for a new license.",
					"EventsManager Processor Service",
					MessageBoxButtons.OK,
					MessageBoxIcon.Error, 
					MessageBoxDefaultButton.Button1, 
					MessageBoxOptions.ServiceNotification
					);
				LANDETROLog.LogEntry(LANDETROLogType.warning, "License key is invalid or has expired. Service will stop");

				Stop();
				return;
			}

			selmcrmi.GlobalConfig	globalConfig = new selmcrmi.GlobalConfig();
			// The path is built as DataFolder, then a backslash, then the dependency file name.
			serviceProvider.Initialize(globalConfig.DataFolder+@"\"+"opspdependencies.dep");

			LANDETROLog.LogEntry(LANDETROLogType.msg, "Starting poll..");
			threadDelegate = new ThreadStart(this.DoWork);
			workerThread = new System.Threading.Thread(threadDelegate);
			workerThread.Start();
			// The manager is created after the worker thread has started, and DoWork tolerates the
			// short window in which it is still null.
			manager = new ScanOrderManager(this, serviceProvider);

			LANDETROLog.LogEntry(LANDETROLogType.msg, "Service initialization done");
		}

		protected override void OnStop()
		{

			// HANDLE CLOSE DETECTED
			LANDETROLog.LogEntry(LANDETROLogType.msg, "CLOSE DETECTED");
			// Set first so the worker loop stops triggering manager work while the timers and
			// provider are being shut down.
			closeDetected = true;			

            if (manager != null)
            {
                // The syslog stop request is sent only when the manager reports that its syslog
                // server was started.
                if (manager.syslogServerStarted)
                {
                    // Stop the Syslog server
                    serviceProvider.ProcessData(typeof(SyslogDataProtocols.SyslogStopServer).Name, "x", false, "Main", false);
                }
                
                // Stop the manager timer
				manager.timer.Enabled = false;
				manager.timer.Close();
                manager.maintenenceTimer.Enabled = false;
                manager.maintenenceTimer.Close();
			}

			if (serviceProvider != null)
			{
				serviceProvider.UnInitialize(null);
			}
			
			// OnStop does not join the worker thread; it pauses one second before stopping
			// remoting and releasing the license handle.
			System.Threading.Thread.Sleep(1000);

            monitorop.MonitorDataManager.StopRemotingServer();

			// The license handle is released last, after the manager, provider and remoting server
			// have been stopped.
			Uninitialize(hLicense);
		}
		#endregion


    }

    /// <summary>
    /// Scan schedule state for one computer group, with separate tables for standard and W3C scan
    /// orders.
    /// </summary>
    public class ScheduleGroup
    {
        public int scanInterval;
        public DateTime nextScan;

        public Hashtable scanOrders;

        public Hashtable scanW3COrders;
        
        public bool groupReset;
        public selmcrmi.ComputersSettings.ComputerGroupInfo computerGroup;
        public ScheduleGroup()
        {
            groupReset = false;
            // A value of -1 marks an interval that has not been set yet; nextScan keeps its
            // default DateTime value until it is assigned.
            scanInterval = -1;
            scanOrders = new Hashtable();

            scanW3COrders = new Hashtable();
        }
    }
}

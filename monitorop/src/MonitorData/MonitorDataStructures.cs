 /*
  * Holds message and scan counters for one machine and log, and defines two enums that name
  * message sources and message types. MachineStats is a plain container. Its Add method folds
  * another instance into this one: it sums every count and takes the latest scan state and
  * timestamp from the other instance. Both enums give several names to each value, so different
  * naming schemes map to the same underlying number.
  */
 using System;

namespace monitorop.MonitorData
{
	/// <summary>
	/// With [Serializable], the private fields make up the serialized form, not the properties.
	/// Renaming or retyping a field therefore changes how existing serialized data maps onto this
	/// class.
	/// </summary>
	[Serializable]
	public class MachineStats
	{
	    private int m_scannedMessages;
	    private int m_criticalSecMessages;
	    private int m_highSecMessages;
	    private int m_mediumSecMessages;
	    private int m_lowSecMessages;
	    private int m_unclassifiedMessages;
	    private int m_noiseMessages;
	    private string m_logName;
	    private string m_machine;
	    private int m_noSuccessfullScans;
	    private int m_noFailedScans;
	    private DateTime m_lastScanDate;
	    private bool m_lastScanSucceded;
	    private bool m_isScanning;
	    private DateTime m_timeStamp;

	    /// <summary>
	    /// NoiseMessages, LastScanDate and TimeStamp are not assigned here, so they keep their
	    /// defaults of 0 and DateTime.MinValue.
	    /// </summary>
	    public MachineStats()
	    {
	        LogName = "";
	        Machine = "";
	        ScannedMessages = 0;
	        CriticalSecMessages = 0;
	        HighSecMessages = 0;
	        MediumSecMessages = 0;
	        LowSecMessages = 0;
	        UnclassifiedMessages = 0;
	        NoSuccessfullScans = 0;
	        NoFailedScans = 0;
	        LastScanSucceded = false;
	        IsScanning = false;
	    }

	    public int ScannedMessages
	    {
	        get { return m_scannedMessages; }
	        set { m_scannedMessages = value; }
	    }

	    public int CriticalSecMessages
	    {
	        get { return m_criticalSecMessages; }
	        set { m_criticalSecMessages = value; }
	    }

	    public int HighSecMessages
	    {
	        get { return m_highSecMessages; }
	        set { m_highSecMessages = value; }
	    }

	    public int MediumSecMessages
	    {
	        get { return m_mediumSecMessages; }
	        set { m_mediumSecMessages = value; }
	    }

	    public int LowSecMessages
	    {
	        get { return m_lowSecMessages; }
	        set { m_lowSecMessages = value; }
	    }

	    public int UnclassifiedMessages
	    {
	        get { return m_unclassifiedMessages; }
	        set { m_unclassifiedMessages = value; }
	    }

	    public int NoiseMessages
	    {
	        get { return m_noiseMessages; }
	        set { m_noiseMessages = value; }
	    }

	    public string LogName
	    {
	        get { return m_logName; }
	        set { m_logName = value; }
	    }

	    public string Machine
	    {
	        get { return m_machine; }
	        set { m_machine = value; }
	    }

	    public int NoSuccessfullScans
	    {
	        get { return m_noSuccessfullScans; }
	        set { m_noSuccessfullScans = value; }
	    }

	    public int NoFailedScans
	    {
	        get { return m_noFailedScans; }
	        set { m_noFailedScans = value; }
	    }

	    public DateTime LastScanDate
	    {
	        get { return m_lastScanDate; }
	        set { m_lastScanDate = value; }
	    }

	    public bool LastScanSucceded
	    {
	        get { return m_lastScanSucceded; }
	        set { m_lastScanSucceded = value; }
	    }

	    public bool IsScanning
	    {
	        get { return m_isScanning; }
	        set { m_isScanning = value; }
	    }

	    public DateTime TimeStamp
	    {
	        get { return m_timeStamp; }
	        set { m_timeStamp = value; }
	    }
            
        /// <summary>
        /// Merges other into this instance and leaves LogName and Machine unchanged.
        /// </summary>
        public void Add(MachineStats other)
        {
            m_criticalSecMessages += other.CriticalSecMessages;
            m_highSecMessages += other.HighSecMessages;
            m_mediumSecMessages += other.MediumSecMessages;
            m_lowSecMessages += other.LowSecMessages;
            m_unclassifiedMessages += other.UnclassifiedMessages;
            m_noiseMessages += other.NoiseMessages;                
            m_noSuccessfullScans += other.NoSuccessfullScans;
            m_noFailedScans += other.NoFailedScans;
            m_scannedMessages += other.ScannedMessages;                
            // IsScanning and TimeStamp (at the end) are copied unconditionally, so the last
            // instance added wins.
            m_isScanning = other.IsScanning;
            // The scan result is copied only when other recorded a scan. If other has 0 successful
            // and 0 failed scans, this keeps its own LastScanDate and LastScanSucceded, while a
            // single failed scan overwrites both.
            if (other.NoFailedScans + other.NoSuccessfullScans > 0)
            {
                m_lastScanDate = other.LastScanDate;
                m_lastScanSucceded = other.LastScanSucceded;
            }
            m_timeStamp = other.TimeStamp;
        }
	}

    /// <summary>
    /// Values run from 0 to 4 in declaration order, and each alias below reuses one of them. For
    /// example, msDBInterface and DbMaintenance are both 1 and compare equal to DatabaseModule.
    /// </summary>
    public enum MessageSource
    {
        ProcessorService,
        DatabaseModule,
        EvtCollector,
        W3CCollector,
        SyslogCollector,
        // Names the other parts use for the same sources
        msProcessor = ProcessorService,
        msDBInterface = DatabaseModule,
        DbMaintenance = DatabaseModule,
        msEventCollector = EvtCollector,
        msW3CCollector = W3CCollector,
        JobStatus = W3CCollector,
        msSyslogCollector = SyslogCollector,
        msSyslog = SyslogCollector
    }

    /// <summary>
    /// Error, Warning and Information are 0, 1 and 2. Info and the mt-prefixed names are the same
    /// values under other names.
    /// </summary>
    public enum MessageType
    {
        Error,
        Warning,
        Information,
        // Names the other parts use for the same types
        mtError = Error,
        mtWarning = Warning,
        mtInformation = Information,
        Info = Information
    }
}

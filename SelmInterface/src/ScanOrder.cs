/////////////////////////////////////////////////////////////////
//
// ScanOrder
//
using System.Collections;

public class ScanOrder
{
    /// <summary>
    /// Defaults collect up to 1000 events, resume from the last collected one and keep events;
    /// JobIDs, MachineName and ScanLogs stay null, and ArchiveAll is false.
    /// </summary>
    public ScanOrder()
    {
        NumberOfEventsToCollect = DEFAULT_EVENTS_NUMBER_TO_COLLECT;
        ResumeFromTheLastCollectedEvent = true;
        ScanLogs = null;
        DeleteEventAfterCollection = false;
    }

    public const ulong DEFAULT_EVENTS_NUMBER_TO_COLLECT = 1000;	
    public string MachineName;
    public ArrayList ScanLogs;
    public ArrayList JobIDs;
    /// <summary>
    /// Unsigned, so it is never negative, but zero is not rejected here.
    /// </summary>
    public ulong NumberOfEventsToCollect;
    public bool ResumeFromTheLastCollectedEvent;		
    public bool DeleteEventAfterCollection;		
    public bool ArchiveAll;
}

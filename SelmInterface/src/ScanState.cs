/////////////////////////////////////////////////////////////////
//
// ScanState
//
using System;
using System.Collections;

/// <summary>
/// Serializable, so an instance can be written out and read back whole.
/// </summary>
[Serializable()]
public class ScanState
{
    public ScanState()
    {
        // Starts empty rather than null, so entries can be added at once.
        LastScannedEventOnLog = new Hashtable();
    }

    public string MachineName;
    public Hashtable LastScannedEventOnLog;	
}

using SelmInterface;
using LANDETRO.SEC.Selm.Configuration;
using LANDETRO.SEC.CollectorFramework.Protocols;


namespace LANDETRO.SEC.WinNTCollector
{
    /// <summary>
    /// events processing routine parameters that identifies which monitor log file the event should be collected from and parsed
    /// </summary>
    public class ProcessEventParams
    {              
        //event log name "SECURITY\\SYSTEM\\APPLICATION\\.\\....."
        public string LogName;        
    }
}

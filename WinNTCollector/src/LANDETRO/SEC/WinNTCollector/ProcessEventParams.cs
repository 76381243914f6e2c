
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

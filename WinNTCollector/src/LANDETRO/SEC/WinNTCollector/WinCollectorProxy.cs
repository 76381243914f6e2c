using System;
using GarreNo;

namespace LANDETRO.SEC.WinNTCollector
{
    /// <summary>
    /// This class is loaded by the windows Collector Manager as the interface to the shared Windows Collector DLL which does all the required work.
    /// </summary>
    public class WinCollectorProxy : IPluginInterface
    {
        protected IPluginInterface sp;
        private ConfigurationObject configurator;

        //actual Windows Collector DLL object instance
        private WinCollectorEngine winCollector;

        /// <summary>
        /// Collector implementor name
        /// </summary>
        public string ImplementorName
        {
            get
            {
                return "WinCollectorProxy";
            }
        }

        /// <summary>
        /// Loads the settings engine and gets ready to start processing data
        /// </summary>
        /// <param name="initializeObject"></param>
        /// <returns></returns>
        public ulong Initialize(object initializeObject)
        {
            // Throws InvalidCastException if the manager passes any other type, so the engine is
            // never created.
            configurator = (ConfigurationObject)initializeObject;

            //add supported protocols
            configurator.DataProtocols.Add(typeof(ScanOrder).Name);

            // The engine must exist before ProcessData or UnInitialize. Without it, both reach the
            // catch and return 0xFFFFFFFF.
            winCollector = new WinCollectorEngine();
            winCollector.Initialize(configurator);

            return 0;
        }

        /// <summary>
        /// Processes input data objects passed from the Collector Manager
        /// <para/>Since input data is passed as strings this method will convert it into a valid data object that will be 
        /// <para/> passed to the actual Collector DLL
        /// <para/>Last: After the DLL finishes processing the data object will be packaged and prepared to be sent back to 
        /// <para/> the Collector Manager
        /// </summary>
        /// <param name="dataProtocol"></param>
        /// <param name="inputObject"></param>
        /// <param name="expectResults"></param>
        /// <param name="senderName"></param>
        /// <returns></returns>
        public object ProcessData(string dataProtocol, object inputObject, bool expectResults, string senderName, bool sync)        
        {  
            object returnObject = null;

            // A null input returns code 1 without calling the engine, so it is never logged as an
            // error.
            if (inputObject == null)
            {
                return (ulong)1;//problem with the input object
            }
            try
            {
                // The engine's result is passed back unchanged. Callers tell a failure apart only
                // by a boxed ulong of 1 or 0xFFFFFFFF.
                returnObject = winCollector.ProcessData(dataProtocol, inputObject, expectResults, senderName, sync);
                LANDETROLog.LogEntry(LANDETROLogType.Debug, "Before return : {0}", returnObject != null ? returnObject.ToString() : "No object");
                return returnObject;
            }
            catch (Exception e)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Error, "Unexpected error : {0}", e.ToString());
                // Exceptions never reach the manager; they are logged and turned into this code.
                return (ulong)0xFFFFFFFF;//un-expected error
            }
        }

        /// <summary>
        /// Cleans up resources used by the Windows Collector DLL
        /// </summary>
        /// <param name="uninitializeObject"></param>
        /// <returns></returns>
        public ulong UnInitialize(object uninitializeObject)
        {
            try
            {
                // Passes null rather than the manager's object, so that argument never reaches the
                // engine.
                winCollector.UnInitialize(null);
            }
            catch (Exception e)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Error, "Unexpected error : {0}", e.ToString());
                // Unlike ProcessData, this returns the code directly, not boxed.
                return 0xFFFFFFFF;//un-expected error
            }

            return 0;
        }
    }
}

/*
 * Runs a W3C log scan as a plug-in, handling only the W3celffScanStart protocol that Initialize
 * registers. On a scan request it walks every computer group and its computers, applying inherited
 * folder and credential settings from the group. For each computer it asks the service provider
 * for a pattern logic processor, streams chunks from each W3C folder into it, and then releases
 * it. Initialize must run before ProcessData because it creates the collector used for reading.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Sp;

using W3celffCollectorWr;
using W3celffDP;
using selmcrmi.ComputersSettings;
using LogicProcessorDP;

namespace W3CELFFCollectorPlugin
{
    public class W3CELFFCollectorPlugin : IPluginInterface
    {
        #region IPluginInterface Members
        public string ImplementorName
        {
            get { return "W3CELFF Collector plug-in"; }
        }
        public ulong Initialize(object initData)
        {
            // The cast throws unless initData is a ConfigurationObject.
            ConfigurationObject configuration = (ConfigurationObject)initData;
            configuration.DataProtocols.Add(typeof(W3celffScanStart).Name);


            this.m_collector = new W3celffCollectorWr.W3celffCollectorWr();
            return 0;
        }
        public ulong UnInitialize(object initData)
        {
            return 0;
        }
        public object ProcessData(string dataProtocol, object inputObject, bool expectResults, String senderName, bool sync)
        {
            // Any other protocol does no work and falls through to return 0.
            if ( dataProtocol == typeof(W3celffScanStart).Name )
            {
                // The service provider is created on the first scan rather than in Initialize, and
                // later scans reuse it.
                if (null == this.m_sp)
                {
                    this.m_sp = new ServiceProvider();
                    this.m_sp.Initialize(null);
                }

                W3celffDP.W3celffScanStart scanStart = (W3celffScanStart)inputObject;

                ComputersManager cm = new ComputersManager();
                List<ComputerGroupInfo> cgInfos = cm.GetComputersGroups(0);
                foreach (ComputerGroupInfo cgInfo in cgInfos)
                {
                    List<ComputerInfo> cInfos = cm.GetComputers(cgInfo.Id);
                    foreach (ComputerInfo cInfo in cInfos)
                    {
                        // Group settings are copied onto the computer object before collecting, so
                        // a computer with InheritCredentials signs in with its group's user name
                        // and password.
                        if (cInfo.InheritW3CFolders)
                        {
                            cInfo.W3CFolders = cgInfo.W3CFolders;
                        }
                        if (cInfo.InheritCredentials)
                        {
                            cInfo.UserName = cgInfo.UserName;
                            cInfo.Password = cgInfo.Password;
                        }

                        LogicProcessorDP.CreateLogicProcessor lp = new CreateLogicProcessor();
                        lp.Type = ProcessorType.PATTERN_PROCESSOR;

                        // This call is synchronous and expects results; the first element of the
                        // returned list carries the id of a processor that serves all folders of
                        // this computer.
                        ArrayList res = (ArrayList)this.m_sp.ProcessData(typeof(LogicProcessorDP.CreateLogicProcessor).Name, lp, true, ImplementorName, true);
                        LogicProcessorDP.CreateLogicProcessorResults lpr = (CreateLogicProcessorResults)res[0];
                        Guid processorId = lpr.ProcessorId;

                        foreach (string w3cFolder in cInfo.W3CFolders)
                        {
                            IntPtr data;
                            // Each Collect call returns the next chunk of at most ChunkSize; the
                            // IntPtr.Zero that ends the loop is also sent to the processor before
                            // the loop exits.
                            do
                            {
                                //Get data from specific w3c folder from the remote computer
                                data = (IntPtr)this.m_collector.Collect(cInfo.Name, w3cFolder, cInfo.UserName, cInfo.Password, (int)scanStart.ChunkSize);

                                //Send data for LP processing
                                LogicProcessorDP.ProcessEvents processEvents = new ProcessEvents();
                                processEvents.ProcessorId = processorId;
                                processEvents.Data = data;
                                // Events are sent asynchronously without waiting for results.
                                this.m_sp.ProcessData(typeof(LogicProcessorDP.ProcessEvents).Name, processEvents, false, ImplementorName, false);
                            }
                            while(data != IntPtr.Zero);
                        }

                        //Drop LP
                        LogicProcessorDP.ReleaseLogicProcessor rp = new ReleaseLogicProcessor();
                        rp.ProcessorId = processorId;
                        // The processor is released once all of this computer's folders are read,
                        // so the next computer gets a new one.
                        this.m_sp.ProcessData("ReleaseLogicProcessor", rp, false, ImplementorName, false);
                    }
                }
            }

            // Returns 0 whatever the protocol.
            return 0ul;
        }
  
        #endregion


        #region Private data
        private W3celffCollectorWr.W3celffCollectorWr m_collector;
        private ServiceProvider m_sp;
        #endregion
    }
}

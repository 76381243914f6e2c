using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Threading;
using GarreNo;

namespace Sp
{
    /// <summary>
    /// The plug-in host of the service and the console. Initialize reads a dependency file: one
    /// plug-in assembly a line, relative to the folder of the assemblies; empty lines and lines
    /// starting with '#' are skipped. Every public class of those assemblies that implements
    /// IPluginInterface is created in this AppDomain and initialized with a ConfigurationObject
    /// whose ServiceProvider is this host; each protocol name it adds to DataProtocols is routed to
    /// it. The first plug-in to add a name keeps it: the syslog and W3C collectors hand their
    /// ConfigurationObject to an embedded logic processor, which adds its names there too, so the
    /// dependency file lists the logic processor plug-in before them.
    /// </summary>
    public class ServiceProvider : IPluginInterface
    {
        /************************************************************************/
        /* Attributes                                                           */
        /************************************************************************/
        private ArrayList plugins = new ArrayList();
        private Hashtable routes = new Hashtable();

        /************************************************************************/
        /* Properties                                                           */
        /************************************************************************/
        public String ImplementorName
        {
            get { return "ServiceProvider"; }
        }

        /************************************************************************/
        /* Methods                                                              */
        /************************************************************************/
        public UInt64 Initialize(Object initializeObject)
        {
            // Without a dependency file the host loads nothing (W3CELFFCollectorPlugin003
            // creates one this way).
            String depFile = initializeObject as String;
            if (depFile == null)
                return Globals.S_OK;

            String[] lines;
            try
            {
                lines = File.ReadAllLines(depFile);
            }
            catch (Exception ex)
            {
                LANDETROLog.LogError("Cannot read the dependency file {0}: {1}", depFile, ex.Message);
                return Globals.E_FAIL;
            }

            // All plug-ins are created before the first is initialized.
            String homeFolder = new selmcrmi.GlobalConfig().HomeFolder;
            ArrayList loaded = new ArrayList();
            foreach (String line in lines)
            {
                String name = line.Trim();
                if (name.Length == 0 || name.StartsWith("#"))
                    continue;
                try
                {
                    Assembly assembly = Assembly.LoadFrom(Path.Combine(homeFolder, name));
                    foreach (Type type in assembly.GetExportedTypes())
                    {
                        if (type.IsClass && !type.IsAbstract && typeof(IPluginInterface).IsAssignableFrom(type)
                            && type.GetConstructor(Type.EmptyTypes) != null)
                            loaded.Add(Activator.CreateInstance(type));
                    }
                }
                catch (Exception ex)
                {
                    LANDETROLog.LogError("Cannot load the plug-in assembly {0}: {1}", name, ex.Message);
                }
            }

            foreach (IPluginInterface plugin in loaded)
                Register(plugin);
            return Globals.S_OK;
        }

        private void Register(IPluginInterface plugin)
        {
            ConfigurationObject config = new ConfigurationObject();
            config.DataProtocols = new ArrayList();
            config.ServiceProvider = this;
            try
            {
                UInt64 status = plugin.Initialize(config);
                if (status != Globals.S_OK)
                    LANDETROLog.LogWarning("Plug-in {0} initialized with status {1:X}", plugin.ImplementorName, status);
            }
            catch (Exception ex)
            {
                LANDETROLog.LogError("Plug-in {0} failed to initialize: {1}", plugin.GetType().FullName, ex.Message);
                return;
            }

            lock (routes)
            {
                plugins.Add(plugin);
                foreach (String protocol in config.DataProtocols)
                {
                    if (!routes.ContainsKey(protocol))
                        routes[protocol] = plugin;
                }
            }
            LANDETROLog.LogInfo("Plug-in {0} handles {1}", plugin.ImplementorName, String.Join(", ", (String[])config.DataProtocols.ToArray(typeof(String))));
        }

        public UInt64 UnInitialize(Object uninitializeObject)
        {
            ArrayList current;
            lock (routes)
            {
                current = new ArrayList(plugins);
                plugins.Clear();
                routes.Clear();
            }
            foreach (IPluginInterface plugin in current)
            {
                try
                {
                    plugin.UnInitialize(uninitializeObject);
                }
                catch (Exception ex)
                {
                    LANDETROLog.LogError("Plug-in {0} failed to uninitialize: {1}", plugin.ImplementorName, ex.Message);
                }
            }
            return Globals.S_OK;
        }

        /// <summary>
        /// Calls the plug-in that registered the protocol: on this thread when sync is set, else on
        /// a thread of its own and returns null at once. With expectResults the handler's result
        /// comes back as the first item of an ArrayList.
        /// </summary>
        public Object ProcessData(String dataProtocol, Object inputObject, bool expectResults, String senderName, bool sync)
        {
            IPluginInterface plugin;
            lock (routes)
            {
                plugin = (IPluginInterface)routes[dataProtocol];
            }
            if (plugin == null)
            {
                LANDETROLog.LogWarning("No plug-in handles the data protocol {0} sent by {1}", dataProtocol, senderName);
                return null;
            }

            if (!sync)
            {
                Thread thread = new Thread(delegate() { Dispatch(plugin, dataProtocol, inputObject, expectResults, senderName, sync); });
                thread.IsBackground = true;
                thread.Start();
                return null;
            }

            Object result = Dispatch(plugin, dataProtocol, inputObject, expectResults, senderName, sync);
            if (!expectResults)
                return result;
            ArrayList results = new ArrayList();
            results.Add(result);
            return results;
        }

        private Object Dispatch(IPluginInterface plugin, String dataProtocol, Object inputObject, bool expectResults, String senderName, bool sync)
        {
            try
            {
                return plugin.ProcessData(dataProtocol, inputObject, expectResults, senderName, sync);
            }
            catch (Exception ex)
            {
                LANDETROLog.LogError("Plug-in {0} failed on {1} from {2}: {3}", plugin.ImplementorName, dataProtocol, senderName, ex.ToString());
                return null;
            }
        }
    }
}

/// <summary>
/// The same host under the bare name that the service (SelmProcessor) and the console's database
/// gateway (LogBrowsersUtils) use.
/// </summary>
public class ServiceProvider : Sp.ServiceProvider
{
}

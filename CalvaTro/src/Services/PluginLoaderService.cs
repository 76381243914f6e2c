using System;
using System.Reflection;
using CalvaTro.UI;
using GarreNo;
using System.IO;

namespace CalvaTro.Services
{
    /// <summary>
    /// Service to load plugins - assemblies
    /// </summary>
    internal class PluginLoaderService
    {
        /// <summary>
        /// Loads the plugin.
        /// </summary>
        /// <param name="dllPath">The DLL path.</param>
        /// <returns>The loaded plugin, null if cannot load the plugin</returns>
        public PageControl LoadPlugin(string dllPath)
        {
            // Missing files are logged and return null instead of throwing.
            if (File.Exists(dllPath))
            {
                // LoadFrom and GetTypes can throw on a bad image or missing dependencies;
                // the failure is logged and null is returned.
                Assembly pluginDLL;
                Type[] pluginTypes;
                try
                {
                    pluginDLL = System.Reflection.Assembly.LoadFrom(dllPath);
                    pluginTypes = pluginDLL.GetTypes();
                }
                catch (Exception ex)
                {
                    LANDETROLog.LogEntry(LANDETROLogType.Error, "Failed to load the plugin module " + dllPath + ". " + ex.Message);
                    return null;
                }

                // Search for the dynamic interface plugin inside all the types of the dll
                foreach (Type type in pluginTypes)
                {
                    // Verify if the dll is a public class, not abstract and 
                    // contains the attributes Page or PagePart
                    if (type.IsPublic && !type.IsAbstract)
                    {
                        object[] pluginPage = type.GetCustomAttributes(typeof(PageAttribute), false);
                        if (pluginPage != null && pluginPage.Length > 0)
                        {
                            // The first public concrete type with a Page attribute wins. Type
                            // order is not defined, so a library should contain only one such
                            // type.
                            return this.CreateObject(pluginDLL.GetType(type.ToString()));
                        }

                        // Check for page part
                        pluginPage = type.GetCustomAttributes(typeof(PagePartAttribute), false);
                        // A type with a Page attribute returns above, so the PagePart attribute is
                        // checked only on types that lack it.
                        if (pluginPage != null && pluginPage.Length > 0)
                        {
                            return this.CreateObject(pluginDLL.GetType(type.ToString()));
                        }
                    }
                }

                LANDETROLog.LogEntry(LANDETROLogType.Error, "Failed to load the plugin implementation from the module " + dllPath);
            }
            else
            {
                LANDETROLog.LogEntry(LANDETROLogType.Error, "The plugin " + dllPath + " doesn't exist");
            }

            return null;
        }

        /// <summary>
        /// Creates the page control object.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns>THe page control</returns>
        private PageControl CreateObject(Type type)
        {
            try
            {
                // Create the plugin object
                object plugin = Activator.CreateInstance(type);
                // The attribute alone is not enough: the type must also derive from PageControl.
                if (plugin is PageControl)
                {
                    return (PageControl)plugin;
                }

                LANDETROLog.LogEntry(LANDETROLogType.Error, "The plugin control is not a PageControl");
                return null;
            }
            catch (Exception ex)
            {
                // Only the exception message is logged, so the inner exception from a failing
                // constructor is lost.
                LANDETROLog.LogEntry(LANDETROLogType.Error, "Failed to create plugin object. {0}", ex.Message);
                return null;
            }
        }
    }
}

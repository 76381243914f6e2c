/*
 * Groups the selmcrmi branding, global config, licensing, resource strings and settings objects
 * with a data protocol list and a plugin service provider. The constructor creates the five
 * selmcrmi objects.
 */
using System.Runtime.Remoting;

public class ConfigurationObject
{
    public selmcrmi.Branding Branding;
    public selmcrmi.GlobalConfig GlobalConfig;
    public selmcrmi.Licensing Licensing;
    public selmcrmi.ResStrings ResString;
    public selmcrmi.Settings Settings;
    public System.Collections.ArrayList DataProtocols;
    public IPluginInterface ServiceProvider;

    public ConfigurationObject()
    {
        Branding = new selmcrmi.Branding();
        GlobalConfig = new selmcrmi.GlobalConfig();
        Licensing = new selmcrmi.Licensing();
        ResString = new selmcrmi.ResStrings();
        Settings = new selmcrmi.Settings();
        // DataProtocols and ServiceProvider both start null and must be assigned by the caller
        // before use.
        DataProtocols = null;
        ServiceProvider = null;
    }
}

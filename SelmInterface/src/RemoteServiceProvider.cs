/*
 * Defines the plugin contract and a remotable class that hands each call to one static
 * IPluginInterface shared by all instances. Deriving from MarshalByRefObject lets remote callers
 * reach an instance through a proxy while the calls run where the static provider lives. That
 * provider must be assigned before Initialize, UnInitialize or ProcessData is called.
 */
using System;
using System.Runtime.Remoting;

public interface IPluginInterface 
{
    String ImplementorName { get; }
    UInt64 Initialize(Object initializeObject);
    UInt64 UnInitialize(Object uninitializeObject);
    Object ProcessData(String dataProtocol, Object inputObject, bool expectResults, String senderName, bool sync);
}

public class RemoteServiceProvider : MarshalByRefObject, IPluginInterface
{
    /************************************************************************/
    /* Properties                                                           */
    /************************************************************************/
    public static IPluginInterface ServiceProvider = null;
    public String ImplementorName { 
        get 
        {
            // Only this member tolerates an unset provider, returning an empty name.
            if(ServiceProvider != null) 
                return ServiceProvider.ImplementorName;
            else 
                return "";
        }
    }

    /************************************************************************/
    /* Methods                                                              */
    /************************************************************************/
    public UInt64 Initialize(Object initializeObject)
    {
        // No null check is made here, so the static ServiceProvider must already be set.
        return ServiceProvider.Initialize(initializeObject);
    }

    public UInt64 UnInitialize(Object uninitializeObject)
    {
        return ServiceProvider.UnInitialize(uninitializeObject);
    }

    public Object ProcessData(String dataProtocol, Object inputObject, bool expectResults, String senderName, bool sync)
    {
        // Arguments pass through unchanged, so the provider alone decides how dataProtocol,
        // expectResults and sync are handled.
        return ServiceProvider.ProcessData(dataProtocol, inputObject, expectResults, senderName, sync);
    }

}

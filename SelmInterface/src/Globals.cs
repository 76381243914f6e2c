/*
 * Shared constants: result codes, the URI name and port for the service provider, a module name
 * and data protocol names.
 */
using System;
using System.Runtime.Remoting;

public class Globals
{
    public const ulong S_OK = 0x00000000;
    /// <summary>
    /// E_FAIL sets only the low 32 bits, so it differs from ulong.MaxValue.
    /// </summary>
    public const ulong E_FAIL = 0xffffffff;
    public const ulong S_FALSE = 0x00000001;

    public const String	SERVICE_PROVIDER_URI = @"SELM_SP";
    public const Int32 SERVICE_PROVIDER_PORT = 1011;
    public const String GLOBAL_MODULE_NAME = @"SELMINTERFACE";

    // Data protocols
    public const String RESULTS_DATA_PROTOCOL = @"RESULTS";
}

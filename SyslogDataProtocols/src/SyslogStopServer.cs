/*
 * Serializable class with no fields, so an instance carries meaning only through its type.
 */
using System;

namespace SyslogDataProtocols
{
  [Serializable]
  public class SyslogStopServer
  {
    public SyslogStopServer ()
    {

    }
  }
}

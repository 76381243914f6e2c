using System;
using System.Collections.Generic;
using System.Net.Sockets;

namespace CommonUtils
{
    /// <summary>
    /// Lists the SQL servers offered in the database settings. Only this machine is asked: a
    /// server that accepts connections on SQL Server's default port 1433 here is listed as
    /// "localhost". Servers elsewhere are typed by hand.
    /// </summary>
    public class SQLInfoEnumerator
    {
        private const int DefaultPort = 1433;

        public string[] EnumerateSQLServers()
        {
            List<string> servers = new List<string>();
            try
            {
                using (TcpClient client = new TcpClient())
                {
                    IAsyncResult connect = client.BeginConnect("localhost", DefaultPort, null, null);
                    if (connect.AsyncWaitHandle.WaitOne(1000) && client.Connected)
                    {
                        servers.Add("localhost");
                    }
                }
            }
            catch (SocketException)
            {
                // Nothing listens here.
            }
            return servers.ToArray();
        }
    }
}

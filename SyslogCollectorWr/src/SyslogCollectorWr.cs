using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using GarreNo;

namespace SyslogCollectorWr
{
    /// <summary>
    /// The syslog server: listens for UDP datagrams on a port of this machine and keeps them until
    /// they are asked for. A batch handed out is a GCHandle (as IntPtr) to a
    /// List&lt;Dictionary&lt;string, string&gt;&gt;, one entry a message: RAW_MESSAGE (the datagram's
    /// text) and SOURCE_COMPUTER (the sender's address); LogicProcessorWr.ProcessEvents takes it
    /// and frees the handle.
    /// </summary>
    public class SyslogCollectorWr
    {
        /// <summary>GetLastError: the socket could not be created or bound.</summary>
        public const int ERROR_CREATING_SOCKET = 1;
        /// <summary>GetLastError: receiving failed.</summary>
        public const int ERROR_UNEXPECTED = 2;

        private int port;
        private UdpClient client;
        private Thread thread;
        private int lastError;
        private readonly Queue<Dictionary<string, string>> received = new Queue<Dictionary<string, string>>();

        public void Initialize(int port)
        {
            this.port = port;
            lastError = 0;
        }

        public void StartListening()
        {
            try
            {
                client = new UdpClient(new IPEndPoint(IPAddress.Any, port));
            }
            catch (SocketException e)
            {
                LANDETROLog.LogError("Cannot listen for syslog messages on UDP port {0}: {1}", port, e.Message);
                lastError = ERROR_CREATING_SOCKET;
                return;
            }
            thread = new Thread(Receive);
            thread.IsBackground = true;
            thread.Start(client);
        }

        public void StopListening()
        {
            UdpClient listening = client;
            client = null;
            if (listening != null)
                listening.Close();
            if (thread != null)
                thread.Join();
            thread = null;
        }

        private void Receive(object state)
        {
            UdpClient listening = (UdpClient)state;
            try
            {
                while (true)
                {
                    IPEndPoint sender = new IPEndPoint(IPAddress.Any, 0);
                    byte[] datagram = listening.Receive(ref sender);
                    Dictionary<string, string> message = new Dictionary<string, string>();
                    message["RAW_MESSAGE"] = Encoding.UTF8.GetString(datagram).TrimEnd('\0', '\r', '\n');
                    message["SOURCE_COMPUTER"] = sender.Address.ToString();
                    lock (received)
                        received.Enqueue(message);
                }
            }
            catch (Exception e)
            {
                // Closing the client ends the wait; anything else is a failure of the server.
                if (client == listening)
                {
                    LANDETROLog.LogError("Receiving syslog messages failed: {0}", e.Message);
                    lastError = ERROR_UNEXPECTED;
                }
            }
        }

        /// <summary>
        /// At most *count of the messages received so far, oldest first; *count becomes their
        /// number. IntPtr.Zero, *count unchanged, when there is none.
        /// </summary>
        public unsafe IntPtr GetReceivedEvents(int* count)
        {
            List<Dictionary<string, string>> batch = new List<Dictionary<string, string>>();
            lock (received)
            {
                while (batch.Count < *count && received.Count > 0)
                    batch.Add(received.Dequeue());
            }
            if (batch.Count == 0)
                return IntPtr.Zero;
            *count = batch.Count;
            return GCHandle.ToIntPtr(GCHandle.Alloc(batch));
        }

        /// <summary>
        /// 0 while the server works, else ERROR_CREATING_SOCKET or ERROR_UNEXPECTED.
        /// </summary>
        public int GetLastError()
        {
            return lastError;
        }
    }
}

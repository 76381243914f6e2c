// Stand-in for Microsoft SQL Server: a console program that listens on 127.0.0.1 and answers the
// TDS protocol of System.Data.SqlClient, keeping each database as one SQLite file.
// Usage: SqlServerStub [port (default 1433; 0 takes a free one)] [data folder (default ./sqlserver-data)]
// Once it listens, it writes the port it took to the file "port" in the data folder.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace SqlServerStub
{
    static class Program
    {
        static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 1433;
            string folder = Path.GetFullPath(args.Length > 1 ? args[1] : "sqlserver-data");
            Directory.CreateDirectory(folder);
            // The login database of every connection
            File.Open(Path.Combine(folder, "master" + Session.Extension), FileMode.OpenOrCreate).Dispose();

            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            port = ((IPEndPoint)listener.LocalEndpoint).Port;
            File.WriteAllText(Path.Combine(folder, "port.tmp"), port.ToString());
            File.Move(Path.Combine(folder, "port.tmp"), Path.Combine(folder, "port"), true);
            Console.WriteLine("SQL Server stand-in listening on 127.0.0.1,{0}; databases in {1}", port, folder);

            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => new TdsConnection(client, folder).Run()) { IsBackground = true }.Start();
            }
        }
    }
}

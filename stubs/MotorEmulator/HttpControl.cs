// Part of the motor-drive stand-in: the HTTP side of the engineering program's emulator, which
// MainWindowViewModel.KillEmulator checks with HEAD http://localhost:8080 and ends with GET /terminate.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace MotorEmulator
{
    /// <summary>
    /// Listens on 127.0.0.1 and ::1 (args[2], default 8080). Every request gets 200 OK with an empty body;
    /// after answering GET /terminate the emulator exits with code 0.
    /// </summary>
    static class HttpControl
    {
        public static void Start(string[] args)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, args.Length > 2 ? int.Parse(args[2]) : 8080);
            listener.Start();
            Console.WriteLine("HTTP control on localhost:" + ((IPEndPoint)listener.LocalEndpoint).Port);
            Accept(listener);
            // Windows resolves localhost to ::1 first, and a refused ::1 connection there outlasts
            // KillEmulator's 100 ms HEAD; a machine without ::1 is served on 127.0.0.1 alone.
            try
            {
                TcpListener listener6 = new TcpListener(IPAddress.IPv6Loopback, ((IPEndPoint)listener.LocalEndpoint).Port);
                listener6.Start();
                Accept(listener6);
            }
            catch (SocketException)
            {
            }
        }

        private static void Accept(TcpListener listener)
        {
            _ = Task.Run(async () =>
            {
                while (true)
                {
                    _ = Serve(await listener.AcceptTcpClientAsync());
                }
            });
        }

        private static async Task Serve(TcpClient client)
        {
            using (client)
            using (StreamReader reader = new StreamReader(client.GetStream(), Encoding.ASCII))
            {
                string request = await reader.ReadLineAsync() ?? "";
                while (!string.IsNullOrEmpty(await reader.ReadLineAsync()))
                {
                    // headers are not needed
                }
                byte[] reply = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
                await client.GetStream().WriteAsync(reply, 0, reply.Length);
                if (request.StartsWith("GET /terminate"))
                {
                    Console.WriteLine("MotorEmulator terminated over HTTP");
                    client.Close();
                    Environment.Exit(0);
                }
            }
        }
    }
}

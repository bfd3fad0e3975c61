// Part of the motor-drive stand-in: the firmware port that 007 (MotorControl.FirmwareUpdate) talks to.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace MotorEmulator
{
    /// <summary>
    /// Listens on 127.0.0.1 (args[1], default 1000). Each read is one packet, since the client
    /// waits for the answer before it sends the next: it is answered "SUCCESS" in one write and
    /// printed as "firmware packet header=HH flags=FF bytes=N". A lone byte is the boot command
    /// and gets no answer; the client's close is printed too.
    /// </summary>
    static class FirmwarePort
    {
        private static readonly byte[] Success = Encoding.ASCII.GetBytes("SUCCESS");

        public static void Start(string[] args)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, args.Length > 1 ? int.Parse(args[1]) : 1000);
            listener.Start();
            Console.WriteLine("Firmware port on 127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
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
            using (NetworkStream stream = client.GetStream())
            {
                byte[] packet = new byte[256];
                int count;
                try
                {
                    while ((count = await stream.ReadAsync(packet, 0, packet.Length)) > 0)
                    {
                        if (count == 1)
                        {
                            Console.WriteLine("firmware boot byte " + packet[0].ToString("X2"));
                            continue;
                        }
                        Console.WriteLine("firmware packet header={0:X2} flags={1:X2} bytes={2}", packet[0], packet[1], count);
                        await stream.WriteAsync(Success, 0, Success.Length);
                    }
                }
                catch (IOException)
                {
                    // reset by the client
                }
                Console.WriteLine("firmware connection closed");
            }
        }
    }
}

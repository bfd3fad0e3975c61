// Stand-in for the motor drive (a device, so it is not rebuilt): a Modbus TCP server on 127.0.0.1
// whose holding registers start from registers.txt beside the program and report a GEN4 drive.
using System;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Threading;

namespace MotorEmulator
{
    static class Program
    {
        /// <summary>
        /// Usage: MotorEmulator [port [firmware-port [http-port]]] (defaults 502, 1000, 8080; 0 picks a
        /// free port). Prints a line per listener, the Modbus one last, and runs until Ctrl+C or SIGTERM.
        /// </summary>
        static int Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 502;
            RegisterStore registers = RegisterStore.Load(Path.Combine(AppContext.BaseDirectory, "registers.txt"));

            ModbusTcpServer server = new ModbusTcpServer(IPAddress.Loopback, port, registers);
            server.Start();
            FirmwarePort.Start(args);
            HttpControl.Start(args);
            Console.WriteLine("MotorEmulator listening on 127.0.0.1:" + server.Port);

            using (ManualResetEventSlim stop = new ManualResetEventSlim())
            using (PosixSignalRegistration.Create(PosixSignal.SIGINT, c => { c.Cancel = true; stop.Set(); }))
            using (PosixSignalRegistration.Create(PosixSignal.SIGTERM, c => { c.Cancel = true; stop.Set(); }))
            {
                stop.Wait();
            }
            server.Stop();
            Console.WriteLine("MotorEmulator stopped");
            return 0;
        }
    }
}

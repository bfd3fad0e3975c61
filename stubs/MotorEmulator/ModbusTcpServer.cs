// Part of the motor-drive stand-in: the Modbus TCP side (function codes 3, 6 and 16).
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace MotorEmulator
{
    /// <summary>
    /// Serves the register store over Modbus TCP. Any unit id is accepted; other function codes
    /// get exception 1, bad quantities exception 3 and addresses past the end exception 2.
    /// </summary>
    class ModbusTcpServer
    {
        /// <summary>
        /// A length field outside 2 to 254 drops the connection without any reply; 254 is the
        /// largest length the Modbus TCP header allows, since it counts the unit id and a PDU of at
        /// most 253 bytes.
        /// </summary>
        private readonly TcpListener listener;
        private readonly RegisterStore registers;

        public ModbusTcpServer(IPAddress address, int port, RegisterStore registers)
        {
            this.listener = new TcpListener(address, port);
            this.registers = registers;
        }

        public int Port
        {
            get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
        }

        public void Start()
        {
            listener.Start();
            _ = AcceptLoop();
        }

        public void Stop()
        {
            listener.Stop();
        }

        private async Task AcceptLoop()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = await listener.AcceptTcpClientAsync();
                }
                catch (Exception)
                {
                    return; // listener stopped
                }
                _ = Serve(client);
            }
        }

        private async Task Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                try
                {
                    byte[] header = new byte[7];
                    while (true)
                    {
                        await stream.ReadExactlyAsync(header, 0, 7);
                        int length = (header[4] << 8) | header[5];
                        if (length < 2 || length > 254)
                        {
                            return;
                        }
                        byte[] request = new byte[length - 1];
                        await stream.ReadExactlyAsync(request, 0, request.Length);

                        byte[] reply = Handle(request);
                        byte[] frame = new byte[7 + reply.Length];
                        Array.Copy(header, frame, 4);
                        frame[4] = (byte)((reply.Length + 1) >> 8);
                        frame[5] = (byte)(reply.Length + 1);
                        frame[6] = header[6];
                        Array.Copy(reply, 0, frame, 7, reply.Length);
                        await stream.WriteAsync(frame, 0, frame.Length);
                    }
                }
                catch (IOException)
                {
                    // client closed the connection
                }
            }
        }

        /// <summary>Takes a request PDU (function code and data) and returns the reply PDU.</summary>
        private byte[] Handle(byte[] pdu)
        {
            byte function = pdu[0];
            int start = pdu.Length >= 3 ? (pdu[1] << 8) | pdu[2] : 0;
            int count = pdu.Length >= 5 ? (pdu[3] << 8) | pdu[4] : 0;
            switch (function)
            {
                case 0x03:
                    if (pdu.Length != 5 || count < 1 || count > 125)
                    {
                        return Error(function, 3);
                    }
                    if (start + count > 65536)
                    {
                        return Error(function, 2);
                    }
                    ushort[] values = registers.Read(start, count);
                    byte[] reply = new byte[2 + 2 * count];
                    reply[0] = function;
                    reply[1] = (byte)(2 * count);
                    for (int i = 0; i < count; i++)
                    {
                        reply[2 + 2 * i] = (byte)(values[i] >> 8);
                        reply[3 + 2 * i] = (byte)values[i];
                    }
                    return reply;

                case 0x06:
                    if (pdu.Length != 5)
                    {
                        return Error(function, 3);
                    }
                    registers.Write(start, new ushort[] { (ushort)count });
                    return pdu;

                case 0x10:
                    if (pdu.Length < 6 || count < 1 || count > 123 || pdu[5] != 2 * count || pdu.Length != 6 + 2 * count)
                    {
                        return Error(function, 3);
                    }
                    if (start + count > 65536)
                    {
                        return Error(function, 2);
                    }
                    ushort[] written = new ushort[count];
                    for (int i = 0; i < count; i++)
                    {
                        written[i] = (ushort)((pdu[6 + 2 * i] << 8) | pdu[7 + 2 * i]);
                    }
                    registers.Write(start, written);
                    return pdu[0..5];

                default:
                    return Error(function, 1);
            }
        }

        private static byte[] Error(byte function, byte code)
        {
            return new byte[] { (byte)(function | 0x80), code };
        }
    }
}

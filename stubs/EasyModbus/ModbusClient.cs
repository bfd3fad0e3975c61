// Stand-in for the EasyModbus package, which is not served here. Written from its callers
// (003/004 Gen4Motor.cs): a Modbus TCP (MBAP) and RTU (CRC-16) client for holding registers.
using System;
using System.IO;
using System.IO.Ports;
using System.Net.Sockets;
using System.Threading;

namespace EasyModbus
{
    public class ModbusClient
    {
        public delegate void ConnectedChangedHandler(object sender);
        public delegate void ReceiveDataChangedHandler(object sender);
        public delegate void SendDataChangedHandler(object sender);

        public event ConnectedChangedHandler ConnectedChanged;
        public event ReceiveDataChangedHandler ReceiveDataChanged;
        public event SendDataChangedHandler SendDataChanged;

        /// <summary>The whole request frame last sent (MBAP header or RTU address and CRC included).</summary>
        public byte[] sendData;
        /// <summary>The whole response frame last received.</summary>
        public byte[] receiveData;

        public int Baudrate { get; set; } = 9600;
        public Parity Parity { get; set; } = Parity.Even;
        public StopBits StopBits { get; set; } = StopBits.One;
        public byte UnitIdentifier { get; set; } = 1;
        /// <summary>How often a request is sent again after a timeout or a broken reply.</summary>
        public int NumberOfRetries { get; set; } = 3;
        /// <summary>Milliseconds allowed for connecting and for each reply.</summary>
        public int ConnectionTimeout { get; set; } = 1000;

        private readonly string ipAddress;
        private readonly int port;
        private readonly string serialPortName;
        private TcpClient tcpClient;
        private NetworkStream stream;
        private SerialPort serialPort;
        private ushort transactionId;

        public ModbusClient(string ipAddress, int port)
        {
            this.ipAddress = ipAddress;
            this.port = port;
        }

        public ModbusClient(string serialPort)
        {
            this.serialPortName = serialPort;
        }

        public bool Connected
        {
            get { return serialPortName != null ? serialPort != null && serialPort.IsOpen : tcpClient != null && tcpClient.Connected; }
        }

        public void Connect()
        {
            Close();
            if (serialPortName != null)
            {
                serialPort = new SerialPort(serialPortName, Baudrate, Parity, 8, StopBits);
                serialPort.Open();
            }
            else
            {
                tcpClient = OpenTcp(ConnectionTimeout);
                stream = tcpClient.GetStream();
            }
            ConnectedChanged?.Invoke(this);
        }

        public void Disconnect()
        {
            Close();
            ConnectedChanged?.Invoke(this);
        }

        /// <summary>
        /// True when the TCP peer accepts a connection within the timeout. A serial link has
        /// nothing to probe, so it is always taken as available.
        /// </summary>
        public bool Available(int timeout)
        {
            if (serialPortName != null)
            {
                return true;
            }
            // The real EasyModbus Available sends an ICMP ping to the address, while this stub
            // opens and closes a TCP connection to the port, so a host that answers pings but has
            // no listener on the port gives false here.
            try
            {
                using (OpenTcp(timeout))
                {
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>Function code 3. Values come back as signed 16-bit numbers.</summary>
        public int[] ReadHoldingRegisters(int startingAddress, int quantity)
        {
            byte[] pdu = Request(new byte[] { 0x03, (byte)(startingAddress >> 8), (byte)startingAddress, (byte)(quantity >> 8), (byte)quantity });
            if (pdu.Length < 2 || pdu[1] != 2 * quantity || pdu.Length != 2 + 2 * quantity)
            {
                throw new InvalidDataException("Read reply has the wrong length");
            }
            int[] values = new int[quantity];
            for (int i = 0; i < quantity; i++)
            {
                values[i] = (short)((pdu[2 + 2 * i] << 8) | pdu[3 + 2 * i]);
            }
            return values;
        }

        /// <summary>Function code 6. Any value from -32768 to 65535 is sent as its 16-bit pattern.</summary>
        public void WriteSingleRegister(int startingAddress, int value)
        {
            Request(new byte[] { 0x06, (byte)(startingAddress >> 8), (byte)startingAddress, (byte)(value >> 8), (byte)value });
        }

        /// <summary>Function code 16.</summary>
        public void WriteMultipleRegisters(int startingAddress, int[] values)
        {
            byte[] pdu = new byte[6 + 2 * values.Length];
            pdu[0] = 0x10;
            pdu[1] = (byte)(startingAddress >> 8);
            pdu[2] = (byte)startingAddress;
            pdu[3] = (byte)(values.Length >> 8);
            pdu[4] = (byte)values.Length;
            pdu[5] = (byte)(2 * values.Length);
            for (int i = 0; i < values.Length; i++)
            {
                pdu[6 + 2 * i] = (byte)(values[i] >> 8);
                pdu[7 + 2 * i] = (byte)values[i];
            }
            Request(pdu);
        }

        private TcpClient OpenTcp(int timeout)
        {
            TcpClient client = new TcpClient();
            try
            {
                using (CancellationTokenSource cts = new CancellationTokenSource(timeout))
                {
                    client.ConnectAsync(ipAddress, port, cts.Token).AsTask().GetAwaiter().GetResult();
                }
                return client;
            }
            catch (OperationCanceledException)
            {
                client.Dispose();
                throw new TimeoutException("Connection to " + ipAddress + ":" + port + " timed out");
            }
            catch
            {
                client.Dispose();
                throw;
            }
        }

        private void Close()
        {
            stream?.Dispose();
            tcpClient?.Dispose();
            serialPort?.Dispose();
            stream = null;
            tcpClient = null;
            serialPort = null;
        }

        /// <summary>
        /// Sends one request PDU (function code and data) and returns the reply PDU. Raises
        /// SendDataChanged before sending and ReceiveDataChanged once the reply is in. A Modbus
        /// exception reply throws.
        /// </summary>
        private byte[] Request(byte[] pdu)
        {
            if (!Connected)
            {
                throw new InvalidOperationException("Not connected");
            }
            for (int attempt = 0; ; attempt++)
            {
                try
                {
                    byte[] reply = serialPortName != null ? TransferRtu(pdu) : TransferTcp(pdu);
                    if (reply[0] == (pdu[0] | 0x80))
                    {
                        // A Modbus exception reply always ends up as InvalidDataException here,
                        // whatever its code; the real EasyModbus throws its own types from
                        // EasyModbus.Exceptions, such as FunctionCodeNotSupportedException or
                        // StartingAddressInvalidException.
                        throw new InvalidDataException("Modbus exception code " + reply[1] + " for function " + pdu[0]);
                    }
                    if (reply[0] != pdu[0])
                    {
                        throw new InvalidDataException("Reply has function code " + reply[0] + " for request " + pdu[0]);
                    }
                    return reply;
                }
                catch (Exception e) when ((e is TimeoutException || e is IOException) && attempt < NumberOfRetries)
                {
                }
            }
        }

        private byte[] TransferTcp(byte[] pdu)
        {
            ushort id = ++transactionId;
            byte[] frame = new byte[7 + pdu.Length];
            frame[0] = (byte)(id >> 8);
            frame[1] = (byte)id;
            frame[4] = (byte)((pdu.Length + 1) >> 8);
            frame[5] = (byte)(pdu.Length + 1);
            frame[6] = UnitIdentifier;
            Array.Copy(pdu, 0, frame, 7, pdu.Length);
            sendData = frame;
            SendDataChanged?.Invoke(this);
            stream.ReadTimeout = ConnectionTimeout;
            stream.Write(frame, 0, frame.Length);

            byte[] response;
            do
            {
                // Replies to an earlier, timed-out request carry an older transaction id and are skipped.
                byte[] header = new byte[7];
                stream.ReadExactly(header, 0, 7);
                int length = (header[4] << 8) | header[5];
                if (length < 2)
                {
                    throw new InvalidDataException("Bad MBAP length");
                }
                response = new byte[6 + length];
                Array.Copy(header, response, 7);
                stream.ReadExactly(response, 7, length - 1);
            }
            while (response[0] != frame[0] || response[1] != frame[1]);

            receiveData = response;
            ReceiveDataChanged?.Invoke(this);
            return response[7..];
        }

        private byte[] TransferRtu(byte[] pdu)
        {
            byte[] frame = new byte[pdu.Length + 3];
            frame[0] = UnitIdentifier;
            Array.Copy(pdu, 0, frame, 1, pdu.Length);
            AppendCrc(frame);
            sendData = frame;
            SendDataChanged?.Invoke(this);
            serialPort.ReadTimeout = ConnectionTimeout;
            serialPort.DiscardInBuffer();
            serialPort.Write(frame, 0, frame.Length);

            byte[] start = ReadSerial(3);
            // Exception reply: code, then CRC. Read reply: byte count, data, CRC. Writes: 4 more bytes, CRC.
            int rest = (start[1] & 0x80) != 0 ? 2 : start[1] == 0x03 ? start[2] + 2 : 5;
            byte[] response = new byte[3 + rest];
            Array.Copy(start, response, 3);
            Array.Copy(ReadSerial(rest), 0, response, 3, rest);
            byte[] check = (byte[])response.Clone();
            AppendCrc(check);
            if (check[^2] != response[^2] || check[^1] != response[^1] || response[0] != frame[0])
            {
                // A CRC or address mismatch throws IOException, which Request retries and, once
                // the retries are used up, lets through; the real client reports a failed CRC with
                // EasyModbus.Exceptions.CRCCheckFailedException instead.
                throw new IOException("Bad CRC or address in RTU reply");
            }

            receiveData = response;
            ReceiveDataChanged?.Invoke(this);
            return response[1..^2];
        }

        private byte[] ReadSerial(int count)
        {
            byte[] buffer = new byte[count];
            for (int read = 0; read < count;)
            {
                read += serialPort.Read(buffer, read, count - read);
            }
            return buffer;
        }

        /// <summary>Writes the Modbus CRC-16 (poly 0xA001, low byte first) into the last two bytes.</summary>
        private static void AppendCrc(byte[] frame)
        {
            ushort crc = 0xFFFF;
            for (int i = 0; i < frame.Length - 2; i++)
            {
                crc ^= frame[i];
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 1) != 0 ? (ushort)((crc >> 1) ^ 0xA001) : (ushort)(crc >> 1);
                }
            }
            frame[^2] = (byte)crc;
            frame[^1] = (byte)(crc >> 8);
        }
    }
}

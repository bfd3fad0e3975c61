/*
 * Drives a firmware update of a motor controller over TCP port 1000 and reports every step through
 * callbacks that the caller assigns. Connect toggles the shared TcpClient between connected and
 * closed, and UploadAll then runs up to three stages in order. The kernel and inverter stages
 * stream the file in 150-byte packets, and the device must acknowledge each packet. The boot stage
 * instead sends one command byte, closes the socket and hands the file to the native eFlash
 * routine, along with a MAC address resolved by ARP. Failures become messages and end in
 * StopUpload, which resets progress and drops the shared connection.
 */
using MotorControl.Core.Enums;
using MotorControl.Core.Structs;
using System;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace MotorControl.FirmwareUpdate
{
    public class Firmware : IDisposable
    {
        /// <summary>
        /// Shared by Connect, Upload and StopUpload; null means there is no connection, and every
        /// teardown nulls it so the next Connect builds a fresh client.
        /// </summary>
        private TcpClient _client;

        /// <summary>
        /// First header byte of a data packet, selecting the stage; the boot value is instead sent
        /// alone as a one-byte command.
        /// </summary>
        private const byte BYTE_HEADER_KERN = 0x01;
        private const byte BYTE_HEADER_INV = 0x02;
        private const byte BYTE_HEADER_CIM_BOOT = 0x03;

        private const byte BYTE_HEADER_DATA_NORM = 0x00;
        private const byte BYTE_HEADER_DATA_START = 0x01;
        private const byte BYTE_HEADER_DATA_STOP = 0x02;

        private const int TCPPORT = 1000;

        /// <summary>
        /// These are invoked without null checks, so all six must be assigned before Connect or
        /// UploadAll runs; the two synchronous Actions serve the native callbacks, whose signatures
        /// return void.
        /// </summary>
        public Func<(ReprogTask, int), Task> OnProgressChangedAsync;
        public Func<string, Task> OnNewMessageAsync;
        public Func<bool, Task> OnConnectionChangedAsync;
        public Func<Task> OnCompletedAsync;

        public Action<string> OnNewMessage;
        public Action<(ReprogTask, int)> OnProgressChanged;

        [DllImport("eFlashLib.dll", CallingConvention = CallingConvention.Cdecl)]

        extern static int eFlash(string strMacAddr, string strIpAddr,
            string strFileName, ProgressCallback progressCallback, MessageCallback messageCallback);

        /// <summary>
        /// Returns zero on success; PhyAddrLen carries the buffer size in and the written length
        /// out.
        /// </summary>
        [DllImport("iphlpapi.dll", ExactSpelling = true)]
        [return: MarshalAs(UnmanagedType.U4)]
        private static extern int SendARP(int DestIP, int SrcIP, [Out] byte[] pMacAddr, ref int PhyAddrLen);

        public delegate void MessageCallback(string msg);

        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate void ProgressCallback(int percent);

        /// <summary>
        /// TcpClient.Connected reflects the socket as of its last operation, so it can stay true
        /// after the peer is gone until a read or write fails.
        /// </summary>
        private bool Connected =>_client != null && _client.Connected;

        public string INVFilePath { get; set; }

        public string KernelFilePath { get; set; }

        public string CIMFilePath { get; set; }

        public IPAddress IpAddress { get; set; }

        public string MacAddress { get; set; }

        /// <summary>
        /// Acts as a toggle: connects when not connected and disconnects when connected; Serial
        /// requests only produce a message.
        /// </summary>
        public async Task Connect(Protocol protocol,CancellationTokenSource cts)
        {
            if(protocol == Protocol.Serial)
{
                await OnNewMessageAsync("Serial protcol isn't supported yet.");

                return;
            }

            try
            {
                // The 10-second ReceiveTimeout bounds each stream.Read in Upload; when it expires
                // the read throws and the stage is ended as "no response".
                if (_client == null)
                    _client = new TcpClient() { ReceiveTimeout = (int)TimeSpan.FromSeconds(10).TotalMilliseconds };

                if (!Connected)
                    await TryConnect(protocol);
                else
                    await DisposeConnection();
            }
            catch (Exception er)
            {
                await OnNewMessageAsync("Error: " + er.Message);
            }
        }

        /// <summary>
        /// Only Tcp actually connects; the finally reports the resulting state either way, so the
        /// listener sees false after a failed attempt.
        /// </summary>
        private async Task TryConnect(Protocol protocol)
        {
            try
            {
                switch(protocol)
                {
                    case Protocol.Tcp:
                        await _client.ConnectAsync(IpAddress, TCPPORT);
                        break;

                    default:
                        await OnNewMessageAsync($"{protocol} protocol isn't available yet.");
                        break;
                }
            }
            catch (Exception er)
            {
                await OnNewMessageAsync($"TCP unable to connect to IP {IpAddress}, Port {TCPPORT}");
            }
            finally
            {
                await OnConnectionChangedAsync(Connected);
            }
        }

        /// <summary>
        /// Order matters: kernel, then inverter, then boot, with 1-second pauses; a stage with an
        /// empty path is skipped, and a failed stage drops the connection, so the stages after it
        /// fail without sending. The finally always tears the connection down and reports
        /// completion, even after a failure.
        /// </summary>
        public async Task UploadAll(CancellationToken token)
        {
            try
            {
                await RunUpload(KernelFilePath, ReprogTask.Update, token);
                await Task.Delay(1000);
                await RunUpload(INVFilePath, ReprogTask.Verify, token);
                await Task.Delay(1000);
                await RunUpload(CIMFilePath, ReprogTask.Upload, token);
            }
            catch (Exception er)
            {
                await OnNewMessageAsync("Failed to start upload thread: " + er.Message);
            }
            finally
            {
                await StopUpload();
                await OnNewMessageAsync("Complete");
                await OnCompletedAsync();
            }
        }

        /// <summary>
        /// 150-byte packets with a 2-byte header leave 148 data bytes per packet.
        /// </summary>
        private int sizePacket = 150;
        private int sizeHeader = 2;

        /// <summary>
        /// Runs one stage on a thread-pool task and catches its errors there, ending in StopUpload;
        /// if the token is already cancelled when Task.Run is called, the cancellation escapes to
        /// UploadAll's catch instead.
        /// </summary>
        private async Task Upload(ReprogTaskArgs args, CancellationToken token)
        {
            var filename = args.filename;
            var task = args.task;

            // Each reply is read once into 32 bytes, so a longer reply or one split across reads
            // does not match "SUCCESS".
            byte[] bytesResponse = new byte[32];
            byte[] bytesPacket = new byte[sizePacket];

            var sizeData = sizePacket - sizeHeader;
            var numBytesResponse = 0;
            string strResp;

            await Task.Run(async () =>
            {
                var capturedToken = token;

                try
                {
                    // The boot stage never reaches the packet loop below: it sends one command
                    // byte, closes the connection and runs eFlash with CIMFilePath.
                    if(task == ReprogTask.Upload)
                    {
                        byte[] bytes = new byte[1];
                        bytes[0] = BYTE_HEADER_CIM_BOOT;

                        byte[] mac = new byte[6];
                        int maclen = mac.Length;

                        await OnNewMessageAsync("Getting a MAC address...");

                        // The IP's address bytes are packed into an int in their stored order; on
                        // failure MacAddress keeps its previous value, and eFlash still receives
                        // it.
                        if (SendARP(BitConverter.ToInt32(IpAddress.GetAddressBytes(), 0), 0, mac, ref maclen) == 0)
                        {
                            MacAddress = BitConverter.ToString(mac, 0, 6);
                            await OnNewMessageAsync("MAC address: " + MacAddress);
                        }
                        else
                            await OnNewMessageAsync("Not found MAC address with ip: " + IpAddress?.ToString());

                        // Cancellation throws OperationCanceledException, which the general catch
                        // reports as an error before calling StopUpload.
                        capturedToken.ThrowIfCancellationRequested();

                        NetworkStream commandStream = _client.GetStream();

                        commandStream.Write(bytes, 0, 1);

                        _client.Close();
                        _client = null;

                        await OnConnectionChangedAsync(Connected);

                        capturedToken.ThrowIfCancellationRequested();

                        // Blocks this task until the native flash returns; progress and messages
                        // arrive meanwhile through the synchronous callbacks.
                        eFlash(MacAddress, IpAddress.ToString(), CIMFilePath, GetProgressCallback, GetMessageCallback);

                        return;
                    }

                    switch (task)
                    {
                        case ReprogTask.Update:
                            bytesPacket[0] = BYTE_HEADER_KERN;
                            break;

                        case ReprogTask.Verify:
                            bytesPacket[0] = BYTE_HEADER_INV;
                            break;

                        default:
                            return;
                    }

                    // The whole file is held in memory; an empty file skips the loop and reports
                    // 100 at once.
                    var bytesFile = File.ReadAllBytes(filename);
                    var numBytesFile = bytesFile.Length;
                    

                    await OnNewMessageAsync($"File length = {numBytesFile} bytes");

                    NetworkStream stream = _client.GetStream();

                    // i advances by 148 per pass. For a 300-byte file, i=0 sends 148 bytes with
                    // START, i=148 sends 148 with no flag because 300 > 296, i=296 sends the last
                    // 4 with STOP, and i=444 ends the loop.
                    for (int i = 0; i < numBytesFile;)
                    {
                        capturedToken.ThrowIfCancellationRequested();

                        await OnNewMessageAsync($"...sending packet {i}");

                        // Header byte 1 is a bit set: START on the first packet, STOP on the one
                        // that reaches the end; a file of 148 bytes or fewer gets both.
                        bytesPacket[1] = BYTE_HEADER_DATA_NORM;
                        if ( i == 0)
                            bytesPacket[1] |= BYTE_HEADER_DATA_START;

                        var sizeDataActual = 0;
                        if (numBytesFile <= i + sizeData)
                        {
                            bytesPacket[1] |= BYTE_HEADER_DATA_STOP;
                            sizeDataActual = numBytesFile - i;
                        }
                        else
                        {
                            sizeDataActual = sizeData;
                        }

                        // Stale bytes left past the chunk from an earlier packet are not sent,
                        // because the write length is sizeDataActual + sizeHeader.
                        Buffer.BlockCopy(bytesFile, i, bytesPacket, sizeHeader, sizeDataActual);

                        // Send the message to the connected TcpServer.
                        stream.Write(bytesPacket, 0, sizeDataActual + sizeHeader);

                        var err = 0;
                        try
                        {
                            await OnNewMessageAsync("...reading response");

                            numBytesResponse = stream.Read(bytesResponse, 0, bytesResponse.Length);

                            await OnNewMessageAsync($"...response bytes = {numBytesResponse}");
                            
                        }
                        catch
                        {
                            err = 1;
                        }

                        switch (err)
                        {
                            case 1:
                                
                                await OnNewMessageAsync("ERROR: No response from TCP server");

                                await StopUpload();

                                return;
                        }

                        strResp = Encoding.ASCII.GetString(bytesResponse, 0, numBytesResponse);

                        // Any reply other than exactly SUCCESS aborts the stage; for the 300-byte
                        // file, progress is i / 3: 0, 49 and 98, then 100 after the loop.
                        if (strResp == "SUCCESS")
                        {
                            // numBytesFile / 100 is zero for files under 100 bytes, so this
                            // division throws for them and the error is reported by the general
                            // catch below, which ends the upload.
                            await ProgressChanged(task, i / (numBytesFile / 100));
                        }
                        else
                        {
                            await OnNewMessageAsync("ERROR: Load failed:\n" + strResp);
                            await StopUpload();
                            return;
                        }

                        i = i + sizeData; //For the next iteration
                    }

                    await ProgressChanged(task, 100);
                }
                catch (IOException er) when ((er.InnerException as SocketException)?.ErrorCode == 10054)
                {
                    // Reached only for an IOException wrapping socket error 10054; other failures
                    // fall through to the general catch.
                    await OnNewMessageAsync("Conneciton lost");
                    await StopUpload();
                }
                catch (Exception er)
                {
                    await OnNewMessageAsync("ERROR: " + er.Message);
                    await StopUpload();
                }
            }, token);
        }

        private async Task ProgressChanged(ReprogTask task, int percentage)
        {
            await OnProgressChangedAsync((task, percentage));
        }

        private async Task RunUpdate(string fileName, ReprogTask task, CancellationToken token)
        {
            if (fileName?.Length > 0)
            {
                await OnProgressChangedAsync((task, 0));

                var args = new ReprogTaskArgs
                {
                    task = task,
                    filename = fileName
                };
                await OnNewMessageAsync($"Uploading {task} file");
                await Upload(args, token);
            }
        }

        /// <summary>
        /// A null or empty path is how UploadAll skips a stage; otherwise the stage's progress is
        /// reset to 0 before uploading.
        /// </summary>
        private async Task RunUpload(string fileName, ReprogTask task, CancellationToken token)
        {
            var filePathNotEmpty = fileName?.Length > 0;
            if (!filePathNotEmpty)
                return;


            await OnProgressChangedAsync((task, 0));

            var args = new ReprogTaskArgs
            {
                task = task,
                filename = fileName
            };

            await OnNewMessageAsync($"Uploading {task} file");

            await Upload(args, token);
        }

        private void GetMessageCallback(string message)
        {
            OnNewMessage(message);
        }

        private void GetProgressCallback(int percentage)
        {
            // Every native progress value is tagged as the Upload task, the boot stage.
            OnProgressChanged((ReprogTask.Upload, percentage));
        }

        private async Task DisposeConnection()
        {
            _client?.Close();
            _client = null;
            
            // Always reports false, since _client has just been nulled.
            await OnConnectionChangedAsync(Connected);
        }

        private async Task StopUpload()
        {
            // ReprogTask.None with 0 tells the listener that no stage is running.
            await OnProgressChangedAsync((ReprogTask.None, 0));
            await DisposeConnection();
        }

        private void DisposeAndCancel(CancellationTokenSource cts)
        {
            cts.Cancel();

            DisposeConnection();
        }

        public void Dispose()
        {
            _client?.Close();
        }
    }

}

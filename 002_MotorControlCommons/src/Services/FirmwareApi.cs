/*
 * Starts a separate firmware-update program as a child process and talks to it over a pair of
 * anonymous pipes, carrying one JSON object per line. Requests to connect to the motor host at Ip
 * or to upload the INV, kernel and CIM files are serialized and written to the outgoing pipe. A
 * background loop reads the child's replies, deserializes them and raises the matching event on
 * the WPF dispatcher. StartProcess must run before any request, because it creates the pipes and
 * streams the other methods use; the end of the incoming stream, or a read or reply that
 * fails, is reported through ApiUnexpectedlyClosed.
 */
using MotorControl.Commons.Popups;
using MotorControl.Core.Enums;
using MotorControl.Core.Models.IPCPipeModels;
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Threading.Tasks;
using System.Windows;

namespace MotorControl.Commons.Services
{
    public class FirmwareApi : IDisposable
    {
        public delegate void ConnectionChangedHandler(bool? connected);
        public delegate void MessageReceivedHandler(string message);
        public delegate void ProgressChangedHandler(ReprogTask task, int percentage);
        public delegate void CompletedHandler();
        public delegate void ApiUnexpectedlyClosedHandler();

        public event ConnectionChangedHandler ConnectionChanged;
        public event MessageReceivedHandler MessageReceived;
        public event ProgressChangedHandler ProgressChanged;
        public event CompletedHandler Completed;
        public event ApiUnexpectedlyClosedHandler ApiUnexpectedlyClosed;

        private AnonymousPipeServerStream _writerPipe;
        private AnonymousPipeServerStream _readerPipe;
        private StreamWriter _writeStream;
        private StreamReader _readStream;
        private Process _process;
        public bool IsProcessStarted { get => _process != null && !_process.HasExited; }

        public string Ip { get; set; }

        public FirmwareApi(string ip)
        {
            Ip = ip;
        }

        public void StartProcess()
        {
            try
            {
                // Both pipes are inheritable so the child can open the client ends from the handle
                // strings on its command line. The first argument is the end the child reads from,
                // the second the end it writes to.
                _writerPipe = new(PipeDirection.Out, HandleInheritability.Inheritable);
                _readerPipe = new(PipeDirection.In, HandleInheritability.Inheritable);
                _process = new();
                _process.StartInfo.FileName = ChildPath;
                _process.StartInfo.Arguments = $"{_writerPipe.GetClientHandleAsString()} {_readerPipe.GetClientHandleAsString()}";
                _process.StartInfo.CreateNoWindow = true;
                _process.Start();
            }
            catch (Win32Exception win32Exception)
            {
                MotorControlDialog.Show("The system can't find the MotorControl.FirmwareUpdate.exe file.\nCheck that it exists in the same folder as the application file.", true);

                // On a start failure the pipes and process object are released before rethrowing,
                // so IsProcessStarted reports false.
                DisposeProcess();
                throw win32Exception;
            }
            // The parent drops its copies of the client handles once the child owns them.
            // Otherwise the incoming pipe would stay open after the child exits, and ReadLineAsync
            // would never return null.
            _writerPipe.DisposeLocalCopyOfClientHandle();
            _readerPipe.DisposeLocalCopyOfClientHandle();

            // AutoFlush sends every written line to the child at once instead of keeping it in the
            // writer's buffer.
            _writeStream = new(_writerPipe) { AutoFlush = true };
            _readStream = new(_readerPipe);

            StartReading().ContinueWith(t => { _ = t.Exception; ApiUnexpectedlyClosed(); }, TaskContinuationOptions.OnlyOnFaulted);
        }

        public void KillProcess()
        {
            _process.Kill();
        }

        public async Task ConnectToMotorHost()
        {
            await SendRequest(ConnectRequest(Ip));
        }

        public async Task UploadFiles(string inv, string kernel, string cim)
        {
            await SendRequest(UploadRequest(inv, kernel, cim));
        }

        /// <summary>
        /// The child program beside this one: the build places MotorControl.FirmwareUpdate in the
        /// program's own folder (an .exe on Windows, no extension elsewhere).
        /// </summary>
        public static string ChildPath => Path.Combine(AppContext.BaseDirectory, "MotorControl.FirmwareUpdate" + (OperatingSystem.IsWindows() ? ".exe" : ""));

        public static ParentProcessRequest ConnectRequest(string ip)
        {
            return new ParentProcessRequest
            {
                Command = ParentProcessRequestCommand.Connect,
                Protocol = Protocol.TCP,
                Ip = ip
            };
        }

        public static ParentProcessRequest UploadRequest(string inv, string kernel, string cim)
        {
            return new ParentProcessRequest
            {
                Command = ParentProcessRequestCommand.Upload,
                Files = new FilePathes
                {
                    INV = inv,
                    Kernel = kernel,
                    CIM = cim
                }
            };
        }

        /// <summary>
        /// JsonConvert writes no line breaks by default, so each request fits on the single line
        /// that the child reads.
        /// </summary>
        public static string ToLine(ParentProcessRequest request)
        {
            return JsonConvert.SerializeObject(request);
        }

        /// <summary>
        /// Closes both pipes, then ends the child process.
        /// </summary>
        public void Dispose()
        {
            _writeStream?.Dispose();
            _readStream?.Dispose();
            _writerPipe?.Dispose();
            _readerPipe?.Dispose();
            if (IsProcessStarted)
                KillProcess();
            _process?.Dispose();
            _process = null;
        }

        /// <summary>
        /// Closes the pipes and releases the process object without ending the child;
        /// IsProcessStarted then reports false.
        /// </summary>
        public void DisposeProcess()
        {
            _writerPipe.Close();
            _readerPipe.Close();
            _process.Dispose();
            _process = null;
        }

        private Task StartReading()
        {
            return Task.Run(async () =>
            {
                string message;

                // Each line carries one ChildProcessRequest. A null line means the child closed
                // its end, which ends the loop.
                while ((message = await _readStream.ReadLineAsync()) != null)
                {
                    var childRequest = JsonConvert.DeserializeObject<ChildProcessRequest>(message);

                    // BeginInvoke queues each event onto the UI thread in arrival order without
                    // blocking the read loop.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        switch (childRequest.Type)
                        {
                            case ChildProcessRequestType.ConnectionState:
                                ConnectionChanged(childRequest.Connected);
                                break;

                            case ChildProcessRequestType.Message:
                                MessageReceived(childRequest.Message);
                                break;

                            case ChildProcessRequestType.Progress:
                                ProgressChanged((ReprogTask)childRequest.Task, (int)childRequest.Progress);
                                break;

                            case ChildProcessRequestType.Completed:
                                Completed();
                                break;

                            default:
                                break;
                        }
                    }));
                }

                // Raised on the background thread rather than through the dispatcher, after the
                // incoming stream has ended.
                ApiUnexpectedlyClosed();
            });
        }

        private async Task SendRequest(ParentProcessRequest request)
        {
            await WriteToPipeAsync(ToLine(request));
        }

        private async Task WriteToPipeAsync(string message)
        {
            await _writeStream.WriteLineAsync(message);
        }
    }
}

/*
 * Runs the firmware update program as a child process and exchanges newline-delimited JSON with it
 * over two anonymous pipes. StartProcess must be called first: it creates the pipes, passes their
 * client handles on the child's command line, and starts a background loop that reads replies.
 * ConnectToMotorHost and UploadFiles send ParentProcessRequest lines. Each reply line is parsed as
 * a ChildProcessRequest and raised as an event on the WPF dispatcher thread. ApiUnexpectedlyClosed
 * fires once that loop ends, and Dispose releases the streams and pipes and kills the child.
 */
using MotorControl.Core.Enums;
using MotorControl.Core.Models.IPCPipeModels;
using Newtonsoft.Json;
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Threading.Tasks;
using System.Windows;

namespace MotorControl.Infrastructure.Firmware
{
    public class FirmwareApi : IDisposable
    {
        /// <summary>
        /// Raised directly on the background reading thread, not through the dispatcher like the
        /// other events.
        /// </summary>
        public delegate void ApiUnexpectedlyClosedHandler();
        public event ApiUnexpectedlyClosedHandler ApiUnexpectedlyClosed;

        public delegate void CompletedHandler();
        public event CompletedHandler Completed;

        /// <summary>
        /// The value is passed through from the child's message as is, so it can be null.
        /// </summary>
        public delegate void ConnectionChangedHandler(bool? connected);
        public event ConnectionChangedHandler ConnectionChanged;

        /// <summary>
        /// False both before StartProcess and after the child has exited.
        /// </summary>
        public bool IsProcessStarted
        {
            get { return _process != null && !_process.HasExited; }
        }

        public delegate void MessageReceivedHandler(string message);
        public event MessageReceivedHandler MessageReceived;

        public delegate void ProgressChangedHandler(ReprogTask task, int percentage);
        public event ProgressChangedHandler ProgressChanged;

        private AnonymousPipeServerStream _writerPipe;
        private AnonymousPipeServerStream _readerPipe;

        private StreamWriter _writeStream;
        private StreamReader _readStream;

        Process _process;

        public string Ip { get; set; }

        public FirmwareApi(string ip)
        {
            Ip = ip;
        }

        public void StartProcess()
        {
            // Direction is from this process's side: the parent writes through this pipe and the
            // child reads from it.
            _writerPipe = new AnonymousPipeServerStream(PipeDirection.Out, HandleInheritability.Inheritable);
            _readerPipe = new AnonymousPipeServerStream(PipeDirection.In, HandleInheritability.Inheritable);

            _process = new Process();
            // The child program stands beside this one, in the program's own folder.
            _process.StartInfo.FileName = Path.Combine(AppContext.BaseDirectory, "MotorControl.FirmwareUpdate.exe");
            // The child receives the handle it reads from first and the handle it writes to
            // second, so this order must match the child's argument parsing.
            _process.StartInfo.Arguments = _writerPipe.GetClientHandleAsString() + " " + _readerPipe.GetClientHandleAsString();
            _process.Start();
            
            // Drops the parent's copies of the child handles, so the reader reaches end of stream
            // once the child closes its end or exits.
            _writerPipe.DisposeLocalCopyOfClientHandle();
            _readerPipe.DisposeLocalCopyOfClientHandle();

            _writeStream = new StreamWriter(_writerPipe);
            // Each request is flushed as soon as it is written, so the child sees the whole line
            // at once.
            _writeStream.AutoFlush = true;
            
            _readStream = new StreamReader(_readerPipe);

            // The returned task is not awaited; reading continues in the background for the life
            // of the pipe.
            StartReading();
        }

        public void KillProcess()
        {
            _process.Kill();
        }

        public async Task ConnectToMotorHost(Protocol protocol)
        {
            ParentProcessRequest request = new ParentProcessRequest()
            {
                Command = ParentProcessRequestCommand.ConnectToMotorHost,
                Protocol = protocol,
                Ip = Ip
            };

            await SendRequest(request);
        }

        public async Task UploadFiles(string inv, string kernel, string cim)
        {
            ParentProcessRequest request = new ParentProcessRequest()
            {
                Command = ParentProcessRequestCommand.Update,
                Files = new FilePathes()
                {
                    INV = inv,
                    Kernel = kernel,
                    CIM = cim
                }
            };

            await SendRequest(request);
        }


        public void Dispose()
        {
            _writeStream?.Dispose();
            _readStream?.Dispose();
            _writerPipe.Dispose();
            _readerPipe.Dispose();
            KillProcess();
            _process.Dispose();
        }

        /// <summary>
        /// Reads one JSON object per line until the pipe closes or a line cannot be read or parsed,
        /// then raises ApiUnexpectedlyClosed, also after a normal exit or Dispose.
        /// </summary>
        private Task StartReading()
        {
            return Task.Run(async () =>
            {
                string line;
                try
                {
                    // ReadLineAsync returns null at end of stream, which ends the loop normally.
                    while ((line = await _readStream.ReadLineAsync()) != null)
                    {
                        var childRequest = JsonConvert.DeserializeObject<ChildProcessRequest>(line);

                        // Queued rather than run inline, so events arrive in line order while the
                        // loop goes on reading; each iteration captures its own childRequest.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() => 
                        {
                            switch (childRequest.Type)
                            {
                                case ChildProcessRequestType.UpdateConnectionStatus:
                                    ConnectionChanged.Invoke(childRequest.Connected);
                                    break;
                                case ChildProcessRequestType.SendMessage:
                                    MessageReceived.Invoke(childRequest.Message);
                                    break;
                                case ChildProcessRequestType.UpdateProgress:
                                    // Task and Progress are nullable in the message, so an
                                    // UpdateProgress line must carry both.
                                    ProgressChanged.Invoke(childRequest.Task.Value, childRequest.Progress.Value);
                                    break;
                                case ChildProcessRequestType.UpdateCompleted:
                                    Completed.Invoke();
                                    break;
                                default:
                                    break;
                            }
                        }));
                    }
                }
                catch (Exception)
                {
                }

                // will happen when pipe is closed or a line cannot be read or parsed
                ApiUnexpectedlyClosed.Invoke();
            });
        }

        /// <summary>
        /// Serializes to a single line, matching the one-object-per-line reading on both sides.
        /// </summary>
        private async Task SendRequest(ParentProcessRequest request)
        {
            var requestAsString = JsonConvert.SerializeObject(request);
            await WriteToPipeAsync(requestAsString);
        }

        private async Task WriteToPipeAsync(string message)
        {
            await _writeStream.WriteLineAsync(message);
        }
    }
}

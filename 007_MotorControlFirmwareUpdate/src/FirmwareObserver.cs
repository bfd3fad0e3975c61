/*
 * Bridges a parent process and a Firmware instance over two anonymous pipes given as handle
 * strings. ReadFromPipeAsync reads one JSON request per line and applies Connect or Upload to the
 * Firmware. It awaits each command fully before reading the next line, so a Quit sent during an
 * upload is seen only afterwards. MapActions points every Firmware callback at a reporter that
 * serializes a ChildProcessRequest and writes it back as one JSON line. The synchronous write path
 * serves the native flash callbacks.
 */
using System;
using System.IO;
using System.IO.Pipes;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using MotorControl.Core.Enums;
using MotorControl.Core.Models.IPCPipeModels;
using Newtonsoft.Json;

namespace MotorControl.FirmwareUpdate
{
    public class FirmwareObserver
    {
        private readonly AnonymousPipeClientStream _readerPipe;
        private readonly AnonymousPipeClientStream _writerPipe;
        private readonly StreamWriter _streamWriter;

        private readonly Firmware _firmware;
        private readonly CancellationTokenSource _cts;

        public FirmwareObserver(string handlePipeToRead, string handlePipeToWrite, Firmware firmware, CancellationTokenSource cts)
        {
            _readerPipe = new AnonymousPipeClientStream(PipeDirection.In, handlePipeToRead);
            _writerPipe = new AnonymousPipeClientStream(PipeDirection.Out, handlePipeToWrite);
            _firmware = firmware;
            _cts = cts;

            // AutoFlush pushes each line to the parent as soon as it is written.
            _streamWriter = new StreamWriter(_writerPipe)
            {
                AutoFlush = true
            };

            MapActions();
        }

        public async Task ReadFromPipeAsync(CancellationToken token)
        {
            StreamReader streamReader = new StreamReader(_readerPipe);
            while (true)
            {
                // The token is checked only between requests, not while a command is running.
                token.ThrowIfCancellationRequested();

                var parentProcessString = await streamReader.ReadLineAsync();
                // Errors from parsing or from a command are not caught here, so they end the loop
                // and propagate to Main.
                var parentProcessRequest = JsonConvert.DeserializeObject<ParentProcessRequest>(parentProcessString);

                switch (parentProcessRequest.Command)
                {
                    case ParentProcessRequestCommand.Quit:
                        // Cancelling the shared source also cancels the token used by
                        // WriteToPipeAsync, so any later async report would throw.
                        _cts.Cancel();
                        return;
                    case ParentProcessRequestCommand.Connect:
                        // Protocol.Value throws when the request carries no protocol.
                        await Connect(parentProcessRequest.Ip, parentProcessRequest.Protocol.Value);
                        break;
                    case ParentProcessRequestCommand.Upload:
                        await Upload(parentProcessRequest.Files, token);
                        break;
                }
            }
        }


        private async Task Connect(string ip, Protocol protocol)
        {
            // IPAddress.Parse below throws FormatException on text that is not an address.
            if (string.IsNullOrEmpty(ip))
                throw new NullReferenceException(ip);

            _firmware.IpAddress = IPAddress.Parse(ip);

            await _firmware.Connect(protocol, _cts);
        }

        private async Task Upload(FilePathes files, CancellationToken token)
        {
            if (files == null)
                throw new NullReferenceException(nameof(files));

            // A null or empty path here makes UploadAll skip that stage.
            _firmware.KernelFilePath = files.Kernel;
            _firmware.INVFilePath = files.INV;
            _firmware.CIMFilePath = files.CIM;

            await _firmware.UploadAll(token);
        }

        /// <summary>
        /// Must run before any Firmware call, because Firmware invokes these callbacks without null
        /// checks.
        /// </summary>
        private void MapActions()
        {
            _firmware.OnCompletedAsync = ReportCompletedAsync;
            _firmware.OnConnectionChangedAsync = async connected => await ReportConnectionStateAsync(connected);
            _firmware.OnNewMessageAsync = async message => await ReportMessageAsync(message);
            _firmware.OnProgressChangedAsync = async progress => await ReportProgressAsync(progress.Item1, progress.Item2);

            _firmware.OnNewMessage = message => ReportMessage(message);
            _firmware.OnProgressChanged = progress => ReportProgress(progress.Item1, progress.Item2);
        }

        private async Task ReportConnectionStateAsync(bool connected)
        {
            await SendRequestAsync(new ChildProcessRequest
            {
                Type = ChildProcessRequestType.ConnectionState,
                Connected = connected
            });
        }

        private async Task ReportMessageAsync(string message)
        {
            await SendRequestAsync(new ChildProcessRequest
            {
                Type = ChildProcessRequestType.Message,
                Message = message,
            });
        }

        private void ReportMessage(string message)
        {
            SendRequest(new ChildProcessRequest
            {
                Type = ChildProcessRequestType.Message,
                Message = message,
            });
        }

        private async Task ReportCompletedAsync()
        {
            await SendRequestAsync(new ChildProcessRequest
            {
                Type = ChildProcessRequestType.Completed
            });
        }

        private async Task ReportProgressAsync(ReprogTask task, int percentage)
        {
            await SendRequestAsync(new ChildProcessRequest
            {
                Type = ChildProcessRequestType.Progress,
                Task = task,
                Progress = percentage,
            });
        }

        private void ReportProgress(ReprogTask task, int percentage)
        {
            SendRequest(new ChildProcessRequest
            {
                Type = ChildProcessRequestType.Progress,
                Task = task,
                Progress = percentage,
            });
        }

        private async Task SendRequestAsync(ChildProcessRequest request)
        {
            var json = JsonConvert.SerializeObject(request);
            await WriteToPipeAsync(json);
        }

        private void SendRequest(ChildProcessRequest request)
        {
            var json = JsonConvert.SerializeObject(request);
            WriteToPipe(json);
        }

        private async Task WriteToPipeAsync(string message)
        {
            // Uses the shared token, so after Quit this write throws instead of sending.
            await _streamWriter.WriteLineAsync(message.ToCharArray(), _cts.Token);
        }

        private void WriteToPipe(string message)
        {
            _streamWriter.WriteLine(message);
        }
    }
}

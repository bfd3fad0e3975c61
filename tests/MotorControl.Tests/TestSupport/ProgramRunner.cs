using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace MotorControl.Tests.TestSupport
{
    /// <summary>
    /// The motor-drive emulator (stubs/MotorEmulator) started on a free port, with a raw Modbus
    /// TCP read and write that go around the EasyModbus stand-in. Disposing ends the process.
    /// </summary>
    public sealed class Emulator : IDisposable
    {
        private readonly Process process;
        /// <summary>
        /// Once the port is known, this task reads the rest of the emulator's output, so the
        /// redirected pipe keeps being drained while tests run; Stop returns its text.
        /// </summary>
        private readonly Task<string> rest;

        public int Port { get; }

        /// <summary>Modbus and HTTP on free ports; the firmware port on a free one unless given (007 needs 1000).</summary>
        public Emulator(string firmwarePort = "0")
        {
            // The middle argument is the firmware port; the other two are "0", which the summary
            // describes as free ports for Modbus and HTTP.
            process = ProgramRunner.Start(Path.Combine(AppContext.BaseDirectory, "MotorEmulator.dll"), AppContext.BaseDirectory, "0", firmwarePort, "0");
            Task<string> line;
            // Each pass waits up to 30 s for one line. The loop ends on a timeout, on end of
            // stream (null), or on the listening line, so earlier lines are skipped.
            do
            {
                line = process.StandardOutput.ReadLineAsync();
            }
            while (line.Wait(TimeSpan.FromSeconds(30)) && line.Result != null && !line.Result.Contains("listening on 127.0.0.1:"));
            // When the wait timed out, IsCompleted is false and the || stops before Result is
            // read. Error text is read only from an exited process, since ReadToEnd on a live one
            // could block.
            if (!line.IsCompleted || line.Result == null)
            {
                string errors = process.HasExited ? process.StandardError.ReadToEnd() : "no listening line";
                Dispose();
                throw new InvalidOperationException("MotorEmulator did not start: " + errors);
            }
            Port = int.Parse(line.Result.Substring(line.Result.LastIndexOf(':') + 1));
            rest = process.StandardOutput.ReadToEndAsync();
        }

        /// <summary>Ends the emulator and returns what it printed after it started listening.</summary>
        public string Stop()
        {
            process.Kill();
            process.WaitForExit();
            return rest.Result;
        }

        public ushort[] ReadRegisters(int start, int count)
        {
            // Start and count go big-endian, so 9100 (0x238C) becomes 0x23, 0x8C.
            byte[] reply = Exchange(new byte[] { 3, (byte)(start >> 8), (byte)start, (byte)(count >> 8), (byte)count });
            ushort[] values = new ushort[count];
            for (int i = 0; i < count; i++)
            {
                // reply[0] is the function code and reply[1] the byte count, so register i is the
                // big-endian pair at 2+2i and 3+2i.
                values[i] = (ushort)((reply[2 + 2 * i] << 8) | reply[3 + 2 * i]);
            }
            return values;
        }

        public ushort ReadRegister(int register)
        {
            return ReadRegisters(register, 1)[0];
        }

        public void WriteRegister(int register, ushort value)
        {
            Exchange(new byte[] { 6, (byte)(register >> 8), (byte)register, (byte)(value >> 8), (byte)value });
        }

        private byte[] Exchange(byte[] pdu)
        {
            using (TcpClient client = new TcpClient())
            {
                client.Connect(IPAddress.Loopback, Port);
                NetworkStream stream = client.GetStream();
                stream.ReadTimeout = 5000;
                // MBAP header: transaction id 1, protocol id 0, and a length that counts the unit
                // id (1) plus the PDU.
                byte[] frame = new byte[7 + pdu.Length];
                frame[1] = 1;
                frame[5] = (byte)(pdu.Length + 1);
                frame[6] = 1;
                pdu.CopyTo(frame, 7);
                stream.Write(frame, 0, frame.Length);
                byte[] header = new byte[7];
                stream.ReadExactly(header, 0, 7);
                // The header length includes the unit id byte, so one is taken off, and reply is
                // the bare PDU.
                byte[] reply = new byte[((header[4] << 8) | header[5]) - 1];
                stream.ReadExactly(reply, 0, reply.Length);
                // A set high bit on the function code marks a Modbus exception reply, whose next
                // byte is the exception code.
                if ((reply[0] & 0x80) != 0)
                {
                    throw new InvalidOperationException("Modbus exception " + reply[1]);
                }
                return reply;
            }
        }

        public void Dispose()
        {
            // Dispose also runs after Stop or after a failed start, when the process may already
            // have ended.
            if (!process.HasExited)
            {
                process.Kill();
            }
            process.WaitForExit();
            process.Dispose();
        }
    }

    /// <summary>A scratch working directory, deleted on Dispose.</summary>
    public sealed class WorkDir : IDisposable
    {
        public string Path { get; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "mctest-" + Guid.NewGuid().ToString("N"));

        public WorkDir()
        {
            Directory.CreateDirectory(Path);
        }

        public WorkDir Write(string name, string content)
        {
            File.WriteAllText(System.IO.Path.Combine(Path, name), content);
            return this;
        }

        /// <summary>Copies a file from the test output folder (e.g. "Loaders/Data/x.txt") in under its own name.</summary>
        public WorkDir CopyIn(string outputRelativePath)
        {
            string source = System.IO.Path.Combine(AppContext.BaseDirectory, outputRelativePath);
            // File.Copy does not overwrite here, so copying in two files with the same name
            // throws.
            File.Copy(source, System.IO.Path.Combine(Path, System.IO.Path.GetFileName(source)));
            return this;
        }

        public void Dispose()
        {
            Directory.Delete(Path, true);
        }
    }

    public static class ProgramRunner
    {
        public sealed class Result
        {
            public int ExitCode;
            public string Output;
        }

        /// <summary>
        /// Runs a program of the suite (a dll in the test output folder) with "dotnet", in the
        /// given working directory, and waits for it to end.
        /// </summary>
        public static Result Run(string program, string workingDirectory, TimeSpan timeout, params string[] args)
        {
            using (Process process = Start(Path.Combine(AppContext.BaseDirectory, program), workingDirectory, args))
            {
                // Both streams are read before waiting, so the child cannot stall on a full pipe.
                Task<string> output = process.StandardOutput.ReadToEndAsync();
                Task<string> errors = process.StandardError.ReadToEndAsync();
                if (!process.WaitForExit(timeout))
                {
                    process.Kill();
                    process.WaitForExit();
                    throw new TimeoutException(program + " did not end within " + timeout + ":\n" + output.Result + errors.Result);
                }
                process.WaitForExit();
                // Error text is appended after all output, not interleaved with it.
                return new Result { ExitCode = process.ExitCode, Output = output.Result + errors.Result };
            }
        }

        internal static Process Start(string dll, string workingDirectory, params string[] args)
        {
            ProcessStartInfo info = new ProcessStartInfo("dotnet")
            {
                WorkingDirectory = workingDirectory,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                RedirectStandardInput = true,
                UseShellExecute = false,
            };
            // ArgumentList passes each argument on its own, so values with semicolons need no
            // quoting.
            info.ArgumentList.Add(dll);
            foreach (string arg in args)
            {
                info.ArgumentList.Add(arg);
            }
            return Process.Start(info);
        }
    }
}

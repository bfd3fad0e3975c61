/*
 * Runs MotorControl.FirmwareUpdate as a child process against the emulator's firmware port. Child
 * writes FirmwareApi request lines into one anonymous pipe and reads back one JSON
 * ChildProcessRequest per line from the other. Upload writes zero-filled kernel and INV files,
 * connects, asks for the upload, and reads messages until Completed, failing on any ERROR message.
 * It then stops the emulator and returns the text the emulator received, which the asserts search
 * for packet and boot-byte lines.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Threading.Tasks;
using MotorControl.Commons.Services;
using MotorControl.Core.Models.IPCPipeModels;
using MotorControl.Tests.TestSupport;
using Newtonsoft.Json;
using Xunit;

namespace MotorControl.Tests.FirmwareUpdate
{
    /// <summary>
    /// 007 started as the engineering program starts it (002 Services/FirmwareApi.cs): two anonymous
    /// pipes, the handles as its arguments, and FirmwareApi's own request lines. Its device is the emulator's firmware port, which must
    /// be 127.0.0.1:1000 (fixed in Firmware.cs; binding it needs root on Linux, as the tests run).
    /// </summary>
    public class FirmwareUpdateTests
    {
        internal sealed class Child : IDisposable
        {
            /// <summary>
            /// These are the server ends of two one-way pipes. They are inheritable so that the
            /// started process can open the client handles passed to it as strings.
            /// </summary>
            private readonly AnonymousPipeServerStream toChild = new AnonymousPipeServerStream(PipeDirection.Out, HandleInheritability.Inheritable);
            private readonly AnonymousPipeServerStream fromChild = new AnonymousPipeServerStream(PipeDirection.In, HandleInheritability.Inheritable);
            private readonly StreamWriter writer;
            private readonly StreamReader reader;

            public Process Process { get; }

            public Child()
            {
                // The handle the child reads requests from comes first, then the handle it writes
                // replies to.
                Process = ProgramRunner.Start(Path.Combine(AppContext.BaseDirectory, "MotorControl.FirmwareUpdate.dll"), AppContext.BaseDirectory,
                    toChild.GetClientHandleAsString(), fromChild.GetClientHandleAsString());
                // The parent's copies of the client handles are dropped once the child holds them.
                // Without this, the pipe would not report end of stream when the child exits, and
                // ReadLine would block instead of returning null.
                toChild.DisposeLocalCopyOfClientHandle();
                fromChild.DisposeLocalCopyOfClientHandle();
                // AutoFlush sends each request line at once. Without it, the line would stay in
                // the writer's buffer and Next would time out.
                writer = new StreamWriter(toChild) { AutoFlush = true };
                reader = new StreamReader(fromChild);
            }

            /// <summary>The line exactly as the program's FirmwareApi writes it.</summary>
            public void Send(ParentProcessRequest request)
            {
                writer.WriteLine(FirmwareApi.ToLine(request));
            }

            public ChildProcessRequest Next()
            {
                Task<string> line = reader.ReadLineAsync();
                // The 30-second wait makes a silent child fail the test instead of hanging it; a
                // null result means the child closed its end.
                Assert.True(line.Wait(TimeSpan.FromSeconds(30)) && line.Result != null, "007 sent nothing");
                return JsonConvert.DeserializeObject<ChildProcessRequest>(line.Result);
            }

            public ChildProcessRequest Connect()
            {
                // Only the address is sent here.
                Send(FirmwareApi.ConnectRequest("127.0.0.1"));
                return Next();
            }

            public void Dispose()
            {
                // The Quit test leaves a process that has already exited, so Kill runs only while
                // it is still running.
                if (!Process.HasExited)
                {
                    Process.Kill();
                }
                Process.Dispose();
                writer.Dispose();
                reader.Dispose();
            }
        }

        /// <summary>
        /// The cim path is passed on unchanged, and one caller gives null. The seen callback gets
        /// every message before Completed, but not Completed itself.
        /// </summary>
        private static string Upload(Emulator emulator, Child child, WorkDir dir, int kernelBytes, int invBytes, string cim, Action<ChildProcessRequest> seen)
        {
            File.WriteAllBytes(Path.Combine(dir.Path, "kernel.bin"), new byte[kernelBytes]);
            File.WriteAllBytes(Path.Combine(dir.Path, "inv.bin"), new byte[invBytes]);
            Assert.True(child.Connect().Connected);
            child.Send(FirmwareApi.UploadRequest(Path.Combine(dir.Path, "inv.bin"), Path.Combine(dir.Path, "kernel.bin"), cim));
            for (ChildProcessRequest message = child.Next(); message.Type != ChildProcessRequestType.Completed; message = child.Next())
            {
                // Message?.StartsWith gives null for a message with no text, and null == true is
                // false, so such messages pass.
                Assert.False(message.Message?.StartsWith("ERROR") == true, message.Message);
                seen(message);
            }
            // Stop gives back the emulator's record of what arrived, and the callers assert on it.
            return emulator.Stop();
        }

        [Fact]
        public void Connect_ToTheDevicePort_ReportsConnected()
        {
            using (Emulator emulator = new Emulator("1000"))
            using (Child child = new Child())
            {
                ChildProcessRequest answer = child.Connect();

                Assert.Equal(ChildProcessRequestType.ConnectionState, answer.Type);
                Assert.True(answer.Connected);
            }
        }

        [Fact]
        public void Upload_KernelInvAndCim_ReportsEachStageToCompletion()
        {
            using (Emulator emulator = new Emulator("1000"))
            using (Child child = new Child())
            using (WorkDir dir = new WorkDir().Write("cim.bin", new string('c', 3000)))
            {
                // The slots are indexed by (int)message.Task, and a slot is set only when that
                // task reports 100.
                bool[] finished = new bool[4];
                string received = Upload(emulator, child, dir, 200, 1000, Path.Combine(dir.Path, "cim.bin"), message =>
                {
                    if (message.Type == ChildProcessRequestType.Progress && message.Progress == 100)
                    {
                        finished[(int)message.Task] = true;
                    }
                });

                // Kern, INV and CIM (through the eFlashLib stand-in) each reach 100 %; the boot byte precedes eFlash.
                Assert.Equal(new[] { false, true, true, true }, finished);
                Assert.Contains("firmware boot byte 03", received);
            }
        }

        [Fact]
        public void Upload_FileOfWholePackets_LastPacketCarriesStop()
        {
            using (Emulator emulator = new Emulator("1000"))
            using (Child child = new Child())
            using (WorkDir dir = new WorkDir())
            {
                // 296 bytes = two full packets of 148 data bytes; 150 bytes = one full packet and 2 bytes.
                string received = Upload(emulator, child, dir, 296, 150, null, message => { });

                // Each packet's bytes value is its data plus 2. The 296-byte kernel gives two
                // packets of 148 + 2 = 150. The 150-byte INV gives 148 + 2 = 150 and then 2 + 2 =
                // 4. The carriage returns are removed so the match holds with either line ending.
                Assert.Contains("header=01 flags=01 bytes=150\nfirmware packet header=01 flags=02 bytes=150\n"
                    + "firmware packet header=02 flags=01 bytes=150\nfirmware packet header=02 flags=02 bytes=4\n", received.Replace("\r", ""));
            }
        }

        [Fact]
        public void Upload_KernelFileMissing_SendsNoLaterStage()
        {
            using (Emulator emulator = new Emulator("1000"))
            using (Child child = new Child())
            using (WorkDir dir = new WorkDir().Write("inv.bin", new string('i', 150)).Write("cim.bin", new string('c', 300)))
            {
                Assert.True(child.Connect().Connected);
                // The kernel path names a file that does not exist.
                child.Send(FirmwareApi.UploadRequest(Path.Combine(dir.Path, "inv.bin"), Path.Combine(dir.Path, "missing.bin"), Path.Combine(dir.Path, "cim.bin")));
                // Messages are drained until Completed without being checked, because errors are
                // expected here.
                while (child.Next().Type != ChildProcessRequestType.Completed)
                {
                }

                string received = emulator.Stop();
                // No INV packet (header 02) and no boot byte may follow the failed kernel stage.
                Assert.DoesNotContain("header=02", received);
                Assert.DoesNotContain("boot byte", received);
            }
        }

        [Fact]
        public void Quit_EndsTheProcessWithExitCode0()
        {
            using (Child child = new Child())
            {
                // Quit needs neither a connection nor the emulator.
                child.Send(new ParentProcessRequest { Command = ParentProcessRequestCommand.Quit });

                // The test fails if the process has not exited within 30 seconds.
                Assert.True(child.Process.WaitForExit(30000));
                Assert.Equal(0, child.Process.ExitCode);
            }
        }
    }
}

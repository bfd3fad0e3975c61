using System;
using MotorControl.Tests.TestSupport;
using Xunit;

namespace MotorControl.Tests.Loaders
{
    /// <summary>
    /// 004 Gen4FirmwareLoader run as a process against the motor emulator. Over TCP the program
    /// sleeps about 90 s by design (erase, upload, flash and reset waits).
    /// </summary>
    public class FirmwareLoaderTests
    {
        [Fact]
        public void Wrt_InverterImage_UploadsEachBlockTo9100AndCommandsTheFlash()
        {
            // inv_sample.bin: 300 bytes, byte i = (7 * i + 3) & 0xFF, so two 128-byte blocks and a partial one.
            byte[] image = new byte[384];
            for (int i = 0; i < 300; i++)
            {
                image[i] = (byte)(7 * i + 3);
            }

            using (Emulator emulator = new Emulator())
            using (WorkDir dir = new WorkDir().Write("Gen4AppConfigFile.txt", "Address=192.168.1.1\nPort=65\n").CopyIn("Loaders/Data/inv_sample.bin"))
            {
                ProgramRunner.Result result = ProgramRunner.Run("Gen4FirmwareLoader.dll", dir.Path, TimeSpan.FromMinutes(4),
                    "-tcp:address=127.0.0.1;port=" + emulator.Port, "-wrt", "inv_sample.bin");

                Assert.True(result.ExitCode == 0, result.Output);
                // The last block written: 64 little-endian words of bytes 256..299 and zeros, then block number 2.
                ushort[] block = emulator.ReadRegisters(9100, 65);
                for (int i = 0; i < 64; i++)
                {
                    Assert.Equal(image[256 + 2 * i] | (image[257 + 2 * i] << 8), block[i]);
                }
                Assert.Equal(2, block[64]);
                // 9168: erase was 9, flash inverter is 1 and comes last.
                Assert.Equal(1, emulator.ReadRegister(9168));
            }
        }

        [Fact]
        public void Wrt_WithNoDeviceListening_ReportsFailedToConnect()
        {
            int port;
            using (Emulator emulator = new Emulator())
            {
                port = emulator.Port;
            }
            using (WorkDir dir = new WorkDir().Write("Gen4AppConfigFile.txt", "Address=192.168.1.1\nPort=65\n").CopyIn("Loaders/Data/inv_sample.bin"))
            {
                ProgramRunner.Result result = ProgramRunner.Run("Gen4FirmwareLoader.dll", dir.Path, TimeSpan.FromMinutes(1),
                    "-tcp:address=127.0.0.1;port=" + port, "-wrt", "inv_sample.bin");

                Assert.True(result.ExitCode == 1, result.Output);
                Assert.Contains("Failed to connect", result.Output);
            }
        }

        [Theory]
        [InlineData("-tcp:address=127.0.0.1;port")]
        [InlineData("-rtu:comport=com1;baudrate=19200;parity=even;stopbits=one;slaveaddress=247;")]
        public void ConnectionModifierWithoutValueOrPastTheFifth_EndsWithAUsageError(string connection)
        {
            using (WorkDir dir = new WorkDir().CopyIn("Loaders/Data/inv_sample.bin"))
            {
                ProgramRunner.Result result = ProgramRunner.Run("Gen4FirmwareLoader.dll", dir.Path, TimeSpan.FromMinutes(1), connection, "-wrt", "inv_sample.bin");

                Assert.True(result.ExitCode == 1, result.Output);
                Assert.Contains("Incorrect command line parameters!", result.Output);
            }
        }
    }
}

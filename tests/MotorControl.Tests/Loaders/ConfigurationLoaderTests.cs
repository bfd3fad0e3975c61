/*
 * Runs the configuration loader as its own process against the in-process emulator over TCP. Each
 * run uses a temporary working folder holding the loader's config file and the sample parameter
 * file. Each test checks the exit code and, where it matters, the output text and the registers
 * the emulator holds afterwards. Run builds the command line with the firmware tab's
 * LoaderArguments; the last two tests pass their own arguments.
 */
using System;
using MotorControl.Commons.ViewModels.Tabs;
using MotorControl.Tests.TestSupport;
using Xunit;

namespace MotorControl.Tests.Loaders
{
    /// <summary>
    /// 003 Gen4ConfigurationLoader run as a process against the motor emulator.
    /// Loaders/Data/fsf_sample.txt holds 7021=4041, 7035=3, 8857=2, 1101=150, 1102=1200, 8862=65534.
    /// </summary>
    public class ConfigurationLoaderTests
    {
        private const string Program = "Gen4ConfigurationLoader.dll";
        private const string Config = "AppCfgParameterSaveDelayMs=200\nAppCfgReloadFactoryDefaultDelayMs=200\n";
        /// <summary>
        /// Limit for each loader run.
        /// </summary>
        private static readonly TimeSpan Timeout = TimeSpan.FromMinutes(2);

        private static ProgramRunner.Result Run(Emulator emulator, string function)
        {
            // The working folder is disposed once the process has ended, whatever its result.
            using (WorkDir dir = new WorkDir().Write("Gen4AppConfigFile.txt", Config).CopyIn("Loaders/Data/fsf_sample.txt"))
            {
                // The command line as the firmware tab's view model builds it for a TCP address.
                string[] arguments = Assert.Single(FirmwareUpdateViewModel.LoaderArguments("127.0.0.1:" + emulator.Port, "", null, null, null, "", "", false, function, "fsf_sample.txt"));
                return ProgramRunner.Run(Program, dir.Path, Timeout, arguments);
            }
        }

        [Fact]
        public void Wrt_WritesTheFileThenSavesReloadsAndSetsTheLevel0Password()
        {
            using (Emulator emulator = new Emulator())
            {
                ProgramRunner.Result result = Run(emulator, "-wrt");

                // The process output is the assertion message, so a failure shows what the loader
                // printed.
                Assert.True(result.ExitCode == 0, result.Output);
                Assert.Equal(new ushort[] { 150, 1200 }, emulator.ReadRegisters(1101, 2));
                Assert.Equal(4041, emulator.ReadRegister(7021));
                Assert.Equal(3, emulator.ReadRegister(7035));
                Assert.Equal(2, emulator.ReadRegister(8857));
                // The file value 65534 arrives as the raw 16-bit word.
                Assert.Equal(65534, emulator.ReadRegister(8862));
                // Registers 8701 and 9001 read 0 after the run, and 8801 holds 1990.
                Assert.Equal(0, emulator.ReadRegister(8701));
                Assert.Equal(0, emulator.ReadRegister(9001));
                Assert.Equal(1990, emulator.ReadRegister(8801));
            }
        }

        [Fact]
        public void Cmp_FailsWhileOneRegisterDiffersAndPassesOnceAllMatch_WithoutWriting()
        {
            using (Emulator emulator = new Emulator())
            {
                // Every register from the sample file is set to its file value except 8862, which
                // stays 0.
                emulator.WriteRegister(7021, 4041);
                emulator.WriteRegister(7035, 3);
                emulator.WriteRegister(8857, 2);
                emulator.WriteRegister(1101, 150);
                emulator.WriteRegister(1102, 1200);

                ProgramRunner.Result differs = Run(emulator, "-cmp");
                Assert.True(differs.ExitCode == 1, differs.Output);
                // Exit code 1 for the mismatch, and 8862 is still 0, so the compare does not
                // write.
                Assert.Equal(0, emulator.ReadRegister(8862));

                // Above 32767, so it is read back as a negative number and must still match.
                emulator.WriteRegister(8862, 65534);
                ProgramRunner.Result equal = Run(emulator, "-cmp");
                Assert.True(equal.ExitCode == 0, equal.Output);
            }
        }

        [Fact]
        public void Wrt_WithNoDeviceListening_ReportsFailedToConnect()
        {
            int port;
            using (Emulator emulator = new Emulator())
            {
                // The emulator is disposed before the run, so this port no longer has a listener.
                port = emulator.Port;
            }
            using (WorkDir dir = new WorkDir().Write("Gen4AppConfigFile.txt", Config).CopyIn("Loaders/Data/fsf_sample.txt"))
            {
                // Built by hand: a TCP modifier, the function and the file name.
                ProgramRunner.Result result = ProgramRunner.Run(Program, dir.Path, Timeout, "-tcp:address=127.0.0.1;port=" + port, "-wrt", "fsf_sample.txt");

                Assert.Equal(1, result.ExitCode);
                Assert.Contains("Failed to connect", result.Output);
            }
        }

        /// <summary>
        /// The first case gives "port" with no value; the second leaves an empty sixth modifier
        /// after the trailing ";" following slaveaddress.
        /// </summary>
        [Theory]
        [InlineData("-tcp:address=127.0.0.1;port")]
        [InlineData("-rtu:comport=com1;baudrate=19200;parity=even;stopbits=one;slaveaddress=247;")]
        public void ConnectionModifierWithoutValueOrPastTheFifth_EndsWithAUsageError(string connection)
        {
            using (WorkDir dir = new WorkDir().Write("Gen4AppConfigFile.txt", Config).CopyIn("Loaders/Data/fsf_sample.txt"))
            {
                ProgramRunner.Result result = ProgramRunner.Run(Program, dir.Path, Timeout, connection, "-cmp", "fsf_sample.txt");

                Assert.True(result.ExitCode == 1, result.Output);
                Assert.Contains("Incorrect command line parameters!", result.Output);
            }
        }
    }
}

using System;
using System.IO;
using System.Linq;
using MotorControl.Commons.Services;
using MotorControl.Commons.ViewModels.Tabs;
using MotorControl.Core.Models.IPCPipeModels;
using MotorControl.Tests.FirmwareUpdate;
using MotorControl.Tests.TestSupport;
using Xunit;

namespace MotorControl.Tests.FirmwareTab
{
    /// <summary>
    /// The firmware update tab's jobs without WPF: the lines FirmwareApi writes to the child (007,
    /// against the emulator's firmware port) and the loader runs the view model builds.
    /// </summary>
    [Collection("Firmware port")]
    public class FirmwareTabTests
    {
        [Fact]
        public void ChildAnswersFirmwareApisConnectAndUploadLines_ConnectedThenCompleted()
        {
            using (Emulator emulator = new Emulator("1000"))
            using (FirmwareUpdateTests.Child child = new FirmwareUpdateTests.Child())
            using (WorkDir dir = new WorkDir().Write("inv.bin", new string('i', 1000)))
            {
                child.SendLine(FirmwareApi.ToLine(FirmwareApi.ConnectRequest("127.0.0.1")));
                ChildProcessRequest answer = child.Next();
                Assert.Equal(ChildProcessRequestType.ConnectionState, answer.Type);
                Assert.True(answer.Connected);

                child.SendLine(FirmwareApi.ToLine(FirmwareApi.UploadRequest(Path.Combine(dir.Path, "inv.bin"), null, null)));
                do
                {
                    answer = child.Next();
                    Assert.False(answer.Message?.StartsWith("ERROR") == true, answer.Message);
                }
                while (answer.Type != ChildProcessRequestType.Completed);

                Assert.Contains("firmware packet header=02 flags=01", emulator.Stop());
            }
        }

        [Fact]
        public void MultipleDevicesOverRtu_OneFirmwareLoaderRunPerUnitIdentifier()
        {
            // Codes as the FW serial dialogs send them: 9600 bps, odd parity, two stop bits.
            var runs = FirmwareUpdateViewModel.LoaderArguments(null, "COM3", "3", "2", "1", "5", "7", true, "-wrt", "inv_image.bin");

            Assert.Equal(new[] { 5, 6, 7 }.Select(unit => new[] { $"-rtu:comport=COM3;baudrate=9600;parity=odd;stopbits=two;slaveaddress={unit}", "-wrt", "inv_image.bin" }), runs);
            // Unchecked, the start identifier alone.
            Assert.Single(FirmwareUpdateViewModel.LoaderArguments(null, "COM3", "3", "2", "1", "5", "7", false, "-wrt", "inv_image.bin"));
        }

        [Fact]
        public void FactorySettingsOverTcp_ConfigurationLoaderWritesTheFileIntoTheDrive()
        {
            using (Emulator emulator = new Emulator())
            using (WorkDir dir = new WorkDir().Write("Gen4AppConfigFile.txt", "AppCfgParameterSaveDelayMs=200\nAppCfgReloadFactoryDefaultDelayMs=200\n").CopyIn("Loaders/Data/fsf_sample.txt"))
            {
                var runs = FirmwareUpdateViewModel.LoaderArguments("127.0.0.1:" + emulator.Port, "", null, null, null, "", "", true, "-wrt", "fsf_sample.txt");

                ProgramRunner.Result result = ProgramRunner.Run("Gen4ConfigurationLoader.dll", dir.Path, TimeSpan.FromMinutes(2), Assert.Single(runs));

                Assert.True(result.ExitCode == 0, result.Output);
                Assert.Equal(new ushort[] { 150, 1200 }, emulator.ReadRegisters(1101, 2));
                Assert.Equal(4041, emulator.ReadRegister(7021));
            }
        }
    }
}

/*
 * Integration tests that run a ModBusWrapper over TCP against an in-process Emulator on a loopback
 * port, each test with its own emulator in a using block. Tests set registers on the emulator
 * directly, read through the wrapper and check the decoded properties. Other tests fill a model
 * from the wrapper with AgileMapper, edit it, map it back with MapOver or MapEROver, and check the
 * registers the emulator holds after the write. A value written on the emulator reaches the
 * wrapper's properties only with the wrapper's next read.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using AgileObjects.AgileMapper;
using MotorControl.Core.Enums;
using MotorControl.Core.Interfaces.ModBus;
using MotorControl.Core.Models;
using MotorControl.Infrastructure.Extensions;
using MotorControl.Infrastructure.ModBus;
using MotorControl.Tests.TestSupport;
using Xunit;

namespace MotorControl.Tests.Infrastructure
{
    /// <summary>
    /// ModBusWrapper against the motor emulator over TCP, used as 002's MainWindowViewModel uses it,
    /// with the mapper configurations registered as 006's App does.
    /// </summary>
    public class ModBusWrapperTests
    {
        /// <summary>
        /// Runs once before the class is first used. Mapper is AgileMapper's static instance, so
        /// these configurations hold for every Map call in the process, including the ones below
        /// that build ParameterSettings and EngineeringRestricted.
        /// </summary>
        static ModBusWrapperTests()
        {
            Mapper.WhenMapping.UseConfigurations.From<MapperModbusRegistersConfiguration>();
            Mapper.WhenMapping.UseConfigurations.From<MapperModbusRegistersConfigurationER>();
        }

        /// <summary>Connects and does the first full read, as ModBus_OnConnected does.</summary>
        private static ModBusWrapper Connect(Emulator emulator)
        {
            ModBusWrapper modBus = new ModBusWrapper();
            // On failure the assertion message is LastError.
            Assert.True(modBus.Connect(Protocol.TCP, "127.0.0.1:" + emulator.Port, "4", "1", "0", "247"), modBus.LastError);
            // Every test that connects here starts with each property filled from the emulator's
            // registers as they stood at connect time.
            Assert.Equal(ModbusStatuses.ReadSuccess, modBus.ReadAllRegisters(true));
            return modBus;
        }

        [Fact]
        public void ConnectOverTcp_RaisesOnConnectedAndTheFirstReadFillsTheIdentity()
        {
            using (Emulator emulator = new Emulator())
            {
                ModBusWrapper modBus = new ModBusWrapper();
                List<bool> connected = new List<bool>();
                // Records every connection state the event reports, in order.
                modBus.OnConnected += c => connected.Add(c);

                Assert.True(modBus.Connect(Protocol.TCP, "127.0.0.1:" + emulator.Port, "4", "1", "0", "247"), modBus.LastError);
                // Checked right after Connect returns, so the event has already been raised once,
                // with true.
                Assert.Equal(new[] { true }, connected);
                Assert.True(modBus.Connected);
                Assert.Equal(Protocol.TCP, modBus.current_protocol);
                Assert.Equal("127.0.0.1:" + emulator.Port, modBus.current_address);

                Assert.Equal(ModbusStatuses.ReadSuccess, modBus.ReadAllRegisters(true));
                // These are the emulator's initial values; the serials join seven and four
                // register parts.
                Assert.Equal(1, modBus.HardwareIDCIM);
                Assert.Equal("4.8.0 4.2.117", $"{modBus.DeviceFWVersionCimMajor}.{modBus.DeviceFWVersionCimMinor}.{modBus.DeviceFWVersionCimBuild} "
                    + $"{modBus.DeviceFWVersionInvMajor}.{modBus.DeviceFWVersionInvMinor}.{modBus.DeviceFWVersionInvBuild}");
                Assert.Equal("EMU4SN00000001", modBus.DeviceGEN4SerialNumber1 + modBus.DeviceGEN4SerialNumber2 + modBus.DeviceGEN4SerialNumber3
                    + modBus.DeviceGEN4SerialNumber4 + modBus.DeviceGEN4SerialNumber5 + modBus.DeviceGEN4SerialNumber6 + modBus.DeviceGEN4SerialNumber7);
                Assert.Equal("EMU4123045", modBus.DeviceGEN2SerialNumber1 + modBus.DeviceGEN2SerialNumber2 + modBus.DeviceGEN2SerialNumber3 + modBus.DeviceGEN2SerialNumber4);
                Assert.Equal((4040, 1225, 100, 1225), (modBus.DeviceModelNumber, modBus.MotorRatedSpeed, modBus.LimitsSpeedUserMin, modBus.LimitsSpeedUserMax));

                // Disconnect raises the event again, this time with false.
                Assert.True(modBus.Disconnect(true));
                Assert.Equal(new[] { true, false }, connected);
                Assert.False(modBus.Connected);
            }
        }

        [Fact]
        public void ReadAllRegisters_FillsReadbacksAndFaultWords_AndClearFaultsAndWarningsClearThem()
        {
            using (Emulator emulator = new Emulator())
            {
                ModBusWrapper modBus = Connect(emulator);
                emulator.WriteRegister(3001, 325);
                emulator.WriteRegister(3301, 1);
                emulator.WriteRegister(3302, 1);
                emulator.WriteRegister(3303, 1100);
                emulator.WriteRegister(4011, 0x8001);
                emulator.WriteRegister(4013, 4);
                // Written behind the wrapper's back: its properties keep the connect-time values
                // until the read below.
                emulator.WriteRegister(4021, 2);

                Assert.Equal(ModbusStatuses.ReadSuccess, modBus.ReadAllRegisters(false));
                Assert.Equal(325f, modBus.BusVoltage);
                Assert.True(modBus.MotorEnableReadback);
                Assert.Equal(Rotation.CW, modBus.MotorDirectionReadback);
                Assert.Equal(1100, modBus.MotorSpeedReadback);
                // Each fault word comes from its own register: 4011 gives 0x8001, 4013 gives 4,
                // 4021 gives the warning word 2, and the words left alone read 0.
                Assert.Equal((0x8001u, 0u, 4u, 0u, 2u), (modBus.FaultBits, modBus.GateDriveFaultBits, modBus.OverTempFaultBits, modBus.CommIOFaultBits, modBus.WarningBits));
                Assert.True(modBus.HasActiveFaults && modBus.HasActiveWarnings);

                // MainWindowViewModel.ClearFaultsAndWarnings, then the next poll.
                modBus.WriteRegister(RegisterIndex.ClearFaults, 1);
                modBus.WriteRegister(RegisterIndex.ClearWarnings, 1);
                Assert.Equal(ModbusStatuses.ReadSuccess, modBus.ReadAllChangingRegisters(false));
                // After both clear commands and one changing-registers read, the emulator reports
                // zero words and both flags drop.
                Assert.Equal((0u, 0u), (modBus.OverTempFaultBits, modBus.WarningBits));
                Assert.False(modBus.HasActiveFaults || modBus.HasActiveWarnings);
            }
        }

        [Fact]
        public void MapOverThenWriteAllRegisters_PutsTheParameterSettingsIntoTheDrive()
        {
            using (Emulator emulator = new Emulator())
            {
                ModBusWrapper modBus = Connect(emulator);
                // The settings page fills its model from the registers, the user edits it, Apply maps it back.
                ParameterSettings model = Mapper.Map((IModBusRegisters)modBus).ToANew<ParameterSettings>();
                Assert.Equal((100m, 1225m, 45m), (model.SpeedUserMin, model.SpeedUserMax, model.AccelerationRamp));
                model.SpeedUserMin = 150;
                model.AccelerationRamp = 60;
                model.SkipSpeed1Min = 300;
                model.SelectedIndexSpeedInputSource = 2;
                model.ResetDelay = 5;
                model.AI1MinSetting = 10;
                model.ConstantSpeed2 = 800;
                model.SelectedIndexRTUBaudRate = 6;

                // The writes go through the returned wrapper, not through modBus.
                IModBusWrapper mapped = modBus.MapOver(model);
                // A poll between Apply's mapping and its writes must not lose the edits.
                Assert.Equal(ModbusStatuses.ReadSuccess, modBus.ReadAllRegisters(true));
                mapped.WriteAllRegisters();

                // Seven registers from 1101: the edited 150, 60 and 300 sit among values the model
                // did not touch, which keep what they held.
                Assert.Equal(new ushort[] { 150, 1225, 50, 1300, 60, 45, 300 }, emulator.ReadRegisters(1101, 7));
                // 1202 holds the speed input source index 2; 1201 keeps its value.
                Assert.Equal(new ushort[] { 1, 2 }, emulator.ReadRegisters(1201, 2));
                Assert.Equal(5, emulator.ReadRegister(1302));
                Assert.Equal(10, emulator.ReadRegister(2002));
                Assert.Equal(800, emulator.ReadRegister(2202));
                Assert.Equal(6, emulator.ReadRegister(8602));
            }
        }

        [Fact]
        public void MapOver_OnADriveWithoutTheGen4Layout_WritesTheSkipSpeedsThePageShowsThere()
        {
            using (Emulator emulator = new Emulator())
            {
                emulator.WriteRegister(7034, 0); // CIM firmware 4.0.0, below Gen41 (4.6)
                // Connecting after the register write makes the first read see the older firmware.
                ModBusWrapper modBus = Connect(emulator);
                ParameterSettings model = Mapper.Map((IModBusRegisters)modBus).ToANew<ParameterSettings>();
                model.SkipSpeed1 = 400;
                model.SkipSpeedBandwidth = 20;

                modBus.MapOver(model).WriteAllRegisters();

                // On this layout register 1107 holds SkipSpeed1, not SkipSpeed1Min as in the test
                // above, and the bandwidth lands at 1110; 1108 and 1109 stay 0.
                Assert.Equal(new ushort[] { 400, 0, 0, 20 }, emulator.ReadRegisters(1107, 4));
            }
        }

        [Fact]
        public void MapEROverThenWriteAllERRegisters_WritesThePasswordAndSettings_AndKeepsTheReloadRequest()
        {
            using (Emulator emulator = new Emulator())
            {
                ModBusWrapper modBus = Connect(emulator);
                EngineeringRestricted model = Mapper.Map((IModBusRegisters)modBus).ToANew<EngineeringRestricted>();
                Assert.Equal((50m, 1300m), (model.SpeedModelMin, model.SpeedModelMax));
                model.EngineeringPassword = 57005;
                model.ReloadFactoryDefaults = 1;
                model.SelectedIndexEnableFlyingStart = 1;
                model.SpeedMotorTypeMax = 1250;
                model.Therm1TempFaultLimit = 95;

                IModBusWrapper mapped = modBus.MapEROver(model);

                // MainWindowViewModel.ApplyEngineeringRestricted checks the password, then writes.
                Assert.Equal(57005, modBus.EngineeringPassword);
                Assert.Equal(1, modBus.Original_ReloadFactoryDefaults);
                mapped.WriteAllERRegisters();
                // After the write the emulator holds the password at 8801, the reload request at
                // 8806, SpeedMotorTypeMax at 1115 and the Therm1 limit at 4032.
                Assert.Equal(57005, emulator.ReadRegister(8801));
                Assert.Equal(1, emulator.ReadRegister(8806));
                Assert.Equal(1250, emulator.ReadRegister(1115));
                Assert.Equal(95, emulator.ReadRegister(4032));
            }
        }

        /// <summary>An untouched ER Apply: no engineering page edits the CIM fan settings, so they stay as the drive had them.</summary>
        [Fact]
        public void MapEROverThenWriteAllERRegisters_LeavesTheFanRegistersAsTheDriveHadThem()
        {
            using (Emulator emulator = new Emulator())
            {
                // Set before Connect, so the first read captures these fan values.
                emulator.WriteRegister(8651, 1);
                emulator.WriteRegister(8653, 55);
                emulator.WriteRegister(8654, 45);
                ModBusWrapper modBus = Connect(emulator);

                modBus.MapEROver(new EngineeringRestricted()).WriteAllERRegisters();

                // A default EngineeringRestricted is applied, yet all four registers keep the
                // drive's values, including 8652, which the test left at 0.
                Assert.Equal(new ushort[] { 1, 0, 55, 45 }, emulator.ReadRegisters(8651, 4));
            }
        }

        /// <summary>
        /// MainWindowViewModel writes Stop before each disconnect, also with no link open (never
        /// made, or the drive gone): there is nothing to stop, so it does not throw. Start does.
        /// </summary>
        [Fact]
        public void MotorRunEnable_StopWithNoLinkOpen_DoesNothing_StartThrows()
        {
            ModBusWrapper modBus = new ModBusWrapper();
            modBus.MotorRunEnable = false;
            // Starting with no link open throws InvalidOperationException, while the stop above
            // did not.
            Assert.Throws<System.InvalidOperationException>(() => modBus.MotorRunEnable = true);

            using (Emulator emulator = new Emulator())
            {
                modBus = Connect(emulator);
                // The emulator goes away while the wrapper still holds its link, and the stop
                // written afterwards must not throw.
                emulator.Stop();
                modBus.MotorRunEnable = false;
                // Still open until Disconnect, so DisposeAll closes it without the lost-connection alert.
                Assert.True(modBus.Connected);
            }
        }

        [Theory]
        [InlineData(Protocol.TCP)]
        [InlineData(Protocol.Serial)]
        public void Connect_ToANonexistentEndpoint_ReturnsFalseWithLastError_AndReadsFail(Protocol protocol)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // Port 0 lets the OS pick a free port; stopping the listener at once leaves nothing
            // listening there, so the TCP connect is refused.
            int freePort = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            ModBusWrapper modBus = new ModBusWrapper();
            bool raised = false;
            modBus.OnConnected += c => raised = true;

            // The serial case uses a device path that does not exist.
            string address = protocol == Protocol.TCP ? "127.0.0.1:" + freePort : "/dev/no-such-port";
            Assert.False(modBus.Connect(protocol, address, "4", "1", "0", "247"));
            Assert.False(string.IsNullOrEmpty(modBus.LastError));
            Assert.False(raised || modBus.Connected);

            // After a failed connect, a read fails without reaching any device and sets LastError
            // to "Not connected".
            Assert.Equal(ModbusStatuses.ReadFailed, modBus.ReadAllRegisters(true));
            Assert.Equal("Not connected", modBus.LastError);
        }

        [Fact]
        public void MotorRunEnable_StartsTheMotor_AndTheNextChangingReadRaisesOnMotorRunning()
        {
            using (Emulator emulator = new Emulator())
            {
                ModBusWrapper modBus = Connect(emulator);
                List<bool> running = new List<bool>();
                List<int> speeds = new List<int>();
                modBus.OnMotorRunning += r => running.Add(r);
                modBus.OnMotorSpeedChanged += s => speeds.Add(s);

                modBus.MotorSpeedSetting = 900;
                modBus.MotorRunEnable = true;
                // Writing the speed and the enable raises nothing by itself; the events fire only
                // from the next changing-registers read, which reports running and the 900 RPM
                // readback.
                Assert.Empty(running);
                Assert.Equal(ModbusStatuses.ReadSuccess, modBus.ReadAllChangingRegisters(false));
                Assert.Equal(new[] { true }, running);
                Assert.Equal(new[] { 900 }, speeds);

                modBus.MotorRunEnable = false;
                Assert.Equal(ModbusStatuses.ReadSuccess, modBus.ReadAllChangingRegisters(false));
                // Stopping appends false on the next read; the speed list is not checked again.
                Assert.Equal(new[] { true, false }, running);
            }
        }

        /// <summary>
        /// How register words become property values: the password reads unsigned (it is compared
        /// with 57005 and the like), other ints signed, serial words as the loaders decode them.
        /// </summary>
        [Fact]
        public void ReadAllRegisters_DecodesWords_UnsignedPassword_SignedValues_SerialPartsWithInvalid()
        {
            using (Emulator emulator = new Emulator())
            {
                emulator.WriteRegister(8801, 48879);
                // 65534 is read signed: 65534 - 65536 = -2. The 48879 in 8801 stays 48879 because
                // the password is read unsigned.
                emulator.WriteRegister(8862, 65534);
                emulator.WriteRegister(7004, 0x4101); // 'A' and a control character
                emulator.WriteRegister(7005, 0x4200); // 'B' and padding
                // Register 7013 with 7 comes back as the three-digit part "007".
                emulator.WriteRegister(7013, 7);

                ModBusWrapper modBus = Connect(emulator);

                Assert.Equal(48879, modBus.EngineeringPassword);
                Assert.Equal(-2, modBus.DCBusVoltageOffset);
                // A part holding a character outside the accepted set reads as "INVALID", and
                // padding is dropped, so 7005 reads "B".
                Assert.Equal(("INVALID", "B", "007"), (modBus.DeviceGEN4SerialNumber1, modBus.DeviceGEN4SerialNumber2, modBus.DeviceGEN2SerialNumber3));
            }
        }

        /// <summary>
        /// Writes go only where the staged value differs from what the drive held, so a value
        /// changed on the drive since the last read is not overwritten with the stale one.
        /// </summary>
        [Fact]
        public void WriteCheckRegisterAndWriteAll_WriteOnlyChangedValues()
        {
            using (Emulator emulator = new Emulator())
            {
                ModBusWrapper modBus = Connect(emulator);

                // 57005 and -8531 are the same 16-bit word (57005 - 65536 = -8531), so nothing is
                // written and the call returns 0.
                Assert.Equal(0, modBus.WriteCheckRegister(RegisterIndex.LimitsSkipSpeed1Min, 57005, -8531));
                Assert.Equal(0, emulator.ReadRegister(1107));
                // 500 differs from 0, so the register is written and the call returns 1.
                Assert.Equal(1, modBus.WriteCheckRegister(RegisterIndex.LimitsSkipSpeed1Min, 500, 0));
                Assert.Equal(500, emulator.ReadRegister(1107));

                // 1102 changes on the drive after the wrapper read 1225 there. WriteAllRegisters
                // writes only 1101, whose staged 160 differs from what was read, so 1102 keeps
                // 1000.
                emulator.WriteRegister(1102, 1000);
                modBus.LimitsSpeedUserMin = 160;
                modBus.WriteAllRegisters();
                Assert.Equal(new ushort[] { 160, 1000 }, emulator.ReadRegisters(1101, 2));
            }
        }
    }
}

/*
 * Tests the view models of 002 without a WPF window: IP text validation, the TCP settings message
 * sent to the main window, the digital and temperature readbacks, and one row of the external GEN2
 * log. Register values reach the view models through dictionaries wrapped by
 * RegistersDouble.Create, and the log test collects the rendered Serilog lines in the Lines sink.
 * CreateMainWindowViewModel stores a new service provider in ServiceCollectionKeeper, which is
 * global state. The "Globals" collection keeps xUnit from running these tests at the same time as
 * other classes in that collection.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using MotorControl.Commons;
using MotorControl.Commons.Controls.Common.ViewModels;
using MotorControl.Commons.ViewModels;
using MotorControl.Commons.ViewModels.Tabs;
using MotorControl.Commons.Views.MotorConnection.Configuration;
using MotorControl.Core.Globals;
using MotorControl.Core.Interfaces;
using MotorControl.Core.Interfaces.ModBus;
using MotorControl.Core.MvvmMessages.MainWindow;
using MotorControl.Infrastructure.ModBus;
using MotorControl.Tests.Infrastructure;
using Serilog;
using Serilog.Core;
using Serilog.Events;
using Xunit;

namespace MotorControl.Tests.Commons
{
    /// <summary>
    /// 002's view models as its views drive them, for the parts that need no WPF window.
    /// </summary>
    [Collection("Globals")]
    public class CommonsTests
    {
        /// <summary>
        /// Keeps each event's rendered message in the order it was logged, so All[0] is the first
        /// line written and All[1] the second.
        /// </summary>
        private class Lines : ILogEventSink
        {
            public readonly List<string> All = new List<string>();

            public void Emit(LogEvent logEvent) => All.Add(logEvent.RenderMessage());
        }

        [Theory]
        [InlineData("127.0.0.1", true)]
        [InlineData("256.0.0.1", false)]    // a part above 255
        [InlineData("10.0.0", false)]       // three parts
        [InlineData("10.0..1", false)]      // an empty part
        [InlineData("10.0.0.a", false)]     // not a digit
        [InlineData("10.0.0.0001", false)]  // more than three digits
        public void IpAddressIsValidOnlyAsFourDottedNumbersUpTo255(string text, bool valid)
        {
            var ip = new IpAddressViewModel();
            ip.SetAddressEvenEmpty(text);
            Assert.Equal(valid, ip.IsValidIp);
        }

        [Fact]
        public void TcpSettingsApplySendsTheAddressWithTheSerialDefaultsToTheMainWindow()
        {
            // Stays null if no message arrives, so the asserts below would fail on a null
            // reference rather than on a value.
            MessageToMainWindow_ApplyConnectionSettings sent = null;
            // A token of its own, so that Unregister removes only this test's handler from the
            // shared Messenger.Default.
            var recipient = new object();
            Messenger.Default.Register<MessageToMainWindow_ApplyConnectionSettings>(recipient, m => sent = m);
            try
            {
                var tcp = new TcpConfigControlViewModel();
                tcp.UpdateIp("192.0.2.7");
                // Closing the popup afterwards needs WPF's DialogHost, which can't load here.
                Record.Exception(() => ((ICommand)tcp.ApplyCommand).Execute(null));
            }
            finally
            {
                // Done in finally so that a failing Execute does not leave the handler on the
                // global messenger for later tests.
                Messenger.Default.Unregister(recipient);
            }

            Assert.Equal("192.0.2.7", sent.Ip);
            Assert.Null(sent.ComPort);
            // Only the IP was set, yet the message must still carry these fixed serial values and
            // no COM port.
            Assert.Equal(new[] { "4", "1", "0", "247" }, new[] { sent.BaudRate, sent.Parity, sent.StopBits, sent.UnitIdentifier });
        }

        [Fact]
        public void DigitalReadbacksShowTheInputsAndTheAccelerometerRegisters()
        {
            var readbacks = new DigitalReadbacksViewModel();
            // DI2Value and AccelerometerY are left out, so the asserts below cover the case of a
            // missing register as well as a set one.
            readbacks.FillDigitalOutput(RegistersDouble.Create(new Dictionary<string, object>
            {
                ["DI1Value"] = true, ["AccelerometerStatus"] = 1, ["AccelerometerX"] = 12, ["AccelerometerZ"] = -3,
            }));

            // Trimmed so that any padding in the displayed strings does not affect the comparison.
            Assert.Equal("High", readbacks.DI1Value.Trim());
            Assert.Equal("Low", readbacks.DI2Value.Trim());
            Assert.Equal("1", readbacks.AccelerometerStatus.Trim());
            Assert.Equal("12", readbacks.AccelerometerX.Trim());
            Assert.Equal("0", readbacks.AccelerometerY.Trim());
            Assert.Equal("-3", readbacks.AccelerometerZ.Trim());
        }

        [Fact]
        public void TemperatureReadbacksShowEachSensorFromItsOwnRegister()
        {
            var temperatures = new TemperatureReadbacksViewModel();
            // TemperatureN is given N * 10, so each expected string is ten times its sensor
            // number; for example, Temp9 must read "90". A sensor that read its neighbour's
            // register would be off by 10.
            temperatures.FillTemperatureOutput(RegistersDouble.Create(Enumerable.Range(1, 14)
                .ToDictionary(i => "Temperature" + i, i => (object)(i * 10))));

            Assert.Equal(new[] { "10", "90", "100", "110", "120", "130", "140" }, new[] { temperatures.Temp1, temperatures.Temp9,
                temperatures.Temp10, temperatures.Temp11, temperatures.Temp12, temperatures.Temp13, temperatures.Temp14 });
        }

        [Fact]
        public void ExternalGen2LogHeaderHasOneColumnPerValueOfTheRow()
        {
            var mainWindow = CreateMainWindowViewModel();
            // The header is joined with plain commas, while the row below is split on ", ".
            var header = string.Join(",", mainWindow.FileHeaderGEN2External);
            var lines = new Lines();
            using (var logger = new LoggerConfiguration().WriteTo.Sink(lines).CreateLogger())
            {
                // The asserts expect the header to be the first rendered message and the data row
                // to be the second.
                var logHelper = new ModBusStateLogging(24, logger, header, "gen4 header");
                logHelper.New("logs");
                logHelper.Log(RegistersDouble.Create(new Dictionary<string, object>
                {
                    ["HardwareIDCIM"] = Globals.GEN2CIMHardwareID, ["Temperature6"] = 44, ["MotorSpeedSetting"] = 900, ["DO2Value"] = true,
                }), mainWindow.LineFormat(mainWindow.FileHeaderGEN2External), "gen4 row");
            }

            Assert.Equal(header, lines.All[0]);
            var cells = lines.All[1].Split(", ");
            Assert.Equal(mainWindow.FileHeaderGEN2External.Length, cells.Length);
            // Pairs each column name with the cell in the same position; a repeated column name
            // would make ToDictionary throw.
            var row = mainWindow.FileHeaderGEN2External.Zip(cells).ToDictionary(p => p.First, p => p.Second);
            // Temperature6 must land under the heat sink column, MotorSpeedSetting under the set
            // speed column, and a true DO2Value must show as "High".
            Assert.Equal("44", row["Heat Sink Temp (degrees Celsius)"]);
            Assert.Equal("900", row["Set Speed (RPM)"]);
            Assert.Equal("High", row["DO2 Value"]);
        }

        // The services the main window's view model resolves, as 006's App registers them.
        private static MainWindowViewModel CreateMainWindowViewModel()
        {
            // Configuration comes from memory. The two Modbus services are DispatchProxy objects
            // whose calls go to RegistersDouble.
            var services = new ServiceCollection()
                .AddSingleton<IConfiguration>(new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string>
                {
                    ["TimerIntervalMS"] = "520", ["ComPort"] = "COM1", ["IPAddress"] = "127.0.0.1",
                }).Build())
                .AddSingleton<ILogger>(new LoggerConfiguration().CreateLogger())
                .AddSingleton(DispatchProxy.Create<IModBusWrapper, RegistersDouble>())
                .AddSingleton(DispatchProxy.Create<ISessionLoader, RegistersDouble>());
            // This must come before the constructor below, because MainWindowViewModel takes its
            // services from this provider.
            ServiceCollectionKeeper.Inititalize(services.BuildServiceProvider());
            return new MainWindowViewModel();
        }
    }
}

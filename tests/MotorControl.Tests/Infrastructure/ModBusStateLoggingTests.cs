/*
 * Checks the CSV files ModBusStateLogging writes: motor state rows, chart samples and a register
 * dump, each test in its own temporary folder. Register values come from a RegistersDouble over
 * the dictionary Gen4Drive builds. The text goes out through a Serilog logger that routes each
 * event to the file named by its "Prefix" property. After writing, each test finds the one
 * matching file, compares its first line with the joined header and splits a row into named cells.
 * Tests that set Globals.Internal_Use put it back to false in a finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MotorControl.Core.Globals;
using MotorControl.Infrastructure.ModBus;
using Serilog;
using Serilog.Core;
using Serilog.Events;
using Xunit;

namespace MotorControl.Tests.Infrastructure
{
    /// <summary>
    /// Log, SaveChart and SaveStateFile set up as 002's MainWindowViewModel and
    /// GraphicalReadbacksViewModel do, writing through the logger 006's App builds.
    /// </summary>
    [Collection("Globals")]
    public class ModBusStateLoggingTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets a fresh folder and the
        /// globs in ReadFile match only its own files.
        /// </summary>
        private readonly string _root = Directory.CreateTempSubdirectory("infra").FullName;

        // MainWindowViewModel.FileHeaderGEN4External and GraphicalReadbacksViewModel.FileChartHeader.
        private static readonly string[] FileHeaderGEN4External = { "Timestamp (Unix Time since Epoch)", "Date Time (Local Time Zone)",
            "Fault Word", "Gate Drive Fault Word", "Over Temp Fault Word", "CommIO Fault Word",
            "Stator Avg Temp (degrees Celsius)", "Heat Sink Temp (degrees Celsius)",
            "Stator Therm 1 Temp (degrees Celsius)", "Inverter Board Temp (degrees Celsius)", "Stator Therm 2 Temp (degrees Celsius)",
            "CIM Board Temp (degrees Celsius)", "Set Motor Enable State", "Actual Motor Enable State", "Set Direction", "Actual Direction",
            "Set Speed (RPM)", "Actual Speed (RPM)", "AI1 Value (%)", "AO1 Value (%)", "DI1 Value", "DI2 Value", "DI3 Value",
            "DI4 Value", "DO1 Value", "DO2 Value" };
        private static readonly string[] FileChartHeader = { "Timestamp (Unix Time since Epoch)", "Date Time (Local Time Zone)", "Power Output (W)", "Torque (Nm)", "Speed (RPM)", "Stator Temp (°C)", "DC Bus Voltage (V)", "Stator RMS Current (A)" };

        // GEN4 hardware on CIM 4.0 with an older INV: fault bits 0 and 15 read "Hardware-Startup"
        // in the CIM-selected v4 table and "Hardware Overcurrent-CIM Fault" in v3.
        private static Dictionary<string, object> Gen4Drive(string serial) => new Dictionary<string, object>
        {
            ["HardwareIDCIM"] = Globals.GEN4CIMHardwareID, ["DeviceFWVersionCimMajor"] = 4, ["DeviceFWVersionInvMajor"] = 2,
            ["DeviceGEN4SerialNumber1"] = serial, ["ParametersUpdate"] = 1, ["HasActiveFaults"] = true, ["FaultBits"] = 1u | 1u << 15,
            ["Temperature2"] = 21, ["Temperature14"] = 35, ["MotorSpeedSetting"] = 1200, ["DI1Value"] = true,
            ["CrcData1"] = 111, ["CrcData2"] = 222,
        };

        // App.CreateMotorStateLogger (Map 2.0 hands the sink configuration itself to the lambda):
        // the "Prefix" property names the file each event goes to.
        private static Logger CreateMotorStateLogger() => new LoggerConfiguration()
            .WriteTo.Map("Prefix", "Reserve.csv", (prefix, config) =>
            {
                // The prefix is the whole file path, and the template is the bare message plus a
                // newline, so each event becomes exactly one CSV line with no timestamp or level.
                // The size cap is 1024 * 1024 * 1024 = 1,073,741,824 bytes, and sinkMapCountLimit
                // keeps at most two mapped file sinks open at once.
                config.File($"{prefix}", LogEventLevel.Verbose, "{Message}{NewLine}",
                    retainedFileCountLimit: 31,
                    fileSizeLimitBytes: 1024 * 1024 * 1024
                );
            }, sinkMapCountLimit: 2)
            .CreateLogger();

        /// <summary>
        /// Builds a composite format with one numbered placeholder per column, joined by ", " as
        /// the rows are: three columns give "{0}, {1}, {2}". The doubled braces produce literal
        /// braces.
        /// </summary>
        private static string LineFormat(string[] header) => string.Join(", ", header.Select((_, i) => $"{{{i}}}"));

        // Rolling files are named "<folder>\<type>_...csv": on Windows inside the folder, here beside it.
        private string[] ReadFile(string pattern) => File.ReadAllLines(Directory.GetFiles(_root, pattern, SearchOption.AllDirectories).Single());

        /// <summary>
        /// Pairs each header name with the cell in the same position; the header splits on "," and
        /// the row on ", ", so a cell containing ", " would shift every later column.
        /// </summary>
        private static Dictionary<string, string> Columns(string header, string row)
        {
            var cells = row.Split(", ");
            // Zip stops at the shorter sequence, so without this count check a short row would
            // still pass.
            Assert.Equal(header.Split(',').Length, cells.Length);
            return header.Split(',').Zip(cells).ToDictionary(p => p.First, p => p.Second);
        }

        [Fact]
        public void LogWritesGen4RowsUnderTheirHeaderAndStartsANewFileOnNew()
        {
            var header = string.Join(",", FileHeaderGEN4External);
            // The double keeps a reference to this dictionary, so the serial changed below reaches
            // the next Log call.
            var values = Gen4Drive("AAA");
            var modBus = RegistersDouble.Create(values);
            using (var logger = CreateMotorStateLogger())
            {
                // The third and fourth arguments are different headers; the file is expected to
                // start with the GEN4 one, since this drive is GEN4 hardware.
                var logHelper = new ModBusStateLogging(24, logger, "gen2 header", header);
                logHelper.New(Path.Combine(_root, "logs"));
                logHelper.Log(modBus, "gen2 row", LineFormat(FileHeaderGEN4External));
                logHelper.Log(modBus, "gen2 row", LineFormat(FileHeaderGEN4External));
                // New(null) ends the current file; the BBB file is still expected under _root, so
                // the folder given earlier stays in use.
                logHelper.New(null);
                values["DeviceGEN4SerialNumber1"] = "BBB";
                logHelper.Log(modBus, "gen2 row", LineFormat(FileHeaderGEN4External));
            }

            var first = ReadFile("*Log_AAA_*.csv");
            var second = ReadFile("*Log_BBB_*.csv");
            Assert.Equal(header, first[0]);
            // A header and two rows: the header is written once per file, not once per call.
            Assert.Equal(3, first.Length);
            Assert.Equal(header, second[0]);
            Assert.Equal(2, second.Length);
            var row = Columns(header, first[1]);
            Assert.Equal("Hardware-Startup", row["Fault Word"]);
            Assert.Equal("21", row["Stator Avg Temp (degrees Celsius)"]);
            Assert.Equal("35", row["CIM Board Temp (degrees Celsius)"]);
            Assert.Equal("1200", row["Set Speed (RPM)"]);
            // DI1Value is true and shows as "High"; DO2 has no entry, so the double returns false
            // and the cell reads "Low".
            Assert.Equal("High", row["DI1 Value"]);
            Assert.Equal("Low", row["DO2 Value"]);
        }

        [Fact]
        public void SaveChartWritesEachSeriesUnderItsInternalHeader()
        {
            var header = string.Join(",", FileChartHeader);
            Globals.Internal_Use = true;
            try
            {
                // The using declaration disposes the logger when the try block ends, flushing and
                // closing the file before ReadFile opens it.
                using var chartLogger = CreateMotorStateLogger();
                // No logger goes to the constructor; SaveChart gets the one it writes through as
                // its last argument, with "AAA" naming the file.
                var chartHelper = new ModBusStateLogging(24, null, header);
                chartHelper.New(Path.Combine(_root, "charts"));
                chartHelper.SaveChart(new[] { 400f }, new[] { 5f }, new[] { 100f }, new[] { 2f },
                    new[] { 1800f }, new[] { 60f }, new[] { DateTime.Now }, "AAA", LineFormat(FileChartHeader), chartLogger);
            }
            finally
            {
                Globals.Internal_Use = false;
            }

            var lines = ReadFile("*Graph_AAA_*.csv");
            Assert.Equal(header, lines[0]);
            var row = Columns(header, lines[1]);
            // The series are passed in a different order from the columns: the first array (400)
            // lands under DC Bus Voltage, the second (5) under Stator RMS Current, the third (100)
            // under Power Output.
            Assert.Equal("100", row["Power Output (W)"]);
            Assert.Equal("2", row["Torque (Nm)"]);
            Assert.Equal("1800", row["Speed (RPM)"]);
            Assert.Equal("60", row["Stator Temp (°C)"]);
            Assert.Equal("400", row["DC Bus Voltage (V)"]);
            Assert.Equal("5", row["Stator RMS Current (A)"]);
        }

        [Fact]
        public void SaveStateFileWritesRegisterLabelValueRows()
        {
            // The CRC rows are written for internal use only.
            Globals.Internal_Use = true;
            try
            {
                var saveStateHelper = new ModBusStateLogging(24, null, null, null);
                saveStateHelper.SaveStateFile(RegistersDouble.Create(Gen4Drive("AAA")), _root);
            }
            finally
            {
                Globals.Internal_Use = false;
            }

            // No leading wildcard: this file is expected directly in _root, named after the serial
            // from Gen4Drive.
            var lines = ReadFile("State_AAA_*.csv");
            Assert.Contains("4011,Fault Word,Hardware-Startup", lines);
            Assert.Contains("3102,Stator Avg Temp (degrees Celsius),21", lines);
            Assert.Contains("3304,Parameters Update,1", lines);
            Assert.Contains("8906,CRC Data 1,111", lines);
            Assert.Contains("8907,CRC Data 2,222", lines);
        }

        public void Dispose() => Directory.Delete(_root, true);
    }
}

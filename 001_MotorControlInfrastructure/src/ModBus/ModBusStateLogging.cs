/*
 * Turns live Modbus register values from a motor drive into text for rolling CSV logs and for
 * one-off state files. Log and SaveChart each format one reading, or one batch of samples, and
 * write it through a Serilog logger after SwitchToNewLogFileIfNeed decides whether a new file must
 * start. A new file starts either because New armed a flag or because Duration hours have passed
 * since _loggerStart. SaveStateFile is separate from that rolling state: it builds one flat array
 * of label/value triples, adding or dropping blocks according to the CIM firmware checks and the
 * hardware id, and writes it straight to disk. Call New, NewState or NewChart first, so that the
 * folder the file names are built on is set.
 */
using MotorControl.Core.Compatibility;
using MotorControl.Core.Enums;
using MotorControl.Core.Globals;
using MotorControl.Core.Helpers.FaultWarningHelper;
using MotorControl.Core.Interfaces.ModBus;
using Serilog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace MotorControl.Infrastructure.ModBus
{
    /// <summary>
    /// One instance carries the shared rolling-log state: the target folder, the time the current
    /// file started, the pending-switch flag, and the Logger that Log and SaveChart both write
    /// through. Because SaveChart replaces Logger, a chart instance and a telemetry instance should
    /// not be mixed without knowing which logger is active.
    /// </summary>
    public partial class ModBusStateLogging
    {
        /// <summary>
        /// Writes one telemetry row to the rolling log. It builds the serial number, lets
        /// SwitchToNewLogFileIfNeed start a file if one is due, decodes the four fault words into
        /// dash-joined text, maps booleans to Running/Stopped and High/Low, and fills
        /// lineFormatGEN4 or lineFormatGEN2 depending on the CIM hardware id. Each format string
        /// must hold at least as many placeholders as the branch that uses it passes in arguments.
        /// </summary>
        public void Log(IModBusRegisters modBus, string lineFormatGEN2, string lineFormatGEN4)
        {
            double UnixTime;
            // Milliseconds divided by 1000.0 keeps the fraction, so 1234567 ms is written as
            // 1234.567 seconds. The later tim is read separately, so the two stamps can differ by
            // a few milliseconds.
            UnixTime = DateTimeOffset.Now.ToUnixTimeMilliseconds()/1000.0d;
            DateTime tim = DateTime.Now;
            // The human-readable time uses the current culture's date format, with the zone tag
            // built from the standard zone name. Because the standard name is used, the tag does
            // not change during daylight saving.
            string time = tim.ToString() + " " + Abbreviation(TimeZone.CurrentTimeZone.StandardName.ToString());

            string faultsText, gateDriveFaultText, overtempFaultText, commIOFaultText;
            string deviceSerialMajor;

            // Check if CIM version is Gen 4 to interpret serial no.
            if (Compatibility.CheckCIMCompatibility(modBus.DeviceFWVersionCimMajor, modBus.DeviceFWVersionCimMinor,
                Globals.Gen4CIMMajor, Globals.Gen4CIMMinor, modBus.DeviceFWVersionCimBuild) == true) //Gen 4 Major Version
            {
                // If any one of the seven register parts reads "INVALID", the whole serial becomes
                // "INVALID" rather than a partly valid string. Otherwise the parts are joined with
                // no separator, so "A1", "B2" through "G7" give "A1B2C3D4E5F6G7".
                if (modBus.DeviceGEN4SerialNumber1 == "INVALID" || modBus.DeviceGEN4SerialNumber2 == "INVALID" || modBus.DeviceGEN4SerialNumber3 == "INVALID" ||
                    modBus.DeviceGEN4SerialNumber4 == "INVALID" || modBus.DeviceGEN4SerialNumber5 == "INVALID" || modBus.DeviceGEN4SerialNumber6 == "INVALID" ||
                    modBus.DeviceGEN4SerialNumber7 == "INVALID")
                {
                    deviceSerialMajor = "INVALID";
                }
                else
                {
                    deviceSerialMajor = modBus.DeviceGEN4SerialNumber1 + modBus.DeviceGEN4SerialNumber2 + modBus.DeviceGEN4SerialNumber3 
                        + modBus.DeviceGEN4SerialNumber4 + modBus.DeviceGEN4SerialNumber5 + modBus.DeviceGEN4SerialNumber6 + modBus.DeviceGEN4SerialNumber7;
                }
            }
            else //Gen 2 Major Version
            {
                // Older CIM firmware holds the serial in four parts. The same rule applies: one
                // "INVALID" part makes the whole serial "INVALID".
                if (modBus.DeviceGEN2SerialNumber1 == "INVALID" || modBus.DeviceGEN2SerialNumber2 == "INVALID" || modBus.DeviceGEN2SerialNumber3 == "INVALID" ||
                    modBus.DeviceGEN2SerialNumber4 == "INVALID")
                {
                    deviceSerialMajor = "INVALID";
                }
                else
                {
                    deviceSerialMajor = modBus.DeviceGEN2SerialNumber1 + modBus.DeviceGEN2SerialNumber2 + modBus.DeviceGEN2SerialNumber3 + modBus.DeviceGEN2SerialNumber4;
                }
            }

            // Must run before anything is written, so that a new file receives its header line as
            // its first entry and the serial ends up in the new file name. The hardware id chosen
            // here also decides which header that file gets.
            SwitchToNewLogFileIfNeed("Log", deviceSerialMajor, tim, modBus.HardwareIDCIM);

            string requestMotorState, resultMotorState, DI1Status, DI2Status, DI3Status, DI4Status, DO1Status, DO2Status;
            uint faultBits = modBus.FaultBits;

            if (modBus.ParametersUpdate == 0 && (Compatibility.CheckCIMCompatibility(
                modBus.DeviceFWVersionCimMajor, modBus.DeviceFWVersionCimMinor,
                Globals.ERReg1AddedCIMMajor, Globals.ERReg1AddedCIMMinor, modBus.DeviceFWVersionCimBuild) == true))
            {
                // Adding 0x10000 sets bit 16, so the decoder sees an extra flag whenever
                // parameters are not updated on firmware that passes the ERReg1 check. For
                // example, FaultBits 0x0004 becomes 0x10004. The register copy is left untouched
                // because faultBits is a local.
                faultBits += 0x10000;
            }

            // Since == binds tighter than |, the flag passed is HasActiveFaults |
            // (ParametersUpdate == 0). A pending parameter update therefore makes the decoder
            // treat the main fault word as active even when no fault is flagged.
            IEnumerable<string> faults = _decoder.DecodeFaults(faultBits, modBus.HasActiveFaults | modBus.ParametersUpdate == 0, modBus.HardwareIDCIM, modBus.DeviceFWVersionCimMajor,
                modBus.DeviceFWVersionCimMinor, modBus.DeviceFWVersionCimBuild);

            // A single cell holds all names joined by dashes, which keeps commas out of the CSV
            // row. An empty result from the decoder gives an empty string.
            faultsText = string.Join("-", faults);

            IEnumerable<string> gateDriveFaults = _decoder.DecodeGateDriveFaults(modBus.GateDriveFaultBits, modBus.HasActiveFaults, modBus.HardwareIDCIM, modBus.DeviceFWVersionCimMajor,
            modBus.DeviceFWVersionCimMinor, modBus.DeviceFWVersionCimBuild);

            gateDriveFaultText = string.Join("-", gateDriveFaults);

            IEnumerable<string> overTempFaults = _decoder.DecodeOverTempFaults(modBus.OverTempFaultBits, modBus.HasActiveFaults, modBus.HardwareIDCIM, modBus.DeviceFWVersionCimMajor,
            modBus.DeviceFWVersionCimMinor, modBus.DeviceFWVersionCimBuild);

            overtempFaultText = string.Join("-", overTempFaults);

            IEnumerable<string> commIOFaults = _decoder.DecodeCommIOFaults(modBus.CommIOFaultBits, modBus.HasActiveFaults, modBus.HardwareIDCIM, modBus.DeviceFWVersionCimMajor,
            modBus.DeviceFWVersionCimMinor, modBus.DeviceFWVersionCimBuild);

            commIOFaultText = string.Join("-", commIOFaults);

            // This is the commanded state, while the readback below is what the drive reports, so
            // a row can show Running requested and Stopped actual while the motor starts or trips.
            if (modBus.MotorRunEnable == true)
            {
                requestMotorState = "Running";
            }
            else
            {
                requestMotorState = "Stopped";
            }

            if (modBus.MotorEnableReadback == true)
            {
                resultMotorState = "Running";
            }
            else
            {
                resultMotorState = "Stopped";
            }

            // Each digital line is written as High or Low text rather than true/false, so log
            // columns read the same as the state file's 37xx and 38xx rows.
            if (modBus.DI1Value == true)
            {
                DI1Status = "High";
            }
            else
            {
                DI1Status = "Low";
            }

            if (modBus.DI2Value == true)
            {
                DI2Status = "High";
            }
            else
            {
                DI2Status = "Low";
            }

            if (modBus.DI3Value == true)
            {
                DI3Status = "High";
            }
            else
            {
                DI3Status = "Low";
            }

            if (modBus.DI4Value == true)
            {
                DI4Status = "High";
            }
            else
            {
                DI4Status = "Low";
            }

            if (modBus.DO1Value == true)
            {
                DO1Status = "High";
            }
            else
            {
                DO1Status = "Low";
            }

            if (modBus.DO2Value == true)
            {
                DO2Status = "High";
            }
            else
            {
                DO2Status = "Low";
            }

            // The column layout follows the hardware id, not the firmware check used for the
            // serial, so a device can have a Gen4-style serial yet a GEN2 row layout if the two
            // disagree.
            if ((modBus.HardwareIDCIM == Globals.GEN4CIMHardwareID) || (modBus.HardwareIDCIM == Globals.GEN4CIM15HPHardwareID) || (modBus.HardwareIDCIM == Globals.AFECIMHardwareID))
            {
                // With Internal_Use set, the GEN4 row passes 30 arguments, {0} to {29}: the times,
                // the four fault texts, torque, power, bus voltage, current, six temperatures,
                // eight motor and analog fields, and six digital states. string.Format throws
                // FormatException if the format names an index at or above the argument count.
                if (Globals.Internal_Use)
                {
                    Logger.Information(string.Format(lineFormatGEN4, UnixTime.ToString(), time.ToString(), faultsText, gateDriveFaultText, overtempFaultText, commIOFaultText, modBus.MotorTorque.ToString("f3"),
                            modBus.PowerOutput, modBus.BusVoltage.ToString("f1"), modBus.StatorCurrent.ToString("f2"),
                            modBus.Temperature2, modBus.Temperature3, modBus.Temperature4, modBus.Temperature5, modBus.Temperature7, modBus.Temperature14,
                            requestMotorState, resultMotorState, modBus.MotorDirection, modBus.MotorDirectionReadback, modBus.MotorSpeedSetting, modBus.MotorSpeedReadback, modBus.AI1Value.ToString("f1"), modBus.AO1Value.ToString("f1"),
                            DI1Status, DI2Status, DI3Status, DI4Status, DO1Status, DO2Status));
                }
                else
                {
                    // Without Internal_Use, the four electrical values are left out and the row
                    // passes 26 arguments, so lineFormatGEN4 must use only {0} to {25} and must
                    // not contain the torque, power, bus voltage and current columns.
                    Logger.Information(string.Format(lineFormatGEN4, UnixTime.ToString(), time.ToString(), faultsText, gateDriveFaultText, overtempFaultText, commIOFaultText, 
                            modBus.Temperature2, modBus.Temperature3, modBus.Temperature4, modBus.Temperature5, modBus.Temperature7, modBus.Temperature14,
                            requestMotorState, resultMotorState, modBus.MotorDirection, modBus.MotorDirectionReadback, modBus.MotorSpeedSetting, modBus.MotorSpeedReadback, modBus.AI1Value.ToString("f1"), modBus.AO1Value.ToString("f1"),
                            DI1Status, DI2Status, DI3Status, DI4Status, DO1Status, DO2Status));
                }
            }
            else
            {
                // GEN2 rows carry four temperature sensors (1, 5, 6 and 14) instead of six: 28
                // arguments with Internal_Use, {0} to {27}.
                if (Globals.Internal_Use)
                {
                    Logger.Information(string.Format(lineFormatGEN2, UnixTime.ToString(), time.ToString(), faultsText, gateDriveFaultText, overtempFaultText, commIOFaultText, modBus.MotorTorque.ToString("f3"),
                            modBus.PowerOutput, modBus.BusVoltage.ToString("f1"), modBus.StatorCurrent.ToString("f2"),
                            modBus.Temperature1, modBus.Temperature5, modBus.Temperature6, modBus.Temperature14,
                            requestMotorState, resultMotorState, modBus.MotorDirection, modBus.MotorDirectionReadback, modBus.MotorSpeedSetting, modBus.MotorSpeedReadback, modBus.AI1Value.ToString("f1"), modBus.AO1Value.ToString("f1"),
                            DI1Status, DI2Status, DI3Status, DI4Status, DO1Status, DO2Status));
                }
                else
                {
                    // Non-internal GEN2 rows pass 24 arguments, {0} to {23}.
                    Logger.Information(string.Format(lineFormatGEN2, UnixTime.ToString(), time.ToString(), faultsText, gateDriveFaultText, overtempFaultText, commIOFaultText,
                            modBus.Temperature1, modBus.Temperature5, modBus.Temperature6, modBus.Temperature14,
                            requestMotorState, resultMotorState, modBus.MotorDirection, modBus.MotorDirectionReadback, modBus.MotorSpeedSetting, modBus.MotorSpeedReadback, modBus.AI1Value.ToString("f1"), modBus.AO1Value.ToString("f1"),
                            DI1Status, DI2Status, DI3Status, DI4Status, DO1Status, DO2Status));
                }
            }
        }

        /// <summary>
        /// Writes one log entry per sample in the chart buffers under a "Graph" file name. Only the
        /// length of _time is read: it sets the number of rows, and every other array must be at
        /// least that long or the index throws. All rows of one call share the same human-readable
        /// time.
        /// </summary>
        public void SaveChart(float[] _dcVoltage, float[] _statorCurrent, float[] _powerOutput, float[] _torque, float[] _speed, float[] _statorTemperature, DateTime[] _time, string SerialNumber, 
            string lineChartFormat, ILogger chartLogger)
        {
            // Permanently replaces the instance's Logger, so later Log calls on this instance also
            // write through chartLogger, with whatever file context the switch below attaches.
            Logger = chartLogger;

            DateTime tim = DateTime.Now;            
            // Hardware id 0 is passed, so a new chart file gets FileHeaderGEN2 unless
            // Globals.GEN4CIMHardware is itself 0.
            SwitchToNewLogFileIfNeed("Graph", SerialNumber, tim, 0);
            for (int i = 0; i < _time.Length; i++)
            {
                double UnixTime;
                // Read again for every sample, so rows of one batch carry the write time, not the
                // time each sample was taken, and may differ only by milliseconds.
                UnixTime = DateTimeOffset.Now.ToUnixTimeMilliseconds() / 1000.0d;
                // Built from tim, which was captured once before the loop, so every row of the
                // batch shows the same local time.
                string time = tim.ToString() + " " + Abbreviation(TimeZone.CurrentTimeZone.StandardName.ToString());

                if(Globals.Internal_Use)
                {
                    // Internal format uses eight placeholders, {0} to {7}, in the header's order
                    // power, torque, speed, temperature, DC voltage and current after the two times.
                    Logger.Information(string.Format(lineChartFormat, UnixTime.ToString(), time.ToString(), _powerOutput[i].ToString(), _torque[i].ToString(), _speed[i].ToString(),
                             _statorTemperature[i].ToString(), _dcVoltage[i].ToString(), _statorCurrent[i].ToString()));
                }
                else
                {
                    // Only speed and stator temperature follow the two times here, so the
                    // non-internal chart format must stop at {3}.
                    Logger.Information(string.Format(lineChartFormat, UnixTime.ToString(), time.ToString(), _speed[i].ToString(), _statorTemperature[i].ToString()));
                }                
            }
        }

        /// <summary>
        /// Writes a complete snapshot of the device to a new CSV in path, named
        /// State_&lt;serial&gt;_&lt;time stamp&gt;_&lt;zone&gt;.csv. It does not touch the rolling
        /// logger: every block is added to one flat array where each three entries become one row
        /// of register, label and value. Blocks are included, dropped or switched between according
        /// to the CIM firmware checks, the hardware id and Internal_Use.
        /// </summary>
        public void SaveStateFile(IModBusRegisters modBus, string path)
        {
            // Two spaces stand in for an empty cell. Keeping a real entry in every slot is what
            // keeps the array length a multiple of three.
            string tab = "  ";
            DateTime tim = DateTime.Now;
            string deviceSerialMajor;

            // Check if CIM version is Gen 4 to interpret serial no.
            if (Compatibility.CheckCIMCompatibility(modBus.DeviceFWVersionCimMajor, modBus.DeviceFWVersionCimMinor,
                Globals.Gen4CIMMajor, Globals.Gen4CIMMinor, modBus.DeviceFWVersionCimBuild) == true) //Gen 4 Major Version
            {
                if (modBus.DeviceGEN4SerialNumber1 == "INVALID" || modBus.DeviceGEN4SerialNumber2 == "INVALID" || modBus.DeviceGEN4SerialNumber3 == "INVALID" ||
                    modBus.DeviceGEN4SerialNumber4 == "INVALID" || modBus.DeviceGEN4SerialNumber5 == "INVALID" || modBus.DeviceGEN4SerialNumber6 == "INVALID" ||
                    modBus.DeviceGEN4SerialNumber7 == "INVALID")
                {
                    deviceSerialMajor = "INVALID";
                }
                else
                {
                    deviceSerialMajor = modBus.DeviceGEN4SerialNumber1 + modBus.DeviceGEN4SerialNumber2 + modBus.DeviceGEN4SerialNumber3
                        + modBus.DeviceGEN4SerialNumber4 + modBus.DeviceGEN4SerialNumber5 + modBus.DeviceGEN4SerialNumber6 + modBus.DeviceGEN4SerialNumber7;
                }
            }
            else //Gen 2 Major Version
            {
                if (modBus.DeviceGEN2SerialNumber1 == "INVALID" || modBus.DeviceGEN2SerialNumber2 == "INVALID" ||
                    modBus.DeviceGEN2SerialNumber3 == "INVALID" || modBus.DeviceGEN2SerialNumber4 == "INVALID")
                {
                    deviceSerialMajor = "INVALID";
                }
                else
                {
                    deviceSerialMajor = modBus.DeviceGEN2SerialNumber1 + modBus.DeviceGEN2SerialNumber2 + modBus.DeviceGEN2SerialNumber3 + modBus.DeviceGEN2SerialNumber4;
                }
            }

            string time = tim.ToString() + " " + Abbreviation(TimeZone.CurrentTimeZone.StandardName.ToString());
            string CIMVersion, InverterVersion, AppVersion;
            uint faultBits = modBus.FaultBits;

            // The build number is shown only when it is non-zero and the firmware passes the
            // FailOver check. It is padded to five digits, so major 3, minor 2, build 45 gives
            // "3.2.00045", while build 0 gives "3.2".
            if (modBus.DeviceFWVersionInvBuild > 0 && (Compatibility.CheckCIMCompatibility(
                modBus.DeviceFWVersionCimMajor, modBus.DeviceFWVersionCimMinor,
                Globals.FailOverAddedCIMMajor, Globals.FailOverAddedCIMMinor, modBus.DeviceFWVersionCimBuild) == true)) 
            {
                InverterVersion = $"{modBus.DeviceFWVersionInvMajor}.{modBus.DeviceFWVersionInvMinor}." + 
                    PadZeroes(modBus.DeviceFWVersionInvBuild.ToString(), 5);
            }
            else
            {
                InverterVersion = $"{modBus.DeviceFWVersionInvMajor}.{modBus.DeviceFWVersionInvMinor}";
            }

            // Same rule as the inverter version, applied to the CIM's own build number.
            if (modBus.DeviceFWVersionCimBuild > 0 && (Compatibility.CheckCIMCompatibility(
                modBus.DeviceFWVersionCimMajor, modBus.DeviceFWVersionCimMinor,
                Globals.FailOverAddedCIMMajor, Globals.FailOverAddedCIMMinor, modBus.DeviceFWVersionCimBuild) == true))
            {
                CIMVersion = $"{modBus.DeviceFWVersionCimMajor}.{modBus.DeviceFWVersionCimMinor}." + 
                    PadZeroes(modBus.DeviceFWVersionCimBuild.ToString(), 5);
            }
            else
            {
                CIMVersion = $"{modBus.DeviceFWVersionCimMajor}.{modBus.DeviceFWVersionCimMinor}";
            }

            // Version of the program's entry assembly (what WPF's Application.ResourceAssembly
            // returns unless set), so the file records which build of this program produced it.
            AppVersion = System.Reflection.Assembly.GetEntryAssembly().GetName().Version.ToString();

            // Same adjustment as in Log, so the Fault Word row in the state file decodes
            // identically to the log line for the same registers.
            if (modBus.ParametersUpdate == 0 && (Compatibility.CheckCIMCompatibility(
                modBus.DeviceFWVersionCimMajor, modBus.DeviceFWVersionCimMinor,
                Globals.ERReg1AddedCIMMajor, Globals.ERReg1AddedCIMMinor, modBus.DeviceFWVersionCimBuild) == true))
            {
                faultBits += 0x10000;
            }

            IEnumerable<string> faults = _decoder.DecodeFaults(faultBits, modBus.HasActiveFaults | modBus.ParametersUpdate == 0, modBus.HardwareIDCIM, modBus.DeviceFWVersionCimMajor,
                modBus.DeviceFWVersionCimMinor, modBus.DeviceFWVersionCimBuild);

            string faultsText = string.Join("-", faults);

            IEnumerable<string> gateDriveFaults = _decoder.DecodeGateDriveFaults(modBus.GateDriveFaultBits, modBus.HasActiveFaults, modBus.HardwareIDCIM, modBus.DeviceFWVersionCimMajor,
            modBus.DeviceFWVersionCimMinor, modBus.DeviceFWVersionCimBuild);

            string gateDriveFaultText = string.Join("-", gateDriveFaults);

            IEnumerable<string> overTempFaults = _decoder.DecodeOverTempFaults(modBus.OverTempFaultBits, modBus.HasActiveFaults, modBus.HardwareIDCIM, modBus.DeviceFWVersionCimMajor,
            modBus.DeviceFWVersionCimMinor, modBus.DeviceFWVersionCimBuild);

            string overtempFaultText = string.Join("-", overTempFaults);

            IEnumerable<string> commIOFaults = _decoder.DecodeCommIOFaults(modBus.CommIOFaultBits, modBus.HasActiveFaults, modBus.HardwareIDCIM, modBus.DeviceFWVersionCimMajor,
            modBus.DeviceFWVersionCimMinor, modBus.DeviceFWVersionCimBuild);

            string commIOFaultText = string.Join("-", commIOFaults);

            // Only the readback state is kept here; the commanded run state that Log writes is not
            // part of the snapshot.
            string resultMotorState, DI1Status, DI2Status, DI3Status, DI4Status, DO1Status, DO2Status;

            if (modBus.MotorEnableReadback == true)
            {
                resultMotorState = "Running";
            }
            else
            {
                resultMotorState = "Stopped";
            }

            if (modBus.DI1Value == true)
            {
                DI1Status = "High";
            }
            else
            {
                DI1Status = "Low";
            }

            if (modBus.DI2Value == true)
            {
                DI2Status = "High";
            }
            else
            {
                DI2Status = "Low";
            }

            if (modBus.DI3Value == true)
            {
                DI3Status = "High";
            }
            else
            {
                DI3Status = "Low";
            }

            if (modBus.DI4Value == true)
            {
                DI4Status = "High";
            }
            else
            {
                DI4Status = "Low";
            }

            if (modBus.DO1Value == true)
            {
                DO1Status = "High";
            }
            else
            {
                DO1Status = "Low";
            }

            if (modBus.DO2Value == true)
            {
                DO2Status = "High";
            }
            else
            {
                DO2Status = "Low";
            }

            string slaveAddress, currentBaudRate, currentParity, deviceRatedSpeed, factorySettingsRevision;
            // Every setting that is translated through a table starts as "Unknown", and a register
            // value outside its table keeps that text instead of throwing.
            string AI1FunctionString = "Unknown", AI1TypeString = "Unknown", AO1FunctionString = "Unknown", AO1TypeString = "Unknown", DI1FunctionString = "Unknown", DI2FunctionString = "Unknown",
                DI3FunctionString = "Unknown", DI4FunctionString = "Unknown", DO1FunctionString = "Unknown", DO2FunctionString = "Unknown", SpeedLimitDirectionString = "Unknown", ControlOverrideString = "Unknown",
                SpeedInputSourceString = "Unknown", StartStopInputSourceString = "Unknown", DirectionInputSourceString = "Unknown", ClearFaultInputSourceString = "Unknown", 
                InterlockInputSourceString = "Unknown", OverrideInputSourceString = "Unknown", RTUBaudRateString = "Unknown", RTUParityString = "Unknown", FaultResetAttemptsString = "Unknown",
                MbMonEnableString = "Unknown", MbMonResumeString = "Unknown", MbMonSpeedString = "Unknown", MbMonStopString = "Unknown", MbMonTimeoutString = "Unknown";

            // Each table is indexed by the raw register value, so the order of entries must match
            // the device's numbering: AI1Function 0 is Speed and 1 is Sensor.
            string[] myListAnalogInFunction = new string[] { "Speed", "Sensor" };
            string[] myListAnalogInType = new string[] { "Voltage", "Current" };
            string[] myListAnalogOutFunction = new string[] { "Speed", "Torque", "Power", "Current", "Voltage (10V)" };
            string[] myListAnalogOutType = new string[] { "Voltage", "Current" };
            string[] myListBiState = new string[] { "None", "Run", "Direction", "Clear Fault", "Constant Speed", "Interlock", "SpeedOverride" };
            string[] myListBiStateDO = new string[] { "None", "Active", "Fault", "At Range", "Interlock", "Speed Override" };
            string[] myListSpeedDirection = new string[] { "Both", "CCW Only", "CW Only" };
            string[] myListControlOverride = new string[] { "Analog/Digital", "ModBus" };
            string[] myListSpeedIn = new string[] { "ModBus", "Analog", "DI1 & DI2", "DI2 & DI3", "DI3 & DI4" };
            string[] myListStateIn = new string[] { "ModBus", "DI1", "DI2", "DI3", "DI4" };
            // Same entries as myListStateIn except for the casing of its first entry; it serves
            // the interlock and override sources.
            string[] myListStateInInterlock = new string[] { "Modbus", "DI1", "DI2", "DI3", "DI4" };
            string[] myListSerialBaud = new string[] { "1200 bps", "2400 bps", "4800 bps", "9600 bps", "19200 bps", "38400 bps", "57600 bps", "76800 bps", "115200 bps" };
            string[] myListSerialParity = new string[] { "No Parity", "Even Parity", "Odd Parity" };
            string[] myListFaultResetAttempts = new string[] { "0 (stop on fault)", "1 per fault", "2 per fault", "3 per fault", "4 per fault", "5 per fault", "6 per fault", "7 per fault", "8 per fault", "9 per fault", "10 per fault", "99 (keep trying)" };
            string[] myListDisableEnable = new string[] { "Disable", "Enable" };
            string[] myListModbusMonResume = new string[] { "Disable", "Resume Previous Speed" };
            string[] myListModbusMonStop = new string[] { "Fail Over Speed", "Stop Motor" };

            // Each 16-bit word is written in hex, padded to four digits and split by a dash. For
            // example 0x1A2B gives "1A-2B", and 0x000A gives "000A" then "00-0A". Three words give
            // the usual six-byte form.
            string deviceMACAddress = PadZeroes(modBus.MACAddress1.ToString("X"), 4).Insert(2, "-") + "-" + PadZeroes(modBus.MACAddress2.ToString("X"), 4).Insert(2, "-")
                + "-" + PadZeroes(modBus.MACAddress3.ToString("X"), 4).Insert(2, "-");

            // Serial line settings apply only to the Modbus protocol. For any other protocol, all
            // three cells read "Not Used" instead of the stale current_ values.
            if (modBus.current_protocol == Protocol.ModBus)
            {
                slaveAddress = modBus.current_slaveAddress;
                currentBaudRate = modBus.current_baudRate;
                currentParity = modBus.current_parity;
            }
            else
            {
                string NotUsed = "Not Used";
                currentParity = NotUsed;
                currentBaudRate = NotUsed;
                slaveAddress = NotUsed;
            }

            // Negative and too-large values are both rejected before indexing. For example
            // AO1Function 4 gives "Voltage (10V)", while 5 leaves "Unknown".
            if (modBus.AI1Function >= 0 && modBus.AI1Function < myListAnalogInFunction.Length)
            {
                AI1FunctionString = myListAnalogInFunction[modBus.AI1Function];
            }
            if (modBus.AI1Type >= 0 && modBus.AI1Type < myListAnalogInType.Length)
            {
                AI1TypeString = myListAnalogInType[modBus.AI1Type];
            }
            if (modBus.AO1Function >= 0 && modBus.AO1Function < myListAnalogOutFunction.Length)
            {
                AO1FunctionString = myListAnalogOutFunction[modBus.AO1Function];
            }
            if (modBus.AO1Type >= 0 && modBus.AO1Type < myListAnalogOutType.Length)
            {
                AO1TypeString = myListAnalogOutType[modBus.AO1Type];
            }
            // All four inputs share myListBiState, so DI1Function 3 gives "Clear Fault" and 7 or
            // above gives "Unknown".
            if (modBus.DI1Function >= 0 && modBus.DI1Function < myListBiState.Length)
            {
                DI1FunctionString = myListBiState[modBus.DI1Function];
            }
            if (modBus.DI2Function >= 0 && modBus.DI2Function < myListBiState.Length)
            {
                DI2FunctionString = myListBiState[modBus.DI2Function];
            }
            if (modBus.DI3Function >= 0 && modBus.DI3Function < myListBiState.Length)
            {
                DI3FunctionString = myListBiState[modBus.DI3Function];
            }
            if (modBus.DI4Function >= 0 && modBus.DI4Function < myListBiState.Length)
            {
                DI4FunctionString = myListBiState[modBus.DI4Function];
            }
            // Outputs use their own shorter list, so an index valid for an input (6,
            // SpeedOverride) is "Unknown" for an output.
            if (modBus.DO1Function >= 0 && modBus.DO1Function < myListBiStateDO.Length)
            {
                DO1FunctionString = myListBiStateDO[modBus.DO1Function];
            }
            if (modBus.DO2Function >= 0 && modBus.DO2Function < myListBiStateDO.Length)
            {
                DO2FunctionString = myListBiStateDO[modBus.DO2Function];
            }
            if (modBus.LimitsDirectionAllowed >= 0 && modBus.LimitsDirectionAllowed < myListSpeedDirection.Length)
            {
                SpeedLimitDirectionString = myListSpeedDirection[modBus.LimitsDirectionAllowed];
            }
            if (modBus.ControlOverride >= 0 && modBus.ControlOverride < myListControlOverride.Length)
            {
                ControlOverrideString = myListControlOverride[modBus.ControlOverride];
            }
            if (modBus.SpeedInputSource >= 0 && modBus.SpeedInputSource < myListSpeedIn.Length)
            {
                SpeedInputSourceString = myListSpeedIn[modBus.SpeedInputSource];
            }
            if (modBus.StartStopInputSource >= 0 && modBus.StartStopInputSource < myListStateIn.Length)
            {
                StartStopInputSourceString = myListStateIn[modBus.StartStopInputSource];
            }
            if (modBus.DirectionInputSource >= 0 && modBus.DirectionInputSource < myListStateIn.Length)
            {
                DirectionInputSourceString = myListStateIn[modBus.DirectionInputSource];
            }
            if (modBus.ClearFaultInputSource >= 0 && modBus.ClearFaultInputSource < myListStateIn.Length)
            {
                ClearFaultInputSourceString = myListStateIn[modBus.ClearFaultInputSource];
            }
            // Rated speed, factory settings revision and interlock source all hinge on the
            // Interlock check. On firmware that fails it, the three read "Nonexistent", telling an
            // absent register apart from an out-of-range one.
            if (Compatibility.CheckCIMCompatibility(modBus.DeviceFWVersionCimMajor, modBus.DeviceFWVersionCimMinor,
                Globals.InterlockAddedCIMMajor, Globals.InterlockAddedCIMMinor, modBus.DeviceFWVersionCimBuild) == true)
            {
                deviceRatedSpeed = modBus.MotorRatedSpeed.ToString();
                factorySettingsRevision = modBus.FactorySettingsRevision.ToString();
                if (modBus.InterlockInputSource >= 0 && modBus.InterlockInputSource < myListStateInInterlock.Length)
                {
                    InterlockInputSourceString = myListStateInInterlock[modBus.InterlockInputSource];
                }
                else
                {
                    // Here an out-of-range value reads "Outside Bounds" rather than "Unknown", so
                    // the file has three distinct markers: unknown, outside bounds and
                    // nonexistent.
                    InterlockInputSourceString = "Outside Bounds";
                }
            }
            else
            {
                string Nonexistent = "Nonexistent";
                factorySettingsRevision = Nonexistent;
                deviceRatedSpeed = Nonexistent;
                InterlockInputSourceString = Nonexistent;
            }
            // The override source exists only when the Gen41 check passes; the same check later
            // adds the Override speed, Load Inertia and Analog Fail Over blocks.
            if (Compatibility.CheckCIMCompatibility(modBus.DeviceFWVersionCimMajor, modBus.DeviceFWVersionCimMinor,
                Globals.Gen41CIMMajor, Globals.Gen41CIMMinor, modBus.DeviceFWVersionCimBuild) == true)
            {
                if (modBus.OverrideInputSource >= 0 && modBus.OverrideInputSource < myListStateInInterlock.Length)
                {
                    OverrideInputSourceString = myListStateInInterlock[modBus.OverrideInputSource];
                }
                else
                {
                    OverrideInputSourceString = "Outside Bounds";
                }
            }
            else
            {
                OverrideInputSourceString = "Nonexistent";
            }
            // Baud rate is stored as an index, so register value 3 reads "9600 bps" and 8 reads
            // "115200 bps".
            if (modBus.RTUBaudRate >= 0 && modBus.RTUBaudRate < myListSerialBaud.Length)
            {
                RTUBaudRateString = myListSerialBaud[modBus.RTUBaudRate];
            }
            if (modBus.RTUParity >= 0 && modBus.RTUParity < myListSerialParity.Length)
            {
                RTUParityString = myListSerialParity[modBus.RTUParity];
            }
            // Indexes 0 to 10 are literal counts, while index 11 means unlimited retries, written
            // as "99 (keep trying)". Index 12 or above gives "Unknown".
            if (modBus.FaultResetAttempts >= 0 && modBus.FaultResetAttempts < myListFaultResetAttempts.Length)
            {
                FaultResetAttemptsString = myListFaultResetAttempts[modBus.FaultResetAttempts];
            }
            // Modbus fail-over settings are decoded only when the FailOver check passes. Timeout
            // and speed are copied as raw numbers, while the others go through tables.
            if (Compatibility.CheckCIMCompatibility(modBus.DeviceFWVersionCimMajor, modBus.DeviceFWVersionCimMinor,
                Globals.FailOverAddedCIMMajor, Globals.FailOverAddedCIMMinor, modBus.DeviceFWVersionCimBuild) == true)
            {
                if (modBus.MbMonEnable >= 0 && modBus.MbMonEnable < myListDisableEnable.Length)
                {
                    MbMonEnableString = myListDisableEnable[modBus.MbMonEnable];
                }
                if (modBus.MbMonStop >= 0 && modBus.MbMonStop < myListModbusMonStop.Length)
                {
                    MbMonStopString = myListModbusMonStop[modBus.MbMonStop];
                }
                if (modBus.MbMonResume >= 0 && modBus.MbMonResume < myListModbusMonResume.Length)
                {
                    MbMonResumeString = myListModbusMonResume[modBus.MbMonResume];
                }
                MbMonTimeoutString = modBus.MbMonTimeout.ToString();
                MbMonSpeedString = modBus.MbMonSpeed.ToString();
            }
            else
            {
                // All five are set to the same text in one chained assignment, so none of them
                // keeps "Unknown" on firmware without fail-over.
                MbMonSpeedString = MbMonResumeString = MbMonStopString = MbMonTimeoutString = MbMonEnableString = "Nonexistent";
            }

            // The layout relies on the entry count: each three entries are one row of register,
            // label and value. The single leading tab shifts "Motor Serial Number" into the label
            // column. A run of four tabs after a value gives one blank row plus an empty register
            // cell that starts the next heading row. Any block added must keep the count a
            // multiple of three and begin on a row boundary.
            string[] Header = new string[]
            {
                tab,
                /*Serial Number*/
                "Motor Serial Number", deviceSerialMajor.ToString(), tab, tab, tab, tab,
                /*Date and Time*/
                "Date Time (Local Time Zone)", time.ToString(), tab, tab, tab, tab,
                /*Firmware Versions*/
                "Firmware Versions", tab, tab,
                "CIM Version", "v" + CIMVersion.ToString(), tab,
                "Inverter Version", "v" + InverterVersion.ToString(), tab, tab, tab, tab,
                "Software Version", tab, tab,
                "Icon Version", "v" + AppVersion.ToString(), tab, tab, tab, tab,
                /*Connection Information*/
                 "Connection Information", tab, tab,
                "Protocol", modBus.current_protocol.ToString(), tab,
                "Address", modBus.current_address.ToString(), tab,
                "Slave Address", slaveAddress.ToString(), tab,
                "Baud Rate", currentBaudRate.ToString(), tab,
                "Parity", currentParity.ToString(), tab, tab, tab,
                /* EEPROM Register Data */
                "Reg", tab, tab, tab,
                /*------------------MOTOR INFORMATION----------------*/
                "Motor Information", tab,
                "7003", "Voltage (V)", modBus.DeviceVoltage.ToString(),
                "7022", "Rated Speed (RPM)", deviceRatedSpeed.ToString(), tab, tab, tab, tab,
                /*--------------RUN TIME INFORMATION---------------*/
                "Run Time Information", tab,
                "7101", "Drive Run Time (hr)", modBus.DeviceDriveRunTime.ToString(),
                "7102", "Motor Run Time (hr)", modBus.DeviceMotorRunTime.ToString(),
                "7103", "Consumed Power (MWh)", modBus.MotorMWh.ToString(), tab, tab, tab, tab,
                /*---------------FAULT LIST-----------------*/
                "Fault List", tab,
                "4011", "Fault Word", faultsText.ToString(),
                "4012", "Gate Drive Fault Word", gateDriveFaultText.ToString(),
                "4013", "Over Temp Fault Word", overtempFaultText.ToString(),
                "4014", "CommIO Fault Word", commIOFaultText.ToString()
            };

            // The electrical readbacks appear only for Internal_Use builds, matching the extra
            // columns Log writes in the same case.
            if (Globals.Internal_Use == true)
            {
                string[] Digital = new string[]
                {
                    tab, tab, tab, tab,
                    "Digital Readbacks", tab,
                    "3001", "DC Bus Voltage (V)", modBus.BusVoltage.ToString("f1"),
                    "3004", "Stator RMS Current (A)", modBus.StatorCurrent.ToString("f2"),
                    "3201", "Torque (Nm)", modBus.MotorTorque.ToString("f3"),
                    "3202", "Power Output (W)", modBus.PowerOutput.ToString()
                };
                Header = Header.Concat(Digital).ToArray();
            }

            // The sensor set follows the hardware id: GEN4 lists temperatures 2, 3, 4, 5, 7 and
            // 14, while GEN2 lists 1, 2, 5, 6 and 14. The same register number 3102 carries
            // different labels in the two layouts.
            if (modBus.HardwareIDCIM == Globals.GEN4CIMHardware)
            {
                string[] TemperatureGEN4 = new string[]
                {
                    tab, tab, tab, tab,
                    "Temperature Sensors", tab,
                    "3102", "Stator Avg Temp (degrees Celsius)", modBus.Temperature2.ToString(),
                    "3103", "Heat Sink Temp (degrees Celsius)", modBus.Temperature3.ToString(),
                    "3104", "Stator Therm 1 Temp (degrees Celsius)", modBus.Temperature4.ToString(),
                    "3105", "Inverter Board Temp (degrees Celsius)", modBus.Temperature5.ToString(),
                    "3107", "Stator Therm 2 (degrees Celsius)", modBus.Temperature7.ToString(),
                    "3114", "CIM Board Temp (degrees Celsius)", modBus.Temperature14.ToString()
                };
                Header = Header.Concat(TemperatureGEN4).ToArray();
            }
            else
            {
                string[] TemperatureGEN2 = new string[]
                {
                    tab, tab, tab, tab,
                    "Temperature Sensors", tab,
                    "3101", "Stator RTD Temp (degrees Celsius)", modBus.Temperature1.ToString(),
                    "3102", "Stator Calc Temp (degrees Celsius)", modBus.Temperature2.ToString(),
                    "3105", "Stator Inverter Board Temp (degrees Celsius)", modBus.Temperature5.ToString(),
                    "3106", "Heat Sink Temp (degrees Celsius)", modBus.Temperature6.ToString(),
                    "3114", "CIM Board Temp (degrees Celsius)", modBus.Temperature14.ToString()
                };
                Header = Header.Concat(TemperatureGEN2).ToArray();
            }

            // Always present, whatever the firmware or hardware. It ends on a value with no
            // trailing tabs, so the optional Override triple can follow directly in the same
            // section.
            string[] MotorState = new string[]
            {
                tab, tab, tab, tab,
                /*Motor State*/
                "Motor State", tab,
                "3301", "Motor Enable State", resultMotorState.ToString(),
                "3302", "Direction", modBus.MotorDirectionReadback.ToString(),
                "3303", "Speed (RPM)", modBus.MotorSpeedReadback.ToString(), tab, tab, tab, tab,
                /*Analog Inputs*/
                "Analog Inputs/Outputs Configuration", tab,
                "2001", "AI1 Function", AI1FunctionString.ToString(),
                "2002", "AI1 Minimum Setting (%)", modBus.AI1MinSetting.ToString("f1"),
                "2003", "AI1 Maximum Setting (%)", modBus.AI1MaxSetting.ToString("f1"),
                "2006", "AI1 Type", AI1TypeString.ToString(),
                "2301", "AO1 Function", AO1FunctionString.ToString(),
                "2005", "AO1 Type", AO1TypeString.ToString(), tab, tab, tab, tab,
                /*--------------ANALOG INPUTS AND OUTPUTS---------------*/
                "Analog Inputs/Outputs", tab,
                "3501", "AI1 Value (%)", modBus.AI1Value.ToString("f1"),
                "3601", "AO1 Value (%)", modBus.AO1Value.ToString("f1"), tab, tab, tab, tab,
                /*Digital Inputs*/
                "Digital Inputs/Outputs Configuration", tab,
                "2101", "DI1 Function", DI1FunctionString.ToString(),
                "2102", "DI2 Function", DI2FunctionString.ToString(),
                "2103", "DI3 Function", DI3FunctionString.ToString(),
                "2104", "DI4 Function", DI4FunctionString.ToString(),
                "2401", "DO1 Function", DO1FunctionString.ToString(),
                "2402", "DO2 Function", DO2FunctionString.ToString(), tab, tab, tab, tab,
                /*--------------DIGITAL INPUTS AND OUTPUTS---------------*/
                "Digital Inputs/Outputs", tab,
                "3701", "DI1 Value", DI1Status.ToString(),
                "3702", "DI2 Value", DI2Status.ToString(),
                "3703", "DI3 Value", DI3Status.ToString(),
                "3704", "DI4 Value", DI4Status.ToString(),
                "3801", "DO1 Value", DO1Status.ToString(),
                "3802", "DO2 Value", DO2Status.ToString(), tab, tab, tab, tab,
                /*Constant Speeds*/
                "Constant Speed Settings", tab,
                "2201", "Constant Speed 1 (RPM)", modBus.ConstantSpeed1.ToString(),
                "2202", "Constant Speed 2 (RPM)", modBus.ConstantSpeed2.ToString(),
                "2203", "Constant Speed 3 (RPM)", modBus.ConstantSpeed3.ToString(),
                "2204", "Constant Speed 4 (RPM)", modBus.ConstantSpeed4.ToString()
            };
            Header = Header.Concat(MotorState).ToArray();

            // One triple with no padding, so adding or dropping it leaves the alignment of later
            // rows intact.
            if (Compatibility.CheckCIMCompatibility(modBus.DeviceFWVersionCimMajor, modBus.DeviceFWVersionCimMinor,
                Globals.Gen41CIMMajor, Globals.Gen41CIMMinor, modBus.DeviceFWVersionCimBuild) == true)
            {
                string[] Override = new string[]
                {
                    /*Override Configuration*/
                    "2205", "Override Speed (RPM)", modBus.OverrideSpeed.ToString()
                };
                Header = Header.Concat(Override).ToArray();
            }

            string[] SpeedLimits = new string[]
            {
                tab, tab, tab, tab,
                /*Operating Limits*/
                "Operating Limits", tab,
                "1101", "Speed User Minimum (RPM)", modBus.LimitsSpeedUserMin.ToString(),
                "1102", "Speed User Maximum (RPM)", modBus.LimitsSpeedUserMax.ToString()
            };
            Header = Header.Concat(SpeedLimits).ToArray();

            // Motor-type speed limits are inserted before the model limits only when the
            // ModelSpeed check passes; the rows stay in the Operating Limits section either way.
            if (Compatibility.CheckCIMCompatibility(modBus.DeviceFWVersionCimMajor,
                modBus.DeviceFWVersionCimMinor, Globals.ModelSpeedAddedCIMMajor, Globals.ModelSpeedAddedCIMMinor, modBus.DeviceFWVersionCimBuild) == true)
            {
                string[] SpeedLimitsModel = new string[]
                {
                    "1114", "Speed Motor Type Minimum (RPM)", modBus.LimitsSpeedMotorTypeMin.ToString(),
                    "1115", "Speed Motor Type Maximum (RPM)", modBus.LimitsSpeedMotorTypeMax.ToString(),

                };
                Header = Header.Concat(SpeedLimitsModel).ToArray();
            }
            string[] SpeedLimitsModel2 = new string[]
            {
                "1103", "Speed Model Minimum (RPM)", modBus.LimitsSpeedModelMin.ToString(),
                "1104", "Speed Model Maximum (RPM)", modBus.LimitsSpeedModelMax.ToString(),
                "1105", "Acceleration Ramp Duration (sec)", modBus.LimitsAccelRampDuration.ToString(),
                "1106", "Deceleration Ramp Duration (sec)",  modBus.LimitsDecelRampDuration.ToString(),
                "1112", "Max Acceleration (RPM/s)", modBus.LimitsMaxAccelerationAllowed.ToString(),
                "1113", "Max Deceleration (RPM/s)", modBus.LimitsMaxDecelerationAllowed.ToString()
        };
            Header = Header.Concat(SpeedLimitsModel2).ToArray();

            // The min/max labels are used only for the GEN4 CIM hardware id. Any other id, the
            // GEN4 15 HP one included, gets the labels below.
            if (modBus.HardwareIDCIM == Globals.GEN4CIMHardwareID)
            {
                string[] SkipSpeedRanges = new string[]
               {
                    "1107", "Skip Speed 1 Minimum (RPM)", modBus.LimitsSkipSpeed1Min.ToString(),
                    "1108", "Skip Speed 1 Maximum (RPM)", modBus.LimitsSkipSpeed1Max.ToString(),
                    "1109", "Skip Speed 2 Minimum (RPM)", modBus.LimitsSkipSpeed2Min.ToString(),
                    "1110", "Skip Speed 2 Maximum (RPM)", modBus.LimitsSkipSpeed2Max.ToString()
               };
                Header = Header.Concat(SkipSpeedRanges).ToArray();
            }
            else
            {
                // The same four limit properties are relabeled rather than read from different
                // registers: Skip1Min, Skip1Max and Skip2Min are shown as three skip speeds, and
                // Skip2Max as the bandwidth.
                string[] SkipSpeedsAndBandwidth = new string[]
                {
                    "1107", "Skip Speed 1 (RPM)", modBus.LimitsSkipSpeed1Min.ToString(),
                    "1108", "Skip Speed 2 (RPM)", modBus.LimitsSkipSpeed1Max.ToString(),
                    "1109", "Skip Speed 3 (RPM)", modBus.LimitsSkipSpeed2Min.ToString(),
                    "1110", "Skip Speed Bandwidth (RPM)", modBus.LimitsSkipSpeed2Max.ToString()
                };
                Header = Header.Concat(SkipSpeedsAndBandwidth).ToArray();
            }

            if (Compatibility.CheckCIMCompatibility(modBus.DeviceFWVersionCimMajor, modBus.DeviceFWVersionCimMinor,
                Globals.Gen41CIMMajor, Globals.Gen41CIMMinor, modBus.DeviceFWVersionCimBuild) == true)
            {
                string[] LoadInertia = new string[]
                {
                    /*Load Inertia(Gen 4.1)*/
                    "1116", "Load Inertia", modBus.LimitsLoadInertia.ToString()
                };
                Header = Header.Concat(LoadInertia).ToArray();
            }

            // The trailing comma inside the initializer adds no entry, so the array ends on the
            // Override Input Source value and keeps the count a multiple of three.
            string[] OperatingType = new string[]
            {
                "1111", "Direction Allowed", SpeedLimitDirectionString.ToString(),
                "7002", "Motor Max Current (A)", modBus.DeviceMaxCurrent.ToString(), tab, tab, tab, tab,
                /*Operating Type*/
                "Operating Type", tab,
                "1201", "Control Mode", ControlOverrideString.ToString(),
                "1202", "Speed Input Source", SpeedInputSourceString.ToString(),
                "1203", "Start/Stop Input Source", StartStopInputSourceString.ToString(),
                "1204", "Direction Input Source", DirectionInputSourceString.ToString(),
                "1205", "Clear Fault Input Source", ClearFaultInputSourceString.ToString(),
                "1209", "Interlock Input Source", InterlockInputSourceString.ToString(),
                "1210", "Override Input Source", OverrideInputSourceString.ToString(),
            };
            Header = Header.Concat(OperatingType).ToArray();

            string[] Communications = new string[]
            {
                tab, tab, tab, tab,
                /*Communications and I/O*/
                "Communication Settings", tab,
                "8601", "RTU Slave Address (1-247)", modBus.RTUSlaveAddr.ToString(),
                "8602", "RTU Baud Rate (bit/s)", RTUBaudRateString.ToString(),
                "8603", "RTU Parity", RTUParityString.ToString(),
                "8607", "IoT Update Rate (sec)",modBus.IOTUpdateRate.ToString(), tab, tab, tab, tab,
                "Fault Reset", tab,
                "1301", "Number of Attempts", FaultResetAttemptsString.ToString(),
                "1302", "Reset Delay (sec)", modBus.FaultResetDelay.ToString(), tab, tab, tab, tab,
                /*Modbus Fail Over*/
                "Modbus Fail Over Settings", tab,
                "8611", "Modbus Monitor Enable", MbMonEnableString.ToString(),
                "8612", "Modbus Monitor Timeout (sec)", MbMonTimeoutString.ToString(),
                "8613", "Modbus Monitor Stop", MbMonStopString.ToString(),
                "8614", "Modbus Monitor Resume", MbMonResumeString.ToString(),
                "8615", "Modbus Monitor Speed (RPM)", MbMonSpeedString.ToString(), tab, tab, tab
            };
            Header = Header.Concat(Communications).ToArray();
           
            // Begins with a single tab because Communications already ended with a blank row. If
            // this block is skipped, the Motor Model block's own leading tab still starts a proper
            // heading row.
            if (Compatibility.CheckCIMCompatibility(modBus.DeviceFWVersionCimMajor, modBus.DeviceFWVersionCimMinor,
                Globals.Gen41CIMMajor, Globals.Gen41CIMMinor, modBus.DeviceFWVersionCimBuild) == true)
            {
                string[] AnalogFailOver = new string[]
                {
                    tab,
                    /*AnalogFailOver*/
                    "Analog Fail Over Settings", tab,
                    "2010", "Analog Input Open Maximum (%)", modBus.AI1OpenMax.ToString("f1"),
                    "2011", "Analog Input Open Speed (RPM)", modBus.AI1OpenSpeed.ToString(),
                    "2012", "Analog Input Stop Minimum (%)", modBus.AI1StopMinSetting.ToString("f1"),
                    "2013", "Analog Input Stop Maximum (%)", modBus.AI1StopMaxSetting.ToString("f1"), tab, tab, tab
                };
                Header = Header.Concat(AnalogFailOver).ToArray();
            }

            // Model details that are decoded from packed numbers exist only on GEN4 hardware; GEN2
            // shows just the raw model number and motor type.
            if (modBus.HardwareIDCIM == Globals.GEN4CIMHardware)
            {
                // The stator type is padded to five digits and split three and two after a fixed
                // prefix. For example 345 becomes "00345", shown as the prefix, "003", "-45". A
                // value longer than five digits is not padded, and only its first five characters
                // are used.
                string deviceStatorTypeStr = PadZeroes(modBus.DeviceStatorType.ToString(), 5);
                string deviceStatorTypeFull = "PCB500" + deviceStatorTypeStr.Substring(0, 3) + "-" + deviceStatorTypeStr.Substring(3, 2);

                // Horsepower is packed as four digits with two implied decimals. For example 750
                // becomes "0750": the leading zero is dropped to give "7", and the "50" remainder
                // gives "7.50". 1500 gives "15", since a remainder of "00" is not shown.
                string deviceInstalledHP = PadZeroes(modBus.DeviceHorsepower.ToString(), 4);
                string deviceInstalledHPFull;
                if (deviceInstalledHP.Substring(0, 1) == "0")
                {
                    deviceInstalledHPFull = deviceInstalledHP.Substring(1, 1);
                }
                else
                {
                    deviceInstalledHPFull = deviceInstalledHP.Substring(0, 2);
                }
                if (deviceInstalledHP.Substring(2, 2) != "00")
                {
                    deviceInstalledHPFull = deviceInstalledHPFull + "." + deviceInstalledHP.Substring(2, 2);
                }

                // Only the first character of the model number is used as the generation digit.
                // The string becomes, for example, "7.50HP-GEN 4" when the model number starts
                // with 4.
                string deviceVFDHPFull = deviceInstalledHPFull + "HP-GEN " + modBus.DeviceModelNumber.ToString().Substring(0, 1);

                // The frame size is padded to three digits and only its first two go into the
                // catalog number. For example frame 56, 750 HP, 1800 RPM and 460 V give the prefix
                // followed by "05-0750-1800-460".
                string deviceFrameSizeStr = PadZeroes(modBus.DeviceFrameSize.ToString(), 3);
                string deviceCatalogNo = "AE" + deviceFrameSizeStr.Substring(0, 2) + "-" + PadZeroes(modBus.DeviceHorsepower.ToString(), 4) + "-"
                    + PadZeroes(modBus.MotorRatedSpeed.ToString(), 4) + "-" + modBus.DeviceVoltage.ToString();

                string[] MotorModelGen4 = new string[]
                {
                    tab,
                    /*Motor Model*/
                    "Motor Model Parameters", tab,
                    "7021", "Motor Model", modBus.DeviceModelNumber.ToString(),
                    "7040", "VFD", deviceVFDHPFull,
                    "7043", "Frame Size", deviceFrameSizeStr,
                    "7044", "Stator", deviceStatorTypeFull, tab, tab, tab, tab,
                    /*Motor Type*/
                    "Motor Type Parameters", tab,
                    "7035", "Motor Type", modBus.MotorType.ToString(), tab,
                    "Catalog Number", deviceCatalogNo
                };
                Header = Header.Concat(MotorModelGen4).ToArray();
            }
            else
            {
                string[] MotorModelGen2 = new string[]
                {
                    tab,
                    /*Motor Model*/
                    "Motor Model Parameters", tab,
                    "7021", "Motor Model", modBus.DeviceModelNumber.ToString(), tab, tab, tab, tab,
                    /*Motor Type*/
                    "Motor Type Parameters", tab,
                    "7035", "Motor Type", modBus.MotorType.ToString()
                };
                Header = Header.Concat(MotorModelGen2).ToArray();
            }

            // Always added at the end of the non-restricted part. Parameter Table Version and MAC
            // Address have no register number, so their first cell is a tab.
            string[] Debug = new string[]
            {
                tab, tab, tab, tab,
                /*Debug Information*/
                "Extra Debug Information", tab, tab,
                "Parameter Table Version", modBus.DeviceParameterTableVersion.ToString(), tab,
                "MAC Address", deviceMACAddress.ToString(),
                "8857", "Factory Settings Revision", factorySettingsRevision.ToString(),
                "7036", "Hardware ID Word", modBus.HardwareIDWord.ToString(),
                "7039", "Hardware ID Inverter", modBus.HardwareIDINV.ToString(),
                "7040", "Hardware ID VFD", modBus.HardwareIDVFD.ToString(),
                "7041", "Hardware ID CIM", modBus.HardwareIDCIM.ToString(),
                "4021", "Warning Bits", modBus.WarningBits.ToString()
            };
            Header = Header.Concat(Debug).ToArray();

            // Everything from here is written only for Internal_Use builds. Most values depend on
            // further firmware checks and stay "Nonexistent" when their check fails.
            if (Globals.Internal_Use == true)
            {
                string Nonexistent = "Nonexistent";
                string enableFoldbackInputSourceString, enableOnlineStatorResistanceCalcString, enableForceAngleString, enableFlyingStartString;
                // These defaults mark registers the connected firmware does not have. Each later
                // firmware check overwrites only its own group, so one older device can show a mix
                // of real values and "Nonexistent".
                string enableDcBusCompString = Nonexistent, testMaskFaultsString = Nonexistent, enableDataLogString = Nonexistent, enableFieldWeakeningString = Nonexistent,
                    parametersUpdateString = Nonexistent, motorROHMString = Nonexistent, motorLqString = Nonexistent, motorRatedFluxString = Nonexistent,
                    motorPolePairsString = Nonexistent, motorRatedVoltageString = Nonexistent, motorRatedSpeedString = Nonexistent, motorRatedCurrentString = Nonexistent,
                    gateDriversReadyString = Nonexistent, inverterSpeedSetPointString = Nonexistent, enableStateString = Nonexistent, motorInertiaString = Nonexistent,
                    motorFullScaleFrequencyString = Nonexistent, iqFullScaleCurrentString = Nonexistent, adcFullScaleCurrentString = Nonexistent, iqFullScaleVoltageString = Nonexistent,
                    adcFullScaleVoltageString = Nonexistent, iqFullScaleDcCurrentString = Nonexistent, adcFullScaleDcCurrentString = Nonexistent, overVoltageSetPointString = Nonexistent,
                    underVoltageSetPointString = Nonexistent, faultCurrentLimitString = Nonexistent, warnCurrentLimitString = Nonexistent, faultDCCurrentLimitString = Nonexistent,
                    warnDCCurrentLimitString = Nonexistent, motorParamsUpdatedString = Nonexistent, piBandwidthString = Nonexistent, setOverModulationString = Nonexistent,
                    deadBandString = Nonexistent, watchdogInterruptCountString = Nonexistent, factorySettingsStateString = Nonexistent, piLoopDeltaString = Nonexistent;

                // These four enable flags are read on every firmware and fall back to "Unknown"
                // rather than "Nonexistent", because no firmware check guards them.
                if (modBus.EnableFoldbackInputSource >= 0 && modBus.EnableFoldbackInputSource < myListDisableEnable.Length)
                {
                    enableFoldbackInputSourceString = myListDisableEnable[modBus.EnableFoldbackInputSource];
                }
                else
                {
                    enableFoldbackInputSourceString = "Unknown";
                }
                if (modBus.EnableOnlineStatorResistanceCalc >= 0 && modBus.EnableOnlineStatorResistanceCalc < myListDisableEnable.Length)
                {
                    enableOnlineStatorResistanceCalcString = myListDisableEnable[modBus.EnableOnlineStatorResistanceCalc];
                }
                else
                {
                    enableOnlineStatorResistanceCalcString = "Unknown";
                }
                if (modBus.EnableForceAngle >= 0 && modBus.EnableForceAngle < myListDisableEnable.Length)
                {
                    enableForceAngleString = myListDisableEnable[modBus.EnableForceAngle];
                }
                else
                {
                    enableForceAngleString = "Unknown";
                }
                if (modBus.EnableFlyingStart >= 0 && modBus.EnableFlyingStart < myListDisableEnable.Length)
                {
                    enableFlyingStartString = myListDisableEnable[modBus.EnableFlyingStart];
                }
                else
                {
                    enableFlyingStartString = "Unknown";
                }
                // The ERReg1 group covers the DC bus compensation flag and the motor model
                // constants. Rated speed here comes from RatedSpeed, which is a different property
                // from the MotorRatedSpeed shown in the Motor Information section.
                if (Compatibility.CheckCIMCompatibility(modBus.DeviceFWVersionCimMajor, modBus.DeviceFWVersionCimMinor,
                    Globals.ERReg1AddedCIMMajor, Globals.ERReg1AddedCIMMinor, modBus.DeviceFWVersionCimBuild) == true)
                {
                    parametersUpdateString = modBus.ParametersUpdate.ToString();
                    if (modBus.EnableDcBusComp >= 0 && modBus.EnableDcBusComp < myListDisableEnable.Length)
                    {
                        enableDcBusCompString = myListDisableEnable[modBus.EnableDcBusComp];
                    }
                    else
                    {
                        enableDcBusCompString = "Unknown";
                    }
                    motorROHMString = modBus.MotorROHM.ToString();
                    motorLqString = modBus.MotorLq.ToString();
                    motorRatedFluxString = modBus.MotorRatedFlux.ToString();
                    motorPolePairsString = modBus.MotorPolePairs.ToString();
                    motorRatedVoltageString = modBus.MotorRatedVoltage.ToString();
                    motorRatedSpeedString = modBus.RatedSpeed.ToString();
                    motorRatedCurrentString = modBus.MotorRatedCurrent.ToString();
                }
                // The ERReg2 group copies raw numbers only, so nothing here can read "Unknown".
                if (Compatibility.CheckCIMCompatibility(modBus.DeviceFWVersionCimMajor, modBus.DeviceFWVersionCimMinor,
                    Globals.ERReg2AddedCIMMajor, Globals.ERReg2AddedCIMMinor, modBus.DeviceFWVersionCimBuild) == true)
                {
                    gateDriversReadyString = modBus.GateDriversReady.ToString();
                    inverterSpeedSetPointString = modBus.InverterSpeedSetPoint.ToString();
                    enableStateString = modBus.EnableState.ToString();
                    motorInertiaString = modBus.MotorInertia.ToString();
                    motorFullScaleFrequencyString = modBus.MotorFullScaleFrequencyHz.ToString();
                    iqFullScaleCurrentString = modBus.IQFullScaleCurrent.ToString();
                    adcFullScaleCurrentString = modBus.ADCFullScaleCurrent.ToString();
                    iqFullScaleVoltageString = modBus.IQFullScaleVoltage.ToString();
                    adcFullScaleVoltageString = modBus.ADCFullScaleVoltage.ToString();
                    iqFullScaleDcCurrentString = modBus.IQFullScaleDcCurrent.ToString();
                    adcFullScaleDcCurrentString = modBus.ADCFullScaleDcCurrent.ToString();
                    overVoltageSetPointString = modBus.OverVoltageSetPoint.ToString();
                    underVoltageSetPointString = modBus.UnderVoltageSetPoint.ToString();
                    faultCurrentLimitString = modBus.FaultCurrentLimit.ToString();
                    warnCurrentLimitString = modBus.WarnCurrentLimit.ToString();
                    faultDCCurrentLimitString = modBus.FaultDcCurrentLimit.ToString();
                    warnDCCurrentLimitString = modBus.WarnDcCurrentLimit.ToString();
                    motorParamsUpdatedString = modBus.MotorParamsUpdated.ToString();
                }
                // The ERReg3 group mixes table-mapped flags, which may read "Unknown", with raw
                // values such as bandwidth, overmodulation, deadband and the watchdog count.
                if (Compatibility.CheckCIMCompatibility(modBus.DeviceFWVersionCimMajor, modBus.DeviceFWVersionCimMinor,
                    Globals.ERReg3AddedCIMMajor, Globals.ERReg3AddedCIMMinor, modBus.DeviceFWVersionCimBuild) == true)
                {
                    if (modBus.TestMaskFaults >= 0 && modBus.TestMaskFaults < myListDisableEnable.Length)
                    {
                        testMaskFaultsString = myListDisableEnable[modBus.TestMaskFaults];
                    }
                    else
                    {
                        testMaskFaultsString = "Unknown";
                    }
                    if (modBus.EnableDataLog >= 0 && modBus.EnableDataLog < myListDisableEnable.Length)
                    {
                        enableDataLogString = myListDisableEnable[modBus.EnableDataLog];
                    }
                    else
                    {
                        enableDataLogString = "Unknown";
                    }
                    piBandwidthString = modBus.PiBandwidth.ToString();
                    if (modBus.EnableFieldWeakening >= 0 && modBus.EnableFieldWeakening < myListDisableEnable.Length)
                    {
                        enableFieldWeakeningString = myListDisableEnable[modBus.EnableFieldWeakening];
                    }
                    else
                    {
                        enableFieldWeakeningString = "Unknown";
                    }
                    setOverModulationString = modBus.SetOverModulation.ToString();
                    deadBandString = modBus.DeadBandns.ToString();
                    watchdogInterruptCountString = modBus.WatchdogInterruptCount.ToString();
                }
                // The factory settings state has its own firmware check, separate from the ERReg
                // groups.
                if (Compatibility.CheckCIMCompatibility(modBus.DeviceFWVersionCimMajor, modBus.DeviceFWVersionCimMinor,
                    Globals.InvFactorySettingsStateAddedCIMMajor, Globals.InvFactorySettingsStateAddedCIMMinor, modBus.DeviceFWVersionCimBuild) == true)
                {
                    factorySettingsStateString = modBus.InverterFactorySettingsState.ToString();
                }
                // The PI loop delta is shown in the row labeled 8858, and it hinges on the
                // Interlock check rather than on an ERReg check.
                if (Compatibility.CheckCIMCompatibility(modBus.DeviceFWVersionCimMajor, modBus.DeviceFWVersionCimMinor,
                    Globals.InterlockAddedCIMMajor, Globals.InterlockAddedCIMMinor, modBus.DeviceFWVersionCimBuild) == true)
                {
                    piLoopDeltaString = modBus.PILoopDelta.ToString();
                }
                string[] EngineeringRestricted = new string[]
                {
                tab, tab, tab, tab,
                /*Engineering Restriced*/
                "Engineering Restricted", tab, tab,
                /*Security Information*/
                "Security Information", tab,
                "8801", "Engineering Password", modBus.EngineeringPassword.ToString(), tab, tab, tab, tab,
                /*Enable Disable Settings*/
                "Enable/Disable Settings", tab,
                "8803", "Enable Online Stator Resistance Calculation", enableOnlineStatorResistanceCalcString.ToString(),
                "8805", "Enable Force Angle", enableForceAngleString.ToString(),
                "8806", "Enable Flying Start", enableFlyingStartString.ToString(),
                "8828", "Enable DC Bus Comp", enableDcBusCompString.ToString(),
                "8851", "Test Mask Faults", testMaskFaultsString.ToString(),
                "8852", "Enable Data Log", enableDataLogString.ToString(),
                "8854", "Enable Field Weakening", enableFieldWeakeningString.ToString(), tab, tab, tab, tab,
                /*Operation Type*/
                "Operation Type", tab,
                "1208", "Enable Foldback Input Source", enableFoldbackInputSourceString.ToString(), tab, tab, tab, tab,
                /*Motor Settings*/
                "Motor Settings", tab,
                "8823", "PMW Switching Frequency Set Point (kHz)", modBus.PMWSwFreqSetPoint.ToString(),
                "8824", "SVPWM Angle (degrees)", modBus.SVPWMAngle.ToString(),
                "8829", "Motor ROHM (Ohm)", motorROHMString.ToString(),
                "8830", "Motor Lq (H)", motorLqString.ToString(),
                "8831", "Motor Rated Flux (Vpln/Hz)", motorRatedFluxString.ToString(),
                "8832", "Motor Pole Pairs", motorPolePairsString.ToString(),
                "8833", "Motor Rated Voltage (V)", motorRatedVoltageString.ToString(),
                "8834", "Motor Rated Speed (RPM)", motorRatedSpeedString.ToString(),
                "8835", "Motor Rated Current (A)", motorRatedCurrentString.ToString(),
                "8836", "Motor Inertia (kg/m^3)", motorInertiaString.ToString(), tab, tab, tab, tab,
                /*Speed*/
                "Limit Settings", tab,
                "8844", "OverVoltage Set Point (V)", overVoltageSetPointString.ToString(),
                "8845", "UnderVoltage Set Point (V)", underVoltageSetPointString.ToString(),
                "8846", "Fault Current Limit (A)", faultCurrentLimitString.ToString(),
                "8847", "Warning Current Limit (A)", warnCurrentLimitString.ToString(),
                "8848", "Fault DC Current Limit (A)", faultDCCurrentLimitString.ToString(),
                "8849", "Warning DC Current Limit (A)", warnDCCurrentLimitString.ToString()
                };
                Header = Header.Concat(EngineeringRestricted).ToArray();

                // These four rows are added only when the Gen4 firmware check passes, and they go
                // directly below the warning DC current limit in Limit Settings.
                if (Compatibility.CheckCIMCompatibility(modBus.DeviceFWVersionCimMajor, modBus.DeviceFWVersionCimMinor,
                    Globals.Gen4CIMMajor, Globals.Gen4CIMMinor, modBus.DeviceFWVersionCimBuild) == true)
                {
                    string voltageFeedbackOffsetString = modBus.VoltageFeedbackOffset.ToString();
                    string startUpCurrentValueString = modBus.StartUpCurrentValue.ToString();
                    string HWOvercurrentTripLimitString = modBus.HWOvercurrentTripLimit.ToString();
                    string DCBusVoltageOffsetString = modBus.DCBusVoltageOffset.ToString();

                    string[] Overcurrent = new string[]
                    {
                    "8859", "Voltage Feedback Offset (V)", voltageFeedbackOffsetString.ToString(),
                    "8860", "StartUp Current Value (A)", startUpCurrentValueString.ToString(),
                    "8861", "HW Overcurrent Trip Limit (A)", HWOvercurrentTripLimitString.ToString(),
                    "8862", "DC Bus Voltage Offset (V)", DCBusVoltageOffsetString.ToString()
                    };
                    Header = Header.Concat(Overcurrent).ToArray();
                }

                // The heading is written on its own, so the optional RTD row and the fixed limits
                // that follow both fall under it.
                string[] Temperature = new string[]
                {
                    tab, tab, tab, tab,
                    "Temperature Settings", tab
                };
                Header = Header.Concat(Temperature).ToArray();

                if (Compatibility.CheckCIMCompatibility(modBus.DeviceFWVersionCimMajor, modBus.DeviceFWVersionCimMinor,
                    Globals.Gen4RTDCIMMajor, Globals.Gen4RTDCIMMinor, modBus.DeviceFWVersionCimBuild) == true)
                {
                    string useRTDTempSensorString;
                    // Any non-zero register value counts as Enable, unlike the table-mapped flags,
                    // which turn out-of-range values into "Unknown".
                    if (modBus.UseRTDTempSensor == 0)
                    {
                        useRTDTempSensorString = "Disable";
                    }
                    else
                    {
                        useRTDTempSensorString = "Enable";
                    }

                    string[] TemperatureGen4 = new string[]
                    {
                    "8863", "Use RTD Temperature Sensor", useRTDTempSensorString.ToString()
                    };
                    Header = Header.Concat(TemperatureGen4).ToArray();
                }

                // Not guarded by any firmware check, so on older devices these registers are read
                // and written as whatever values they hold. The block ends on a value, which
                // completes the last row.
                string[] Temperature0 = new string[]
                {
                    /*Temperature Settings*/
                    "4032", "Thermistor 1 Temperature Fault Limit (degrees Celsius)", modBus.Therm1TempFaultLimit.ToString(),
                    "4033", "Thermistor 2 Temperature Fault Limit (degrees Celsius)", modBus.Therm2TempFaultLimit.ToString(),
                    "4034", "Thermistor 3 Temperature Fault Limit (degrees Celsius)", modBus.Therm3TempFaultLimit.ToString(),
                    "4038", "RTD Stator Temperature Fault Limit (degrees Celsius)", modBus.StatorRTDTempFaultLimit.ToString(),
                    "4039", "Stator Phase Temperature Fault Limit (degrees Celsius)", modBus.StatorPhaseTempFaultLimit.ToString(),
                    "4040", "Board Temperature Fault Limit (degrees Celsius)", modBus.BoardTempFaultLimit.ToString(),
                    "4041", "Thermistor 1 Temperature Warning Limit (degrees Celsius)", modBus.Therm1TempWarningLimit.ToString(),
                    "4042", "Thermistor 2 Temperature Warning Limit (degrees Celsius)", modBus.Therm2TempWarningLimit.ToString(),
                    "4043", "Thermistor 3 Temperature Warning Limit (degrees Celsius)", modBus.Therm3TempWarningLimit.ToString(),
                    "4047", "RTD Stator Temperature Warning Limit (degrees Celsius)", modBus.StatorRTDTempWarningLimit.ToString(),
                    "4048", "Stator Phase Temperature Warning Limit (degrees Celsius)", modBus.StatorPhaseTempWarningLimit.ToString(),
                    "4049", "Board Temperature Warning Limit (degrees Celsius)", modBus.BoardTempWarningLimit.ToString(), tab, tab, tab, tab,
                    /*Terminal Settings*/
                    "Terminal Settings", tab,
                    "2004", "AI1 Filter (S)", modBus.AI1Filter.ToString("f1"),
                    "2302", "AO1 Scaling Minimum Setting (%)", modBus.AO1MinSetting.ToString("f1"),
                    "2303", "AO1 Scaling Maximum Setting (%)", modBus.AO1MaxSetting.ToString("f1"), tab, tab, tab, tab,
                    /*PI Loop*/
                    "PI Loop Settings", tab,
                    "8816", "PI Constant Kp for Speed Loop", modBus.PIConstKpForSpeedLoop.ToString(),
                    "8817", "PI Constant Ki for Speed Loop", modBus.PIConstKiForSpeedLoop.ToString(),
                    "8818", "PI Constant Kp for Current Loop", modBus.PIConstKpForCurrentLoop.ToString(),
                    "8819", "PI Constant Ki for Current Loop", modBus.PIConstKiForCurrentLoop.ToString(),
                    "8853", "PI Bandwidth", piBandwidthString.ToString(),
                    "8855", "Set Overmodulation", setOverModulationString.ToString(),
                    "8856", "Deadband (ns)", deadBandString.ToString(),
                    "8858", "PI Loop Delta", piLoopDeltaString.ToString(), tab, tab, tab, tab,
                    /*Full Scale Settings*/
                    "Full Scale Settings", tab,
                    "8837", "Motor Full scale Frequency (Hz)", motorFullScaleFrequencyString.ToString(),
                    "8838", "IQ Full Scale Current (A)", iqFullScaleCurrentString.ToString(),
                    "8839", "ADC Full Scale Current (A)", adcFullScaleCurrentString.ToString(),
                    "8840", "IQ Full Scale Voltage (V)", iqFullScaleVoltageString.ToString(),
                    "8841", "ADC Full Scale Voltage (V)", adcFullScaleVoltageString.ToString(),
                    "8842", "IQ Full Scale DC Current (A)", iqFullScaleDcCurrentString.ToString(),
                    "8843", "ADC Full Scale DC Current (A)", adcFullScaleDcCurrentString.ToString(), tab, tab, tab, tab,
                    /*Counters*/
                    "Counters",tab,
                    "8608", "Inverter Error Count", modBus.InverterErrorCount.ToString(),
                    "8901", "Inverter CRC Error Count", modBus.InvCrcErrCnt.ToString(),
                    "8902", "CIM CRC Error Count", modBus.CimCrcErrCnt.ToString(),
                    "9002", "Watchdog Interrupt Count", watchdogInterruptCountString.ToString(),
                    "8908", "Modbus Monitor Count", modBus.MbMonCnt.ToString(), tab, tab, tab, tab,
                    /*CRC*/
                    "CRC - Information", tab,
                    "8903", "CRC Address", modBus.CrcAddr.ToString(),
                    "8904", "CRC Inverter", modBus.CrcInv.ToString(),
                    "8905", "CRC CIM", modBus.CrcCim.ToString(),
                    "8906", "CRC Data 1", modBus.CrcData1.ToString(),
                    "8907", "CRC Data 2", modBus.CrcData2.ToString(), tab, tab, tab, tab,
                    /*Monitor-Performance*/
                    "Monitor - Performance", tab,
                    "3203", "Input Power - AC mains", modBus.PowerInput.ToString(),
                    "3204", "Motor Efficiency", modBus.MotorEfficiency.ToString(), tab, tab, tab, tab,
                    /*Current Offsets*/
                    "Phase Current Offset", tab,
                    "8808", "Phase A Current Sense Offset", modBus.PhaseACurrentSenseOffset.ToString(),
                    "8809", "Phase B Current Sense Offset", modBus.PhaseBCurrentSenseOffset.ToString(),
                    "8810", "Phase C Current Sense Offset", modBus.PhaseCCurrentSenseOffset.ToString(), tab, tab, tab, tab,
                    /*Monitor Operating*/
                    "Monitor - Operating", tab,
                    "3304", "Parameters Update", parametersUpdateString.ToString(),
                    "3305", "Gate Drivers Ready", gateDriversReadyString.ToString(),
                    "3306", "Inverter Speed Set Point (RPM)", inverterSpeedSetPointString.ToString(),
                    "3307", "Enable State", enableStateString.ToString(),
                    "8850", "Motor Parameters Updated", motorParamsUpdatedString.ToString(),
                    "3308", "Inverter Factory Settings State", factorySettingsStateString.ToString(), tab, tab, tab, tab,
                    /*Current and Flux Parameters*/
                    "Current/Flux Parameters", tab,
                    "8807", "Stator Resistance (mOhm)", modBus.StatorResistance.ToString(),
                    "8814", "Magnetizing Current (A)", modBus.MagnetizingCurrent.ToString(),
                    "8815", "Flux (V/Hz)", modBus.Flux.ToString(),
                    "8820", "Id Current Amps (A)", modBus.IdCurrentAmps.ToString(),
                    "8821", "Iq Current Amps (A)", modBus.IqCurrentAmps.ToString(),
                    "8822", "Is Current Amps (A)", modBus.IsCurrentAmps.ToString(), tab, tab, tab, tab,
                    /*Frequency Operation Parameters*/
                    "Frequency Parameters", tab,
                    "8825", "Control Frequency (kHz)", modBus.ControlFrequency.ToString(),
                    "8826", "PWM Switching Frequency Actual (kHz)", modBus.PWMSwFreqActual.ToString(),
                    "8827", "SVPWM Angle Actual (degrees)", modBus.SVPWMAngleActual.ToString(), tab, tab, tab, tab,
                    /*Voltage Offsets*/
                    "Phase Voltage Offset", tab,
                    "8811", "Phase A Voltage Sense Offset", modBus.PhaseAVoltageSenseOffset.ToString(),
                    "8812", "Phase B Voltage Sense Offset", modBus.PhaseBVoltageSenseOffset.ToString(),
                    "8813", "Phase C Voltage Sense Offset", modBus.PhaseCVoltageSenseOffset.ToString()
                };
                Header = Header.Concat(Temperature0).ToArray();
            }

            /************Combine everything into one string to write to a csv******/
            string ts = "State_" + deviceSerialMajor + "_" + tim.ToString("s").Replace(':', '.').Replace('T', '_') + "_" + Abbreviation(TimeZone.CurrentTimeZone.StandardName.ToString());
            // Backslashes are turned into forward slashes before the file name is appended. Colons
            // in the sortable "s" time stamp are replaced with dots because Windows does not allow
            // them in file names. Two saves for the same serial within one second produce the same
            // name, and the second overwrites the first.
            string name = path.Replace("\\", "/") + @"/" + ts + ".csv";
            LineFormatState(Header);

            string[] newLines;

            // Integer division gives one line per complete triple, which holds exactly when every
            // block keeps the count a multiple of three.
            newLines = new string[Header.Length / 3];

            for (int i = 0; i < Header.Length; i += 3)
            {
                // Cells are joined with bare commas and no quoting, so a label or value containing
                // a comma would shift the later cells of that row.
                var newLine = string.Format("{0},{1},{2}", Header[i], Header[i + 1], Header[i + 2]);
                newLines[i / 3] = newLine;
            }

            // Write all records to the csv file
            System.IO.File.WriteAllLines(name, newLines);
        }
    }
}

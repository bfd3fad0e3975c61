/*
 * Writes diagnostic records for a motor drive read over Modbus. SaveChart sends one formatted line
 * per chart sample to a Serilog logger. SaveStateFile turns an IModBusRegisters snapshot, plus
 * history, counter and band arrays, into a State CSV and, for the Gen4-type hardware IDs, a
 * Statistics file set. Chart logging shares Logger, _filePath, _switchToNewLogFile and
 * _loggerStart with New, NewState, NewChart and the private switch methods, which move to a new
 * log context on request or after Duration hours. SaveStateFile builds every table as a flat
 * string array read in threes (register, label, value), and Compatibility.CheckCIMCompatibility
 * decides which rows and lookup tables apply.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using MotorControl.Core.Compatibility;
using MotorControl.Core.Enums;
using MotorControl.Core.Globals;
using MotorControl.Core.Helpers.FaultWarningHelper;
using MotorControl.Core.Interfaces.ModBus;
using Serilog;

namespace MotorControl.Infrastructure.ModBus
{
	public partial class ModBusStateLogging
	{
		/// <summary>
		/// Set by New and cleared by NewState, NewChart and after a forced switch. While true, the
		/// next SwitchToNewLogFileIfNeed call opens a new log context whatever the elapsed time.
		/// </summary>
		private bool _switchToNewLogFile;
		/// <summary>
		/// Time of the last switch. It starts at DateTime.MinValue, so the first time-based check
		/// sees an elapsed span of about two thousand years and switches.
		/// </summary>
		private DateTime _loggerStart;
		/// <summary>
		/// Directory that SwitchToNewLogFile puts into the Prefix path. It stays null until New,
		/// NewState or NewChart receives a non-empty path, and a null value interpolates as empty,
		/// so the path then begins with the separator.
		/// </summary>
		private string _filePath;
		/// <summary>
		/// Maps fault bit words to lists of names. SaveStateFile uses it for the live words, the
		/// ten history records, the single-bit counter labels and the AFE fault word.
		/// </summary>
		private readonly FaultWarningDecoder _decoder;
		private readonly FaultWarningDecoder _decoderState;
		/// <summary>
		/// Header text logged as the first entry of each new chart log context. SwitchToNewLogFile
		/// picks the GEN4 or GEN2 one from the hardware ID it is given.
		/// </summary>
		public string FileHeaderGEN2 { get; set; }
		public string FileHeaderGEN4 { get; set; }
		/// <summary>
		/// Rotation interval in hours, compared with TotalHours since _loggerStart. A value of 0
		/// makes every SaveChart call open a new context, because any non-negative elapsed time
		/// reaches it.
		/// </summary>
		public uint Duration { get; set; }
		/// <summary>
		/// SaveChart replaces this with its chartLogger argument, and each switch replaces it again
		/// with a ForContext copy, so after one chart save it no longer holds the constructor's
		/// logger.
		/// </summary>
		public ILogger Logger { get; set; }
		/// <summary>
		/// Stores the rotation interval, the logger and the optional headers, and creates the
		/// decoder. No directory is set here, so a path must come through New, NewState or NewChart
		/// before a switch builds a useful Prefix.
		/// </summary>
		public ModBusStateLogging(uint duration, ILogger logger, string fileHeaderGEN2 = null, string fileHeaderGEN4 = null)
		{
			_decoder = new FaultWarningDecoder();
			FileHeaderGEN2 = fileHeaderGEN2;
			FileHeaderGEN4 = fileHeaderGEN4;
			Duration = duration;
			Logger = logger;
		}
		/// <summary>
		/// Builds an initialism from the first character plus every character that follows a space,
		/// tab or newline; for example, "Pacific Standard Time" gives "PST". It supplies the zone
		/// suffix in timestamps and file names.
		/// </summary>
		public static string Abbreviation(string inputstr)
		{
			string result = "";
			int i;  
			// Needs a non-empty string: index 0 of an empty string throws
			// IndexOutOfRangeException.
			result += inputstr[0];
			// The loop stops one short of the end, so i + 1 stays in range, and a trailing
			// whitespace character adds nothing. Runs of whitespace add the whitespace itself: "A
			// B" gives "A B", because the first space copies the second space.
			for (i = 0; i < (inputstr.Length - 1);i++)
			{
				if ((inputstr[i] == ' ')
					|| (inputstr[i] == '\t')
					||(inputstr[i] == '\n')
					) 
				{
					result += inputstr[i + 1];
				}
			}
			return (result);
		}
		/// <summary>
		/// Save charted data in a CSV file
		/// </summary>
		/// <param name="_dcVoltage">Dc bus voltage readback in volts</param>
		/// <param name="_statorCurrent">Stator current in amps</param>
		/// <param name="_inputCurrent">Input current in amps</param>
		/// <param name="_inputVoltage">Input voltage in volts</param>
		/// <param name="_powerOutput">Power output in watts</param>
		/// <param name="_torque">Torque</param>
		/// <param name="_speed">Speed</param>
		/// <param name="_statorTemperature">Temperature in celcius degrees</param>
		/// <param name="_time">Sample times</param>
		public void SaveChart(float[] _dcVoltage, float[] _statorCurrent, float[] _inputCurrent, float[] _inputVoltage, float[] _powerOutput, float[] _torque, float[] _speed, float[] _statorTemperature, DateTime[] _time, string SerialNumber, string lineChartFormat, ILogger chartLogger)
		{
			// The passed logger replaces the instance Logger and stays in place after the method
			// returns. A rotation below therefore derives its Prefix context from chartLogger.
			Logger = chartLogger;
			// One wall-clock time drives the rotation decision. The sample times come separately
			// from _time.
			var timeStamp = DateTime.Now;
			// Uses "Graph" as the name prefix and 0 as the hardware ID, so the header choice in
			// SwitchToNewLogFile compares 0 against the Gen4-type IDs.
			SwitchToNewLogFileIfNeed("Graph", SerialNumber, timeStamp, 0);
			// Iterates over _time; every other array must hold at least _time.Length values or the
			// indexing below throws.
			for (int i = 0; i < _time.Length; i++)
			{
				// The subtraction ignores DateTimeKind, so a local sample time counts from the
				// 1970 epoch on the local clock. Dividing the span by 1000 and then taking
				// TotalMilliseconds yields seconds: a span of 1,000,000,000,500 ms prints as
				// 1000000000.5.
				var unixTimestamp = _time[i].Subtract(new DateTime(1970, 1, 1, 0, 0, 0)) / 1000;

				// lineChartFormat must provide {0} to {9} in this order: epoch seconds, local time
				// with zone, input current (2 decimals), input voltage (1), power, torque (2),
				// speed, stator temperature, DC voltage (1), stator current (2). The composed text
				// is then passed to Logger.Information as its message.
				Logger.Information(string.Format(
					lineChartFormat,
					unixTimestamp.TotalMilliseconds.ToString(),
					_time[i].ToString()+ " " + Abbreviation(TimeZone.CurrentTimeZone.StandardName.ToString()),
					_inputCurrent[i].ToString("f2"),
					_inputVoltage[i].ToString("f1"),
					_powerOutput[i].ToString(),
					_torque[i].ToString("f2"),
					_speed[i].ToString(),
					_statorTemperature[i].ToString(),
					_dcVoltage[i].ToString("f1"),
					_statorCurrent[i].ToString("f2")
					));
			}

		}
		
		/// <summary>
		/// Save State data in a CSV file
		/// </summary>
		public void SaveStateFile(IModBusRegisters modBus, int[] TempLabels, int[][] FaultWordHistoryReadback, int[][] FaultWordCountersReadback, int[][] BandReadback, string path)
		{
			// Two spaces mark a blank cell, so "empty" CSV cells contain spaces rather than
			// nothing. Four of these followed by a label and one more form a blank row plus a
			// section heading.
			string EmptyString = "  ";
			// One timestamp serves the Date Time row and all three file names, so the State,
			// Statistics CSV and hex files of one call share the same stamp.
			DateTime timeStamp = DateTime.Now;
        string SerialNumber;
 
        // Passing the Gen4 firmware check selects the seven-part Gen4 serial number; otherwise the
        // four-part Gen2 serial number is used.
        if (Compatibility.CheckCIMCompatibility(modBus.HardwareIDCIM, modBus.DeviceFWVersionCimMajor, modBus.DeviceFWVersionCimMinor, modBus.DeviceFWVersionCimBuild, Globals.Gen4CIMMajor, Globals.Gen4CIMMinor, Globals.Gen41AFECIMMajor, Globals.Gen41AFECIMMinor))
        {
            // If any single part reads "INVALID", the whole serial becomes "INVALID" instead of a
            // partial join. This value also appears in every file name below.
            if (modBus.DeviceGEN4SerialNumber1 == "INVALID" ||
                modBus.DeviceGEN4SerialNumber2 == "INVALID" ||
                modBus.DeviceGEN4SerialNumber3 == "INVALID" ||
                modBus.DeviceGEN4SerialNumber4 == "INVALID" ||
                modBus.DeviceGEN4SerialNumber5 == "INVALID" ||
                modBus.DeviceGEN4SerialNumber6 == "INVALID" ||
                modBus.DeviceGEN4SerialNumber7 == "INVALID")
            {
                SerialNumber = "INVALID";
            }
            else
            {
                SerialNumber = modBus.DeviceGEN4SerialNumber1 + modBus.DeviceGEN4SerialNumber2 + modBus.DeviceGEN4SerialNumber3 + modBus.DeviceGEN4SerialNumber4 + modBus.DeviceGEN4SerialNumber5 + modBus.DeviceGEN4SerialNumber6 + modBus.DeviceGEN4SerialNumber7;
            }
        }
        else
        {
            if (modBus.DeviceGEN2SerialNumber1 == "INVALID" ||
                modBus.DeviceGEN2SerialNumber2 == "INVALID" ||
                modBus.DeviceGEN2SerialNumber3 == "INVALID" ||
                modBus.DeviceGEN2SerialNumber4 == "INVALID")
            {
                SerialNumber = "INVALID";
            }
            else
            {
                SerialNumber = modBus.DeviceGEN2SerialNumber1 + modBus.DeviceGEN2SerialNumber2 + modBus.DeviceGEN2SerialNumber3 + modBus.DeviceGEN2SerialNumber4;
            }
        }        
		// The Date Time row uses the current-culture DateTime text plus the zone initialism, e.g.
		// "... PST".
		var Timestamp = timeStamp.ToString() + " " + Abbreviation(TimeZone.CurrentTimeZone.StandardName.ToString());
			string DeviceDriveVersionString;
				// The build number is shown only when it is above zero and the firmware passes the
				// fail-over check. It is zero-padded to five digits, so major 3, minor 2, build 42
				// gives "3.2.00042"; otherwise the result is just "3.2".
				if ((modBus.DeviceFWVersionInvBuild > 0)
				    && (Compatibility.CheckCIMCompatibility(modBus.HardwareIDCIM, modBus.DeviceFWVersionCimMajor, modBus.DeviceFWVersionCimMinor, modBus.DeviceFWVersionCimBuild, Globals.FailOverAddedCIMMajor, Globals.FailOverAddedCIMMinor, Globals.Gen41AFECIMMajor, Globals.Gen41AFECIMMinor))
				   ) {
				               	DeviceDriveVersionString = $"{modBus.DeviceFWVersionInvMajor}.{modBus.DeviceFWVersionInvMinor}." + PadZeroes(modBus.DeviceFWVersionInvBuild.ToString(), 5);
				               } else {
				               	DeviceDriveVersionString = $"{modBus.DeviceFWVersionInvMajor}.{modBus.DeviceFWVersionInvMinor}";
				               }
			
			string DeviceCIMVersionString;
				// Same rule as the inverter version, applied to the CIM build number.
				if ((modBus.DeviceFWVersionCimBuild > 0)
				    && (Compatibility.CheckCIMCompatibility(modBus.HardwareIDCIM, modBus.DeviceFWVersionCimMajor, modBus.DeviceFWVersionCimMinor, modBus.DeviceFWVersionCimBuild, Globals.FailOverAddedCIMMajor, Globals.FailOverAddedCIMMinor, Globals.Gen41AFECIMMajor, Globals.Gen41AFECIMMinor))
				   ) {
				               	DeviceCIMVersionString = $"{modBus.DeviceFWVersionCimMajor}.{modBus.DeviceFWVersionCimMinor}." + PadZeroes(modBus.DeviceFWVersionCimBuild.ToString(), 5);
				               } else {
				               	DeviceCIMVersionString = $"{modBus.DeviceFWVersionCimMajor}.{modBus.DeviceFWVersionCimMinor}";
				               }
			// Reports the version of the WPF application's resource assembly, not of the connected
			// device.
			var SoftwareVersionString = System.Windows.Application.ResourceAssembly.GetName().Version.ToString();
			var FaultWord = modBus.FaultBits;
			// With ParametersUpdate at 0 on firmware that passes the ERReg1 check, 0x10000 (bit
			// 16) is added to the live fault word. The decoder then also gets true for its
			// active-faults argument through the `|` below.
			if ((modBus.ParametersUpdate == 0) && Compatibility.CheckCIMCompatibility(modBus.HardwareIDCIM, modBus.DeviceFWVersionCimMajor, modBus.DeviceFWVersionCimMinor, modBus.DeviceFWVersionCimBuild, Globals.ERReg1AddedCIMMajor, Globals.ERReg1AddedCIMMinor, Globals.Gen41AFECIMMajor, Globals.Gen41AFECIMMinor))
			{
				FaultWord = FaultWord + 0x10000;
			}
			// `|` on bools evaluates both sides and is true when faults are active or
			// ParametersUpdate is 0. The three other live words pass HasActiveFaults alone.
			var ActiveFaults = _decoder.DecodeFaults(FaultWord, (modBus.HasActiveFaults|(modBus.ParametersUpdate == 0)), modBus.HardwareIDCIM, modBus.DeviceFWVersionCimMajor, modBus.DeviceFWVersionCimMinor, modBus.DeviceFWVersionCimBuild);
			// Names are joined with "-"; an empty decoder result gives an empty cell.
			string ActiveFaultsString = string.Join("-", ActiveFaults);
			var ActiveGateDriveFaults = _decoder.DecodeGateDriveFaults(modBus.GateDriveFaultBits, modBus.HasActiveFaults, modBus.HardwareIDCIM, modBus.DeviceFWVersionCimMajor, modBus.DeviceFWVersionCimMinor, modBus.DeviceFWVersionCimBuild);
			string ActiveGateDriveFaultsString = string.Join("-", ActiveGateDriveFaults);  			   
			var ActiveOverTempFaults = _decoder.DecodeOverTempFaults(modBus.OverTempFaultBits, modBus.HasActiveFaults, modBus.HardwareIDCIM, modBus.DeviceFWVersionCimMajor, modBus.DeviceFWVersionCimMinor, modBus.DeviceFWVersionCimBuild);
			string ActiveOverTempFaultsString = string.Join("-", ActiveOverTempFaults);  			   
			var ActiveCommIOFaults = _decoder.DecodeCommIOFaults(modBus.CommIOFaultBits, modBus.HasActiveFaults, modBus.HardwareIDCIM, modBus.DeviceFWVersionCimMajor, modBus.DeviceFWVersionCimMinor, modBus.DeviceFWVersionCimBuild);
			string ActiveCommIOFaultsString = string.Join("-", ActiveCommIOFaults);  			   
			// MotorEnable and DigitalSignal are indexed directly with the converted readbacks.
			// Each readback must be a valid index, or the method throws before any file is
			// written.
			var MotorStateReadbackString = Globals.MotorEnable[Convert.ToInt32(modBus.MotorEnableReadback)];
			var DI1ValueString = Globals.DigitalSignal[Convert.ToInt32(modBus.DI1Value)];
			var DI2ValueString = Globals.DigitalSignal[Convert.ToInt32(modBus.DI2Value)];
			var DI3ValueString = Globals.DigitalSignal[Convert.ToInt32(modBus.DI3Value)];
			var DI4ValueString = Globals.DigitalSignal[Convert.ToInt32(modBus.DI4Value)];
			var DO1ValueString = Globals.DigitalSignal[Convert.ToInt32(modBus.DO1Value)];
			var DO2ValueString = Globals.DigitalSignal[Convert.ToInt32(modBus.DO2Value)];
			
			// These labels stay "Unknown" unless the matching register value is a valid index into
			// its lookup table. Firmware-gated ones are overwritten with "Nonexistent" or "Outside
			// Bounds" further down.
			var AI1FunctionString = "Unknown";
			var AI1TypeString = "Unknown";
			var AO1FunctionString = "Unknown";
			var AO1TypeString = "Unknown";
			var DI1FunctionString = "Unknown";
			var DI2FunctionString = "Unknown";
			var DI3FunctionString = "Unknown";
			var DI4FunctionString = "Unknown";
			var DO1FunctionString = "Unknown";
			var DO2FunctionString = "Unknown";
			var DirectionAllowedString = "Unknown";
			var ControlModeString = "Unknown";
			var SpeedInputSourceString = "Unknown";
			var StartStopInputSourceString = "Unknown";
			var DirectionInputSourceString = "Unknown";
			var ClearFaultInputSourceString = "Unknown";
			var InterlockInputSourceString = "Unknown";
			var OverrideInputSourceString = "Unknown";
			var RTUBaudRateString = "Unknown";
			var RTUParityString = "Unknown";
			var RTUStopBitsString = "Unknown";
			var AI1OpenStopString = "Unknown";
			var FaultResetAttemptsString = "Unknown";
			var MbMonEnableString = "Unknown";
			var MbMonStopString = "Unknown";
			var MbMonResumeString = "Unknown";
			var MbMonTimeoutString = "Unknown";
			var MbMonSpeedString = "Unknown";
			
			// Each of the three 16-bit words becomes four zero-padded hex digits with a dash after
			// the second. For example, 0x1A2 becomes "01A2" and then "01-A2", and the three parts
			// join into "xx-xx-xx-xx-xx-xx".
			var MACAddress = PadZeroes(modBus.MACAddress1.ToString("X"), 4).Insert(2, "-") + "-" + PadZeroes(modBus.MACAddress2.ToString("X"), 4).Insert(2, "-") + "-" + PadZeroes(modBus.MACAddress3.ToString("X"), 4).Insert(2, "-");
			
			string[] NumberOfAttempts;
			// The set of fault-reset attempt labels depends on Internal_Use. It is used only for
			// the Number of Attempts row.
			if (Globals.Internal_Use == true)
			{
				NumberOfAttempts = Globals.NumberOfAttemptsInternal;
			}
			else
			{
				NumberOfAttempts = Globals.NumberOfAttemptsExternal;
			}
			
			string[] DI1Functions, DI2Functions, DI3Functions, DI4Functions, DO1Functions, DO2Functions, AO1Functions, StartStopSources;
			// Firmware that passes the interlock check uses the GEN41 input tables and GEN4
			// start/stop sources. AO1 and the digital outputs then also depend on Internal_Use;
			// older firmware uses the original tables for everything.
			if (Compatibility.CheckCIMCompatibility(modBus.HardwareIDCIM, modBus.DeviceFWVersionCimMajor, modBus.DeviceFWVersionCimMinor, modBus.DeviceFWVersionCimBuild, Globals.InterlockAddedCIMMajor, Globals.InterlockAddedCIMMinor, Globals.Gen41AFECIMMajor, Globals.Gen41AFECIMMinor))
			{
				DI1Functions = Globals.DI1FunctionGEN41InputSources;
				DI2Functions = Globals.DI2FunctionGEN41InputSources;
				DI3Functions = Globals.DI3FunctionGEN41InputSources;
				DI4Functions = Globals.DI4FunctionGEN41InputSources;
				StartStopSources = Globals.StartStopInputSourcesGEN4;
				if (Globals.Internal_Use == true)
				{
					AO1Functions = Globals.AO1Functions_Internal;
					DO1Functions = Globals.DO1FunctionGEN41InputSources;
					DO2Functions = Globals.DO2FunctionGEN41InputSources;
				}
				else
				{
					AO1Functions = Globals.AO1Functions_External;
					DO1Functions = Globals.DO1GEN4CustomerFunctions;
					DO2Functions = Globals.DO2GEN4CustomerFunctions;
				}
			}
			else
			{
				StartStopSources = Globals.StartStopInputSources;
				DI1Functions = Globals.DI1FunctionInputSources;
				DI2Functions = Globals.DI2FunctionInputSources;
				DI3Functions = Globals.DI3FunctionInputSources;
				DI4Functions = Globals.DI4FunctionInputSources;
				DO1Functions = Globals.DO1FunctionInputSources;
				DO2Functions = Globals.DO2FunctionInputSources;
				AO1Functions = Globals.AO1FunctionInputSources;
			}
			
			string SlaveAddressString, BaudRateString, ParityString, StopBitsString;
			// Serial settings come from the current connection only for RTU; any other protocol
			// shows "Not Used" in all four rows.
			if (modBus.current_protocol == Protocol.RTU)
			{
				SlaveAddressString = modBus.current_slaveAddress;
				BaudRateString = modBus.current_baudRate;
				ParityString = modBus.current_parity;
				StopBitsString = modBus.current_stopbits;
			}
			else
			{
				SlaveAddressString = "Not Used";
				BaudRateString = "Not Used";
				ParityString = "Not Used";
				StopBitsString = "Not Used";
			}
			
			// Each configuration value is an index into a label table. A negative or too-large
			// value leaves "Unknown" in place instead of throwing.
			if (modBus.AI1Function >= 0 && modBus.AI1Function < Globals.AI1FunctionInputSources.Length)
			{
				AI1FunctionString = Globals.AI1FunctionInputSources[modBus.AI1Function];
			}
			if (modBus.AI1Type >= 0 && modBus.AI1Type < Globals.AI1TypeInputSources.Length)
			{
				AI1TypeString = Globals.AI1TypeInputSources[modBus.AI1Type];
			}
			if (modBus.AO1Function >= 0 && modBus.AO1Function < AO1Functions.Length)
			{
				AO1FunctionString = AO1Functions[modBus.AO1Function];
			}
			if (modBus.AO1Type >= 0 && modBus.AO1Type < Globals.AO1TypeInputSources.Length)
			{
				AO1TypeString = Globals.AO1TypeInputSources[modBus.AO1Type];
			}
			if (modBus.DI1Function >= 0 && modBus.DI1Function < DI1Functions.Length)
			{
				DI1FunctionString = DI1Functions[modBus.DI1Function];
			}
			if (modBus.DI2Function >= 0 && modBus.DI2Function < DI2Functions.Length)
			{
				DI2FunctionString = DI2Functions[modBus.DI2Function];
			}
			if (modBus.DI3Function >= 0 && modBus.DI3Function < DI3Functions.Length)
			{
				DI3FunctionString = DI3Functions[modBus.DI3Function];
			}
			if (modBus.DI4Function >= 0 && modBus.DI4Function < DI4Functions.Length)
			{
				DI4FunctionString = DI4Functions[modBus.DI4Function];
			}
			if (modBus.DO1Function >= 0 && modBus.DO1Function < DO1Functions.Length)
			{
				DO1FunctionString = DO1Functions[modBus.DO1Function];
			}
			if (modBus.DO2Function >= 0 && modBus.DO2Function < DO2Functions.Length)
			{
				DO2FunctionString = DO2Functions[modBus.DO2Function];
			}
			if (modBus.LimitsDirectionAllowed >= 0 && modBus.LimitsDirectionAllowed < Globals.RotationsAllowed.Length)
			{
				DirectionAllowedString = Globals.RotationsAllowed[modBus.LimitsDirectionAllowed];
			}
			if (modBus.ControlOverride >= 0 && modBus.ControlOverride < Globals.ControlModes.Length)
			{
				ControlModeString = Globals.ControlModes[modBus.ControlOverride];
			}
			if (modBus.SpeedInputSource >= 0 && modBus.SpeedInputSource < Globals.SpeedInputSources.Length)
			{
				SpeedInputSourceString = Globals.SpeedInputSources[modBus.SpeedInputSource];
			}
			if (modBus.StartStopInputSource >= 0 && modBus.StartStopInputSource < Globals.StartStopInputSources.Length)
			{
				StartStopInputSourceString = StartStopSources[modBus.StartStopInputSource];
			}
			if (modBus.DirectionInputSource >= 0 && modBus.DirectionInputSource < Globals.DirectionInputSources.Length)
			{
				DirectionInputSourceString = Globals.DirectionInputSources[modBus.DirectionInputSource];
			}
			if (modBus.ClearFaultInputSource >= 0 && modBus.ClearFaultInputSource < Globals.ClearFaultInputSources.Length)
			{
				ClearFaultInputSourceString = Globals.ClearFaultInputSources[modBus.ClearFaultInputSource];
			}
			
			string MotorRatedSpeedString;
			string FactorySettingsRevision;
			// On firmware with the interlock registers, an out-of-range interlock value shows
			// "Outside Bounds". On older firmware, all three values show "Nonexistent", so a
			// reader can tell a bad value from a missing register.
			if (Compatibility.CheckCIMCompatibility(modBus.HardwareIDCIM, modBus.DeviceFWVersionCimMajor, modBus.DeviceFWVersionCimMinor, modBus.DeviceFWVersionCimBuild, Globals.InterlockAddedCIMMajor, Globals.InterlockAddedCIMMinor, Globals.Gen41AFECIMMajor, Globals.Gen41AFECIMMinor))
			{
				MotorRatedSpeedString = modBus.MotorRatedSpeed.ToString();
				FactorySettingsRevision = modBus.FactorySettingsRevision.ToString();
				if (modBus.InterlockInputSource >= 0 && modBus.InterlockInputSource < Globals.InterlockInputSources.Length)
				{
					InterlockInputSourceString = Globals.InterlockInputSources[modBus.InterlockInputSource];
				}
				else
				{
					InterlockInputSourceString = "Outside Bounds";
				}
			}
			else
			{
				FactorySettingsRevision = "Nonexistent";
				MotorRatedSpeedString = "Nonexistent";
				InterlockInputSourceString = "Nonexistent";
			}
			// Override input follows the same three-way rule, gated by the Gen41 check.
			if (Compatibility.CheckCIMCompatibility(modBus.HardwareIDCIM, modBus.DeviceFWVersionCimMajor, modBus.DeviceFWVersionCimMinor, modBus.DeviceFWVersionCimBuild, Globals.Gen41CIMMajor, Globals.Gen41CIMMinor, Globals.Gen41AFECIMMajor, Globals.Gen41AFECIMMinor))
			{
				if (modBus.OverrideInputSource >= 0 && modBus.OverrideInputSource < Globals.OverrideInputSources.Length)
				{
					OverrideInputSourceString = Globals.OverrideInputSources[modBus.OverrideInputSource];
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
			if (modBus.RTUBaudRate >= 0 && modBus.RTUBaudRate < Globals.RTUBaudRates.Length)
			{
				RTUBaudRateString = Globals.RTUBaudRates[modBus.RTUBaudRate];
			}
			if (modBus.RTUParity >= 0 && modBus.RTUParity < Globals.RTUParities.Length)
			{
				RTUParityString = Globals.RTUParities[modBus.RTUParity];
			}
			if (modBus.RTUStopBits >= 0 && modBus.RTUStopBits < Globals.RTUStopBitOptions.Length)
			{
				RTUStopBitsString = Globals.RTUStopBitOptions[modBus.RTUStopBits];
			}
			if (modBus.AI1OpenStop >= 0 && modBus.AI1OpenStop < Globals.AI1OpenStopOptions.Length)
			{
				AI1OpenStopString = Globals.AI1OpenStopOptions[modBus.AI1OpenStop];
			}
			// Bounds are checked against the attempts table chosen above by Internal_Use.
			if (modBus.FaultResetAttempts >= 0 && modBus.FaultResetAttempts < NumberOfAttempts.Length)
			{
				FaultResetAttemptsString = NumberOfAttempts[modBus.FaultResetAttempts];
			}
			// The Modbus monitor fields exist only on firmware that passes the fail-over check;
			// otherwise all five show "Nonexistent". Timeout and speed are numbers, so they are
			// printed without a table lookup.
			if (Compatibility.CheckCIMCompatibility(modBus.HardwareIDCIM, modBus.DeviceFWVersionCimMajor, modBus.DeviceFWVersionCimMinor, modBus.DeviceFWVersionCimBuild, Globals.FailOverAddedCIMMajor, Globals.FailOverAddedCIMMinor, Globals.Gen41AFECIMMajor, Globals.Gen41AFECIMMinor))
			{
				if (modBus.MbMonEnable >= 0 && modBus.MbMonEnable < Globals.Enables.Length)
				{
					MbMonEnableString = Globals.Enables[modBus.MbMonEnable];
				}
				if (modBus.MbMonStop >= 0 && modBus.MbMonStop < Globals.MbMonStops.Length)
				{
					MbMonStopString = Globals.MbMonStops[modBus.MbMonStop];
				}
				if (modBus.MbMonResume >= 0 && modBus.MbMonResume < Globals.MbMonResumes.Length)
				{
					MbMonResumeString = Globals.MbMonResumes[modBus.MbMonResume];
				}
				MbMonTimeoutString = modBus.MbMonTimeout.ToString();
				MbMonSpeedString = modBus.MbMonSpeed.ToString();
			}
			else
			{
				MbMonSpeedString = "Nonexistent";
				MbMonResumeString = "Nonexistent";
				MbMonStopString = "Nonexistent";
				MbMonTimeoutString = "Nonexistent";
				MbMonEnableString = "Nonexistent";
			}
			
			// Cells are read back in threes as register, label and value. Cells 0-2 form the
			// serial row, 3-5 a blank row, 6-8 the Date Time row, 9-11 a blank row, 12-14 the
			// "Firmware Versions" heading, and 15-20 the CIM and Inverter rows: 21 cells, 7 rows.
			var LineFormat = new string[]{
				EmptyString,
				"Motor Serial Number", 
                SerialNumber.ToString(),
				EmptyString,
				EmptyString,
				EmptyString,
				EmptyString,
				"Date Time (Local Time Zone)", 
                Timestamp.ToString(),
				EmptyString,
				EmptyString,
				EmptyString,
				EmptyString,
				"Firmware Versions",
            EmptyString,
            EmptyString,
				"CIM Version",
				"v" + DeviceCIMVersionString.ToString(),
            EmptyString,
				"Inverter Version", 
				"v" + DeviceDriveVersionString.ToString()};

		// `&&` binds tighter than `||`, so this reads as (AFE hardware ID and AFEPresent equal to
		// 1) or AFE_project. The same test gates the AFE register rows later.
		if (modBus.HardwareIDCIM == Globals.AFECIMHardwareID && modBus.AFEPresent == 1 || Globals.AFE_project)
		{
			string DeviceAFEVersionString;
			// Same padding rule as the device versions but with no firmware check: build 7 on 1.4
			// gives "1.4.00007".
			if (modBus.AFEFWVersionBuild > 0) {
			DeviceAFEVersionString = $"{modBus.AFEFWVersionMajor}.{modBus.AFEFWVersionMinor}." + PadZeroes(modBus.AFEFWVersionBuild.ToString(), 5);
			} else {
			DeviceAFEVersionString = $"{modBus.AFEFWVersionMajor}.{modBus.AFEFWVersionMinor}";
			}

			var LineFormatAFE = new string[]{
					EmptyString,
					"AFE Version", 
					"v" + DeviceAFEVersionString.ToString()};
					
					// Concat followed by ToArray builds a new array each time. Append order is row
					// order in the file, and each appended block must keep the total length
					// divisible by three.
					LineFormat = LineFormat.Concat(LineFormatAFE).ToArray();
			}

			// The lone "Reg" cell sits in the register column after a blank row and acts as the
			// column heading for the register-numbered rows that follow.
			var LineFormat2 = new string[]{
				EmptyString,
				EmptyString,
				EmptyString,
				EmptyString,
				"Software Version", 
				EmptyString,
				EmptyString,
				"Icon Version", 
				"v" + SoftwareVersionString.ToString(),
        EmptyString,
        EmptyString,
        EmptyString,
        EmptyString,
        "Connection Information",
        EmptyString,
        EmptyString,
        "Protocol",
        modBus.current_protocol.ToString(),
        EmptyString,
        "Address",
        modBus.current_address.ToString(),
        EmptyString,
        "Slave Address",
        SlaveAddressString.ToString(),
        EmptyString,
        "Baud Rate",
        BaudRateString.ToString(),
        EmptyString,
        "Parity",
        ParityString.ToString(),
        EmptyString,
        "StopBits",
        StopBitsString.ToString(),
        EmptyString,
        EmptyString,
        EmptyString,
        "Reg",
        EmptyString,
        EmptyString,
        EmptyString,
        "Motor Information",
        EmptyString,
        "7003",
		"Voltage (V)",
        modBus.DeviceVoltage.ToString(),
        "7022",
		"Rated Speed (RPM)",
		MotorRatedSpeedString.ToString(),
        EmptyString,
        EmptyString,
        EmptyString,
        EmptyString,
        "Run Time Information",
        EmptyString,
        "7101",
		"Drive Run Time (hr)",
        modBus.DeviceDriveRunTime.ToString(),
        "7102",
		"Motor Run Time (hr)",
        modBus.DeviceMotorRunTime.ToString(),
        "7103",
		"Consumed Power (MWh)",
        modBus.MotorMWh.ToString(),
        EmptyString,
        EmptyString,
        EmptyString,
        EmptyString,
        "Fault List",
        EmptyString,
        "4011",
        "Fault Word",
        ActiveFaultsString.ToString(),
        "4012",
        "Gate Drive Fault Word",
        ActiveGateDriveFaultsString.ToString(),
        "4013",
        "Over Temp Fault Word",
        ActiveOverTempFaultsString.ToString(),
        "4014",
        "CommIO Fault Word",
        ActiveCommIOFaultsString.ToString()
    };
    // From here on, register number, label and value triples make up most rows.
    LineFormat = LineFormat.Concat(LineFormat2).ToArray();

			// The three Gen4-type hardware IDs get the fault history, digital readbacks and Gen4
			// temperature sensors. Any other ID falls to the Gen2 temperature layout in the else
			// branch.
			if (modBus.HardwareIDCIM == Globals.GEN4CIMHardwareID || modBus.HardwareIDCIM == Globals.GEN4CIM15HPHardwareID || modBus.HardwareIDCIM == Globals.AFECIMHardwareID)
			{
				// The fault history table and the Digital Readbacks block below are written only
				// when the firmware passes the Gen42 check.
				if (Compatibility.CheckCIMCompatibility(modBus.HardwareIDCIM, modBus.DeviceFWVersionCimMajor, modBus.DeviceFWVersionCimMinor, modBus.DeviceFWVersionCimBuild, Globals.Gen42CIMMajor, Globals.Gen42CIMMinor, Globals.Gen42AFECIMMajor, Globals.Gen42AFECIMMinor))
				{
				
            var LineFormat3 = new string[]{
						EmptyString,
						EmptyString,
						EmptyString,
						EmptyString,
						"Fault History & Statistics Control & Status",
						EmptyString,
						};
						LineFormat = LineFormat.Concat(LineFormat3).ToArray();
						
						// The EEPROM and flash write count rows are shown only for internal use;
						// the 24-hour flash write count below is shown to everyone.
						if (Globals.Internal_Use == true) {
						var LineFormat4 = new string[]{
							"6901",
							"EEPROMEmptyonInit",
							modBus.EEPROMEmptyonInit.ToString(),
							"6905",
							"FlashWriteCount",
							modBus.FlashWriteCount.ToString()
							};
							
							LineFormat = LineFormat.Concat(LineFormat4).ToArray();
						}
						
						var LineFormat6 = new string[]{
							"6906",
							"Flash Writes In Last 24 Hours",
							modBus.FlashWritesInLast24hours.ToString(),
							};
							
							LineFormat = LineFormat.Concat(LineFormat6).ToArray();

						var LineFormat5 = new string[]{
							EmptyString,
							EmptyString,
							EmptyString,
							EmptyString,
							"Fault Word History",
							EmptyString,
							EmptyString,
							EmptyString,
							EmptyString,
							};
							
						LineFormat = LineFormat.Concat(LineFormat5).ToArray();
						int j;
						// Ten history records, each occupying 30 registers from 6001 + 30 * j and
						// read from FaultWordHistoryReadback[j]. Offsets 0-23 of each row are
						// used.
						for ( j = 0; j < 10; j++)
						{
						// Offsets 22 and 23 hold the low and high time words. For j = 0 they are
						// registers 6023 and 6024; for j = 9 they are 6293 and 6294.
						int Group1Reg = 6001 + j * 30 + 22;
						int Group2Reg = 6001 + j * 30 + 23;
				
						// Casting to ushort keeps only the low 16 bits of each stored int before
						// the words are combined.
						ushort TimeLowWord = (ushort)FaultWordHistoryReadback[j][22];
						ushort TimeHighWord = (ushort)FaultWordHistoryReadback[j][23];
						// The row's register cell shows both halves, e.g. "6023-6024".
						string Group1RegName = Group1Reg.ToString()+"-"+Group2Reg.ToString();
            var LineFormat7 = new string[]{
						EmptyString,
						((RegisterIndex)Group1Reg).ToString().Substring(0, ((RegisterIndex)Group1Reg).ToString().IndexOf("Drive")),
						EmptyString,
						};
						
						LineFormat = LineFormat.Concat(LineFormat7).ToArray();

                        string TimeSincelabel_Name = ((RegisterIndex)Group1Reg).ToString();
                        // The label is the part of the name between the record number and "Low".
                        // startindex skips the first occurrence of j + 1 plus one extra character
                        // when j is 9, since "10" has two digits. end is a length: the position of
                        // "Low" minus startindex.
                        int startindex = TimeSincelabel_Name.IndexOf((j+1).ToString())+1+Convert.ToInt32(j >= 9) ;
                        int end = TimeSincelabel_Name.IndexOf("Low") - (TimeSincelabel_Name.IndexOf((j + 1).ToString()) + 1 + Convert.ToInt32(j >= 9));
                        TimeSincelabel_Name = TimeSincelabel_Name.Substring(startindex, end);
						// The high word is shifted up 16 bits and ORed with the low word: high 1
						// and low 16 give 65536 + 16 = 65552 seconds.
						int combignum1 = TimeHighWord << 16 | TimeLowWord;
						string combinedS = combignum1.ToString();
            var LineFormat8 = new string[]{
						Group1RegName.ToString(),
						TimeSincelabel_Name + " (secs)",
						combinedS.ToString(),
						};
					
						LineFormat = LineFormat.Concat(LineFormat8).ToArray();
						// (int)TotalHours lets the hours run past 24: 65552 s prints as "18 hrs 12
						// mins 32 secs", and 100000 s as "27 hrs 46 mins 40 secs".
						TimeSpan t = TimeSpan.FromSeconds(combignum1);
						combinedS = $"{(int)t.TotalHours:D2} hrs {t.Minutes:D2} mins {t.Seconds:D2} secs";
            var LineFormat11 = new string[]{
						Group1RegName.ToString(),
						TimeSincelabel_Name + " (hrs mins secs)",
						combinedS.ToString(),
						};
					
						LineFormat = LineFormat.Concat(LineFormat11).ToArray();
						int i1;
						string valuestring;
						

						// The 22 remaining offsets split three ways: 5-18 are temperature fields
						// tied to TempLabels[0..13], 1-4 are fault words that get decoded, and 0,
						// 19, 20 and 21 are written as numbers, with 21 scaled by 0.1.
						for (i1 = 0; i1 < 22; i1++)
						{
						// Temperature Sensor Fault labels
						if (i1 >= 5 && i1 <= 18)
						{
						
				// Visibility rule for a temperature slot. Label 0 or below is never shown, and
				// label 2 or above 4 is always shown. Label 1 appears only when UseRTDTempSensor
				// is 1, and labels 3 and 4 only when it is 0. TempLabels therefore needs at least
				// 14 entries.
				if (TempLabels[i1 - 5] > 0 && ((TempLabels[i1 - 5] > 4) || (TempLabels[i1 - 5] == 2) || ((TempLabels[i1 - 5] == 1) && (modBus.UseRTDTempSensor == 1)) ||
				((TempLabels[i1 - 5] >= 2) && (modBus.UseRTDTempSensor == 0)))) // 0 Means The field is not used in the history
				{
                Group1Reg = 6001 + j * 30 + i1;
                Group1RegName = Group1Reg.ToString();
				// The temperature value is written as stored, with no scaling.
				valuestring = FaultWordHistoryReadback[j][i1].ToString();
                var LineFormat12 = new string[]{
                Group1RegName.ToString(),
					Globals.TemperatureLabelStr[TempLabels[i1 - 5]].Substring(0, Globals.TemperatureLabelStr[TempLabels[i1 - 5]].IndexOf("(") - 1),
					valuestring.ToString(),
				};
			
				LineFormat = LineFormat.Concat(LineFormat12).ToArray();
				}

						}
						else
						{
                         // Non-temperature offsets take their label from the register name itself,
                         // not from TempLabels.
                         Group1Reg = 6001 + j * 30 + i1;
                         Group1RegName = Group1Reg.ToString();
                        TimeSincelabel_Name = ((RegisterIndex)Group1Reg).ToString();
                         startindex = TimeSincelabel_Name.IndexOf((j+1).ToString())+1+Convert.ToInt32(j >= 9) ;
                         // Here the label runs from just after the record number to the end of the
                         // name, so end is the remaining length after startindex.
                         end = (TimeSincelabel_Name.Length-TimeSincelabel_Name.IndexOf((j+1).ToString())-1 - Convert.ToInt32(j >= 9));
                        TimeSincelabel_Name = TimeSincelabel_Name.Substring(startindex, end);
						// Offsets 1 to 4 hold the main, gate drive, over temperature and comm/IO
						// fault words, in that order, matched to the decoder methods by i1 - 1.
						if (i1 > 0 && i1 < 5)
						{
						string FaultString;
						switch (i1 - 1)
						{
						case 0:
							// Convert.ToUInt16 throws OverflowException for a stored value below 0
							// or above 65535. Every history word passes true as the second
							// argument, unlike the live words, which pass HasActiveFaults.
							FaultString = string.Join("-", _decoder.DecodeFaults(Convert.ToUInt16(FaultWordHistoryReadback[j][i1]),true, modBus.HardwareIDCIM, modBus.DeviceFWVersionCimMajor, modBus.DeviceFWVersionCimMinor, modBus.DeviceFWVersionCimBuild));
							break;
						case 1:
							FaultString = string.Join("-", _decoder.DecodeGateDriveFaults(Convert.ToUInt16(FaultWordHistoryReadback[j][i1]), true, modBus.HardwareIDCIM, modBus.DeviceFWVersionCimMajor, modBus.DeviceFWVersionCimMinor, modBus.DeviceFWVersionCimBuild));
							break;
						case 2:
							FaultString = string.Join("-", _decoder.DecodeOverTempFaults(Convert.ToUInt16(FaultWordHistoryReadback[j][i1]), true, modBus.HardwareIDCIM, modBus.DeviceFWVersionCimMajor, modBus.DeviceFWVersionCimMinor, modBus.DeviceFWVersionCimBuild));
							break;
						case 3:
							FaultString = string.Join("-", _decoder.DecodeCommIOFaults(Convert.ToUInt16(FaultWordHistoryReadback[j][i1]), true, modBus.HardwareIDCIM, modBus.DeviceFWVersionCimMajor, modBus.DeviceFWVersionCimMinor, modBus.DeviceFWVersionCimBuild));
							break;
						default:
							FaultString = string.Join("-", _decoder.DecodeFaults(Convert.ToUInt16(FaultWordHistoryReadback[j][i1]), true, modBus.HardwareIDCIM, modBus.DeviceFWVersionCimMajor, modBus.DeviceFWVersionCimMinor, modBus.DeviceFWVersionCimBuild));
							break;
						}
            var LineFormat13 = new string[]{
							Group1RegName.ToString(),
					TimeSincelabel_Name,
					FaultString
				};
			
				LineFormat = LineFormat.Concat(LineFormat13).ToArray();
						}
						else
						{
						// Offset 21 has one implied decimal, so 235 becomes 23.5, printed with the
						// current culture's decimal separator. The other plain offsets are printed
						// as stored.
						if (i1 == 21)
							{
							valuestring = ((float)FaultWordHistoryReadback[j][i1] / 10.0).ToString();
							}
							else
							{
							valuestring = FaultWordHistoryReadback[j][i1].ToString();
							}
            var LineFormat14 = new string[]{
							Group1RegName.ToString(),
					TimeSincelabel_Name,
					valuestring.ToString()
				};
			
				LineFormat = LineFormat.Concat(LineFormat14).ToArray();
						}
						}
						}
						

						// A blank row closes each of the ten records.
						var LineFormat9 = new string[]{
							EmptyString,
							EmptyString,
							EmptyString,
								};
								
						LineFormat = LineFormat.Concat(LineFormat9).ToArray();
						}

			// Live readbacks with fixed decimals: "f1" turns 652.34 into 652.3, "f2" keeps two
			// decimals and "f3" three. This block sits inside the Gen42 branch, so older Gen4
			// firmware omits it.
			var LineFormat10 = new string[]{
						EmptyString,
						"Digital Readbacks",
						EmptyString,
						"3001",
						"DC Bus Voltage (V)",
						modBus.BusVoltage.ToString("f1"),
						"3004",
						"Stator RMS Current (A)",
						modBus.StatorCurrent.ToString("f2"),
						"3201",
						"Torque (Nm)",
						modBus.MotorTorque.ToString("f3"),
						"3202",
						"Power Output (W)",
						modBus.PowerOutput.ToString(),
						"3005",
						"Calculated Input RMS Current (A)",
						modBus.InputCurrent.ToString("f2"),
						"3006",
						"Calculated Input RMS Voltage (V)",
						modBus.InputVoltage.ToString("f1"),
								};
								
						LineFormat = LineFormat.Concat(LineFormat10).ToArray();
				}			
						// Gen4-type hardware lists sensors 3102-3105, 3107 and 3114 from
						// Temperature2-5, 7 and 14. The brace after this block ends the Gen4
						// hardware branch opened before the fault history.
						var LineFormat15 = new string[]{
						EmptyString,
						EmptyString,
						EmptyString,
						EmptyString,
						"Temperature Sensors",
						EmptyString,
				
						"3102",
						"Stator Avg Temp (degrees Celsius)",
						modBus.Temperature2.ToString(),
				
						"3103",
						"Heat Sink Temp (degrees Celsius)",
						modBus.Temperature3.ToString(),
				
						"3104",
						"Stator Therm 1 Temp (degrees Celsius)",
						modBus.Temperature4.ToString(),
				
						"3105",
						"Inverter Board Temp (degrees Celsius)",
						modBus.Temperature5.ToString(),
				
						"3107",
						"Stator Therm 2 (degrees Celsius)",
						modBus.Temperature7.ToString(),
				
						"3114",
						"CIM Board Temp (degrees Celsius)",
						modBus.Temperature14.ToString(),
				};
			
			LineFormat = LineFormat.Concat(LineFormat15).ToArray();
				}
			else
				{
			// Other hardware lists 3101, 3102, 3105, 3106 and 3114. These include the RTD reading
			// in Temperature1 and take the heat sink from Temperature6 instead of Temperature3.
			var LineFormat15 = new string[]{
				EmptyString,
				EmptyString,
				EmptyString,
				EmptyString,
				"Temperature Sensors",
				EmptyString,
				
				"3101",
				"Stator RTD Temp (degrees Celsius)",
				modBus.Temperature1.ToString(),
				
				"3102",
				"Stator Calc Temp (degrees Celsius)",
				modBus.Temperature2.ToString(),
				
				"3105",
				"Stator Inverter Board Temp (degrees Celsius)",
				modBus.Temperature5.ToString(),
				
				"3106",
				"Heat Sink Temp (degrees Celsius)",
				modBus.Temperature6.ToString(),
				
				"3114",
				"CIM Board Temp (degrees Celsius)",
				modBus.Temperature14.ToString(),
				};
			LineFormat = LineFormat.Concat(LineFormat15).ToArray();

				}

			// Motor state, analog and digital I/O, and constant speed rows are written for every
			// device. Their label strings were resolved earlier against the tables chosen by
			// firmware and Internal_Use.
			var LineFormat16 = new string[]{
				EmptyString,
				EmptyString,
				EmptyString,
				EmptyString,
				"Motor State",
				EmptyString,
	
				"3301",
				"Motor Enable State",
				MotorStateReadbackString.ToString(),
				
				"3302",
				"Direction",
				modBus.MotorDirectionReadback.ToString(),
				
				"3303",
				"Speed (RPM)",
				modBus.MotorSpeedReadback.ToString(),
				EmptyString,
				EmptyString,
				EmptyString,
				EmptyString,
				"Analog Inputs/Outputs Configuration",
				EmptyString,
				"2001",
				"AI1 Function",
				AI1FunctionString.ToString(),
				"2002",
				"AI1 Minimum Setting (%)",
				modBus.AI1MinSetting.ToString("f1"),
				"2003",
				"AI1 Maximum Setting (%)",
				modBus.AI1MaxSetting.ToString("f1"),
				"2006",
				"AI1 Type",
                AI1TypeString.ToString(),
                "2301",
                "AO1 Function",
                AO1FunctionString.ToString(),
                "2005",
                "AO1 Type",
                AO1TypeString.ToString(),
                EmptyString,
                EmptyString,
                EmptyString,
                EmptyString,
                "Analog Inputs/Outputs",
                EmptyString,
                "3501",
                "AI1 Value (%)",
                modBus.AI1Value.ToString("f1"),
                "3601",
                "AO1 Value (%)",
                modBus.AO1Value.ToString("f1"),
                EmptyString,
                EmptyString,
                EmptyString,
                EmptyString,
                "Digital Inputs/Outputs Configuration",
                EmptyString,
                "2101",
                "DI1 Function",
                DI1FunctionString.ToString(),
                "2102",
                "DI2 Function",
                DI2FunctionString.ToString(),
                "2103",
                "DI3 Function",
                DI3FunctionString.ToString(),
                "2104",
                "DI4 Function",
                DI4FunctionString.ToString(),
                "2401",
                "DO1 Function",
                DO1FunctionString.ToString(),
                "2402",
                "DO2 Function",
                DO2FunctionString.ToString(),
                EmptyString,
                EmptyString,
                EmptyString,
                EmptyString,
                "Digital Inputs/Outputs",
                EmptyString,
                "3701",
                "DI1 Value",
                DI1ValueString.ToString(),
                "3702",
                "DI2 Value",
                DI2ValueString.ToString(),
                "3703",
                "DI3 Value",
                DI3ValueString.ToString(),
                "3704",
                "DI4 Value",
                DI4ValueString.ToString(),
                "3801",
                "DO1 Value",
                DO1ValueString.ToString(),
                "3802",
                "DO2 Value",
                DO2ValueString.ToString(),
                EmptyString,
                EmptyString,
                EmptyString,
                EmptyString,
                "Constant Speed Settings",
                EmptyString,
                "2201",
                "Constant Speed 1 (RPM)",
                modBus.ConstantSpeed1.ToString(),
                "2202",
                "Constant Speed 2 (RPM)",
                modBus.ConstantSpeed2.ToString(),
                "2203",
                "Constant Speed 3 (RPM)",
                modBus.ConstantSpeed3.ToString(),
                "2204",
                "Constant Speed 4 (RPM)",
                modBus.ConstantSpeed4.ToString()
                };
                LineFormat = LineFormat.Concat(LineFormat16).ToArray();

            // Register 2205 is listed only for firmware that passes the Gen41 check, so the row
            // count differs between firmware generations.
            if (Compatibility.CheckCIMCompatibility(modBus.HardwareIDCIM, modBus.DeviceFWVersionCimMajor, modBus.DeviceFWVersionCimMinor, modBus.DeviceFWVersionCimBuild, Globals.Gen41CIMMajor, Globals.Gen41CIMMinor, Globals.Gen41AFECIMMajor, Globals.Gen41AFECIMMinor)) {
            var LineFormat17 = new string[]{
                "2205",
                "Override Speed (RPM)",
                modBus.OverrideSpeed.ToString(),
                };
                LineFormat = LineFormat.Concat(LineFormat17).ToArray();
            }

            var LineFormat18 = new string[]{
                EmptyString,
                EmptyString,
                EmptyString,
                EmptyString,
                "Operating Limits",
                EmptyString,
                "1101",
                "Speed User Minimum (RPM)",
                modBus.LimitsSpeedUserMin.ToString(),
                "1102",
                "Speed User Maximum (RPM)",
                modBus.LimitsSpeedUserMax.ToString(),
                };
                LineFormat = LineFormat.Concat(LineFormat18).ToArray();
                
                // The motor-type speed limits 1114 and 1115 are inserted between the user limits
                // and the model limits only when the ModelSpeed check passes.
                if (Compatibility.CheckCIMCompatibility(modBus.HardwareIDCIM, modBus.DeviceFWVersionCimMajor, modBus.DeviceFWVersionCimMinor, modBus.DeviceFWVersionCimBuild, Globals.ModelSpeedAddedCIMMajor, Globals.ModelSpeedAddedCIMMinor, Globals.Gen41AFECIMMajor, Globals.Gen41AFECIMMinor)) {
                   var LineFormat19 = new string[]{
                    "1114",
                    "Speed Motor Type Minimum (RPM)",
                    modBus.LimitsSpeedMotorTypeMin.ToString(),
                    "1115",
                    "Speed Motor Type Maximum (RPM)",
                    modBus.LimitsSpeedMotorTypeMax.ToString()
                    };
                    
                    LineFormat = LineFormat.Concat(LineFormat19).ToArray();
                 }
            var LineFormat20 = new string[]{
                "1103",
                "Speed Model Minimum (RPM)",
                modBus.LimitsSpeedModelMin.ToString(),
                "1104",
                "Speed Model Maximum (RPM)",
                modBus.LimitsSpeedModelMax.ToString(),
                "1105",
                "Acceleration Ramp Duration (sec)",
                modBus.LimitsAccelRampDuration.ToString(),
                "1106",
                "Deceleration Ramp Duration (sec)",
                modBus.LimitsDecelRampDuration.ToString(),
                "1112",
                "Max Acceleration (RPM/s)",
                modBus.LimitsMaxAccelerationAllowed.ToString(),
                "1113",
                "Max Deceleration (RPM/s)",
                modBus.LimitsMaxDecelerationAllowed.ToString()
                };
                LineFormat = LineFormat.Concat(LineFormat20).ToArray();

                // Only GEN4CIMHardwareID labels registers 1107-1110 as two min/max pairs. Every
                // other ID, including the 15 HP and AFE Gen4 boards, shows the same four values as
                // three skip speeds and a bandwidth.
                if (modBus.HardwareIDCIM == Globals.GEN4CIMHardwareID) {
                    var LineFormat21 = new string[]{
                        "1107",
                        "Skip Speed 1 Minimum (RPM)",
                        modBus.LimitsSkipSpeed1Min.ToString(),
                        "1108",
                        "Skip Speed 1 Maximum (RPM)",
                        modBus.LimitsSkipSpeed1Max.ToString(),
                        "1109",
                        "Skip Speed 2 Minimum (RPM)",
                        modBus.LimitsSkipSpeed2Min.ToString(),
                        "1110",
                        "Skip Speed 2 Maximum (RPM)",
                        modBus.LimitsSkipSpeed2Max.ToString()
                        };
                        LineFormat = LineFormat.Concat(LineFormat21).ToArray();
                } else {
                    var LineFormat21 = new string[]{
                        "1107",
                        "Skip Speed 1 (RPM)",
                        modBus.LimitsSkipSpeed1Min.ToString(),
                        "1108",
                        "Skip Speed 2 (RPM)",
                        modBus.LimitsSkipSpeed1Max.ToString(),
                        "1109",
                        "Skip Speed 3 (RPM)",
                        modBus.LimitsSkipSpeed2Min.ToString(),
                        "1110",
                        "Skip Speed Bandwidth (RPM)",
                        modBus.LimitsSkipSpeed2Max.ToString()
                        };
                        LineFormat = LineFormat.Concat(LineFormat21).ToArray();
                }
                
                // Load inertia (1116) exists only on firmware that passes the Gen41 check.
                if (Compatibility.CheckCIMCompatibility(modBus.HardwareIDCIM, modBus.DeviceFWVersionCimMajor, modBus.DeviceFWVersionCimMinor, modBus.DeviceFWVersionCimBuild, Globals.Gen41CIMMajor, Globals.Gen41CIMMinor, Globals.Gen41AFECIMMajor, Globals.Gen41AFECIMMinor)) {
                   var LineFormat22 = new string[]{
                    "1116",
                    "Load Inertia",
                    modBus.LimitsLoadInertia.ToString(),
                    };
                    LineFormat = LineFormat.Concat(LineFormat22).ToArray();
                }
            // Besides the direction limit, this block carries register 7002, the operating type
            // sources and the first three RTU settings. The labels were resolved earlier, so no
            // lookups happen here.
            var LineFormat23 = new string[]{
                "1111",
                "Direction Allowed",
                DirectionAllowedString.ToString(),
        "7002",
        "System Input Current(A)",
        modBus.DeviceMaxCurrent.ToString(),
        EmptyString,
        EmptyString,
        EmptyString,
        EmptyString,
        "Operating Type",
        EmptyString,
        "1201",
        "Control Mode",
        ControlModeString.ToString(),
        "1202",
        "Speed Input Source",
        SpeedInputSourceString.ToString(),
        "1203",
        "Start/Stop Input Source",
        StartStopInputSourceString.ToString(),
        "1204",
        "Direction Input Source",
        DirectionInputSourceString.ToString(),
        "1205",
        "Clear Fault Input Source",
        ClearFaultInputSourceString.ToString(),
        "1209",
        "Interlock Input Source",
        InterlockInputSourceString.ToString(),
        "1210",
        "Override Input Source",
        OverrideInputSourceString.ToString(),
        EmptyString,
        EmptyString,
        EmptyString,
        EmptyString,
        "Communication Settings",
        EmptyString,
        "8601",
        "RTU Slave Address (1-247)",
        modBus.RTUSlaveAddr.ToString(),
        "8602",
        "RTU Baud Rate (bit/s)",
        RTUBaudRateString.ToString(),
        "8603",
        "RTU Parity",
        RTUParityString.ToString()
    };
    LineFormat = LineFormat.Concat(LineFormat23).ToArray();

        // The RTU stop bits row (8610) is added only for firmware that passes the Gen42 check; the
        // IoT rate row follows it either way.
        if (Compatibility.CheckCIMCompatibility(modBus.HardwareIDCIM, modBus.DeviceFWVersionCimMajor, modBus.DeviceFWVersionCimMinor, modBus.DeviceFWVersionCimBuild, Globals.Gen42CIMMajor, Globals.Gen42CIMMinor, Globals.Gen42AFECIMMajor, Globals.Gen42AFECIMMinor)) {
        var LineFormat24 = new string[]{
            "8610",
            "RTU StopBits",
            RTUStopBitsString.ToString()
        };
        LineFormat = LineFormat.Concat(LineFormat24).ToArray();
        }

        // The fault reset and Modbus fail-over rows are always written. On firmware without
        // fail-over support, their values are the "Nonexistent" strings set earlier.
        var LineFormat25 = new string[]{
            "8607",
            "IoT Update Rate (sec)",
            modBus.IOTUpdateRate.ToString(),
            EmptyString,
            EmptyString,
            EmptyString,
            EmptyString,
            "Fault Reset",
            EmptyString,
            "1301",
            "Number of Attempts",
            FaultResetAttemptsString.ToString(),
            "1302",
            "Reset Delay (sec)",
            modBus.FaultResetDelay.ToString(),
            EmptyString,
            EmptyString,
            EmptyString,
            EmptyString,
            "Modbus Fail Over Settings",
            EmptyString,
            "8611",
            "Modbus Monitor Enable",
            MbMonEnableString.ToString(),
            "8612",
            "Modbus Monitor Timeout (sec)",
            MbMonTimeoutString.ToString(),
            "8613",
            "Modbus Monitor Stop",
            MbMonStopString.ToString(),
            "8614",
            "Modbus Monitor Resume",
            MbMonResumeString.ToString(),
            "8615",
            "Modbus Monitor Speed (RPM)",
            MbMonSpeedString.ToString(),
            EmptyString,
            EmptyString,
            EmptyString
        };
        LineFormat = LineFormat.Concat(LineFormat25).ToArray();

        // The analog fail-over thresholds are shown for Gen41 firmware, with percentages at one
        // decimal.
        if (Compatibility.CheckCIMCompatibility(modBus.HardwareIDCIM, modBus.DeviceFWVersionCimMajor, modBus.DeviceFWVersionCimMinor, modBus.DeviceFWVersionCimBuild, Globals.Gen41CIMMajor, Globals.Gen41CIMMinor, Globals.Gen41AFECIMMajor, Globals.Gen41AFECIMMinor)) {
               var LineFormat26 = new string[]{
                EmptyString,
                "Analog Fail Over Settings",
                EmptyString,
                "2010",
                "Analog Input Open Maximum (%)",
                modBus.AI1OpenMax.ToString("f1"),
                "2011",
                "Analog Input Open Speed (RPM)",
                modBus.AI1OpenSpeed.ToString(),
                "2012",
                "Analog Input Stop Minimum (%)",
                modBus.AI1StopMinSetting.ToString("f1"),
                "2013",
                "Analog Input Stop Maximum (%)",
                modBus.AI1StopMaxSetting.ToString("f1"),
                };
                LineFormat = LineFormat.Concat(LineFormat26).ToArray();
        }
        // Analog stop and timeout follow only for Gen42 firmware, directly after the Gen41 block
        // when both apply.
        if (Compatibility.CheckCIMCompatibility(modBus.HardwareIDCIM, modBus.DeviceFWVersionCimMajor, modBus.DeviceFWVersionCimMinor, modBus.DeviceFWVersionCimBuild, Globals.Gen42CIMMajor, Globals.Gen42CIMMinor, Globals.Gen42AFECIMMajor, Globals.Gen42AFECIMMinor)) {
               var LineFormat27 = new string[]{
                "2403",
                "Analog Input Stop",
                AI1OpenStopString.ToString(),
                "2404",
                "Analog Input Timeout (Seconds)",
                modBus.AI1OpenTimeout.ToString(),
                };
                LineFormat = LineFormat.Concat(LineFormat27).ToArray();
        }

			// Gen4-type hardware gets decoded model details and a catalog number built from
			// zero-padded register values. Other hardware shows only the raw model and motor type.
			if ((modBus.HardwareIDCIM == Globals.GEN4CIMHardwareID) || (modBus.HardwareIDCIM == Globals.GEN4CIM15HPHardwareID) || (modBus.HardwareIDCIM == Globals.AFECIMHardwareID))
			{
				// Padded to five digits and split three and two, so 12345 gives "PCB500123-45" and
				// 1234 gives "PCB500012-34".
				var deviceStatorTypeStr = PadZeroes(modBus.DeviceStatorType.ToString(), 5);
		        var deviceStatorTypeFull = "PCB500" + deviceStatorTypeStr.Substring(0, 3) + "-" + deviceStatorTypeStr.Substring(3, 2);
		                                	
		        var deviceInstalledHP = PadZeroes(modBus.DeviceHorsepower.ToString(), 4);
		        // Horsepower is padded to four digits. A leading zero is dropped, and the last two
		        // digits become a fraction unless they are "00". So 750 gives "7.50HP-GEN " and
		        // 1500 gives "15HP-GEN ", followed by the first digit of the model number.
		        var deviceVFDHPFull = (deviceInstalledHP.Substring(0, 1) == "0" ? deviceInstalledHP.Substring(1, 1) : deviceInstalledHP.Substring(0, 2)) + (deviceInstalledHP.Substring(2, 2) == "00" ? "" : "."+ deviceInstalledHP.Substring(2, 2))  + "HP-GEN " + modBus.DeviceModelNumber.ToString().Substring(0, 1);

		        var deviceFrameSizeStr = PadZeroes(modBus.DeviceFrameSize.ToString(), 3);
            // "xx", the first two digits of the three-digit frame size, horsepower and rated speed
            // padded to four digits, and the voltage. Frame 56, 750, 1800 and 460 give
            // "xx05-0750-1800-460".
            var deviceCatalogNo = "xx" + deviceFrameSizeStr.Substring(0, 2) + "-" + PadZeroes(modBus.DeviceHorsepower.ToString(), 4) + "-" + PadZeroes(modBus.MotorRatedSpeed.ToString(), 4) + "-" + modBus.DeviceVoltage.ToString();
            var LineFormat28 = new string[]{
                EmptyString,
                EmptyString,
                EmptyString,
                EmptyString,
                "Motor Model Parameters",
                EmptyString,
        "7021",
        "Motor Model",
        modBus.DeviceModelNumber.ToString(),
        "7040",
        "VFD",
        deviceVFDHPFull,
        "7043",
        "Frame Size",
        deviceFrameSizeStr,
        "7044",
        "Stator",
        deviceStatorTypeFull,
        EmptyString,
        EmptyString,
        EmptyString,
        EmptyString,
        "Motor Type Parameters",
        EmptyString,
        "7035",
        "Motor Type",
        modBus.MotorType.ToString(),
        EmptyString,
        "Catalog Number",
        deviceCatalogNo
    };
    LineFormat = LineFormat.Concat(LineFormat28).ToArray();


			}
			else
			{
            // Without the Gen4 decoding, only the model number and motor type are listed, each
            // under its own heading.
            var LineFormat28 = new string[]{
				EmptyString,
				"Motor Model Parameters",
				EmptyString,
				"7021",
				"Motor Model",
				modBus.DeviceModelNumber.ToString(),
				EmptyString,
				EmptyString,
				EmptyString,
				EmptyString,
				"Motor Type Parameters",
				EmptyString,
				"7035",
				"Motor Type",
				modBus.MotorType.ToString()
				};
				LineFormat = LineFormat.Concat(LineFormat28).ToArray();


			}
            // The debug block (MAC, factory settings revision, hardware IDs and warning bits) is
            // written for every device before the internal-only sections.
            var LineFormat29 = new string[]{
                EmptyString,
                EmptyString,
                EmptyString,
                EmptyString,
                "Extra Debug Information",
                EmptyString,
                EmptyString,
                "Parameter Table Version",
                modBus.DeviceParameterTableVersion.ToString(),
                EmptyString,
                "MAC Address",
                MACAddress.ToString(),
				"8857",
				"Factory Settings Revision",
                FactorySettingsRevision.ToString(),
				"7036",
				"Hardware ID Word",
				modBus.HardwareIDWord.ToString(),
				"7039",
				"Hardware ID Inverter",
				modBus.HardwareIDINV.ToString(),
				"7040",
				"Hardware ID VFD",
				modBus.HardwareIDVFD.ToString(),
				"7041",
				"Hardware ID CIM",
				modBus.HardwareIDCIM.ToString(),
				"4021",
				"Warning Bits",
				modBus.WarningBits.ToString(),			
			};
			LineFormat = LineFormat.Concat(LineFormat29).ToArray();
			
				// Everything from here to the AFE engineering rows, including the
				// engineering-restricted tables and the AFE registers, is written only for
				// internal use.
				if (Globals.Internal_Use == true) {
					        // Each field starts as "Nonexistent" and is overwritten only when its
					        // firmware check passes. The shared tables below therefore show which
					        // registers the device lacks.
					        string noninitializedString = "Nonexistent";
	        var EnableFoldbackInputSource = noninitializedString;
	        var EnableOnlineStatorResistanceCalc = noninitializedString;
	        var ParametersUpdate = noninitializedString;
	        var MotorParamsUpdated = noninitializedString;
	        var EnableForceAngle = noninitializedString ;
	        var EnableFlyingStart = noninitializedString;
	        var EnableDcBusComp = noninitializedString;
	        var MotorROHM = noninitializedString;
	        var MotorLq = noninitializedString;
	        var MotorRatedFlux = noninitializedString;
	        var MotorPolePairs = noninitializedString;
	        var MotorRatedVoltage = noninitializedString;
	        var RatedSpeed = noninitializedString;
	        var MotorRatedCurrent = noninitializedString;
	        var GateDriversReady = noninitializedString;
	        var InverterSpeedSetPoint = noninitializedString;
	        var EnableState = noninitializedString;
	        var EnableDataLog = noninitializedString;
	        var MotorInertia = noninitializedString;
	        var MotorFullScaleFrequencyHz = noninitializedString;
	        var IQFullScaleCurrent = noninitializedString;
	        var ADCFullScaleCurrent = noninitializedString;
	        var IQFullScaleVoltage = noninitializedString;
	        var ADCFullScaleVoltage = noninitializedString;
	        var IQFullScaleDcCurrent = noninitializedString;
	        var ADCFullScaleDcCurrent = noninitializedString;
	        var OverVoltageSetPoint = noninitializedString;
	        var UnderVoltageSetPoint = noninitializedString;
	        var FaultCurrentLimit = noninitializedString;
	        var WarnCurrentLimit = noninitializedString;
	        var FaultDcCurrentLimit = noninitializedString;
	        var WarnDcCurrentLimit = noninitializedString;
	        var TestMaskFaults = noninitializedString;
	        var EnableFieldWeakening = noninitializedString;
	        var PiBandwidth = noninitializedString;
	        var SetOverModulation = noninitializedString;
	        var DeadBandns = noninitializedString;
	        var WatchdogInterruptCount = noninitializedString;
	        var InverterFactorySettingsState = noninitializedString;
	        var PILoopDelta = noninitializedString;
            // Enable-type settings are looked up in Globals.Enables. A value outside the table
            // shows "Unknown" rather than "Nonexistent".
            if (modBus.EnableFoldbackInputSource >= 0 && modBus.EnableFoldbackInputSource < Globals.Enables.Length)
            {
                EnableFoldbackInputSource = Globals.Enables[modBus.EnableFoldbackInputSource];
            }
            else
			{
                EnableFoldbackInputSource ="Unknown";
			}
            if (modBus.EnableOnlineStatorResistanceCalc >= 0 && modBus.EnableOnlineStatorResistanceCalc < Globals.Enables.Length)
            {
                EnableOnlineStatorResistanceCalc = Globals.Enables[modBus.EnableOnlineStatorResistanceCalc];
			}
			else
			{
            EnableOnlineStatorResistanceCalc = "Unknown";
			}
            if (modBus.EnableForceAngle >= 0 && modBus.EnableForceAngle < Globals.Enables.Length)
            {
                EnableForceAngle = Globals.Enables[modBus.EnableForceAngle];
			}
			else
			{
            EnableForceAngle = "Unknown";
			}
            if (modBus.EnableFlyingStart >= 0 && modBus.EnableFlyingStart < Globals.Enables.Length)
            {
                EnableFlyingStart = Globals.Enables[modBus.EnableFlyingStart];
			}
			else
			{
            EnableFlyingStart = "Unknown";
            }
            // Fields added with the first engineering register set: parameter update, DC bus
            // compensation and the motor model constants.
            if (Compatibility.CheckCIMCompatibility(modBus.HardwareIDCIM, modBus.DeviceFWVersionCimMajor, modBus.DeviceFWVersionCimMinor, modBus.DeviceFWVersionCimBuild, Globals.ERReg1AddedCIMMajor, Globals.ERReg1AddedCIMMinor, Globals.Gen41AFECIMMajor, Globals.Gen41AFECIMMinor))
            {
                ParametersUpdate = Convert.ToString(modBus.ParametersUpdate);
                if (modBus.EnableDcBusComp >= 0 && modBus.EnableDcBusComp < Globals.Enables.Length)
                {
                    EnableDcBusComp = Globals.Enables[modBus.EnableDcBusComp];
				}
				else
				{
        EnableDcBusComp = "Unknown";
				}
                MotorROHM = Convert.ToString(modBus.MotorROHM);
                MotorLq = Convert.ToString(modBus.MotorLq);
                MotorRatedFlux = Convert.ToString(modBus.MotorRatedFlux);
                MotorPolePairs = Convert.ToString(modBus.MotorPolePairs);
                MotorRatedVoltage = Convert.ToString(modBus.MotorRatedVoltage);
                RatedSpeed = Convert.ToString(modBus.RatedSpeed);
                MotorRatedCurrent = Convert.ToString(modBus.MotorRatedCurrent);
            }
            // The second engineering register set adds gate driver, set point, full scale, voltage
            // and current limit fields.
            if (Compatibility.CheckCIMCompatibility(modBus.HardwareIDCIM, modBus.DeviceFWVersionCimMajor, modBus.DeviceFWVersionCimMinor, modBus.DeviceFWVersionCimBuild, Globals.ERReg2AddedCIMMajor, Globals.ERReg2AddedCIMMinor, Globals.Gen41AFECIMMajor, Globals.Gen41AFECIMMinor))
            {
                GateDriversReady = Convert.ToString(modBus.GateDriversReady);
                InverterSpeedSetPoint = Convert.ToString(modBus.InverterSpeedSetPoint);
                EnableState = Convert.ToString(modBus.EnableState);
                MotorInertia = Convert.ToString(modBus.MotorInertia);
                MotorFullScaleFrequencyHz = Convert.ToString(modBus.MotorFullScaleFrequencyHz);
                IQFullScaleCurrent = Convert.ToString(modBus.IQFullScaleCurrent);
                ADCFullScaleCurrent = Convert.ToString(modBus.ADCFullScaleCurrent);
                IQFullScaleVoltage = Convert.ToString(modBus.IQFullScaleVoltage);
                ADCFullScaleVoltage = Convert.ToString(modBus.ADCFullScaleVoltage);
                IQFullScaleDcCurrent = Convert.ToString(modBus.IQFullScaleDcCurrent);
                ADCFullScaleDcCurrent = Convert.ToString(modBus.ADCFullScaleDcCurrent);
                OverVoltageSetPoint = Convert.ToString(modBus.OverVoltageSetPoint);
                UnderVoltageSetPoint = Convert.ToString(modBus.UnderVoltageSetPoint);
                FaultCurrentLimit = Convert.ToString(modBus.FaultCurrentLimit);
                WarnCurrentLimit = Convert.ToString(modBus.WarnCurrentLimit);
                FaultDcCurrentLimit = Convert.ToString(modBus.FaultDcCurrentLimit);
                WarnDcCurrentLimit = Convert.ToString(modBus.WarnDcCurrentLimit);
                MotorParamsUpdated = Convert.ToString(modBus.MotorParamsUpdated);
            }
            // The third register set adds test mask, data log, PI bandwidth, field weakening,
            // overmodulation, deadband and watchdog count.
            if (Compatibility.CheckCIMCompatibility(modBus.HardwareIDCIM, modBus.DeviceFWVersionCimMajor, modBus.DeviceFWVersionCimMinor, modBus.DeviceFWVersionCimBuild, Globals.ERReg3AddedCIMMajor, Globals.ERReg3AddedCIMMinor, Globals.Gen41AFECIMMajor, Globals.Gen41AFECIMMinor))
            {
                if (modBus.TestMaskFaults >= 0 && modBus.TestMaskFaults < Globals.Enables.Length)
                {
                    TestMaskFaults = Globals.Enables[modBus.TestMaskFaults];
                }
                else
                {
                    TestMaskFaults = "Unknown";
                }
                if (modBus.EnableDataLog >= 0 && modBus.EnableDataLog < Globals.Enables.Length)
                {
                    EnableDataLog = Globals.Enables[modBus.EnableDataLog];
                }
                else
                {
                    EnableDataLog = "Unknown";
                }
                PiBandwidth = Convert.ToString(modBus.PiBandwidth);
                if (modBus.EnableFieldWeakening >= 0 && modBus.EnableFieldWeakening < Globals.Enables.Length)
                {
                    EnableFieldWeakening = Globals.Enables[modBus.EnableFieldWeakening];
				}
				else
				{
       EnableFieldWeakening = "Unknown";
				}
                SetOverModulation = Convert.ToString(modBus.SetOverModulation);
                DeadBandns = Convert.ToString(modBus.DeadBandns);
                WatchdogInterruptCount = Convert.ToString(modBus.WatchdogInterruptCount);
            }
            // The inverter factory settings state and the PI loop delta each have their own
            // firmware check.
            if (Compatibility.CheckCIMCompatibility(modBus.HardwareIDCIM, modBus.DeviceFWVersionCimMajor, modBus.DeviceFWVersionCimMinor, modBus.DeviceFWVersionCimBuild, Globals.InvFactorySettingsStateAddedCIMMajor, Globals.InvFactorySettingsStateAddedCIMMinor, Globals.Gen41AFECIMMajor, Globals.Gen41AFECIMMinor))
            {
                InverterFactorySettingsState = Convert.ToString(modBus.InverterFactorySettingsState);
            }
            if (Compatibility.CheckCIMCompatibility(modBus.HardwareIDCIM, modBus.DeviceFWVersionCimMajor, modBus.DeviceFWVersionCimMinor, modBus.DeviceFWVersionCimBuild, Globals.InterlockAddedCIMMajor, Globals.InterlockAddedCIMMinor, Globals.Gen41AFECIMMajor, Globals.Gen41AFECIMMinor))
            {
                PILoopDelta = Convert.ToString(modBus.PILoopDelta);
            }
            // Engineering rows reuse the strings prepared above, so firmware that lacks a register
            // still gets a row reading "Nonexistent".
            var LineFormat30 = new string[]{
                EmptyString,
                EmptyString,
                EmptyString,
                EmptyString,
                "Engineering Restricted",
                EmptyString,
                EmptyString,
                "Security Information",
                EmptyString,
                "8801",
                "Engineering Password",
                modBus.EngineeringPassword.ToString(),
                EmptyString,
                EmptyString,
                EmptyString,
                EmptyString,
                "Enable/Disable Settings",
                EmptyString,
                "8803",
                "Enable Online Stator Resistance Calculation",
                EnableOnlineStatorResistanceCalc.ToString(),
                "8805",
                "Enable Force Angle",
                EnableForceAngle.ToString(),
                "8806",
                "Enable Flying Start",
                EnableFlyingStart.ToString(),
                "8828",
                "Enable DC Bus Comp",
                EnableDcBusComp.ToString(),
                "8851",
                "Test Mask Faults",
                TestMaskFaults.ToString(),
                "8852",
                "Enable Data Log",
                EnableDataLog.ToString(),
                "8854",
                "Enable Field Weakening",
                EnableFieldWeakening.ToString(),
                EmptyString,
                EmptyString,
                EmptyString,
                EmptyString,
                "Operation Type",
                EmptyString,
                "1208",
                "Enable Foldback Input Source",
                EnableFoldbackInputSource.ToString(),
                EmptyString,
                EmptyString,
                EmptyString,
                EmptyString,
                "Motor Settings",
                EmptyString,
                "8823",
                "PMW Switching Frequency Set Point (kHz)",
                modBus.PMWSwFreqSetPoint.ToString(),
                "8824",
                "SVPWM Angle (degrees)",
                modBus.SVPWMAngle.ToString(),
                "8829",
                "Motor ROHM (Ohm)",
                MotorROHM.ToString(),
                "8830",
                "Motor Lq (H)",
                MotorLq.ToString(),
                "8831",
                "Motor Rated Flux (Vpln/Hz)",
                MotorRatedFlux.ToString(),
                "8832",
                "Motor Pole Pairs",
                MotorPolePairs.ToString(),
                "8833",
                "Motor Rated Voltage (V)",
                MotorRatedVoltage.ToString(),
                "8834",
                "Motor Rated Speed (RPM)",
                RatedSpeed.ToString(),
                "8835",
                "Motor Rated Current (A)",
                MotorRatedCurrent.ToString(),
                "8836",
                "Motor Inertia (kg/m^3)",
                MotorInertia.ToString(),
                EmptyString,
                EmptyString,
                EmptyString,
                EmptyString,
                "Limit Settings",
                EmptyString,
                "8844",
                "OverVoltage Set Point (V)",
                OverVoltageSetPoint.ToString(),
                "8845",
                "UnderVoltage Set Point (V)",
                UnderVoltageSetPoint.ToString(),
                "8846",
                "Fault Current Limit (A)",
                FaultCurrentLimit.ToString(),
                "8847",
                "Warning Current Limit (A)",
                WarnCurrentLimit.ToString(),
                "8848",
                "Fault DC Current Limit (A)",
                FaultDcCurrentLimit.ToString(),
                "8849",
                "Warning DC Current Limit (A)",
                WarnDcCurrentLimit.ToString()
                };
                LineFormat = LineFormat.Concat(LineFormat30).ToArray();
                	
			// The four VFD offset and trip limit rows (8859-8862) are added only when the firmware
			// passes the Gen4 check.
			if (Compatibility.CheckCIMCompatibility(modBus.HardwareIDCIM, modBus.DeviceFWVersionCimMajor, modBus.DeviceFWVersionCimMinor, modBus.DeviceFWVersionCimBuild, Globals.Gen4CIMMajor, Globals.Gen4CIMMinor, Globals.Gen41AFECIMMajor, Globals.Gen41AFECIMMinor))
			{
			var VFDVoltagefeedbackoffsetString = modBus.VoltageFeedbackOffset.ToString();
			var VFDStartUpCurrentValueString = modBus.StartUpCurrentValue.ToString();
			var VFDHWOvercurrentTripLimitString = modBus.HWOvercurrentTripLimit.ToString();
			var VFDDCBusVoltageOffsetString = modBus.DCBusVoltageOffset.ToString();
			
            var LineFormat31 = new string[]{
                "8859",
                "Voltage Feedback Offset (V)",
                VFDVoltagefeedbackoffsetString.ToString(),
                "8860",
                "StartUp Current Value (A)",
                VFDStartUpCurrentValueString.ToString(),
                "8861",
                "HW Overcurrent Trip Limit (A)",
                VFDHWOvercurrentTripLimitString.ToString(),
                "8862",
                "DC Bus Voltage Offset (V)",
                VFDDCBusVoltageOffsetString.ToString()
                };
                LineFormat = LineFormat.Concat(LineFormat31).ToArray();
			}
					
			var LineFormat32 = new string[]{
                EmptyString,
                EmptyString,
                EmptyString,
                EmptyString,
                "Temperature Settings",
                EmptyString,
				};
				LineFormat = LineFormat.Concat(LineFormat32).ToArray();

			// UseRTDTempSensor indexes Globals.Enables without a range check, so it must be a
			// valid index whenever this firmware check passes.
			if (Compatibility.CheckCIMCompatibility(modBus.HardwareIDCIM, modBus.DeviceFWVersionCimMajor, modBus.DeviceFWVersionCimMinor, modBus.DeviceFWVersionCimBuild, Globals.Gen4RTDCIMMajor, Globals.Gen4RTDCIMMinor, Globals.Gen41AFECIMMajor, Globals.Gen41AFECIMMinor))
			{
				var LineFormat33 = new string[]{
                "8863",
                "Use RTD Temperature Sensor",
                Globals.Enables[modBus.UseRTDTempSensor].ToString(),
    };
				LineFormat = LineFormat.Concat(LineFormat33).ToArray();
			}
			
            // The temperature limits and the terminal, PI loop, full scale, counter, CRC,
            // performance, offset, operating and frequency rows are written as one block. Fields
            // gated earlier show their value or "Nonexistent".
            var LineFormat34 = new string[]{
                "4032",
                "Thermistor 1 Temperature Fault Limit (degrees Celsius)",
                modBus.Therm1TempFaultLimit.ToString(),
                "4033",
                "Thermistor 2 Temperature Fault Limit (degrees Celsius)",
                modBus.Therm2TempFaultLimit.ToString(),
                "4034",
                "Thermistor 3 Temperature Fault Limit (degrees Celsius)",
                modBus.Therm3TempFaultLimit.ToString(),
                "4038",
                "RTD Stator Temperature Fault Limit (degrees Celsius)",
                modBus.StatorRTDTempFaultLimit.ToString(),
                "4039",
                "Stator Phase Temperature Fault Limit (degrees Celsius)",
                modBus.StatorPhaseTempFaultLimit.ToString(),
                "4040",
                "Board Temperature Fault Limit (degrees Celsius)",
                modBus.BoardTempFaultLimit.ToString(),
                "4041",
                "Thermistor 1 Temperature Warning Limit (degrees Celsius)",
                modBus.Therm1TempWarningLimit.ToString(),
                "4042",
                "Thermistor 2 Temperature Warning Limit (degrees Celsius)",
                modBus.Therm2TempWarningLimit.ToString(),
                "4043",
                "Thermistor 3 Temperature Warning Limit (degrees Celsius)",
                modBus.Therm3TempWarningLimit.ToString(),
                "4047",
                "RTD Stator Temperature Warning Limit (degrees Celsius)",
                modBus.StatorRTDTempWarningLimit.ToString(),
                "4048",
                "Stator Phase Temperature Warning Limit (degrees Celsius)",
                modBus.StatorPhaseTempWarningLimit.ToString(),
                "4049",
                "Board Temperature Warning Limit (degrees Celsius)",
                modBus.BoardTempWarningLimit.ToString(),
                EmptyString,
                EmptyString,
                EmptyString,
                EmptyString,
                "Terminal Settings",
                EmptyString,
                "2004",
                "AI1 Filter (S)",
                modBus.AI1Filter.ToString("f1"),
                "2302",
                "AO1 Scaling Minimum Setting (%)",
                modBus.AO1MinSetting.ToString("f1"),
                "2303",
                "AO1 Scaling Maximum Setting (%)",
                modBus.AO1MaxSetting.ToString("f1"),
                EmptyString,
                EmptyString,
                EmptyString,
                EmptyString,
                "PI Loop Settings",
                EmptyString,
                "8816",
                "PI Constant Kp for Speed Loop",
                modBus.PIConstKpForSpeedLoop.ToString(),
                "8817",
                "PI Constant Ki for Speed Loop",
                modBus.PIConstKiForSpeedLoop.ToString(),
                "8818",
                "PI Constant Kp for Current Loop",
                modBus.PIConstKpForCurrentLoop.ToString(),
                "8819",
                "PI Constant Ki for Current Loop",
                modBus.PIConstKiForCurrentLoop.ToString(),
                "8853",
                "PI Bandwidth",
                PiBandwidth.ToString(),
                "8855",
                "Set Overmodulation",
                SetOverModulation.ToString(),
                "8856",
                "Deadband (ns)",
                DeadBandns.ToString(),
                "8858",
                "PI Loop Delta",
                PILoopDelta.ToString(),
                EmptyString,
                EmptyString,
                EmptyString,
                EmptyString,
                "Full Scale Settings",
                EmptyString,
                "8837",
                "Motor Full scale Frequency (Hz)",
                MotorFullScaleFrequencyHz.ToString(),
                "8838",
                "IQ Full Scale Current (A)",
                IQFullScaleCurrent.ToString(),
                "8839",
                "ADC Full Scale Current (A)",
                ADCFullScaleCurrent.ToString(),
                "8840",
                "IQ Full Scale Voltage (V)",
                IQFullScaleVoltage.ToString(),
                "8841",
                "ADC Full Scale Voltage (V)",
                ADCFullScaleVoltage.ToString(),
                "8842",
                "IQ Full Scale DC Current (A)",
                IQFullScaleDcCurrent.ToString(),
                "8843",
                "ADC Full Scale DC Current (A)",
                ADCFullScaleDcCurrent.ToString(),
                EmptyString,
                EmptyString,
                EmptyString,
                EmptyString,
                "Counters",
				EmptyString,
				"8608",
				"Inverter Error Count",
				modBus.InverterErrorCount.ToString(),
				"8901",
				"Inverter CRC Error Count",
				modBus.InvCrcErrCnt.ToString(),
				"8902",
				"CIM CRC Error Count",
				modBus.CimCrcErrCnt.ToString(),
				"9002",
				"Watchdog Interrupt Count",
				WatchdogInterruptCount.ToString(),
				"8908",
				"Modbus Monitor Count",
				modBus.MbMonCnt.ToString(),
                EmptyString,
                EmptyString,
                EmptyString,
                EmptyString,
                "CRC - Information",
                EmptyString,
                "8903",
				"CRC Address",
				modBus.CrcAddr.ToString(),
				"8904",
				"CRC Inverter",
				modBus.CrcInv.ToString(),
				"8905",
				"CRC CIM",
				modBus.CrcCim.ToString(),
				"8906",
				"CRC Data 1",
				modBus.CrcData1.ToString(),
				"8907",
				"CRC Data 2",
				modBus.CrcData2.ToString(),
                EmptyString,
                EmptyString,
                EmptyString,
                EmptyString,
                "Monitor - Performance",
                EmptyString,
                "3203",
                "Input Power - AC mains",
                modBus.PowerInput.ToString(),
				"3204",
				"Motor Efficiency",
				modBus.MotorEfficiency.ToString(),
                EmptyString,
                EmptyString,
                EmptyString,
                EmptyString,
                "Phase Current Offset",
                EmptyString,
				"8808",
				"Phase A Current Sense Offset",
				modBus.PhaseACurrentSenseOffset.ToString(),
				"8809",
				"Phase B Current Sense Offset",
				modBus.PhaseBCurrentSenseOffset.ToString(),
				"8810",
				"Phase C Current Sense Offset",
				modBus.PhaseCCurrentSenseOffset.ToString(),
                 EmptyString,
                EmptyString,
                EmptyString,
                EmptyString,
                "Monitor - Operating",
                EmptyString,
				"3304",
				"Parameters Update",
				ParametersUpdate.ToString(),
				"3305",
				"Gate Drivers Ready",
				GateDriversReady.ToString(),
				"3306",
				"Inverter Speed Set Point (RPM)",
				InverterSpeedSetPoint.ToString(),
				"3307",
				"Enable State",
				EnableState.ToString(),
				"8850",
				"Motor Parameters Updated",
				MotorParamsUpdated.ToString(),
				"3308",
				"Inverter Factory Settings State",
				InverterFactorySettingsState.ToString(),
                EmptyString,
                EmptyString,
                EmptyString,
                EmptyString,
                "Current/Flux Parameters",
                EmptyString,
                "8807",
				"Stator Resistance (mOhm)",
				modBus.StatorResistance.ToString(),
				"8814",
				"Magnetizing Current (A)",
				modBus.MagnetizingCurrent.ToString(),
				"8815",
				"Flux (V/Hz)",
				modBus.Flux.ToString(),
				"8820",
				"Id Current Amps (A)",
				modBus.IdCurrentAmps.ToString(),
				"8821",
				"Iq Current Amps (A)",
				modBus.IqCurrentAmps.ToString(),
				"8822",
				"Is Current Amps (A)",
				modBus.IsCurrentAmps.ToString(),
                EmptyString,
                EmptyString,
                EmptyString,
                EmptyString,
                "Frequency Parameters",
                EmptyString,
                "8825",
				"Control Frequency (kHz)",
				modBus.ControlFrequency.ToString(),
				"8826",
				"PWM Switching Frequency Actual (kHz)",
				modBus.PWMSwFreqActual.ToString(),
				"8827",
				"SVPWM Angle Actual (degrees)",
				modBus.SVPWMAngleActual.ToString(),
                EmptyString,
                EmptyString,
                EmptyString,
                EmptyString,
                "Phase Voltage Offset",
                EmptyString,
				"8811",
				"Phase A Voltage Sense Offset",
				modBus.PhaseAVoltageSenseOffset.ToString(),
				"8812",
				"Phase B Voltage Sense Offset",
				modBus.PhaseBVoltageSenseOffset.ToString(),
				"8813",
				"Phase C Voltage Sense Offset",
				modBus.PhaseCVoltageSenseOffset.ToString()
                };
                LineFormat = LineFormat.Concat(LineFormat34).ToArray();
                
                // Same AFE test as the AFE version row: (AFE hardware and AFEPresent equal to 1)
                // or AFE_project.
                if (modBus.HardwareIDCIM == Globals.AFECIMHardwareID && modBus.AFEPresent == 1 || Globals.AFE_project)
				{
            // Register 4513 appears twice: once as the raw number and once decoded through
            // DecodeAFEFaults with names joined by "-".
            var LineFormatAFERegisters = new string[]{
                EmptyString,
                EmptyString,
                EmptyString,
                EmptyString,
                "AFE Registers",
                EmptyString,
                EmptyString,
                EmptyString,
                EmptyString,
                "4501",
                "AFE Input Line Voltage 1 (V)",
                modBus.AFEInputLineVoltage1.ToString(),
                "4502",
                "AFE Input Line Voltage 2 (V)",
                modBus.AFEInputLineVoltage2.ToString(),
                "4503",
                "AFE Input Line Voltage 3 (V)",
                modBus.AFEInputLineVoltage3.ToString(),
                "4504",
                "AFE Input Line Current 1 (A)",
                modBus.AFEInputLineCurrent1.ToString(),
                "4505",
                "AFE Input Line Current 2 (A)",
                modBus.AFEInputLineCurrent2.ToString(),
                "4506",
                "AFE Input Line Current 3 (A)",
                modBus.AFEInputLineCurrent3.ToString(),
                "4507",
                "AFE Input Power (W)",
                modBus.AFEInputPower.ToString(),
                "4508",
                "AFE Power Factor (%)",
                modBus.AFEPowerFactor.ToString(),
                "4509",
                "AFE Temperature (degrees Celsius)",
                modBus.AFETemperature.ToString(),
                "4513",
                "AFE Active Fault Bit",
                modBus.AFEActiveFaultWord.ToString(),
                "4513",
                "AFE Active Fault Word",
                string.Join("-", _decoder.DecodeAFEFaults((uint)modBus.AFEActiveFaultWord, modBus.HardwareIDCIM, modBus.DeviceFWVersionCimMajor, modBus.DeviceFWVersionCimMinor, modBus.DeviceFWVersionCimBuild)),
                "4514",
                "AFE Enable Disable",
                modBus.AFEEnableDisable.ToString(),
                };
				LineFormat = LineFormat.Concat(LineFormatAFERegisters).ToArray();
				
							// The AFE tuning, auto mode and CIM fan rows are an additional
							// internal-only block after the AFE registers.
							if (Globals.Internal_Use == true) {
						var LineFormatAFERegistersEng = new string[]{
						"4515",
						"AFE Hardware ID",
						modBus.AFEHardwareID.ToString(),
                "4516",
                "AFE DC Bus Meas Total (V)",
                modBus.AFEDCBusMeasTotal.ToString(),
                "4517",
                "AFE DC Bus Meas Upper (V)",
                modBus.AFEDCBusMeasUpper.ToString(),
                "4518",
                "AFE DC Bus Meas Lower (V)",
                modBus.AFEDCBusMeasLower.ToString(),
                "4519",
                "AFE Input Frequency (Hz)",
                modBus.AFEInputFrequency.ToString(),
                "4581",
                "AFE Present",
                modBus.AFEPresent.ToString(),
                "4582",
                "AFE Enabled Status",
                modBus.AFEEnableDisableStatus.ToString(),
                "4583",
                "AFE Params Set",
                modBus.AFEParamsSet.ToString(),
                "4611",
                "AFE Current Limit (A)",
                modBus.AFECurrentLimit.ToString(),
                "4612",
                "AFE Inductor Value (H)",
                modBus.AFEInductorValue.ToString(),
                "4613",
                "AFE Gi Gain Kp",
                modBus.AFEGiGainKp.ToString(),
                "4614",
                "AFE Gv Gain Kp",
                modBus.AFEGvGainKp.ToString(),
                "4615",
                "AFE Gv Gain Ki",
                modBus.AFEGvGainKi.ToString(),
                "4616",
                "AFE Gs Gain Kp",
                modBus.AFEGsGainKp.ToString(),
                "4617",
                "AFE Vbus Setpoint (V)",
                modBus.AFEVbusSetpoint.ToString(),
                "4621",
                "AFE Auto Mode Enable",
                modBus.AFEAutoModeEnable.ToString(),
                "4622",
                "AFE Auto Enable Delay (ms)",
                modBus.AFEAutoEnableDelayms.ToString(),
                "4623",
                "AFE Auto Disable Delay (ms)",
                modBus.AFEAutoDisableDelayms.ToString(),
                "4624",
                "AFE Auto Enable Treshold (W)",
                modBus.AFEAutoEnableThresholdWatts.ToString(),
                "4625",
                "AFE Auto Disable Threshold (W)",
                modBus.AFEAutoDisableThresholdWatts.ToString(),
                "4626",
                "AFE Auto Disable Threshold Idc (A)",
                modBus.AFEAutoDisableThresholdIdc.ToString(),
                "4627",
                "AFE Auto Stop Threshold Idc (A)",
                modBus.AFEAutoStopThresholdIdc.ToString(),
                EmptyString,
                EmptyString,
                EmptyString,
                EmptyString,
				"AFE Fan",
				EmptyString,
				"8651",
				"Enable CIM Fans",
				modBus.FanCIMFansEnable.ToString(),
				"8652",
				"CIM Fan Status",
				modBus.FanCIMFanStatus.ToString(),
				"8653",
				"CIM Fan Threshold Temp Rising",
				modBus.FanCIMFanThresholdTempRising.ToString(),
				"8654",
				"CIM Fan Threshold Temp Falling",
				modBus.FanCIMFanThresholdTempFalling.ToString(),
				"8655",
				"CIM Fan Warning",
				modBus.FanCIMFanWarning.ToString(),
                };
                LineFormat = LineFormat.Concat(LineFormatAFERegistersEng).ToArray();
                            }
			} 
			}
			
			// Name pattern State_Serial_yyyy-MM-dd_HH.mm.ss_ZONE. Format "s" gives the sortable
			// form, and ':' to '.' and 'T' to '_' keep it valid as a file name.
			var logType = "State" + "_" + SerialNumber + "_" + timeStamp.ToString("s").Replace(':', '.').Replace('T', '_') + "_" + Abbreviation(TimeZone.CurrentTimeZone.StandardName.ToString());
			// Backslashes in the given directory are turned into forward slashes before the name
			// is appended.
			var filePath = $"{path.Replace("\\", "/")}/{logType}.csv";
            string pathString = $"{filePath}";
            var fileName = pathString;
                
                // The total cell count must be divisible by three. outline has Length / 3 slots,
                // and the loop reads cell + 1 and cell + 2, so a stray cell would index past the
                // end. Twenty-one cells fill seven lines.
                var outline = new string[LineFormat.Length / 3];
                for (int cell = 0; cell < LineFormat.Length; cell+=3)
                {
                    var newLine = string.Format("{0},{1},{2}", LineFormat[cell], LineFormat[cell + 1], LineFormat[cell + 2]);
                    outline[cell / 3] = newLine;
                }
            // The State CSV is created or overwritten in full. The directory must already exist,
            // or File.WriteAllLines throws.
            File.WriteAllLines(fileName, outline);
            // The Statistics output exists only for the three Gen4-type hardware IDs.
            if ((modBus.HardwareIDCIM == Globals.GEN4CIMHardwareID) || (modBus.HardwareIDCIM == Globals.GEN4CIM15HPHardwareID) || (modBus.HardwareIDCIM == Globals.AFECIMHardwareID))
					{

                // Recomputes the AFE test used for the AFE rows, so an AFE device produces
                // statistics even on firmware that fails the Gen42 check.
                bool AFEPresent = ((modBus.HardwareIDCIM == Globals.AFECIMHardwareID && modBus.AFEPresent == 1) || Globals.AFE_project);
				if (Compatibility.CheckCIMCompatibility(modBus.HardwareIDCIM, modBus.DeviceFWVersionCimMajor, modBus.DeviceFWVersionCimMinor, modBus.DeviceFWVersionCimBuild, Globals.Gen42CIMMajor, Globals.Gen42CIMMinor, Globals.Gen42AFECIMMajor, Globals.Gen42AFECIMMinor) || AFEPresent)
				{
	// The Statistics table starts from an empty array. The State rows are already on disk and are
	// not repeated here.
	LineFormat = new string[0];
	
var LineFormatFaultWordCounters = new string[]{
				EmptyString,
				"Fault Word Counters",
				EmptyString,
				EmptyString,
				EmptyString,
				EmptyString,
				};
				LineFormat = LineFormat.Concat(LineFormatFaultWordCounters).ToArray();
				
            // Four groups of sixteen counters, one group per fault word: 6401-6416 main, 6417-6432
            // gate drive, 6433-6448 over temperature and 6449-6464 comm/IO. Each counter is read
            // from FaultWordCountersReadback[cnt][faultbit].
            for (int cnt = 0; cnt < 4; cnt++)
            {
            switch (cnt) {
            	case 0:
			var LineFormatSubHeader1 = new string[]{
				EmptyString,
				"Fault Word - Main Counters",
				EmptyString,
				};
				LineFormat = LineFormat.Concat(LineFormatSubHeader1).ToArray();
				break;
				case 1:
				var LineFormatSubHeader2 = new string[]{
				EmptyString,
				"Fault Word - Gate Drive Counters",
				EmptyString,
				};
				LineFormat = LineFormat.Concat(LineFormatSubHeader2).ToArray();
				break;
				case 2:
				var LineFormatSubHeader3 = new string[]{
				EmptyString,
				"Fault Word - Over Temp Counters",
				EmptyString,
				};
				LineFormat = LineFormat.Concat(LineFormatSubHeader3).ToArray();
				break;
				case 3:
				var LineFormatSubHeader4 = new string[]{
				EmptyString,
				"Fault Word - Comm/IO Counters",
				EmptyString,
				};
				LineFormat = LineFormat.Concat(LineFormatSubHeader4).ToArray();
				break;
            }
                    // Each group first writes its sub-heading row and then one row per recognised
                    // bit.
                    for (int faultbit = 0; faultbit < 16; faultbit++)
                    {
                    	int Group1Reg = 6401 + faultbit + cnt * 16;
						
						var Group1RegName = Group1Reg.ToString();
						var Group1RegName2= ((RegisterIndex) Group1Reg).ToString();	
						string tmpstr;                    	
                    	switch (cnt) {
            	case 0:
            	// Math.Pow(2, faultbit) builds a word with only that bit set (faultbit 5 gives
            	// 32), so the decoder returns just that bit's name. The true flag is the same one
            	// used for history words.
            	tmpstr = string.Join("", _decoder.DecodeFaults(Convert.ToUInt16(Math.Pow(2,faultbit)), true, modBus.HardwareIDCIM, modBus.DeviceFWVersionCimMajor, modBus.DeviceFWVersionCimMinor, modBus.DeviceFWVersionCimBuild));
				break;
				case 1:
				tmpstr = string.Join("", _decoder.DecodeGateDriveFaults(Convert.ToUInt16(Math.Pow(2,faultbit)), true, modBus.HardwareIDCIM, modBus.DeviceFWVersionCimMajor, modBus.DeviceFWVersionCimMinor, modBus.DeviceFWVersionCimBuild));
				break;
				case 2:
				tmpstr = string.Join("", _decoder.DecodeOverTempFaults(Convert.ToUInt16(Math.Pow(2,faultbit)), true, modBus.HardwareIDCIM, modBus.DeviceFWVersionCimMajor, modBus.DeviceFWVersionCimMinor, modBus.DeviceFWVersionCimBuild));
				break;
				case 3:
				tmpstr = string.Join("", _decoder.DecodeCommIOFaults(Convert.ToUInt16(Math.Pow(2,faultbit)), true, modBus.HardwareIDCIM, modBus.DeviceFWVersionCimMajor, modBus.DeviceFWVersionCimMinor, modBus.DeviceFWVersionCimBuild));
				break;
            	default:
				tmpstr = string.Join("", _decoder.DecodeFaults(Convert.ToUInt16(Math.Pow(2,faultbit)), true, modBus.HardwareIDCIM, modBus.DeviceFWVersionCimMajor, modBus.DeviceFWVersionCimMinor, modBus.DeviceFWVersionCimBuild));
				break;
				}
                        		
                        		// Bits whose decoded text is empty or contains "Undefined" get no
                        		// row, and their counter value is not read.
                        		if ((tmpstr.Length > 0) && !tmpstr.Contains("Undefined")) {
									// The label keeps the RegisterIndex name from "Bit" to its end
									// and appends the decoded name after " - ". A name without
									// "Bit" would make Substring throw.
									tmpstr = (Group1RegName2.Substring(Group1RegName2.IndexOf("Bit"),Group1RegName2.Length-Group1RegName2.IndexOf("Bit")) + " - " + tmpstr);
                        		var valuestring = FaultWordCountersReadback[cnt][faultbit].ToString();
            var LineFormat35 = new string[]{
							Group1RegName.ToString(),
					tmpstr,
					valuestring.ToString()
				};
			
				LineFormat = LineFormat.Concat(LineFormat35).ToArray();
				}
						}
				var LineFormatSubHeaderEnd = new string[]{
				EmptyString,
				EmptyString,
				EmptyString,
				};
				// A blank row separates the four counter groups.
				LineFormat = LineFormat.Concat(LineFormatSubHeaderEnd).ToArray();
            }
			
			// The band table follows the counters in the same Statistics array.
			var LineFormatSubHeader5 = new string[]{
				EmptyString,
				"Bands",
				EmptyString,
				EmptyString,
				EmptyString,
				EmptyString,
				};
				LineFormat = LineFormat.Concat(LineFormatSubHeader5).ToArray();
            // Sixteen bands of 15 registers each, from 6501 + 15 * bandcnt: band 0 spans 6501-6515
            // and band 15 spans 6726-6740, read from BandReadback[bandcnt].
            for (int bandcnt = 0; bandcnt < 16; bandcnt++)
            {
	            // Bands 0-13 pair with TempLabels[0..13] and follow the same visibility rule as
	            // the history temperatures, so a hidden label drops the whole band. Bands 14 and
	            // 15 take the else branch and are always written.
	            if (bandcnt < 14)
	            {
		            if (TempLabels[bandcnt] > 0 && ((TempLabels[bandcnt] > 4) || (TempLabels[bandcnt] == 2) || ((TempLabels[bandcnt] == 1) && (modBus.UseRTDTempSensor == 1)) ||
				((TempLabels[bandcnt] >= 2) && (modBus.UseRTDTempSensor == 0)))) // 0 Means The field is not used in the history
				{
					
				// The band heading is the temperature label trimmed before its parenthesis, as in
				// the history table.
				var LineFormatSubHeader6 = new string[]{
				EmptyString,
				Globals.TemperatureLabelStr[TempLabels[bandcnt]].Substring(0, Globals.TemperatureLabelStr[TempLabels[bandcnt]].IndexOf("(") - 1),
				EmptyString,
				};
				LineFormat = LineFormat.Concat(LineFormatSubHeader6).ToArray();	
							  for (int bandinc = 0; bandinc < 4; bandinc++)
							  {
								  // Four low/high time pairs at offsets 5/6, 7/8, 9/10 and 11/12.
								  // For band 0 that is 6506-6507 up to 6512-6513, and band 1
								  // shifts each pair by 15, to 6521-6522 up to 6527-6528.
								  int Group1Reg = 6501 + bandcnt * 15 + 5 + bandinc * 2;
								     int Group2Reg = 6501 + bandcnt * 15 + 6 + bandinc * 2;
								     ushort TimeLowWord = (ushort)BandReadback[bandcnt][5 + bandinc * 2];
								     ushort TimeHighWord = (ushort)BandReadback[bandcnt][6 + bandinc * 2];
								     var Group1RegName = Group1Reg.ToString()+"-"+Group2Reg.ToString();
									 var Group1RegNameStripped = ((RegisterIndex)Group1Reg).ToString();
									     // The row label is the part of the low-word register name
									     // from "Time" up to, not including, "Low".
									     Group1RegNameStripped=Group1RegNameStripped.Substring(Group1RegNameStripped.IndexOf("Time"),Group1RegNameStripped.IndexOf("Low")-Group1RegNameStripped.IndexOf("Time"));
						
							        // Combined as in the history table: high 2 and low 3 give
							        // 131075 seconds, shown next as "36 hrs 24 mins 35 secs".
							        int combignum = (TimeHighWord << 16 | TimeLowWord);
							        string combinedS = combignum.ToString();
						var LineFormat36 = new string[]{
								Group1RegName.ToString(),
								Group1RegNameStripped + " (secs)",
								combinedS.ToString(),
							};
					
							LineFormat = LineFormat.Concat(LineFormat36).ToArray();
							
							TimeSpan t = TimeSpan.FromSeconds(combignum);
							combinedS = $"{(int)t.TotalHours:D2} hrs {t.Minutes:D2} mins {t.Seconds:D2} secs";
						var LineFormat37 = new string[]{
								Group1RegName.ToString(),
								Group1RegNameStripped + " (hrs mins secs)",
								combinedS.ToString(),
							};
					
							LineFormat = LineFormat.Concat(LineFormat37).ToArray();
							    
								 }
								 
								 // Offsets 0-4 (6501-6505 for band 0) are written raw, each
								 // labelled with its register name from "Band" onward.
								 for (int bin = 0; bin < 5; bin++)
								 {
								    int Group1Reg = 6501 + bandcnt * 15 + bin;
								    var Group1RegName = Group1Reg.ToString();
								    var Group1RegNameStripped = ((RegisterIndex)Group1Reg).ToString();
								    Group1RegNameStripped = Group1RegNameStripped.Substring(Group1RegNameStripped.IndexOf("Band"), Group1RegNameStripped.Length - Group1RegNameStripped.IndexOf("Band"));
						
								    string combinedS2 = BandReadback[bandcnt][bin].ToString();
						var LineFormat38 = new string[]{
								Group1RegName.ToString(),
								Group1RegNameStripped,
								combinedS2.ToString()
							};
					
							LineFormat = LineFormat.Concat(LineFormat38).ToArray();
								 }
								 
								 // Offsets 13 and 14 (6514 and 6515 for band 0) are labelled from
								 // "Average" and from "Maximum" to the end of their names, and
								 // written raw.
								 for (int tempinc = 0; tempinc < 2; tempinc++)
								 {
								    int Group1Reg = 6501 + bandcnt * 15 + tempinc + 13;
								    var Group1RegName = Group1Reg.ToString();
								    var Group1RegNameStripped = ((RegisterIndex)Group1Reg).ToString();
						if (tempinc == 0)
						{
								        Group1RegNameStripped = Group1RegNameStripped.Substring(Group1RegNameStripped.IndexOf("Average"), Group1RegNameStripped.Length - Group1RegNameStripped.IndexOf("Average"));
						}
						else
						{
						        Group1RegNameStripped = Group1RegNameStripped.Substring(Group1RegNameStripped.IndexOf("Maximum"), Group1RegNameStripped.Length - Group1RegNameStripped.IndexOf("Maximum"));
						}
						    string combinedS3 = BandReadback[bandcnt][tempinc + 13].ToString();
						var LineFormat39 = new string[]{
								Group1RegName.ToString(),
								Group1RegNameStripped,
								combinedS3.ToString()
							};
					
							LineFormat = LineFormat.Concat(LineFormat39).ToArray();
								 }
						var LineFormatSubHeader7 = new string[]{
						EmptyString,
						EmptyString,
						EmptyString,
						};
				// A blank row closes each band.
				LineFormat = LineFormat.Concat(LineFormatSubHeader7).ToArray();
			}
		}
				else
		            {
		            	var tmpstr1 = (RegisterIndex)(6501 + bandcnt * 15);
		            	var tmpstr2 = tmpstr1.ToString();
		            	// Bands 14 and 15 have no temperature label, so the heading is the
		            	// register name of the band's first register up to "Band".
		            	tmpstr2 = tmpstr2.Substring(0, tmpstr2.IndexOf("Band"));
				var LineFormatSubHeader8 = new string[]{
				EmptyString,
				tmpstr2,
				EmptyString,
				};
				LineFormat = LineFormat.Concat(LineFormatSubHeader8).ToArray();	
					  for (int bandinc = 0; bandinc < 4; bandinc++)
							  {
								  	int Group1Reg = 6501 + bandcnt * 15 + 5 + bandinc * 2;
								     int Group2Reg = 6501 + bandcnt * 15 + 6 + bandinc * 2;
								     ushort TimeLowWord = (ushort)BandReadback[bandcnt][5 + bandinc * 2];
								     ushort TimeHighWord = (ushort)BandReadback[bandcnt][6 + bandinc * 2];
								     var Group1RegName = Group1Reg.ToString()+"-"+Group2Reg.ToString();
								     var Group1RegNameStripped = ((RegisterIndex)Group1Reg).ToString();
								     // Here the stripped label already gets " secs" appended, so
								     // the two rows read "… secs (secs)" and "… secs (hrs mins
								     // secs)".
								     Group1RegNameStripped = (Group1RegNameStripped.Substring(Group1RegNameStripped.IndexOf("Time"), Group1RegNameStripped.IndexOf("Low") - Group1RegNameStripped.IndexOf("Time"))) + " secs";
						
							        int combignum = (TimeHighWord << 16 | TimeLowWord);
							        string combinedS = combignum.ToString();
						var LineFormat40 = new string[]{
								Group1RegName.ToString(),
								Group1RegNameStripped + " (secs)",
								combinedS.ToString(),
							};
					
							LineFormat = LineFormat.Concat(LineFormat40).ToArray();
							
							TimeSpan t = TimeSpan.FromSeconds(combignum);
							combinedS = $"{(int)t.TotalHours:D2} hrs {t.Minutes:D2} mins {t.Seconds:D2} secs";
						var LineFormat41 = new string[]{
								Group1RegName.ToString(),
								Group1RegNameStripped + " (hrs mins secs)",
								combinedS.ToString(),
							};
					
							LineFormat = LineFormat.Concat(LineFormat41).ToArray();
							    
							  }
							  
									 // The bins, average and maximum rows repeat the labelled-band
									 // layout with the same offsets.
									 for (int bin = 0; bin < 5; bin++)
									 {
								    int Group1Reg = 6501 + bandcnt * 15 + bin;
								    var Group1RegName = Group1Reg.ToString();
								    var Group1RegNameStripped = ((RegisterIndex)Group1Reg).ToString();
								    Group1RegNameStripped = Group1RegNameStripped.Substring(Group1RegNameStripped.IndexOf("Band"), Group1RegNameStripped.Length - Group1RegNameStripped.IndexOf("Band"));
						
								    var combinedS2 = BandReadback[bandcnt][bin].ToString();
						var LineFormat42 = new string[]{
								Group1RegName.ToString(),
								Group1RegNameStripped,
								combinedS2.ToString()
							};
					
							LineFormat = LineFormat.Concat(LineFormat42).ToArray();
									 }
									 
									 for (int tempinc = 0; tempinc < 2; tempinc++)
									 {
								    int Group1Reg = 6501 + bandcnt * 15 + tempinc + 13;
								    var Group1RegName = Group1Reg.ToString();
								        var Group1RegNameStripped = ((RegisterIndex)Group1Reg).ToString();
								        if (tempinc == 0) {
								        Group1RegNameStripped = Group1RegNameStripped.Substring(Group1RegNameStripped.IndexOf("Average"), Group1RegNameStripped.Length - Group1RegNameStripped.IndexOf("Average"));
						        }
						        else
						        {
						        Group1RegNameStripped = Group1RegNameStripped.Substring(Group1RegNameStripped.IndexOf("Maximum"), Group1RegNameStripped.Length - Group1RegNameStripped.IndexOf("Maximum"));
						}
						    string combinedS3 = BandReadback[bandcnt][tempinc + 13].ToString();
						var LineFormat43 = new string[]{
								Group1RegName.ToString(),
								Group1RegNameStripped,
								combinedS3.ToString()
							};
					
							LineFormat = LineFormat.Concat(LineFormat43).ToArray();
									 }
					var LineFormatSubHeader9 = new string[]{
						EmptyString,
						EmptyString,
						EmptyString,
						};
						LineFormat = LineFormat.Concat(LineFormatSubHeader9).ToArray();	
		            }
			}
			
            // The Statistics CSV uses the same directory, serial number and timestamp as the State
            // file, with a "Statistics_" prefix.
            var filePath2 = $"{path.Replace("\\", "/")}/Statistics_" + SerialNumber + "_" + timeStamp.ToString("s").Replace(':', '.').Replace('T', '_') + "_" + Abbreviation(TimeZone.CurrentTimeZone.StandardName.ToString()) + ".csv";

            var fileName2 = $"{filePath2}";
                
                // Both arrays hold one entry per three cells, so the divisible-by-three rule
                // applies here as well.
                var outline2 = new string[LineFormat.Length / 3];
                var outlinehex = new string[LineFormat.Length / 3];
                for (int cell = 0; cell < LineFormat.Length; cell+=3)
                {
                    var newLine = string.Format("{0},{1},{2}", LineFormat[cell], LineFormat[cell + 1], LineFormat[cell + 2]);
                    outline2[cell / 3] = newLine;
                    // Each finished CSV line is also stored as hex text, keeping the two outputs
                    // line for line in step.
                    var newLinehex = ToHexString(newLine);
                    outlinehex[cell / 3] = newLinehex;
                }
            var logType2 = "Statistics_" + SerialNumber + "_" + timeStamp.ToString("s").Replace(':', '.').Replace('T', '_') + "_" + Abbreviation(TimeZone.CurrentTimeZone.StandardName.ToString());
            var filePath3 = $"{path.Replace("\\", "/")}/{logType2}.hex";
             // The readable Statistics CSV is written only for internal use, while the hex file
             // with the same rows is written whenever this branch runs.
             if (Globals.Internal_Use == true) {
            File.WriteAllLines(fileName2, outline2);
            }
            File.WriteAllLines(filePath3, outlinehex);
					}
			}
		}
		
		/// <summary>
		/// Encodes the text as UTF-16 little-endian (Encoding.Unicode) and prints each byte as two
		/// uppercase hex digits, so each character takes four: "A," becomes "41002C00". An empty
		/// string gives an empty result.
		/// </summary>
		public static string ToHexString(string str)
{
    var sb = new StringBuilder();

    var bytes = Encoding.Unicode.GetBytes(str);
    foreach (var t in bytes)
    {
        sb.Append(t.ToString("X2"));
    }

    return sb.ToString();
}
/// <summary>
/// Builds a composite format string from Header's length only, one "{n}, {n+1}" pair per line:
/// length 6 gives "{0}, {1}\n {2}, {3}\n {4}, {5}". Odd lengths lose the last slot (length 5 gives
/// two pairs), length 1 still returns "{0}, {1}", and an empty array returns "".
/// </summary>
public string LineFormatState(string[] Header)
			{
				if (Header.Length == 0) return "";
				var LineFormat = "{0}, {1}";
				for (int cell = 1; cell < (Header.Length / 2); cell++)
				{
					LineFormat = LineFormat + "\n {" + (cell * 2).ToString() + "}, {" + (cell * 2 + 1).ToString() + "}";
				}
				return LineFormat;
			}

		/// <summary>
		/// Left-pads with spaces to width, then turns every space into '0': ("42", 5) gives
		/// "00042". Null, or a string already at least width long, comes back unchanged, so
		/// ("123456", 5) stays "123456". Spaces already inside s also become zeros.
		/// </summary>
		public static string PadZeroes(string s, int width)
		{
			if (s == null || width <= s.Length) return s;
			return s.PadLeft(width).Replace(" ","0");
		}
		
		/// <summary>
		/// Switch to a new log file in the specified directory.
		/// </summary>
		public void New(string path)
		{
			// A null or empty path keeps the previous directory. The flag makes the next chart
			// save open a new context even if Duration has not elapsed.
			if (!string.IsNullOrEmpty(path)) _filePath = path;
			_switchToNewLogFile = true;
		}
		/// <summary>
		/// Same path handling as New, but it cancels any pending forced switch, so the next chart
		/// save rotates only on elapsed time.
		/// </summary>
		public void NewState(string path)
		{
			if (!string.IsNullOrEmpty(path)) _filePath = path;
			_switchToNewLogFile = false;
		}
		/// <summary>
		/// Same effect as NewState: updates the directory when one is given and clears the pending
		/// switch.
		/// </summary>
		public void NewChart(string path)
		{
			if (!string.IsNullOrEmpty(path)) _filePath = path;
			_switchToNewLogFile = false;
		}
		/// <summary>
		/// SaveChart calls this before logging its samples. A pending request from New takes
		/// precedence and is cleared; otherwise a switch happens once TotalHours since _loggerStart
		/// reaches Duration. With Duration 24 and a start at 08:00, the first call at or after
		/// 08:00 next day switches.
		/// </summary>
		private void SwitchToNewLogFileIfNeed(string logType, string SerialNumber, DateTime timeStamp, int HardwareIDCIM)
		{
			if (_switchToNewLogFile)
			{
				SwitchToNewLogFile(logType, SerialNumber, timeStamp, HardwareIDCIM);
				_switchToNewLogFile = false;
				return;
			}

			if ((timeStamp - _loggerStart).TotalHours >= Duration)
				SwitchToNewLogFile(logType, SerialNumber, timeStamp, HardwareIDCIM);
		}
		/// <summary>
		/// Builds the name logType_Serial_yyyy-MM-dd_HH.mm.ss_ZONE with '\' as separator. Nothing
		/// is written to disk here; the path reaches log entries only as the "Prefix" property.
		/// </summary>
		private void SwitchToNewLogFile(string logType, string SerialNumber, DateTime ts, int HardwareIDCIM)
		{
			var tmp = logType + "_" + SerialNumber + "_" + ts.ToString("s").Replace(':', '.').Replace('T', '_') + "_" + Abbreviation(TimeZone.CurrentTimeZone.StandardName.ToString());
			var path = $"{_filePath}\\{tmp}.csv";
            // ForContext returns a new logger carrying the property. The field is replaced so the
            // header below and all later chart lines carry this path.
            Logger = Logger.ForContext("Prefix", path);
            // The GEN4 header goes with the three Gen4-type hardware IDs, and any other ID gets
            // the GEN2 header.
            if ((HardwareIDCIM == Globals.GEN4CIMHardwareID) || (HardwareIDCIM == Globals.GEN4CIM15HPHardwareID) || (HardwareIDCIM == Globals.AFECIMHardwareID))
                Logger.Information(FileHeaderGEN4);
            else
                Logger.Information(FileHeaderGEN2);
			// Set after the header is logged, so the Duration count restarts from this switch.
			_loggerStart = ts;
		}
		/// <summary>
		/// Sets only the Prefix property, for a State_ name with '/' as separator. It logs no
		/// header and leaves _loggerStart unchanged, so the Duration count is not restarted.
		/// </summary>
		private void SwitchToNewLogFileState(string SerialNumber, DateTime ts)
		{
			var tmp = "State" + "_" + SerialNumber + "_" + ts.ToString("s").Replace(':', '.').Replace('T', '_') + "_" + Abbreviation(TimeZone.CurrentTimeZone.StandardName.ToString());
			var path = $"{_filePath}/{tmp}.csv";
            Logger = Logger.ForContext("Prefix", path);
		}
	}
}

/*
 * Presents a motor drive's registers as typed properties on the partial ModBusWrapper class. Each
 * getter passes one RegisterIndex to Int, Float, Bool, UInt, SerialText or SerialNumber, so the
 * property's type decides how that register is converted. Each setter hands its value to Set,
 * except the run, direction and speed commands, which call WriteRegister. Registers that
 * RegisterIndex names are used directly; the others are cast from integer literals. A few members
 * hold connection details or plain values with no register behind them, the four status fault
 * words and the warning word are folded into two summary flags, and the run command swallows a
 * failed stop only when no link is connected.
 */
namespace MotorControl.Infrastructure.ModBus
{
    using MotorControl.Core.Enums;
    using System;

    /// <summary>
    /// The register properties of ModBusWrapper. Each one reads, or stages, its register in the
    /// wrapper's copy of the drive's registers; the number comes from RegisterIndex, written as a
    /// cast where the enum has no name for it. Get-only members come from the drive. Set values wait
    /// for WriteAllRegisters / WriteAllERRegisters, except the run, direction and speed commands,
    /// which are written at once.
    /// </summary>
    public partial class ModBusWrapper
    {
        // No register: the connection as Connect made it, and a flag the caller reads and clears
        // (the code shows no rule for setting UpdateMotorSettings, so nothing here sets it).
        public bool UpdateMotorSettings { get; set; }
        /// <summary>
        /// Private setters mean only ModBusWrapper's own code, in any of its partial files, can
        /// change the connection description; outside callers can only read it.
        /// </summary>
        public Protocol current_protocol { get; private set; }
        /// <summary>
        /// Address, slave address, baud rate, parity and stop bits are kept as strings, so no range
        /// or format check happens at this level, and comparing them with the numeric RTU registers
        /// further down needs a conversion first.
        /// </summary>
        public string current_address { get; private set; }
        public string current_slaveAddress { get; private set; }
        public string current_baudRate { get; private set; }
        public string current_parity { get; private set; }
        public string current_stopbits { get; private set; }
        /// <summary>
        /// Plain auto-property with no register behind it: reading it never calls Int, and writing
        /// it changes nothing but this value. ReloadFactoryDefaults near the end of the class is
        /// the member that maps to a register.
        /// </summary>
        public int Original_ReloadFactoryDefaults { get; set; }

        // The code gives these no register number, so they keep what is set here (or 0).
        public bool DriveEnabled { get; }
        /// <summary>
        /// Heartbeat, AI1FaultAction and AFEClearFaults have setters but no Set call, so a value
        /// stored in them stays in this object and never reaches any register through the paths in
        /// this class.
        /// </summary>
        public int Heartbeat { get; set; }
        public int FaultState { get; }
        public int AI1FaultAction { get; set; }
        public int AFEClearFaults { get; set; }
        public int AccelerometerStatus { get; }
        public int AccelerometerX { get; }
        public int AccelerometerY { get; }
        public int AccelerometerZ { get; }
        public int MACAddress1 { get; }
        public int MACAddress2 { get; }
        public int MACAddress3 { get; }

        // Summaries of the fault and warning words.
        public bool HasActiveFaults => FaultBits != 0 || GateDriveFaultBits != 0 || OverTempFaultBits != 0 || CommIOFaultBits != 0;
        /// <summary>
        /// Only WarningBits counts here, while the four status fault words feed HasActiveFaults
        /// above, so warnings and faults are reported independently. For example, with WarningBits
        /// 2 and every fault word 0, this is true and HasActiveFaults is false. The || chain in
        /// HasActiveFaults stops at the first non-zero word, so later fault words are not read once
        /// one is set.
        /// </summary>
        public bool HasActiveWarnings => WarningBits != 0;

        // Commands, written to the drive at once, and the readbacks of what the drive applied.
        public bool MotorRunEnable
        {
            // Reads the command register StartStopValue, not StartStopActual. MotorEnableReadback
            // below reads the other register, so the two are separate values and need not agree at
            // a given moment.
            get => Bool(RegisterIndex.StartStopValue);
            set
            {
                // The exception filter is evaluated before the stack unwinds. It lets the
                // exception through unless value is false and no client is connected. With _client
                // null, _client?.Connected is null and ?? false turns it into false, so a Stop is
                // swallowed. A Start with no link, or a failed Stop while a client reports
                // Connected, still reaches the caller.
                try
                {
                    // true becomes 1 and false becomes 0. WriteRegister is called here instead of
                    // Set, which is what lets this setter raise the connection error that the
                    // filter above inspects.
                    WriteRegister(RegisterIndex.StartStopValue, value ? 1 : 0);
                }
                catch (Exception) when (!value && !(_client?.Connected ?? false))
                {
                    // No link open (none made, or the drive gone): nothing runs, so a Stop has nothing to stop.
                }
            }
        }
        /// <summary>
        /// The int read back is cast to Rotation without checking that it names a member, so a
        /// register value outside the enum yields an unnamed Rotation rather than an error. The
        /// setter sends the enum's integer value unchanged.
        /// </summary>
        public Rotation MotorDirection { get => (Rotation)Int(RegisterIndex.MotorDirectionValue); set => WriteRegister(RegisterIndex.MotorDirectionValue, (int)value); }
        /// <summary>
        /// The speed is written as given with no clamping in this setter. LimitsSpeedUserMin/Max
        /// and the model and motor-type limits are separate registers that this setter does not
        /// consult.
        /// </summary>
        public int MotorSpeedSetting { get => Int(RegisterIndex.MotorSpeedValue); set => WriteRegister(RegisterIndex.MotorSpeedValue, value); }
        /// <summary>
        /// The three readbacks have no setters. They read StartStopActual, DirectionActual and
        /// SpeedActual, which are registers distinct from the command registers used by the three
        /// properties above.
        /// </summary>
        public bool MotorEnableReadback => Bool(RegisterIndex.StartStopActual);
        public Rotation MotorDirectionReadback => (Rotation)Int(RegisterIndex.DirectionActual);
        public int MotorSpeedReadback => Int(RegisterIndex.SpeedActual);

        // Limits 1101-1116
        public int LimitsSpeedUserMin { get => Int(RegisterIndex.LimitsSpeedUserMin); set => Set(RegisterIndex.LimitsSpeedUserMin, value); }
        /// <summary>
        /// The user minimum and maximum are separate registers, each staged on its own through Set.
        /// Nothing in this class checks that the minimum stays at or below the maximum, or inside
        /// LimitsSpeedModelMin/Max, so a caller has to keep that order itself.
        /// </summary>
        public int LimitsSpeedUserMax { get => Int(RegisterIndex.LimitsSpeedUserMax); set => Set(RegisterIndex.LimitsSpeedUserMax, value); }
        /// <summary>
        /// Get-only, so this class offers no way to change the model speed limits. The same holds
        /// for LimitsMaxAccelerationAllowed and LimitsMaxDecelerationAllowed below.
        /// </summary>
        public int LimitsSpeedModelMin => Int(RegisterIndex.LimitsSpeedModelMin);
        public int LimitsSpeedModelMax => Int(RegisterIndex.LimitsSpeedModelMax);
        public int LimitsAccelRampDuration { get => Int(RegisterIndex.LimitsAccelRampDuration); set => Set(RegisterIndex.LimitsAccelRampDuration, value); }
        public int LimitsDecelRampDuration { get => Int(RegisterIndex.LimitsDecelRampDuration); set => Set(RegisterIndex.LimitsDecelRampDuration, value); }
        /// <summary>
        /// Each skip band is a Min/Max pair of separate registers. Changing a band means setting
        /// both halves, and nothing here checks that Min is below Max or that the two bands do not
        /// overlap.
        /// </summary>
        public int LimitsSkipSpeed1Min { get => Int(RegisterIndex.LimitsSkipSpeed1Min); set => Set(RegisterIndex.LimitsSkipSpeed1Min, value); }
        public int LimitsSkipSpeed1Max { get => Int(RegisterIndex.LimitsSkipSpeed1Max); set => Set(RegisterIndex.LimitsSkipSpeed1Max, value); }
        public int LimitsSkipSpeed2Min { get => Int(RegisterIndex.LimitsSkipSpeed2Min); set => Set(RegisterIndex.LimitsSkipSpeed2Min, value); }
        public int LimitsSkipSpeed2Max { get => Int(RegisterIndex.LimitsSkipSpeed2Max); set => Set(RegisterIndex.LimitsSkipSpeed2Max, value); }
        /// <summary>
        /// Kept as a raw int, unlike MotorDirection, so no Rotation cast is applied, and any
        /// integer can be staged.
        /// </summary>
        public int LimitsDirectionAllowed { get => Int(RegisterIndex.LimitsDirectionAllowed); set => Set(RegisterIndex.LimitsDirectionAllowed, value); }
        public int LimitsMaxAccelerationAllowed => Int(RegisterIndex.LimitsMaxAccelerationAllowed);
        public int LimitsMaxDecelerationAllowed => Int(RegisterIndex.LimitsMaxDecelerationAllowed);
        public int LimitsSpeedMotorTypeMin { get => Int(RegisterIndex.LimitsSpeedMotorTypeMin); set => Set(RegisterIndex.LimitsSpeedMotorTypeMin, value); }
        public int LimitsSpeedMotorTypeMax { get => Int(RegisterIndex.LimitsSpeedMotorTypeMax); set => Set(RegisterIndex.LimitsSpeedMotorTypeMax, value); }
        public int LimitsLoadInertia { get => Int(RegisterIndex.LimitsLoadInertia); set => Set(RegisterIndex.LimitsLoadInertia, value); }

        // Input sources 1201-1210, fault reset 1301-1302
        public int ControlOverride { get => Int(RegisterIndex.ControlOverride); set => Set(RegisterIndex.ControlOverride, value); }
        /// <summary>
        /// The public input-source names drop the Level prefix of the RegisterIndex members they
        /// map to. When tracing a register, search for the enum name, for example
        /// LevelSpeedInputSource for this property.
        /// </summary>
        public int SpeedInputSource { get => Int(RegisterIndex.LevelSpeedInputSource); set => Set(RegisterIndex.LevelSpeedInputSource, value); }
        public int StartStopInputSource { get => Int(RegisterIndex.LevelStartStopInputSource); set => Set(RegisterIndex.LevelStartStopInputSource, value); }
        public int DirectionInputSource { get => Int(RegisterIndex.LevelDirectionInputSource); set => Set(RegisterIndex.LevelDirectionInputSource, value); }
        public int ClearFaultInputSource { get => Int(RegisterIndex.LevelClearFaultInputSource); set => Set(RegisterIndex.LevelClearFaultInputSource, value); }
        public int EnableFoldbackInputSource { get => Int(RegisterIndex.LevelEnableFoldbackInputSource); set => Set(RegisterIndex.LevelEnableFoldbackInputSource, value); }
        public int InterlockInputSource { get => Int(RegisterIndex.LevelInterlockInputSource); set => Set(RegisterIndex.LevelInterlockInputSource, value); }
        public int OverrideInputSource { get => Int(RegisterIndex.LevelOverrideInputSource); set => Set(RegisterIndex.LevelOverrideInputSource, value); }
        public int FaultResetAttempts { get => Int(RegisterIndex.LevelFaultResetAttempts); set => Set(RegisterIndex.LevelFaultResetAttempts, value); }
        /// <summary>
        /// The delay uses Float and the float form of Set, while FaultResetAttempts above uses the
        /// int forms. Changing a property's type therefore changes which conversion its register
        /// goes through.
        /// </summary>
        public float FaultResetDelay { get => Float(RegisterIndex.LevelFaultResetDelay); set => Set(RegisterIndex.LevelFaultResetDelay, value); }

        // Terminal configuration 2001-2015, 2101-2104, 2201-2205, 2301-2305, 2401-2402
        public int AI1Function { get => Int(RegisterIndex.ConfigAI1Function); set => Set(RegisterIndex.ConfigAI1Function, value); }
        public float AI1MinSetting { get => Float(RegisterIndex.ConfigAI1MinSetting); set => Set(RegisterIndex.ConfigAI1MinSetting, value); }
        public float AI1MaxSetting { get => Float(RegisterIndex.ConfigAI1MaxSetting); set => Set(RegisterIndex.ConfigAI1MaxSetting, value); }
        public float AI1Filter { get => Float(RegisterIndex.ConfigAI1Filter); set => Set(RegisterIndex.ConfigAI1Filter, value); }
        public int AI1Type { get => Int(RegisterIndex.ConfigAI1Type); set => Set(RegisterIndex.ConfigAI1Type, value); }
        public float AI1OpenMax { get => Float(RegisterIndex.ConfigAI1OpenMax); set => Set(RegisterIndex.ConfigAI1OpenMax, value); }
        public int AI1OpenSpeed { get => Int(RegisterIndex.ConfigAI1OpenSpeed); set => Set(RegisterIndex.ConfigAI1OpenSpeed, value); }
        /// <summary>
        /// RegisterIndex has no member used for this register, so the number is cast in. C# accepts
        /// such a cast for any value of the enum's underlying type, so a mistyped literal still
        /// compiles and addresses a different register without warning. AI1StopMaxSetting on the
        /// next line follows the same pattern with 2013.
        /// </summary>
        public float AI1StopMinSetting { get => Float((RegisterIndex)2012); set => Set((RegisterIndex)2012, value); }
        public float AI1StopMaxSetting { get => Float((RegisterIndex)2013); set => Set((RegisterIndex)2013, value); }
        public int AI1OpenStop { get => Int(RegisterIndex.ConfigAI1OpenStop); set => Set(RegisterIndex.ConfigAI1OpenStop, value); }
        public int AI1OpenTimeout { get => Int(RegisterIndex.ConfigAI1OpenTimeout); set => Set(RegisterIndex.ConfigAI1OpenTimeout, value); }
        /// <summary>
        /// The four digital-input function registers are get-only, unlike the AI1, AO1, DO1 and DO2
        /// function registers around them, so this class cannot stage a change to any DI function.
        /// </summary>
        public int DI1Function => Int(RegisterIndex.ConfigDI1Function);
        public int DI2Function => Int(RegisterIndex.ConfigDI2Function);
        public int DI3Function => Int(RegisterIndex.ConfigDI3Function);
        public int DI4Function => Int(RegisterIndex.ConfigDI4Function);
        /// <summary>
        /// The four constant speeds and OverrideSpeed are plain int settings staged through Set.
        /// This code applies no speed-limit check to them.
        /// </summary>
        public int ConstantSpeed1 { get => Int(RegisterIndex.ConfigConstantSpeed1); set => Set(RegisterIndex.ConfigConstantSpeed1, value); }
        public int ConstantSpeed2 { get => Int(RegisterIndex.ConfigConstantSpeed2); set => Set(RegisterIndex.ConfigConstantSpeed2, value); }
        public int ConstantSpeed3 { get => Int(RegisterIndex.ConfigConstantSpeed3); set => Set(RegisterIndex.ConfigConstantSpeed3, value); }
        public int ConstantSpeed4 { get => Int(RegisterIndex.ConfigConstantSpeed4); set => Set(RegisterIndex.ConfigConstantSpeed4, value); }
        public int OverrideSpeed { get => Int(RegisterIndex.ConfigOverrideSpeed); set => Set(RegisterIndex.ConfigOverrideSpeed, value); }
        /// <summary>
        /// AO1 settings mirror the AI1 block: the function and type registers are ints, and the
        /// minimum and maximum use the float forms of Float and Set.
        /// </summary>
        public int AO1Function { get => Int(RegisterIndex.ConfigAO1Function); set => Set(RegisterIndex.ConfigAO1Function, value); }
        public float AO1MinSetting { get => Float(RegisterIndex.ConfigAO1MinSetting); set => Set(RegisterIndex.ConfigAO1MinSetting, value); }
        public float AO1MaxSetting { get => Float(RegisterIndex.ConfigAO1MaxSetting); set => Set(RegisterIndex.ConfigAO1MaxSetting, value); }
        public int AO1Type { get => Int(RegisterIndex.ConfigAO1Type); set => Set(RegisterIndex.ConfigAO1Type, value); }
        public int DO1Function { get => Int(RegisterIndex.ConfigDO1Function); set => Set(RegisterIndex.ConfigDO1Function, value); }
        public int DO2Function { get => Int(RegisterIndex.ConfigDO2Function); set => Set(RegisterIndex.ConfigDO2Function, value); }

        // Electrical 3001-3006
        public float BusVoltage => Float(RegisterIndex.BusVoltage);
        /// <summary>
        /// Electrical readings have no setters. BusInputPower is read as an int, while the bus and
        /// stator voltages and currents are floats.
        /// </summary>
        public float BusCurrent => Float(RegisterIndex.BusCurrent);
        public int BusInputPower => Int(RegisterIndex.BusInputPower);
        public float StatorCurrent => Float(RegisterIndex.StatorCurrent);
        /// <summary>
        /// The input current and input voltage registers, 3005 and 3006, have no RegisterIndex
        /// names and are cast from their numbers.
        /// </summary>
        public float InputCurrent => Float((RegisterIndex)3005);
        public float InputVoltage => Float((RegisterIndex)3006);

        // Temperatures 3101-3114, humidity 3115, and the label of each temperature 3151-3164
        public int Temperature1 => Int(RegisterIndex.StatusTemperature1);
        /// <summary>
        /// Only some temperature and label registers have RegisterIndex names; the rest are cast
        /// from numbers. Each TemperatureN pairs with TemperatureLabelN fifty registers higher, for
        /// example Temperature3 at 3103 and TemperatureLabel3 at 3153, so adding a sensor means
        /// adding both members.
        /// </summary>
        public int Temperature2 => Int(RegisterIndex.StatusTemperature2);
        public int Temperature3 => Int((RegisterIndex)3103);
        public int Temperature4 => Int((RegisterIndex)3104);
        public int Temperature5 => Int(RegisterIndex.StatusTemperature5);
        public int Temperature6 => Int((RegisterIndex)3106);
        public int Temperature7 => Int((RegisterIndex)3107);
        public int Temperature8 => Int((RegisterIndex)3108);
        public int Temperature9 => Int((RegisterIndex)3109);
        public int Temperature10 => Int(RegisterIndex.StatusTemperature10);
        public int Temperature11 => Int((RegisterIndex)3111);
        public int Temperature12 => Int((RegisterIndex)3112);
        public int Temperature13 => Int((RegisterIndex)3113);
        public int Temperature14 => Int(RegisterIndex.StatusTemperature14);
        /// <summary>
        /// Humidity, register 3115, follows the fourteenth temperature but has no label property,
        /// so nothing in this class reads 3165.
        /// </summary>
        public int BoardHumidity => Int((RegisterIndex)3115);
        /// <summary>
        /// The labels are read as ints, not text, so any mapping from a label number to a sensor
        /// name happens outside these properties.
        /// </summary>
        public int TemperatureLabel1 => Int(RegisterIndex.StatusTemperatureLabel1);
        public int TemperatureLabel2 => Int(RegisterIndex.StatusTemperatureLabel2);
        public int TemperatureLabel3 => Int((RegisterIndex)3153);
        public int TemperatureLabel4 => Int((RegisterIndex)3154);
        public int TemperatureLabel5 => Int(RegisterIndex.StatusTemperatureLabel5);
        public int TemperatureLabel6 => Int((RegisterIndex)3156);
        public int TemperatureLabel7 => Int((RegisterIndex)3157);
        public int TemperatureLabel8 => Int((RegisterIndex)3158);
        public int TemperatureLabel9 => Int((RegisterIndex)3159);
        public int TemperatureLabel10 => Int(RegisterIndex.StatusTemperatureLabel10);
        public int TemperatureLabel11 => Int((RegisterIndex)3161);
        public int TemperatureLabel12 => Int((RegisterIndex)3162);
        public int TemperatureLabel13 => Int((RegisterIndex)3163);
        public int TemperatureLabel14 => Int(RegisterIndex.StatusTemperatureLabel14);

        // AFE 4501-4519, 4581-4583, 4611-4627
        public float AFEInputLineVoltage1 { get => Float(RegisterIndex.AFEInputLineVoltage1); set => Set(RegisterIndex.AFEInputLineVoltage1, value); }
        /// <summary>
        /// Every AFE property, including the measured line voltages, currents, temperature and
        /// firmware version fields, has a setter that calls Set. This class does not mark which of
        /// them the drive actually accepts.
        /// </summary>
        public float AFEInputLineVoltage2 { get => Float(RegisterIndex.AFEInputLineVoltage2); set => Set(RegisterIndex.AFEInputLineVoltage2, value); }
        public float AFEInputLineVoltage3 { get => Float(RegisterIndex.AFEInputLineVoltage3); set => Set(RegisterIndex.AFEInputLineVoltage3, value); }
        public float AFEInputLineCurrent1 { get => Float(RegisterIndex.AFEInputLineCurrent1); set => Set(RegisterIndex.AFEInputLineCurrent1, value); }
        public float AFEInputLineCurrent2 { get => Float(RegisterIndex.AFEInputLineCurrent2); set => Set(RegisterIndex.AFEInputLineCurrent2, value); }
        public float AFEInputLineCurrent3 { get => Float(RegisterIndex.AFEInputLineCurrent3); set => Set(RegisterIndex.AFEInputLineCurrent3, value); }
        public int AFEInputPower { get => Int(RegisterIndex.AFEInputPower); set => Set(RegisterIndex.AFEInputPower, value); }
        public float AFEPowerFactor { get => Float(RegisterIndex.AFEPowerFactor); set => Set(RegisterIndex.AFEPowerFactor, value); }
        public int AFETemperature { get => Int(RegisterIndex.AFETemperature); set => Set(RegisterIndex.AFETemperature, value); }
        public int AFEFWVersionMajor { get => Int(RegisterIndex.AFEFWVersionMajor); set => Set(RegisterIndex.AFEFWVersionMajor, value); }
        public int AFEFWVersionMinor { get => Int(RegisterIndex.AFEFWVersionMinor); set => Set(RegisterIndex.AFEFWVersionMinor, value); }
        public int AFEFWVersionBuild { get => Int(RegisterIndex.AFEFWVersionBuild); set => Set(RegisterIndex.AFEFWVersionBuild, value); }
        /// <summary>
        /// This AFE fault word is read as a signed int through Int and is not part of
        /// HasActiveFaults, which looks only at the four status fault words.
        /// </summary>
        public int AFEActiveFaultWord { get => Int(RegisterIndex.AFEActiveFaultWord); set => Set(RegisterIndex.AFEActiveFaultWord, value); }
        public int AFEEnableDisable { get => Int(RegisterIndex.AFEEnableDisable); set => Set(RegisterIndex.AFEEnableDisable, value); }
        public int AFEHardwareID { get => Int(RegisterIndex.AFEHardwareID); set => Set(RegisterIndex.AFEHardwareID, value); }
        public float AFEDCBusMeasTotal { get => Float(RegisterIndex.AFEDCBusMeasTotal); set => Set(RegisterIndex.AFEDCBusMeasTotal, value); }
        public float AFEDCBusMeasUpper { get => Float(RegisterIndex.AFEDCBusMeasUpper); set => Set(RegisterIndex.AFEDCBusMeasUpper, value); }
        public float AFEDCBusMeasLower { get => Float(RegisterIndex.AFEDCBusMeasLower); set => Set(RegisterIndex.AFEDCBusMeasLower, value); }
        public float AFEInputFrequency { get => Float(RegisterIndex.AFEInputFrequency); set => Set(RegisterIndex.AFEInputFrequency, value); }
        public int AFEPresent { get => Int(RegisterIndex.AFEPresent); set => Set(RegisterIndex.AFEPresent, value); }
        public int AFEEnableDisableStatus { get => Int(RegisterIndex.AFEEnableDisableStatus); set => Set(RegisterIndex.AFEEnableDisableStatus, value); }
        /// <summary>
        /// From here on every AFE register is cast from its number: 4583, then 4611 to 4617, then
        /// 4621 to 4627. Registers 4618 to 4620 have no property in this class.
        /// </summary>
        public int AFEParamsSet { get => Int((RegisterIndex)4583); set => Set((RegisterIndex)4583, value); }
        public int AFECurrentLimit { get => Int((RegisterIndex)4611); set => Set((RegisterIndex)4611, value); }
        public int AFEInductorValue { get => Int((RegisterIndex)4612); set => Set((RegisterIndex)4612, value); }
        public int AFEGiGainKp { get => Int((RegisterIndex)4613); set => Set((RegisterIndex)4613, value); }
        public int AFEGvGainKp { get => Int((RegisterIndex)4614); set => Set((RegisterIndex)4614, value); }
        public int AFEGvGainKi { get => Int((RegisterIndex)4615); set => Set((RegisterIndex)4615, value); }
        public int AFEGsGainKp { get => Int((RegisterIndex)4616); set => Set((RegisterIndex)4616, value); }
        public int AFEVbusSetpoint { get => Int((RegisterIndex)4617); set => Set((RegisterIndex)4617, value); }
        public int AFEAutoModeEnable { get => Int((RegisterIndex)4621); set => Set((RegisterIndex)4621, value); }
        public int AFEAutoEnableDelayms { get => Int((RegisterIndex)4622); set => Set((RegisterIndex)4622, value); }
        public int AFEAutoDisableDelayms { get => Int((RegisterIndex)4623); set => Set((RegisterIndex)4623, value); }
        public int AFEAutoEnableThresholdWatts { get => Int((RegisterIndex)4624); set => Set((RegisterIndex)4624, value); }
        public int AFEAutoDisableThresholdWatts { get => Int((RegisterIndex)4625); set => Set((RegisterIndex)4625, value); }
        /// <summary>
        /// The two Idc thresholds use the float forms of Float and Set, while the watt thresholds
        /// and the millisecond delays above use the int forms.
        /// </summary>
        public float AFEAutoDisableThresholdIdc { get => Float((RegisterIndex)4626); set => Set((RegisterIndex)4626, value); }
        public float AFEAutoStopThresholdIdc { get => Float((RegisterIndex)4627); set => Set((RegisterIndex)4627, value); }

        // Outputs and status 3201-3204, 3304-3308, I/O 3501-3802
        public float MotorTorque => Float(RegisterIndex.StatusMotorTorque);
        /// <summary>
        /// Power, efficiency and inverter state values are get-only and read as ints, while
        /// MotorTorque just above is read as a float.
        /// </summary>
        public int PowerOutput => Int(RegisterIndex.StatusPowerOutput);
        public int PowerInput => Int(RegisterIndex.StatusPowerInput);
        public int MotorEfficiency => Int(RegisterIndex.StatusMotorEfficiency);
        /// <summary>
        /// Reads the RegisterIndex member MotorParametersUpdate. MotorParamsUpdated in the
        /// engineering block reads a differently named member, so the two properties should not be
        /// swapped when editing.
        /// </summary>
        public int ParametersUpdate => Int(RegisterIndex.MotorParametersUpdate);
        public int GateDriversReady => Int(RegisterIndex.GateDriversReady);
        public int InverterSpeedSetPoint => Int(RegisterIndex.InverterSpeedSetPoint);
        public int EnableState => Int(RegisterIndex.EnableState);
        public int InverterFactorySettingsState => Int(RegisterIndex.InverterFactorySettingsState);
        /// <summary>
        /// AI1Value and AO1Value are the live analog readings. They are separate from the AI1 and
        /// AO1 minimum and maximum settings staged above.
        /// </summary>
        public float AI1Value => Float(RegisterIndex.StatusAI1Value);
        public float AO1Value => Float(RegisterIndex.StatusAO1Value);
        /// <summary>
        /// The digital inputs and outputs go through Bool, so callers get true or false rather than
        /// the register's raw number.
        /// </summary>
        public bool DI1Value => Bool(RegisterIndex.StatusDI1Value);
        public bool DI2Value => Bool(RegisterIndex.StatusDI2Value);
        public bool DI3Value => Bool(RegisterIndex.StatusDI3Value);
        public bool DI4Value => Bool(RegisterIndex.StatusDI4Value);
        public bool DO1Value => Bool(RegisterIndex.StatusDO1Value);
        public bool DO2Value => Bool(RegisterIndex.StatusDO2Value);

        // Fault and warning words 4011-4014, 4021 (unsigned 16-bit)
        public uint FaultBits => UInt(RegisterIndex.StatusFaultBits);
        /// <summary>
        /// The fault words are read through UInt, and a uint cannot be negative, so a word with its
        /// top bit set still reads as a large positive value. HasActiveFaults only compares each
        /// word with zero.
        /// </summary>
        public uint GateDriveFaultBits => UInt(RegisterIndex.StatusGateDriveFaultBits);
        public uint OverTempFaultBits => UInt(RegisterIndex.StatusOverTempFaultBits);
        public uint CommIOFaultBits => UInt(RegisterIndex.StatusCommIOFaultBits);
        public uint WarningBits => UInt(RegisterIndex.StatusWarningBits);

        // Temperature limits 4031-4049
        public int EnableTempCheckWord { get => Int(RegisterIndex.StatusEnableTempCheckWord); set => Set(RegisterIndex.StatusEnableTempCheckWord, value); }
        /// <summary>
        /// Each sensor has separate fault and warning limit registers. Nothing in this class checks
        /// that a warning limit stays below its matching fault limit.
        /// </summary>
        public int Therm1TempFaultLimit { get => Int(RegisterIndex.StatusTherm1TempFaultLimit); set => Set(RegisterIndex.StatusTherm1TempFaultLimit, value); }
        public int Therm2TempFaultLimit { get => Int(RegisterIndex.StatusTherm2TempFaultLimit); set => Set(RegisterIndex.StatusTherm2TempFaultLimit, value); }
        public int Therm3TempFaultLimit { get => Int(RegisterIndex.StatusTherm3TempFaultLimit); set => Set(RegisterIndex.StatusTherm3TempFaultLimit, value); }
        public int Therm4TempFaultLimit { get => Int(RegisterIndex.StatusTherm4TempFaultLimit); set => Set(RegisterIndex.StatusTherm4TempFaultLimit, value); }
        public int StatorRTDTempFaultLimit { get => Int(RegisterIndex.StatusStatorRTDTempFaultLimit); set => Set(RegisterIndex.StatusStatorRTDTempFaultLimit, value); }
        public int StatorPhaseTempFaultLimit { get => Int(RegisterIndex.StatusStatorPhaseTempFaultLimit); set => Set(RegisterIndex.StatusStatorPhaseTempFaultLimit, value); }
        public int BoardTempFaultLimit { get => Int(RegisterIndex.StatusBoardTempFaultLimit); set => Set(RegisterIndex.StatusBoardTempFaultLimit, value); }
        public int Therm1TempWarningLimit { get => Int(RegisterIndex.StatusTherm1TempWarningLimit); set => Set(RegisterIndex.StatusTherm1TempWarningLimit, value); }
        public int Therm2TempWarningLimit { get => Int(RegisterIndex.StatusTherm2TempWarningLimit); set => Set(RegisterIndex.StatusTherm2TempWarningLimit, value); }
        public int Therm3TempWarningLimit { get => Int(RegisterIndex.StatusTherm3TempWarningLimit); set => Set(RegisterIndex.StatusTherm3TempWarningLimit, value); }
        public int Therm4TempWarningLimit { get => Int(RegisterIndex.StatusTherm4TempWarningLimit); set => Set(RegisterIndex.StatusTherm4TempWarningLimit, value); }
        public int StatorRTDTempWarningLimit { get => Int(RegisterIndex.StatusStatorRTDTempWarningLimit); set => Set(RegisterIndex.StatusStatorRTDTempWarningLimit, value); }
        public int StatorPhaseTempWarningLimit { get => Int(RegisterIndex.StatusStatorPhaseTempWarningLimit); set => Set(RegisterIndex.StatusStatorPhaseTempWarningLimit, value); }
        public int BoardTempWarningLimit { get => Int(RegisterIndex.StatusBoardTempWarningLimit); set => Set(RegisterIndex.StatusBoardTempWarningLimit, value); }

        // Flash 6901-6906
        public int EEPROMEmptyonInit { get => Int(RegisterIndex.EEPROMEmptyonInit); set => Set(RegisterIndex.EEPROMEmptyonInit, value); }
        /// <summary>
        /// The clear-counter and clear-record registers are ordinary ints staged through Set.
        /// FlashWriteCount itself is also writable here.
        /// </summary>
        public int ClearFlashWriteCounter { get => Int(RegisterIndex.ClearFlashWriteCounter); set => Set(RegisterIndex.ClearFlashWriteCounter, value); }
        public int ClearFaultRecord { get => Int(RegisterIndex.ClearFaultRecord); set => Set(RegisterIndex.ClearFaultRecord, value); }
        public int ClearStatisticRecord { get => Int(RegisterIndex.ClearStatisticRecord); set => Set(RegisterIndex.ClearStatisticRecord, value); }
        public int FlashWriteCount { get => Int(RegisterIndex.FlashWriteCount); set => Set(RegisterIndex.FlashWriteCount, value); }
        /// <summary>
        /// Maps to the RegisterIndex member MQFlashWritesInLast24hours; the public name drops the
        /// prefix.
        /// </summary>
        public int FlashWritesInLast24hours { get => Int(RegisterIndex.MQFlashWritesInLast24hours); set => Set(RegisterIndex.MQFlashWritesInLast24hours, value); }

        // Device information 7001-7044, run times 7101-7103
        public int DeviceParameterTableVersion => Int(RegisterIndex.DeviceParameterTableVersion);
        /// <summary>
        /// DeviceMaxCurrent is the only float in the device-information block. The rest are read as
        /// ints or turned into text.
        /// </summary>
        public float DeviceMaxCurrent => Float(RegisterIndex.DeviceMaxCurrent);
        public int DeviceVoltage => Int(RegisterIndex.DeviceVoltage);
        /// <summary>
        /// GEN4 serial parts 1 to 7 and GEN2 parts 1 and 2 are turned into text by SerialText. GEN2
        /// parts 3 and 4 go through SerialNumber, so the two groups are formatted by different
        /// helpers.
        /// </summary>
        public string DeviceGEN4SerialNumber1 => SerialText(RegisterIndex.DeviceGEN4SerialNumber1);
        public string DeviceGEN4SerialNumber2 => SerialText(RegisterIndex.DeviceGEN4SerialNumber2);
        public string DeviceGEN4SerialNumber3 => SerialText(RegisterIndex.DeviceGEN4SerialNumber3);
        public string DeviceGEN4SerialNumber4 => SerialText(RegisterIndex.DeviceGEN4SerialNumber4);
        public string DeviceGEN4SerialNumber5 => SerialText(RegisterIndex.DeviceGEN4SerialNumber5);
        public string DeviceGEN4SerialNumber6 => SerialText(RegisterIndex.DeviceGEN4SerialNumber6);
        public string DeviceGEN4SerialNumber7 => SerialText(RegisterIndex.DeviceGEN4SerialNumber7);
        public string DeviceGEN2SerialNumber1 => SerialText(RegisterIndex.DeviceGEN2SerialNumber1);
        public string DeviceGEN2SerialNumber2 => SerialText(RegisterIndex.DeviceGEN2SerialNumber2);
        /// <summary>
        /// These two call SerialNumber, not SerialText. A change to either helper affects only its
        /// own group of serial properties.
        /// </summary>
        public string DeviceGEN2SerialNumber3 => SerialNumber(RegisterIndex.DeviceGEN2SerialNumber3);
        public string DeviceGEN2SerialNumber4 => SerialNumber(RegisterIndex.DeviceGEN2SerialNumber4);
        public int DeviceModelNumber => Int(RegisterIndex.DeviceModelNumber);
        public int MotorRatedSpeed => Int(RegisterIndex.MotorRatedSpeed);
        public int DeviceFWVersionInvMajor => Int(RegisterIndex.DeviceFWVersionInvMajor);
        public int DeviceFWVersionInvMinor => Int(RegisterIndex.DeviceFWVersionInvMinor);
        public int DeviceFWVersionCimMajor => Int(RegisterIndex.DeviceFWVersionCimMajor);
        public int DeviceFWVersionCimMinor => Int(RegisterIndex.DeviceFWVersionCimMinor);
        public int MotorType => Int(RegisterIndex.MotorType);
        /// <summary>
        /// Device registers 7036 to 7044 have no RegisterIndex names and are cast from their
        /// numbers. HardwareIDWord and the three hardware IDs can be staged through Set, while the
        /// build numbers, horsepower, frame size and stator type are get-only.
        /// </summary>
        public int HardwareIDWord { get => Int((RegisterIndex)7036); set => Set((RegisterIndex)7036, value); }
        public int DeviceFWVersionInvBuild => Int((RegisterIndex)7037);
        public int DeviceFWVersionCimBuild => Int((RegisterIndex)7038);
        public int HardwareIDINV { get => Int((RegisterIndex)7039); set => Set((RegisterIndex)7039, value); }
        public int HardwareIDVFD { get => Int((RegisterIndex)7040); set => Set((RegisterIndex)7040, value); }
        public int HardwareIDCIM { get => Int((RegisterIndex)7041); set => Set((RegisterIndex)7041, value); }
        public int DeviceHorsepower => Int((RegisterIndex)7042);
        public int DeviceFrameSize => Int((RegisterIndex)7043);
        public int DeviceStatorType => Int((RegisterIndex)7044);
        /// <summary>
        /// The run-time counters and MotorMWh have setters, so they can be staged through Set like
        /// any setting.
        /// </summary>
        public int DeviceDriveRunTime { get => Int(RegisterIndex.DeviceDriveRunTime); set => Set(RegisterIndex.DeviceDriveRunTime, value); }
        public int DeviceMotorRunTime { get => Int(RegisterIndex.DeviceMotorRunTime); set => Set(RegisterIndex.DeviceMotorRunTime, value); }
        public int MotorMWh { get => Int(RegisterIndex.MotorMWh); set => Set(RegisterIndex.MotorMWh, value); }

        // Communication 8601-8615, CIM fans 8651-8655, parameter save 8701
        public int RTUSlaveAddr { get => Int(RegisterIndex.RTUSlaveAddr); set => Set(RegisterIndex.RTUSlaveAddr, value); }
        /// <summary>
        /// These registers hold the drive's serial settings as ints. They are separate from the
        /// current_* strings at the top, and nothing in this class updates those strings when one
        /// of these values is staged.
        /// </summary>
        public int RTUBaudRate { get => Int(RegisterIndex.RTUBaudRate); set => Set(RegisterIndex.RTUBaudRate, value); }
        public int RTUParity { get => Int(RegisterIndex.RTUParity); set => Set(RegisterIndex.RTUParity, value); }
        public int IOTUpdateRate { get => Int(RegisterIndex.IOTUpdateRate); set => Set(RegisterIndex.IOTUpdateRate, value); }
        /// <summary>
        /// InverterErrorCount is the only get-only member in the communication block.
        /// </summary>
        public int InverterErrorCount => Int(RegisterIndex.InverterErrorCount);
        public int RTUStopBits { get => Int(RegisterIndex.RTUStopBits); set => Set(RegisterIndex.RTUStopBits, value); }
        public int MbMonEnable { get => Int(RegisterIndex.MbMonEnable); set => Set(RegisterIndex.MbMonEnable, value); }
        public int MbMonTimeout { get => Int(RegisterIndex.MbMonTimeout); set => Set(RegisterIndex.MbMonTimeout, value); }
        public int MbMonStop { get => Int(RegisterIndex.MbMonStop); set => Set(RegisterIndex.MbMonStop, value); }
        public int MbMonResume { get => Int(RegisterIndex.MbMonResume); set => Set(RegisterIndex.MbMonResume, value); }
        public int MbMonSpeed { get => Int(RegisterIndex.MbMonSpeed); set => Set(RegisterIndex.MbMonSpeed, value); }
        /// <summary>
        /// The CIM fan registers, including FanCIMFanStatus and FanCIMFanWarning, all have setters
        /// that call Set.
        /// </summary>
        public int FanCIMFansEnable { get => Int(RegisterIndex.FanCIMFansEnable); set => Set(RegisterIndex.FanCIMFansEnable, value); }
        public int FanCIMFanStatus { get => Int(RegisterIndex.FanCIMFanStatus); set => Set(RegisterIndex.FanCIMFanStatus, value); }
        public int FanCIMFanThresholdTempRising { get => Int(RegisterIndex.FanCIMFanThresholdTempRising); set => Set(RegisterIndex.FanCIMFanThresholdTempRising, value); }
        public int FanCIMFanThresholdTempFalling { get => Int(RegisterIndex.FanCIMFanThresholdTempFalling); set => Set(RegisterIndex.FanCIMFanThresholdTempFalling, value); }
        public int FanCIMFanWarning { get => Int(RegisterIndex.FanCIMFanWarning); set => Set(RegisterIndex.FanCIMFanWarning, value); }
        /// <summary>
        /// Maps to the RegisterIndex member CTRL_Cmd_u16; the public name ParameterSave differs, so
        /// search by both when tracing it.
        /// </summary>
        public int ParameterSave { get => Int(RegisterIndex.CTRL_Cmd_u16); set => Set(RegisterIndex.CTRL_Cmd_u16, value); }

        // Engineering 8801-8863: the password is compared with unsigned values, so it reads unsigned.
        public int EngineeringPassword { get => (int)UInt(RegisterIndex.EngineeringPassword); set => Set(RegisterIndex.EngineeringPassword, value); }
        public int EnableStatorResistanceRecalc { get => Int(RegisterIndex.EnableStatorResistanceRecalc); set => Set(RegisterIndex.EnableStatorResistanceRecalc, value); }
        public int EnableOnlineStatorResistanceCalc { get => Int(RegisterIndex.EnableOnlineStatorResistanceCalc); set => Set(RegisterIndex.EnableOnlineStatorResistanceCalc, value); }
        public int EnableOffsetCal { get => Int(RegisterIndex.EnableOffsetCal); set => Set(RegisterIndex.EnableOffsetCal, value); }
        public int EnableForceAngle { get => Int(RegisterIndex.EnableForceAngle); set => Set(RegisterIndex.EnableForceAngle, value); }
        public int EnableFlyingStart { get => Int(RegisterIndex.EnableFlyingStart); set => Set(RegisterIndex.EnableFlyingStart, value); }
        /// <summary>
        /// Measured or calculated values such as stator resistance, the sense offsets, magnetizing
        /// current and flux are get-only. The enable flags just above can be staged.
        /// </summary>
        public int StatorResistance => Int(RegisterIndex.StatorResistance);
        public int PhaseACurrentSenseOffset => Int(RegisterIndex.PhaseACurrentSenseOffset);
        public int PhaseBCurrentSenseOffset => Int(RegisterIndex.PhaseBCurrentSenseOffset);
        public int PhaseCCurrentSenseOffset => Int(RegisterIndex.PhaseCCurrentSenseOffset);
        public int PhaseAVoltageSenseOffset => Int(RegisterIndex.PhaseAVoltageSenseOffset);
        public int PhaseBVoltageSenseOffset => Int(RegisterIndex.PhaseBVoltageSenseOffset);
        public int PhaseCVoltageSenseOffset => Int(RegisterIndex.PhaseCVoltageSenseOffset);
        public int MagnetizingCurrent => Int(RegisterIndex.MagnetizingCurrent);
        public int Flux => Int(RegisterIndex.Flux);
        /// <summary>
        /// The four PI constants are staged as ints through Set. PiBandwidth and PILoopDelta
        /// further down are separate registers.
        /// </summary>
        public int PIConstKpForSpeedLoop { get => Int(RegisterIndex.PIConstKpForSpeedLoop); set => Set(RegisterIndex.PIConstKpForSpeedLoop, value); }
        public int PIConstKiForSpeedLoop { get => Int(RegisterIndex.PIConstKiForSpeedLoop); set => Set(RegisterIndex.PIConstKiForSpeedLoop, value); }
        public int PIConstKpForCurrentLoop { get => Int(RegisterIndex.PIConstKpForCurrentLoop); set => Set(RegisterIndex.PIConstKpForCurrentLoop, value); }
        public int PIConstKiForCurrentLoop { get => Int(RegisterIndex.PIConstKiForCurrentLoop); set => Set(RegisterIndex.PIConstKiForCurrentLoop, value); }
        public int IdCurrentAmps => Int(RegisterIndex.IdCurrentAmps);
        public int IqCurrentAmps => Int(RegisterIndex.IqCurrentAmps);
        public int IsCurrentAmps => Int(RegisterIndex.IsCurrentAmps);
        /// <summary>
        /// PMWSwFreqSetPoint and SVPWMAngle are writable. PWMSwFreqActual and SVPWMAngleActual
        /// below are separate get-only registers.
        /// </summary>
        public int PMWSwFreqSetPoint { get => Int(RegisterIndex.PMWSwFreqSetPoint); set => Set(RegisterIndex.PMWSwFreqSetPoint, value); }
        public int SVPWMAngle { get => Int(RegisterIndex.SVPWMAngle); set => Set(RegisterIndex.SVPWMAngle, value); }
        public int ControlFrequency => Int(RegisterIndex.ControlFrequency);
        public int PWMSwFreqActual => Int(RegisterIndex.PWMSwFreqActual);
        public int SVPWMAngleActual => Int(RegisterIndex.SVPWMAngleActual);
        public int EnableDcBusComp { get => Int(RegisterIndex.EnableDcBusComp); set => Set(RegisterIndex.EnableDcBusComp, value); }
        /// <summary>
        /// The motor model parameters from MotorROHM to the full-scale values are each staged
        /// independently. This class keeps no relation between them, such as scale pairs being set
        /// together.
        /// </summary>
        public int MotorROHM { get => Int(RegisterIndex.MotorROHM); set => Set(RegisterIndex.MotorROHM, value); }
        public int MotorLq { get => Int(RegisterIndex.MotorLq); set => Set(RegisterIndex.MotorLq, value); }
        public int MotorRatedFlux { get => Int(RegisterIndex.MotorRatedFlux); set => Set(RegisterIndex.MotorRatedFlux, value); }
        public int MotorPolePairs { get => Int(RegisterIndex.MotorPolePairs); set => Set(RegisterIndex.MotorPolePairs, value); }
        public int MotorRatedVoltage { get => Int(RegisterIndex.MotorRatedVoltage); set => Set(RegisterIndex.MotorRatedVoltage, value); }
        public int RatedSpeed { get => Int(RegisterIndex.RatedSpeed); set => Set(RegisterIndex.RatedSpeed, value); }
        public int MotorRatedCurrent { get => Int(RegisterIndex.MotorRatedCurrent); set => Set(RegisterIndex.MotorRatedCurrent, value); }
        public int MotorInertia { get => Int(RegisterIndex.MotorInertia); set => Set(RegisterIndex.MotorInertia, value); }
        public int MotorFullScaleFrequencyHz { get => Int(RegisterIndex.MotorFullScaleFrequencyHz); set => Set(RegisterIndex.MotorFullScaleFrequencyHz, value); }
        public int IQFullScaleCurrent { get => Int(RegisterIndex.IQFullScaleCurrent); set => Set(RegisterIndex.IQFullScaleCurrent, value); }
        public int ADCFullScaleCurrent { get => Int(RegisterIndex.ADCFullScaleCurrent); set => Set(RegisterIndex.ADCFullScaleCurrent, value); }
        public int IQFullScaleVoltage { get => Int(RegisterIndex.IQFullScaleVoltage); set => Set(RegisterIndex.IQFullScaleVoltage, value); }
        public int ADCFullScaleVoltage { get => Int(RegisterIndex.ADCFullScaleVoltage); set => Set(RegisterIndex.ADCFullScaleVoltage, value); }
        public int IQFullScaleDcCurrent { get => Int(RegisterIndex.IQFullScaleDcCurrent); set => Set(RegisterIndex.IQFullScaleDcCurrent, value); }
        public int ADCFullScaleDcCurrent { get => Int(RegisterIndex.ADCFullScaleDcCurrent); set => Set(RegisterIndex.ADCFullScaleDcCurrent, value); }
        /// <summary>
        /// No ordering check is made between the over- and under-voltage set points, or between the
        /// fault and warning current limits. Each register is staged on its own.
        /// </summary>
        public int OverVoltageSetPoint { get => Int(RegisterIndex.OverVoltageSetPoint); set => Set(RegisterIndex.OverVoltageSetPoint, value); }
        public int UnderVoltageSetPoint { get => Int(RegisterIndex.UnderVoltageSetPoint); set => Set(RegisterIndex.UnderVoltageSetPoint, value); }
        public int FaultCurrentLimit { get => Int(RegisterIndex.FaultCurrentLimit); set => Set(RegisterIndex.FaultCurrentLimit, value); }
        public int WarnCurrentLimit { get => Int(RegisterIndex.WarnCurrentLimit); set => Set(RegisterIndex.WarnCurrentLimit, value); }
        public int FaultDcCurrentLimit { get => Int(RegisterIndex.FaultDcCurrentLimit); set => Set(RegisterIndex.FaultDcCurrentLimit, value); }
        public int WarnDcCurrentLimit { get => Int(RegisterIndex.WarnDcCurrentLimit); set => Set(RegisterIndex.WarnDcCurrentLimit, value); }
        public int MotorParamsUpdated => Int(RegisterIndex.MotorParamsUpdated);
        /// <summary>
        /// Like the other engineering settings, TestMaskFaults is a plain int passed to Set. This
        /// class gives it no special handling.
        /// </summary>
        public int TestMaskFaults { get => Int(RegisterIndex.TestMaskFaults); set => Set(RegisterIndex.TestMaskFaults, value); }
        public int EnableDataLog { get => Int(RegisterIndex.EnableDataLog); set => Set(RegisterIndex.EnableDataLog, value); }
        public int PiBandwidth { get => Int(RegisterIndex.PiBandwidth); set => Set(RegisterIndex.PiBandwidth, value); }
        public int EnableFieldWeakening { get => Int(RegisterIndex.EnableFieldWeakening); set => Set(RegisterIndex.EnableFieldWeakening, value); }
        public int SetOverModulation { get => Int(RegisterIndex.SetOverModulation); set => Set(RegisterIndex.SetOverModulation, value); }
        public int DeadBandns { get => Int(RegisterIndex.DeadBandns); set => Set(RegisterIndex.DeadBandns, value); }
        public int FactorySettingsRevision { get => Int(RegisterIndex.FactorySettingsRevision); set => Set(RegisterIndex.FactorySettingsRevision, value); }
        public int PILoopDelta { get => Int(RegisterIndex.PILoopDelta); set => Set(RegisterIndex.PILoopDelta, value); }
        public int VoltageFeedbackOffset { get => Int(RegisterIndex.VoltageFeedbackOffset); set => Set(RegisterIndex.VoltageFeedbackOffset, value); }
        public int StartUpCurrentValue { get => Int(RegisterIndex.StartUpCurrentValue); set => Set(RegisterIndex.StartUpCurrentValue, value); }
        public int HWOvercurrentTripLimit { get => Int(RegisterIndex.HWOvercurrentTripLimit); set => Set(RegisterIndex.HWOvercurrentTripLimit, value); }
        public int DCBusVoltageOffset { get => Int(RegisterIndex.DCBusVoltageOffset); set => Set(RegisterIndex.DCBusVoltageOffset, value); }
        public int UseRTDTempSensor { get => Int(RegisterIndex.UseRTDTempSensor); set => Set(RegisterIndex.UseRTDTempSensor, value); }

        // Diagnostics 8901-8908, 9001-9002
        public int InvCrcErrCnt => Int(RegisterIndex.InvCrcErrCnt);
        /// <summary>
        /// The CRC error counters and CRC words are get-only ints, so they cannot be reset through
        /// this class.
        /// </summary>
        public int CimCrcErrCnt => Int(RegisterIndex.CimCrcErrCnt);
        public int CrcAddr => Int(RegisterIndex.CrcAddr);
        public int CrcInv => Int(RegisterIndex.CrcInv);
        public int CrcCim => Int(RegisterIndex.CrcCim);
        public int CrcData1 => Int(RegisterIndex.CrcData1);
        public int CrcData2 => Int(RegisterIndex.CrcData2);
        /// <summary>
        /// Register 8908 has no RegisterIndex name and is cast from its number.
        /// </summary>
        public int MbMonCnt => Int((RegisterIndex)8908);
        /// <summary>
        /// Setting this stages a value through Set like any other register.
        /// Original_ReloadFactoryDefaults near the top is a plain property, and this code does not
        /// link the two.
        /// </summary>
        public int ReloadFactoryDefaults { get => Int(RegisterIndex.ReloadFactoryDefaults); set => Set(RegisterIndex.ReloadFactoryDefaults, value); }
        public int RereadFactoryDefaults { get => Int(RegisterIndex.ReloadFactoryDefaults); set => Set(RegisterIndex.ReloadFactoryDefaults, value); }
        /// <summary>
        /// Get-only, so the watchdog interrupt count can be read but not reset through this class.
        /// </summary>
        public int WatchdogInterruptCount => Int(RegisterIndex.WatchdogInterruptCount);
    }
}

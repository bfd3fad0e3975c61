/*
 * Describes the device as typed properties: link settings held as text, run, speed and direction
 * commands with separate readbacks, speed and ramp limits, input sources, analog and digital I/O,
 * live measurements, AFE values, fault and warning words, identity data and engineering tuning.
 * Get-only members cannot be written through this contract, while get/set members can. Requested
 * values and their readbacks are separate properties. For example, MotorDirection and
 * MotorDirectionReadback, and MotorRunEnable and MotorEnableReadback, are not tied by this
 * contract.
 */
using System;
using MotorControl.Core.Enums;
using System.ComponentModel.DataAnnotations;
namespace MotorControl.Core.Interfaces.ModBus
{
    public interface IModBusRegisters
    {
        /// <summary>
        /// One of only two bools here with a setter; the other is MotorRunEnable.
        /// </summary>
        bool UpdateMotorSettings { get; set; }

        // Maintained variables
        Protocol current_protocol { get; }
        /// <summary>
        /// The link settings are get-only strings. IModBusWrapper.Connect takes the same kinds of
        /// values as string arguments.
        /// </summary>
        string current_address { get; }

        /// <summary>
        /// current_slaveAddress is text, while RTUSlaveAddr further down is a separate int
        /// property.
        /// </summary>
        string current_slaveAddress { get; }

        /// <summary>
        /// current_baudRate, current_parity and current_stopbits are text. RTUBaudRate, RTUParity
        /// and RTUStopBits are separate int properties.
        /// </summary>
        string current_baudRate { get; }

        string current_parity { get; }

        string current_stopbits { get; }

        /// <summary>
        /// DriveEnabled has no setter. Writing MotorRunEnable does not, by this contract, change
        /// MotorEnableReadback.
        /// </summary>
        bool DriveEnabled { get; }
        bool MotorRunEnable { get; set; }
        bool MotorEnableReadback { get; }

        /// <summary>
        /// The speed readback is get-only; the writable value is MotorSpeedSetting, and no link
        /// between the two is declared here.
        /// </summary>
        int MotorSpeedReadback { get; }

        /// <summary>
        /// Takes a Rotation, so writing FORWARD or CCW gives 0 and writing REVERSE or CW gives 1.
        /// </summary>
        Rotation MotorDirection { get; set; }
        Rotation MotorDirectionReadback { get; }

        int Heartbeat { get; set; }

        /// <summary>
        /// FaultState is a signed int, separate from the unsigned fault words FaultBits,
        /// GateDriveFaultBits, OverTempFaultBits and CommIOFaultBits.
        /// </summary>
        int FaultState { get; }

        // From Reg Array
        int Original_ReloadFactoryDefaults { get; set; }

        /// <summary>
        /// A plain int; this contract enforces no range on it.
        /// </summary>
        int MotorSpeedSetting { get; set; }

        /// <summary>
        /// The user and motor-type bounds are writable, but the model bounds have no setter.
        /// Callers can therefore change only the first two pairs.
        /// </summary>
        int LimitsSpeedUserMin { get; set; }
        int LimitsSpeedUserMax { get; set; }
        int LimitsSpeedMotorTypeMin { get; set; }
        int LimitsSpeedMotorTypeMax { get; set; }
        int LimitsSpeedModelMin { get; }
        int LimitsSpeedModelMax { get; }

        /// <summary>
        /// Ramp durations are ints here, while IOperatingLimits holds AccelerationRamp and
        /// DecelerationRamp as decimals.
        /// </summary>
        int LimitsAccelRampDuration { get; set; }

        int LimitsDecelRampDuration { get; set; }

        /// <summary>
        /// Two skip bands, each a Min and Max pair of ints; nothing here requires Min to be at most
        /// Max.
        /// </summary>
        int LimitsSkipSpeed1Min { get; set; }

        int LimitsSkipSpeed1Max { get; set; }

        int LimitsSkipSpeed2Min { get; set; }

        int LimitsSkipSpeed2Max { get; set; }

        /// <summary>
        /// A raw int rather than RotationAllowed; cast to that enum, 0 is Both, 1 is CCW_Only and 2
        /// is CW_Only.
        /// </summary>
        int LimitsDirectionAllowed { get; set; }

        int LimitsLoadInertia { get; set; }

        /// <summary>
        /// Max acceleration and deceleration are get-only, unlike the writable ramp durations
        /// above.
        /// </summary>
        int LimitsMaxAccelerationAllowed { get; }

        int LimitsMaxDecelerationAllowed { get; }

        /// <summary>
        /// The input-source selectors are writable ints. IOperationType holds speed, start/stop,
        /// direction, clear-fault, interlock and override sources as selected indices under
        /// matching names.
        /// </summary>
        int ControlOverride { get; set; }

        int SpeedInputSource { get; set; }

        int StartStopInputSource { get; set; }

        int DirectionInputSource { get; set; }

        int ClearFaultInputSource { get; set; }

        int EnableFoldbackInputSource { get; set; }

        int InterlockInputSource { get; set; }

        int OverrideInputSource { get; set; }

        /// <summary>
        /// The attempt count is an int and the delay is a float. IFaultReset instead holds the
        /// delay as a decimal and the attempts as a selected index.
        /// </summary>
        int FaultResetAttempts { get; set; }

        float FaultResetDelay { get; set; }

        /// <summary>
        /// AI1 function, range, filter, fault action and type: the range and filter are floats, the
        /// rest ints.
        /// </summary>
        int AI1Function { get; set; }

        float AI1MinSetting { get; set; }

        float AI1MaxSetting { get; set; }

        float AI1Filter { get; set; }

        int AI1FaultAction { get; set; }

        int AI1Type { get; set; }

        /// <summary>
        /// The four DI functions are get-only. DO1Function, DO2Function and the AO1 settings below
        /// all have setters.
        /// </summary>
        int DI1Function { get; }

        int DI2Function { get; }

        int DI3Function { get; }

        int DI4Function { get; }

        /// <summary>
        /// Four constant speeds and an override speed, all writable ints.
        /// </summary>
        int ConstantSpeed1 { get; set; }

        int ConstantSpeed2 { get; set; }

        int ConstantSpeed3 { get; set; }

        int ConstantSpeed4 { get; set; }
        int OverrideSpeed { get; set; }

        int AO1Function { get; set; }
        float AO1MinSetting { get; set; }
        float AO1MaxSetting { get; set; }

        int AO1Type { get; set; }
        int DO1Function { get; set; }
        int DO2Function { get; set; }

        /// <summary>
        /// The measurements from bus voltage to the temperature labels are all get-only. They mix
        /// float readings with int ones such as BusInputPower.
        /// </summary>
        float BusVoltage { get; }

        float BusCurrent { get; }

        int BusInputPower { get; }
        float StatorCurrent { get; }
        float InputCurrent { get; }
        float InputVoltage { get; }

        /// <summary>
        /// Fourteen Temperature ints and fourteen TemperatureLabel ints, all get-only; the labels
        /// are ints, not text.
        /// </summary>
        int Temperature1 { get; }
        int Temperature2 { get; }
        int Temperature3 { get; }
        int Temperature4 { get; }
        int Temperature5 { get; }
        int Temperature6 { get; }
        int Temperature7 { get; }
        int Temperature8 { get; }
        int Temperature9 { get; }
        int Temperature10 { get; }
        int Temperature11 { get; }
        int Temperature12 { get; }
        int Temperature13 { get; }
        int Temperature14 { get; }
        int BoardHumidity { get; }
        int TemperatureLabel1 { get; }
        int TemperatureLabel2 { get; }
        int TemperatureLabel3 { get; }
        int TemperatureLabel4 { get; }
        int TemperatureLabel5 { get; }
        int TemperatureLabel6 { get; }
        int TemperatureLabel7 { get; }
        int TemperatureLabel8 { get; }
        int TemperatureLabel9 { get; }
        int TemperatureLabel10 { get; }
        int TemperatureLabel11 { get; }
        int TemperatureLabel12 { get; }
        int TemperatureLabel13 { get; }
        int TemperatureLabel14 { get; }
        /// <summary>
        /// Unlike the other measurement blocks, every AFE member has a setter, including the line
        /// voltages, currents and firmware version parts.
        /// </summary>
        float AFEInputLineVoltage1 { get; set; }
        float AFEInputLineVoltage2 { get; set; }
        float AFEInputLineVoltage3 { get; set; }
        float AFEInputLineCurrent1 { get; set; }
        float AFEInputLineCurrent2 { get; set; }
        float AFEInputLineCurrent3 { get; set; }
        int AFEInputPower { get; set; }
        float AFEPowerFactor { get; set; }
        int AFETemperature { get; set; }
        /// <summary>
        /// The AFE firmware version is split into three ints. The inverter and CIM versions below
        /// use the same Major, Minor and Build split but are get-only.
        /// </summary>
        int AFEFWVersionMajor { get; set; }
        int AFEFWVersionMinor { get; set; }
        int AFEFWVersionBuild { get; set; }
        int AFEActiveFaultWord { get; set; }
        int AFEEnableDisable { get; set; }
        int AFEHardwareID { get; set; }
        float AFEDCBusMeasTotal { get; set; }
        float AFEDCBusMeasUpper { get; set; }
        float AFEDCBusMeasLower { get; set; }
        float AFEInputFrequency { get; set; }
        int AFEEnableDisableStatus { get; set; }
        int AFEParamsSet { get; set; }
        int AFEPresent { get; set; }
        int AFEClearFaults { get; set; }

        /// <summary>
        /// AFE gains and auto-mode settings: the watt thresholds and delays are ints, and the two
        /// Idc thresholds are floats.
        /// </summary>
        int AFECurrentLimit { get; set; }
        int AFEInductorValue { get; set; }
        int AFEGiGainKp { get; set; }
        int AFEGvGainKp { get; set; }
        int AFEGvGainKi { get; set; }
        int AFEGsGainKp { get; set; }
        int AFEVbusSetpoint { get; set; }
        int AFEAutoModeEnable { get; set; }
        int AFEAutoEnableDelayms { get; set; }
        int AFEAutoDisableDelayms { get; set; }
        int AFEAutoEnableThresholdWatts { get; set; }
        int AFEAutoDisableThresholdWatts { get; set; }
        float AFEAutoDisableThresholdIdc { get; set; }
        float AFEAutoStopThresholdIdc { get; set; }

        float MotorTorque { get; }

        int PowerOutput { get; }

        int PowerInput { get; }

        int MotorEfficiency { get; }

        int ParametersUpdate { get; }
        int GateDriversReady { get; }

        int InverterSpeedSetPoint { get; }

        int EnableState { get; }
        int InverterFactorySettingsState { get; }
        int AccelerometerStatus { get; }
        int AccelerometerX { get; }
        int AccelerometerY { get; }
        int AccelerometerZ { get; }
        float AI1Value { get; }
        float AO1Value { get; }
        bool DI1Value { get; }
        bool DI2Value { get; }
        bool DI3Value { get; }
        bool DI4Value { get; }
        bool DO1Value { get; }
        bool DO2Value { get; }
        /// <summary>
        /// These are separate bools from the bit words below; the contract declares no link between
        /// them.
        /// </summary>
        bool HasActiveFaults { get; }
        bool HasActiveWarnings { get; }
        /// <summary>
        /// The fault and warning words are uint, so a set top bit reads as a large positive number,
        /// not a negative one. Cast to Warningsv3 or Warningsv4, the low 16 bits of WarningBits
        /// give the same member per bit, with different Description text for bits 1 to 3.
        /// </summary>
        uint FaultBits { get; }
        uint GateDriveFaultBits { get; }
        uint OverTempFaultBits { get; }
        uint CommIOFaultBits { get; }
        uint WarningBits { get; }

        // Registers below Reg Array
        int EnableTempCheckWord { get; set; }
        /// <summary>
        /// The limits are ints here but decimals in IERTempSettings. Going from there to here needs
        /// an explicit cast, and int to decimal is implicit.
        /// </summary>
        int Therm1TempFaultLimit { get; set; }
        int Therm2TempFaultLimit { get; set; }
        int Therm3TempFaultLimit { get; set; }
        int Therm4TempFaultLimit { get; set; }
        int StatorRTDTempFaultLimit { get; set; }
        int StatorPhaseTempFaultLimit { get; set; }
        int BoardTempFaultLimit { get; set; }
        int Therm1TempWarningLimit { get; set; }
        int Therm2TempWarningLimit { get; set; }
        int Therm3TempWarningLimit { get; set; }
        int Therm4TempWarningLimit { get; set; }
        int StatorRTDTempWarningLimit { get; set; }
        int StatorPhaseTempWarningLimit { get; set; }
        int BoardTempWarningLimit { get; set; }
        /// <summary>
        /// Flash write counters and clear commands for flash, fault and statistic records, all
        /// writable ints.
        /// </summary>
        int EEPROMEmptyonInit { get; set; }
        int ClearFlashWriteCounter { get; set; }
        int ClearFaultRecord { get; set; }
        int ClearStatisticRecord { get; set; }
        int FlashWriteCount { get; set; }
        int FlashWritesInLast24hours { get; set; }
        /// <summary>
        /// The identity block, from the table version down to MotorType, is entirely get-only;
        /// DeviceMaxCurrent is the only float in it.
        /// </summary>
        int DeviceParameterTableVersion { get; }
        float DeviceMaxCurrent { get; }
        int DeviceVoltage { get; }
        /// <summary>
        /// The serial numbers are split across seven GEN4 strings and four GEN2 strings.
        /// </summary>
        string DeviceGEN4SerialNumber1 { get; }
        string DeviceGEN4SerialNumber2 { get; }
        string DeviceGEN4SerialNumber3 { get; }
        string DeviceGEN4SerialNumber4 { get; }
        string DeviceGEN4SerialNumber5 { get; }
        string DeviceGEN4SerialNumber6 { get; }
        string DeviceGEN4SerialNumber7 { get; }
        string DeviceGEN2SerialNumber1 { get; }
        string DeviceGEN2SerialNumber2 { get; }
        string DeviceGEN2SerialNumber3 { get; }
        string DeviceGEN2SerialNumber4 { get; }
        int DeviceModelNumber { get; }
        int MotorRatedSpeed { get; }
        int DeviceHorsepower { get; }
        int DeviceFrameSize { get; }

        int DeviceStatorType { get; }
        int DeviceFWVersionInvMajor { get; }
        int DeviceFWVersionInvMinor { get; }
        int DeviceFWVersionInvBuild { get; }
        int DeviceFWVersionCimMajor { get; }
        int DeviceFWVersionCimMinor { get; }
        int DeviceFWVersionCimBuild { get; }
        int MotorType { get; }
        /// <summary>
        /// Run times, MotorMWh and the hardware IDs are writable, unlike the identity values above.
        /// </summary>
        int DeviceDriveRunTime { get; set; }
        int DeviceMotorRunTime { get; set; }
        int MotorMWh { get; set; }
        int HardwareIDWord { get; set; }
        int HardwareIDINV { get; set; }
        int HardwareIDVFD { get; set; }
        int HardwareIDCIM { get; set; }
        /// <summary>
        /// ICommunicationSettings holds baud rate, parity and stop bits as selected indices, and
        /// the slave address as a plain int.
        /// </summary>
        int RTUSlaveAddr { get; set; }
        int RTUBaudRate { get; set; }
        int RTUParity { get; set; }
        int RTUStopBits { get; set; }
        /// <summary>
        /// IModbusFailOverSettings holds enable, resume and stop as selected indices, and timeout
        /// and speed as plain ints.
        /// </summary>
        int MbMonEnable { get; set; }
        int MbMonTimeout { get; set; }
        int MbMonResume { get; set; }
        int MbMonStop { get; set; }
        int MbMonSpeed { get; set; }
        /// <summary>
        /// IERFanSettings covers only the enable and the two thresholds of this group; status and
        /// warning appear only here.
        /// </summary>
        int FanCIMFansEnable { get; set; }
        int FanCIMFanStatus { get; set; }
        int FanCIMFanThresholdTempRising { get; set; }
        int FanCIMFanThresholdTempFalling { get; set; }
        int FanCIMFanWarning { get; set; }

        /// <summary>
        /// A float here and a decimal in IAnalogFailOverSettings; AI1OpenStop appears there as a
        /// selected index.
        /// </summary>
        float AI1OpenMax { get; set; }

        int AI1OpenSpeed { get; set; }

        int AI1OpenStop { get; set; }

        int AI1OpenTimeout { get; set; }

        float AI1StopMinSetting { get; set; }
        float AI1StopMaxSetting { get; set; }
        /// <summary>
        /// The MAC address is read as three get-only ints.
        /// </summary>
        int MACAddress1 { get; }
        int MACAddress2 { get; }
        int MACAddress3 { get; }

        int IOTUpdateRate { get; set; }

        int InverterErrorCount { get; }
        int ParameterSave { get; set; }

        /// <summary>
        /// These are writable ints, separate from Original_ReloadFactoryDefaults declared in the
        /// register-array block.
        /// </summary>
        int EngineeringPassword { get; set; }

        int ReloadFactoryDefaults { get; set; }
        /// <summary>
        /// The enable switches are writable ints; IEREnable holds the same options as selected
        /// indices.
        /// </summary>
        int EnableStatorResistanceRecalc { get; set; }
        int EnableOnlineStatorResistanceCalc { get; set; }
        int EnableOffsetCal { get; set; }
        int EnableForceAngle { get; set; }
        int EnableFlyingStart { get; set; }
        /// <summary>
        /// The stator resistance and the six phase sense offsets are get-only.
        /// </summary>
        int StatorResistance { get; }
        int PhaseACurrentSenseOffset { get; }
        int PhaseBCurrentSenseOffset { get; }
        int PhaseCCurrentSenseOffset { get; }
        int PhaseAVoltageSenseOffset { get; }
        int PhaseBVoltageSenseOffset { get; }
        int PhaseCVoltageSenseOffset { get; }

        int MagnetizingCurrent { get; }

        int Flux { get; }

        /// <summary>
        /// The PI gains are writable ints with the same names in IERPILoopSettings.
        /// </summary>
        int PIConstKpForSpeedLoop { get; set; }

        int PIConstKiForSpeedLoop { get; set; }

        int PIConstKpForCurrentLoop { get; set; }

        int PIConstKiForCurrentLoop { get; set; }

        /// <summary>
        /// Id, Iq and Is are ints, so no fractional ampere part is carried.
        /// </summary>
        int IdCurrentAmps { get; }
        int IqCurrentAmps { get; }
        int IsCurrentAmps { get; }

        /// <summary>
        /// The set points are writable; PWMSwFreqActual and SVPWMAngleActual below are their
        /// get-only counterparts.
        /// </summary>
        int PMWSwFreqSetPoint { get; set; }

        int SVPWMAngle { get; set; }

        int ControlFrequency { get; }

        int PWMSwFreqActual { get; }

        int SVPWMAngleActual { get; }

        int EnableDcBusComp { get; set; }

        /// <summary>
        /// The motor model values match IERMotorSettings by name, and the full-scale values below
        /// match IERFullScaleSettings.
        /// </summary>
        int MotorROHM { get; set; }
        int MotorLq { get; set; }
        int MotorRatedFlux { get; set; }
        int MotorPolePairs { get; set; }
        int MotorRatedVoltage { get; set; }
        int RatedSpeed { get; set; }
        int MotorRatedCurrent { get; set; }
        int MotorInertia { get; set; }
        int MotorFullScaleFrequencyHz { get; set; }

        int IQFullScaleCurrent { get; set; }

        int ADCFullScaleCurrent { get; set; }

        int IQFullScaleVoltage { get; set; }

        int ADCFullScaleVoltage { get; set; }

        int IQFullScaleDcCurrent { get; set; }

        int ADCFullScaleDcCurrent { get; set; }

        /// <summary>
        /// These set points, plus VoltageFeedbackOffset through DCBusVoltageOffset further down,
        /// match IERLimitSettings by name.
        /// </summary>
        int OverVoltageSetPoint { get; set; }

        int UnderVoltageSetPoint { get; set; }

        int FaultCurrentLimit { get; set; }

        int WarnCurrentLimit { get; set; }

        int FaultDcCurrentLimit { get; set; }

        int WarnDcCurrentLimit { get; set; }

        /// <summary>
        /// MotorParamsUpdated is get-only while the engineering values around it are writable.
        /// </summary>
        int MotorParamsUpdated { get; }
        int TestMaskFaults { get; set; }
        int EnableDataLog { get; set; }
        int PiBandwidth { get; set; }
        int EnableFieldWeakening { get; set; }
        int SetOverModulation { get; set; }
        int DeadBandns { get; set; }
        int FactorySettingsRevision { get; set; }
        int PILoopDelta { get; set; }
        int VoltageFeedbackOffset { get; set; }
        int StartUpCurrentValue { get; set; }
        int HWOvercurrentTripLimit { get; set; }
        int DCBusVoltageOffset { get; set; }
        int UseRTDTempSensor { get; set; }
        /// <summary>
        /// The CRC counters and values, MbMonCnt and WatchdogInterruptCount are get-only;
        /// RereadFactoryDefaults is the only writable member in this tail.
        /// </summary>
        int InvCrcErrCnt { get; }
        int CimCrcErrCnt { get; }
        int CrcAddr { get; }
        int CrcInv { get; }
        int CrcCim { get; }
        int CrcData1 { get; }
        int CrcData2 { get; }
        int MbMonCnt { get; }
        int RereadFactoryDefaults { get; set; }
        int WatchdogInterruptCount { get; }

    }
}

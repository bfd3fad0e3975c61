/*
 * Flat data model for the engineering restricted settings. One class implements eleven IER
 * interfaces, so the same instance can be passed wherever any single group is expected, such as
 * temperature, motor, full scale, limit, PI loop, password or fan settings. It holds only
 * auto-properties, with no logic, validation or change notification, and every value starts at 0
 * until assigned. Temperature limits, analog output settings, the filter and the speed bounds are
 * decimal; counts, set points, motor constants and list selections are int.
 */
using MotorControl.Core.Enums;
using MotorControl.Core.Interfaces.EngineeringRestricted;
using MotorControl.Core.Mappers;

namespace MotorControl.Core.Models
{
    public class EngineeringRestricted : IEREnable, IEROperationType, IEROperatingLimits, IERTempSettings,
        IERTerminalSettings, IERMotorSettings, IERFullScaleSettings, IERLimitSettings, IERPILoopSettings,
        IERPassword, IERFanSettings
    {
        /// <summary>
        /// The password and reload values are plain ints stored beside the settings; nothing in
        /// this class acts on them.
        /// </summary>
        public int EngineeringPassword { get; set; }
        public int ReloadFactoryDefaults { get; set; }
        public int SelectedIndexEnableFoldback { get; set; }

        #region > Operating Limits

        /// <summary>
        /// Fault limits come first, followed by warning limits for the same seven sensors
        /// (thermistors 1 to 4, stator RTD, stator phase and board). Nothing here checks how a
        /// warning limit relates to its fault limit.
        /// </summary>
        public decimal Therm1TempFaultLimit { get; set; }
        public decimal Therm2TempFaultLimit { get; set; }
        public decimal Therm3TempFaultLimit { get; set; }
        public decimal Therm4TempFaultLimit { get; set; }
        public decimal StatorRTDTempFaultLimit { get; set; }
        public decimal StatorPhaseTempFaultLimit { get; set; }
        public decimal BoardTempFaultLimit { get; set; }
        public decimal Therm1TempWarningLimit { get; set; }
        public decimal Therm2TempWarningLimit { get; set; }
        public decimal Therm3TempWarningLimit { get; set; }
        public decimal Therm4TempWarningLimit { get; set; }
        public decimal StatorRTDTempWarningLimit { get; set; }
        public decimal StatorPhaseTempWarningLimit { get; set; }
        public decimal BoardTempWarningLimit { get; set; }

        #endregion

        /// <summary>
        /// The EEPROM and clear values are ints like the settings around them, and this class never
        /// resets them after they are set.
        /// </summary>
        public int EEPROMEmptyonInit { get; set; }
        public int ClearFlashWriteCounter { get; set; }
        public int ClearFaultRecord { get; set; }
        public int ClearStatisticRecord { get; set; }
        public int FlashWriteCount { get; set; }
        public decimal EnableTempCheckWord { get; set; }
        /// <summary>
        /// This is separate from UseRTDTempSensor further down; the two properties hold independent
        /// values, and setting one leaves the other unchanged.
        /// </summary>
        public int SelectedIndexUseRTDTempSensor { get; set; }

        #region > Terminal Settings

        public decimal AO1MinSetting { get; set; }
        public decimal AO1MaxSetting { get; set; }
        public decimal AI1Filter { get; set; }
        public int SelectedIndexEnableStatorResistanceRecalc { get; set; }
        public int SelectedIndexEnableOnlineStatorResistanceCalc { get; set; }
        public int SelectedIndexEnableOffsetCal { get; set; }
        public int SelectedIndexEnableForceAngle { get; set; }
        public int SelectedIndexEnableFlyingStart { get; set; }
        public int SelectedIndexEnableDcBusComp { get; set; }
        public int SelectedIndexEnableDataLog { get; set; }
        public int SelectedIndexEnableFieldWeakening { get; set; }
        public int SelectedIndexTestMaskFaults { get; set; }
        /// <summary>
        /// PMWSwFreqSetPoint and SVPWMAngle are writable, while ControlFrequency and the two Actual
        /// properties below have only getters.
        /// </summary>
        public int PMWSwFreqSetPoint { get; set; }
        public int SVPWMAngle { get; set; }
        public int ControlFrequency { get; }
        public int PWMSwFreqActual { get; }
        public int SVPWMAngleActual { get; }

        #endregion

        #region > Motor Settings

        public int MotorROHM { get; set; }
        public int MotorLq { get; set; }
        public int MotorRatedFlux { get; set; }
        public int MotorPolePairs { get; set; }
        public int MotorRatedVoltage { get; set; }
        public int RatedSpeed { get; set; }
        public int MotorRatedCurrent { get; set; }
        public int MotorInertia { get; set; }
        public int MotorFullScaleFrequencyHz { get; set; }

        #endregion

        #region Full Scale Settings

        /// <summary>
        /// Each IQ full-scale value is paired with an ADC full-scale value, for current, voltage
        /// and DC current.
        /// </summary>
        public int IQFullScaleCurrent { get; set; }
        public int ADCFullScaleCurrent { get; set; }
        public int IQFullScaleVoltage { get; set; }
        public int ADCFullScaleVoltage { get; set; }
        public int IQFullScaleDcCurrent { get; set; }
        public int ADCFullScaleDcCurrent { get; set; }

        #endregion

        #region > Limit Settings

        /// <summary>
        /// The voltage and current limits are ints, and each fault limit and its warning limit are
        /// separate properties.
        /// </summary>
        public int OverVoltageSetPoint { get; set; }
        public int UnderVoltageSetPoint { get; set; }
        public int FaultCurrentLimit { get; set; }
        public int WarnCurrentLimit { get; set; }
        public int FaultDcCurrentLimit { get; set; }
        public int WarnDcCurrentLimit { get; set; }

        #endregion

        #region > PI Loop Settings

        /// <summary>
        /// The PI Loop region also holds values that are not PI constants, such as the dead band,
        /// the offsets, the startup current and the hardware overcurrent trip limit, all as int.
        /// </summary>
        public int PIConstKpForSpeedLoop { get; set; }
        public int PIConstKiForSpeedLoop { get; set; }
        public int PIConstKpForCurrentLoop { get; set; }
        public int PIConstKiForCurrentLoop { get; set; }
        public int PiBandwidth { get; set; }
        public int SetOverModulation { get; set; }
        public int DeadBandns { get; set; }
        public int FactorySettingsRevision { get; set; }
        public int PILoopDelta { get; set; }
        public int VoltageFeedbackOffset { get; set; }
        public int StartUpCurrentValue { get; set; }
        public int HWOvercurrentTripLimit { get; set; }
        public int DCBusVoltageOffset { get; set; }

        #endregion

        #region > External Temperature feedback

        public int UseRTDTempSensor { get; set; }

        #endregion

        /// <summary>
        /// These speed bounds are decimal, whereas ParameterSettingsAdditional holds motor-type
        /// speed limits as int, so copying a value from here to there needs an explicit cast.
        /// </summary>
        public decimal SpeedModelMin { get; set; }
        public decimal SpeedModelMax { get; set; }
        public decimal SpeedMotorTypeMin { get; set; }
        public decimal SpeedMotorTypeMax { get; set; }

        #region CIMFans

        /// <summary>
        /// The fan enable is a selected-index int, with separate rising and falling temperature
        /// thresholds, also int.
        /// </summary>
        public int SelectedIndexEnableCIMFans { get; set; }
        public int CIMFanThresholdTempRising { get; set; }
        public int CIMFanThresholdTempFalling { get; set; }

        #endregion
    }
}

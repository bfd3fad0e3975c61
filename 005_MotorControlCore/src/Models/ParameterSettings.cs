/*
 * User-level parameter model. One class implements seven parameter interfaces, covering operating
 * limits, operation type, fault reset, terminal and communication settings, and Modbus and analog
 * fail-over, so one instance serves all of them. It holds only auto-properties with no logic or
 * range checks, so every value is 0 until assigned.
 */
using MotorControl.Core.Interfaces.ParameterSettings;

namespace MotorControl.Core.Models
{
    public class ParameterSettings : IOperatingLimits, IOperationType, IFaultReset, ITerminalSettings, ICommunicationSettings, IModbusFailOverSettings, IAnalogFailOverSettings
    {
        /// <summary>
        /// The user speed range and the ramps are decimal here, unlike the int speed fields of
        /// ParameterSettingsAdditional.
        /// </summary>
        public decimal SpeedUserMin { get; set; }
        public decimal SpeedUserMax { get; set; }
        public decimal AccelerationRamp { get; set; }
        public decimal DecelerationRamp { get; set; }

        /// <summary>
        /// The three skip speeds share one bandwidth, but explicit min and max bounds exist only
        /// for skip speeds 1 and 2.
        /// </summary>
        public int SkipSpeed1 { get; set; }
        public int SkipSpeed2 { get; set; }
        public int SkipSpeed3 { get; set; }
        public int SkipSpeedBandwidth { get; set; }
        public int SkipSpeed1Min { get; set; }
        public int SkipSpeed1Max { get; set; }
        public int SkipSpeed2Min { get; set; }
        public int SkipSpeed2Max { get; set; }

        public int SelectedIndexDirectionAllowed { get; set; }
        public int LoadInertia { get; set; }
        public int SelectedIndexControlMode { get; set; }
        public int SelectedIndexSpeedInputSource { get; set; }
        public int SelectedIndexStartStopInputSource { get; set; }
        public int SelectedIndexDirectionInputSource { get; set; }
        public int SelectedIndexClearFaultInputSource { get; set; }
        public int SelectedIndexInterlockInputSource { get; set; }
        public int SelectedIndexOverrideInputSource { get; set; }
        /// <summary>
        /// ResetDelay is decimal here but float in FaultResetParameters, so converting between the
        /// two can change the value slightly.
        /// </summary>
        public decimal ResetDelay { get; set; }
        public int SelectedIndexNumberAttempts { get; set; }

        /// <summary>
        /// The function and type choices for the analog and digital terminals are int selections,
        /// while the AI1 min/max and stop min/max values are decimal.
        /// </summary>
        public int SelectedIndexAI1Function { get; set; }
        public int SelectedIndexAI1Type { get; set; }
        public int SelectedIndexAO1Function { get; set; }
        public int SelectedIndexAO1Type { get; set; }
        public int SelectedIndexDO1Function { get; set; }
        public int SelectedIndexDO2Function { get; set; }
        public decimal AI1MinSetting { get; set; }
        public decimal AI1MaxSetting { get; set; }
        public decimal AI1StopMinSetting { get; set; }
        public decimal AI1StopMaxSetting { get; set; }

        /// <summary>
        /// Four constant speeds plus an override speed, all decimal.
        /// </summary>
        public decimal ConstantSpeed1 { get; set; }
        public decimal ConstantSpeed2 { get; set; }
        public decimal ConstantSpeed3 { get; set; }
        public decimal ConstantSpeed4 { get; set; }
        public decimal OverrideSpeed { get; set; }

        /// <summary>
        /// The RTU group mixes plain ints (the slave address and IOTUpdateRate) with selected-index
        /// ints for baud rate, parity and stop bits.
        /// </summary>
        public int RTUSlaveAddr { get; set; }
        public int SelectedIndexRTUBaudRate { get; set; }
        public int SelectedIndexRTUParity { get; set; }
        public int IOTUpdateRate { get; set; }
        public int SelectedIndexRTUStopBits { get; set; }

        /// <summary>
        /// Modbus monitor settings: enable, resume and stop are selected-index ints, while the
        /// timeout and MbMonSpeed are plain ints.
        /// </summary>
        public int SelectedIndexMbMonEnable { get; set; }
        public int MbMonTimeout { get; set; }
        public int SelectedIndexMbMonResume { get; set; }
        public int SelectedIndexMbMonStop { get; set; }
        public int MbMonSpeed { get; set; }

        #region CIMFans

        /// <summary>
        /// The fan settings here carry a Fan prefix, and the enable value is FanCIMFansEnable
        /// rather than the SelectedIndexEnableCIMFans used in EngineeringRestricted.
        /// </summary>
        public int FanCIMFansEnable { get; set; }
        public int FanCIMFanThresholdTempRising { get; set; }
        public int FanCIMFanThresholdTempFalling { get; set; }

        #endregion

        /// <summary>
        /// Of the AI1Open settings, AI1OpenMax is decimal, while the speed, stop selection and
        /// timeout are int.
        /// </summary>
        public decimal AI1OpenMax { get; set; }
        public int AI1OpenSpeed { get; set; }
        public int SelectedIndexAI1OpenStop { get; set; }
        public int AI1OpenTimeout { get; set; }
    }
}

/*
 * Declares two read-write property contracts for terminal settings. The first holds int selection
 * indexes for AI1, AO1, DO1 and DO2, decimal AI1 bounds, and decimal constant and override speeds.
 * The second holds int maximum and minimum pairs for motor-type speed, user speed, and the
 * acceleration and deceleration ramps.
 */
namespace MotorControl.Core.Interfaces.ParameterSettings
{
    public interface ITerminalSettings
    {
        public int SelectedIndexAI1Function { get; set; }
        public int SelectedIndexAI1Type { get; set; }
        public int SelectedIndexAO1Function { get; set; }
        public int SelectedIndexAO1Type { get; set; }
        public int SelectedIndexDO1Function { get; set; }
        public int SelectedIndexDO2Function { get; set; }
        /// <summary>
        /// The AI1 bounds are decimals, and the interface itself sets no ordering rule between any
        /// Min value and its Max value.
        /// </summary>
        public decimal AI1MinSetting { get; set; }
        public decimal AI1MaxSetting { get; set; }
        public decimal AI1StopMinSetting { get; set; }
        public decimal AI1StopMaxSetting { get; set; }
        public decimal ConstantSpeed1 { get; set; }
        public decimal ConstantSpeed2 { get; set; }
        public decimal ConstantSpeed3 { get; set; }
        public decimal ConstantSpeed4 { get; set; }
        public decimal OverrideSpeed { get; set; }
    }

    public interface ITerminalSettingsAdditional
    {
        public int LimitsSpeedMotorTypeMax { get; set; }
        public int LimitsSpeedMotorTypeMin { get; set; }
        public int SpeedUserMin { get; set; }
        public int SpeedUserMax { get; set; }
        public int LimitsAccelRampMax { get; set; }
        public int LimitsAccelRampMin { get; set; }
        public int LimitsDecelRampMax { get; set; }
        public int LimitsDecelRampMin { get; set; }
    }

}

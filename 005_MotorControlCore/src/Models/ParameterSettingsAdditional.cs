/*
 * Speed and ramp limits for ITerminalSettingsAdditional, all as int: motor-type speed bounds, user
 * speed bounds, and acceleration and deceleration ramp bounds. SpeedUserMin and SpeedUserMax are
 * decimal in ParameterSettings, so copying them into this class needs an explicit cast.
 */
using MotorControl.Core.Interfaces.ParameterSettings;

namespace MotorControl.Core.Models
{
    public class ParameterSettingsAdditional : ITerminalSettingsAdditional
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

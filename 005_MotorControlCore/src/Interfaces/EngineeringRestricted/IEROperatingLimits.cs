/*
 * Model and motor-type speed bounds as decimals; the matching LimitsSpeed properties are ints.
 */
namespace MotorControl.Core.Interfaces.EngineeringRestricted
{
    public interface IEROperatingLimits
    {
        decimal SpeedModelMin { get; set; }
        decimal SpeedModelMax { get; set; }
        decimal SpeedMotorTypeMin { get; set; }
        decimal SpeedMotorTypeMax { get; set; }
    }
}

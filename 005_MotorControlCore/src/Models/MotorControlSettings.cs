/*
 * Holds an integer speed and a Rotation direction for IMotorControlSettings.
 */
using MotorControl.Core.Enums;
using MotorControl.Core.Interfaces.MotorControlSettings;

namespace MotorControl.Core.Models
{
    public class MotorControlSettings : IMotorControlSettings
    {
        public int Speed { get; set; }
        public Rotation MotorDirection { get; set; }
    }
}

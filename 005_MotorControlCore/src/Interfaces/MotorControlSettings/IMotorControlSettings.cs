/*
 * Speed as an int and direction as a Rotation, both writable.
 */
using MotorControl.Core.Enums;

namespace MotorControl.Core.Interfaces.MotorControlSettings
{
    public interface IMotorControlSettings
    {
        int Speed { get; set; }
        Rotation MotorDirection { get; set; }
    }
}

/*
 * Names the two commands for running the motor: start or stop.
 */
namespace MotorControl.Core.Enums
{
    public enum MotorRunCommand
    {
        Start,
        Stop
    }
}

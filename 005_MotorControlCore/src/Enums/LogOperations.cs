/*
 * Names the two requests for logging: start or stop.
 */
namespace MotorControl.Core.Enums
{
    public enum LogOperations
    {
        Start,
        Stop
    }
}

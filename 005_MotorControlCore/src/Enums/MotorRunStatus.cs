/*
 * Names the motor's run states, including the start and stop transitions.
 */
namespace MotorControl.Core.Enums
{
    public enum MotorRunStatus
    {
        Started,
        Stopped,
        Starting,
        Stopping
    }
}

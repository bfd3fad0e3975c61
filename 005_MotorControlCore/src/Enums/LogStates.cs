/*
 * Started is 0, so a field left at its default reads as Started.
 */
namespace MotorControl.Core.Enums
{
    public enum LogStates
    {
        Started = 0,
        Stopped,
    }
}

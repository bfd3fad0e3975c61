/*
 * START and STOP are aliases with the same values as Started and Stopped.
 */
namespace MotorControl.Core.Enums
{
    public enum GraphStates
    {
        Started,
        Stopped,
        START = Started,
        STOP = Stopped
    }
}

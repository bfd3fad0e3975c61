/*
 * Chooses a user speed bound; Min is an alias of SpeedUserMin (0).
 */
namespace MotorControl.Core.Enums
{
    public enum SpeedUserBoundary
    {
        SpeedUserMin,
        SpeedUserMax,
        Min = SpeedUserMin
    }
}

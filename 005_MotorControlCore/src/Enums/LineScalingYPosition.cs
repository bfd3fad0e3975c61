/*
 * Chooses the left or the right side for a line's Y scale.
 */
namespace MotorControl.Core.Enums
{
    public enum LineScalingYPosition
    {
        Left,
        Right
    }
}

/*
 * Allowed directions: Both is 0, CCW_Only is 1, CW_Only is 2.
 */
namespace MotorControl.Core.Enums
{
    public enum RotationAllowed
    {
        Both,
        CCW_Only,
        CW_Only
    }
}

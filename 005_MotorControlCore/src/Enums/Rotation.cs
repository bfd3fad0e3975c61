/*
 * Rotation direction; FORWARD aliases CCW (0) and REVERSE aliases CW (1).
 */
namespace MotorControl.Core.Enums
{
    public enum Rotation
    {
        CCW,
        CW,
        FORWARD = CCW,
        REVERSE = CW
    }
}

using MotorControl.Core.Enums;

namespace MotorControl.Core.Extensions
{
  public static class RotationAllowedExtension
  {
    /// <summary>
    /// The one direction that is allowed, or null when both are.
    /// </summary>
    public static Rotation? GetFromRotationAllowed(this RotationAllowed rotationAllowed)
    {
      switch (rotationAllowed)
      {
        case RotationAllowed.CCW_Only:
          return Rotation.CCW;

        case RotationAllowed.CW_Only:
          return Rotation.CW;

        default:
          return null;
      }
    }
  }
}

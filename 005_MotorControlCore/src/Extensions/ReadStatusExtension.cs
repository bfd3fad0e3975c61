/*
 * Advances a read status: Undefined becomes Reading, and every other value, Reading included,
 * becomes ReadReady.
 */
using MotorControl.Core.Enums;

namespace MotorControl.Core.Extensions
{
  public static class ReadStatusExtension
  {
    public static ReadStatus Update(this ReadStatus readStatus)
    {
      if (readStatus == ReadStatus.Undefined)
      {
        return ReadStatus.Reading;
      }

      return ReadStatus.ReadReady;
    }
  }
}

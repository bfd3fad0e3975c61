/*
 * Runs the converter and returns the given default if it throws any exception, so a conversion
 * failure never propagates.
 */
using System;

namespace MotorControl.Core.Converters
{
  public static class SafeConvert
  {
    public static T2 TryConvert<T1, T2>(Func<T1, T2> convertMethod, T1 value, T2 defaultValue)
    {
      try
      {
        return convertMethod(value);
      }
      catch (Exception)
      {
        return defaultValue;
      }
    }
  }
}

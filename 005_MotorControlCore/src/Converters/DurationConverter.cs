/*
 * Turns text such as "5 min" into a tick count. It takes the first run of digits followed by a
 * space and sec, min or hr. Null or empty text gives null.
 */
using System;
using System.Text.RegularExpressions;

namespace MotorControl.Core.Converters
{
  public static class DurationConverter
  {
    private const string PATTERN = @"(?<val>\d+)((?<sec> sec)|(?<min> min)|(?<hr> hr))";

    public static long? Convert(string duration)
    {
      if (string.IsNullOrEmpty(duration))
      {
        return null;
      }

      Match match = Regex.Match(duration, PATTERN);

      if (match == null)
      {
        throw new NullReferenceException("match");
      }

      // When nothing matches, the val group is empty and double.Parse throws FormatException, so
      // unmatched text raises an exception rather than returning null.
      double value = double.Parse(match.Groups["val"].Value);

      switch (match.Groups)
      {
        case GroupCollection groups when groups["sec"].Success:
          // One tick is 100 ns, so "90 sec" gives 900,000,000.
          return TimeSpan.FromSeconds(value).Ticks;

        case GroupCollection groups when groups["min"].Success:
          return TimeSpan.FromMinutes(value).Ticks;

        case GroupCollection groups when groups["hr"].Success:
          return TimeSpan.FromHours(value).Ticks;

        default:
          throw new ArgumentOutOfRangeException();
      }
    }
  }
}

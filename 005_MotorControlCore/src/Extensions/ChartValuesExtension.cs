/*
 * Appends a measurement to a chart series. If the oldest point's timestamp is earlier than the
 * allowed tick count, that point is dropped first, so the window slides forward. Only one point is
 * removed per call.
 */
using LiveCharts;
using MotorControl.Core.Models;

namespace MotorControl.Core.Extensions
{
  public static class ChartValuesExtension
  {
    public static void Add(this ChartValues<BaseMeasureModel> values, BaseMeasureModel value, long earliestAllowedTime)
    {
      if ((values.Count == 0) || (values[0].TimeStamp.Ticks >= earliestAllowedTime))
      {
        values.Add(value);
        return;
      }

      values.RemoveAt(0);
      values.Add(value);
    }
  }
}

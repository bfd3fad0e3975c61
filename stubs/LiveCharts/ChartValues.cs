// Stand-in for the LiveCharts package (not served): only the members this project calls.
using System.Collections;
using System.Collections.Generic;

namespace LiveCharts
{
    /// <summary>
    /// Values a series can show; each is placed through the mapper registered for its type.
    /// </summary>
    public interface IChartValues : IList
    {
    }

    /// <summary>
    /// The values of one chart series, a plain list.
    /// </summary>
    public class ChartValues<T> : List<T>, IChartValues
    {
    }
}

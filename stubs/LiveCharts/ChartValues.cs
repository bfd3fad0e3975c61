// Stand-in for the LiveCharts package (not served): only the members this project calls.
using System.Collections.Generic;

namespace LiveCharts
{
    /// <summary>
    /// The values of one chart series, a plain list.
    /// </summary>
    public class ChartValues<T> : List<T>
    {
    }
}

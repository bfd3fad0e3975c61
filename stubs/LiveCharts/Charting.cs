// Stand-in for the LiveCharts package (not served): only the members this project calls.
using System;
using System.Collections.Generic;
using System.Windows;
using LiveCharts.Configurations;

namespace LiveCharts
{
    /// <summary>
    /// Global mappers: how a value of a given type becomes a chart point.
    /// </summary>
    public static class Charting
    {
        private static readonly Dictionary<Type, Func<object, Point>> _mappers = new Dictionary<Type, Func<object, Point>>();

        public static void For<T>(CartesianMapper<T> mapper)
        {
            lock (_mappers)
            {
                _mappers[typeof(T)] = value => mapper.Map((T)value);
            }
        }

        /// <summary>The point of a value, or null when no mapper is registered for its type.</summary>
        internal static Point? Map(object value)
        {
            Func<object, Point> map;
            lock (_mappers)
            {
                if (value == null || !_mappers.TryGetValue(value.GetType(), out map))
                {
                    return null;
                }
            }
            return map(value);
        }
    }
}

namespace LiveCharts.Configurations
{
    public static class Mappers
    {
        public static CartesianMapper<T> Xy<T>()
        {
            return new CartesianMapper<T>();
        }
    }

    /// <summary>
    /// Maps a value to X and Y through the two given functions (0 for one not given).
    /// </summary>
    public class CartesianMapper<T>
    {
        private Func<T, double> _x = v => 0;
        private Func<T, double> _y = v => 0;

        public CartesianMapper<T> X(Func<T, double> x)
        {
            _x = x;
            return this;
        }

        public CartesianMapper<T> Y(Func<T, double> y)
        {
            _y = y;
            return this;
        }

        public Point Map(T value)
        {
            return new Point(_x(value), _y(value));
        }
    }
}

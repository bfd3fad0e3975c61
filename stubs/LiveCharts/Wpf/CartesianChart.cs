// Stand-in for the LiveCharts package (not served): a plain chart that draws each series as a polyline.
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;

namespace LiveCharts.Wpf
{
    public class LineSeries
    {
        public IChartValues Values { get; set; }

        /// <summary>The Y scale the series uses: series with the same index share one range.</summary>
        public int ScalesYAt { get; set; }

        public Brush Stroke { get; set; } = Brushes.SteelBlue;
    }

    /// <summary>
    /// Draws every series over the shared X range, each Y scale fitted to its own series. It redraws
    /// on Update and twice a second while loaded, as the values lists raise no change events.
    /// </summary>
    public class CartesianChart : FrameworkElement
    {
        private readonly DispatcherTimer _timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(500) };

        public CartesianChart()
        {
            _timer.Tick += (s, e) => InvalidateVisual();
            Loaded += (s, e) => _timer.Start();
            Unloaded += (s, e) => _timer.Stop();
        }

        public Collection<LineSeries> Series { get; } = new Collection<LineSeries>();

        public void Update(bool restartView, bool force)
        {
            InvalidateVisual();
        }

        protected override void OnRender(DrawingContext dc)
        {
            dc.DrawRectangle(Brushes.Transparent, null, new Rect(RenderSize));
            var lines = Series.Where(s => s.Values != null)
                .Select(s => (s, points: s.Values.Cast<object>().Select(Charting.Map).Where(p => p.HasValue).Select(p => p.Value).ToList()))
                .Where(l => l.points.Count > 1).ToList();
            if (lines.Count == 0)
            {
                return;
            }

            double minX = lines.Min(l => l.points.Min(p => p.X)), maxX = lines.Max(l => l.points.Max(p => p.X));
            foreach (var line in lines)
            {
                var sameScale = lines.Where(l => l.s.ScalesYAt == line.s.ScalesYAt).SelectMany(l => l.points).ToList();
                double minY = sameScale.Min(p => p.Y), maxY = sameScale.Max(p => p.Y);
                var geometry = new StreamGeometry();
                using (var context = geometry.Open())
                {
                    var screen = line.points.Select(p => new Point(
                        Scale(p.X, minX, maxX) * ActualWidth, (1 - Scale(p.Y, minY, maxY)) * ActualHeight)).ToList();
                    context.BeginFigure(screen[0], false, false);
                    context.PolyLineTo(screen.Skip(1).ToList(), true, false);
                }
                dc.DrawGeometry(null, new Pen(line.s.Stroke, 1.5), geometry);
            }
        }

        private static double Scale(double value, double min, double max)
        {
            return max > min ? (value - min) / (max - min) : 0.5;
        }
    }
}

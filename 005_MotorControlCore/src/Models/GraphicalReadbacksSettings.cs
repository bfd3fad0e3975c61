/*
 * Chart readback choices: a metric name for each axis, a period string, and from/to dates and
 * times held as four separate nullable DateTimes that start as null.
 */
using System;
using MotorControl.Core.Interfaces.Tabs;

namespace MotorControl.Core.Models
{
    public class GraphicalReadbacksSettings : IGraphicalReadbacksSettings
    {
        public string SelectedLeftAxisMetrics { get; set; }
        public string SelectedRightAxisMetrics { get; set; }
        public DateTime? DateFromGR { get; set; }
        public DateTime? DateToGR { get; set; }
        public DateTime? TimeFromGR { get; set; }
        public DateTime? TimeToGR { get; set; }
        public string Period { get; set; }
    }
}

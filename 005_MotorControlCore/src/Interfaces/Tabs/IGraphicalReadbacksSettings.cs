/*
 * Read-write settings held as strings: left and right axis metrics and a period.
 */
namespace MotorControl.Core.Interfaces.Tabs
{
    public interface IGraphicalReadbacksSettings
    {
        public string SelectedLeftAxisMetrics { get; set; }
        public string SelectedRightAxisMetrics { get; set; }
        public string Period { get; set; }
    }
}

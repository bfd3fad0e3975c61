/*
 * Read-only chart settings: a nullable long LDuration beside string duration and axis values.
 */
namespace MotorControl.Core.Interfaces.Popups
{
    public interface IChartConfiguration
    {
        public long? LDuration { get; }
        public string Duration { get; }
        public string LeftAxis { get; }
        public string RightAxis { get; }
    }
}

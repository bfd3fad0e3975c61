/*
 * One named temperature reading: an enabled flag, a whole-number value and the unit it is
 * expressed in.
 */
using MotorControl.Core.Enums;

namespace MotorControl.Core.Models
{
    public class Temperature
    {
        public bool Enabled { get; set; }
        public string Name { get; set; }
        public int Value { get; set; }
        public TemperatureUnitMeasurement Unit { get; set; }
    }
}

/*
 * Ten read-write slots, Parameter1 to Parameter10, each holding a RegisterIndex value from
 * MotorControl.Core.Enums.
 */
using MotorControl.Core.Enums;

namespace MotorControl.Core.Interfaces.Tabs
{
    public interface IMonitorParameters
    {
        /// <summary>
        /// The slots are separate properties rather than a collection, so code that walks them must
        /// name each of the ten.
        /// </summary>
        public RegisterIndex Parameter1 { get; set; }
        public RegisterIndex Parameter2 { get; set; }
        public RegisterIndex Parameter3 { get; set; }
        public RegisterIndex Parameter4 { get; set; }
        public RegisterIndex Parameter5 { get; set; }
        public RegisterIndex Parameter6 { get; set; }
        public RegisterIndex Parameter7 { get; set; }
        public RegisterIndex Parameter8 { get; set; }
        public RegisterIndex Parameter9 { get; set; }
        public RegisterIndex Parameter10 { get; set; }
    }
}

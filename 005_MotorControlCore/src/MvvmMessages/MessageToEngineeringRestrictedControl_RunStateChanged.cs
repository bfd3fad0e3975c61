using MotorControl.Core.Enums;
using MotorControl.Core.Models;

namespace MotorControl.Core.MvvmMessages
{
    /// <summary>
    /// The message to the EngineeringRestrictedControl when the motor state changed
    /// </summary>
    public class MessageToEngineeringRestrictedControl_RunStateChanged
    {
        /// <summary>
        /// Gets or sets the value indicating whether motor is running
        /// </summary>
        /// <value>true if motor is running</value>
        public bool MotorRunning { get; set; }
    }
}

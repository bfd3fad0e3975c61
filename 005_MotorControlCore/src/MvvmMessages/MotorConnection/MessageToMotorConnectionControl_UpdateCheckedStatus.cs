using MotorControl.Core.Enums;

namespace MotorControl.Core.MvvmMessages.MotorConnection
{
    /// <summary>
    /// Message to the motor connection control, when the checkbox checked status changed
    /// </summary>
    public class MessageToMotorConnectionControl_UpdateCheckedStatus
    {
        /// <summary>
        /// Gets or sets the value indicating whether the UI is checked
        /// </summary>
        /// <value>true if UI is checked</value>
        public bool CheckedStatus { get; set; }
    }
}

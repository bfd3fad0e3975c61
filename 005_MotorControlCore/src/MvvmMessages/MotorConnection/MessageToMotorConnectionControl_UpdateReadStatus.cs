using MotorControl.Core.Enums;

namespace MotorControl.Core.MvvmMessages.MotorConnection
{
    /// <summary>
    /// Message to the motor connection control, when the pin read state changed
    /// </summary>
    public class MessageToMotorConnectionControl_UpdateReadStatus
    {
        /// <summary>
        /// Gets or sets the pin read status
        /// </summary>
        /// <value>The pin read status</value>
        public ReadStatus ReadStatus { get; set; }
    }
}

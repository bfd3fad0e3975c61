namespace MotorControl.Core.MvvmMessages.MotorConnection.MotorConnectionPopupMessages
{
    /// <summary>
    /// Message to the motor connection pop up config control
    /// </summary>
    public class MessageToMotorConnectionTCPConfigControl
    {
        /// <summary>
        /// Gets or sets the IP
        /// </summary>
        /// <value>The IP</value>
        public string Ip { get; set; }
    }
}

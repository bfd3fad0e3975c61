namespace MotorControl.Core.MvvmMessages.MainWindow
{
    /// <summary>
    /// Message to the main window that we showed alert
    /// </summary>
    public class MessageToMainWindow_Alert
    {
        /// <summary>
        /// Gets or sets the message
        /// </summary>
        /// <value>The message</value>
        public string Message { get; set; }
    }
}

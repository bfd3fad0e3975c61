namespace MotorControl.Core.MvvmMessages.MainWindow
{
    /// <summary>
    /// Message to the main window to Change Checked Status
    /// </summary>
    public class MessageToMainWindow_ChangeCheckedStatus
    {
        /// <summary>
        /// Gets or sets the value indicating whether the UI is checked
        /// </summary>
        /// <value>true if UI is checked</value>
        public bool CheckedStatus { get; set; }
    }
}

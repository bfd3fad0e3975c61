namespace MotorControl.Core.MvvmMessages.MainWindow
{
    /// <summary>
    /// Message to the main window to Change Checked Status Save State
    /// </summary>
    public class MessageToMainWindow_ChangeSaveStateCheckedStatus
    {
        /// <summary>
        /// Gets or sets the value indicating whether the UI Save State is checked
        /// </summary>
        /// <value>true if UI Save State is checked</value>
        public bool SaveStateCheckedStatus { get; set; }
    }
}

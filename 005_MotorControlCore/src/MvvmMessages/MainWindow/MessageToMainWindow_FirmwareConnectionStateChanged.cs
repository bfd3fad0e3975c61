namespace MotorControl.Core.MvvmMessages.MainWindow
{
    /// <summary>
    /// The message to the main window, when the firmware connection state changed
    /// </summary>
    public class MessageToMainWindow_FirmwareConnectionStateChanged
    {
        /// <summary>
        /// Gets or sets the value indicating whether application connected to firmware
        /// </summary>
        /// <value>true if connected</value>
        public bool Connected { get; set; }
    }
}

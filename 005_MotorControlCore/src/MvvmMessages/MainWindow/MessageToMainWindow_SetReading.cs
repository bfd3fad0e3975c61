namespace MotorControl.Core.MvvmMessages.MainWindow
{
    /// <summary>
    /// Message to the main window to Set Reading
    /// </summary>
    public class MessageToMainWindow_SetReading
    {
        /// <summary>
        /// Gets or sets the value indicating whether the application is reading from instruments
        /// </summary>
        /// <value>true if reading</value>
        public bool Reading { get; set; }
    }
}

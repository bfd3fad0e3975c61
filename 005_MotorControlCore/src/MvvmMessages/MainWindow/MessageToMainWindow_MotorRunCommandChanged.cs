using MotorControl.Core.Enums;

namespace MotorControl.Core.MvvmMessages.MainWindow
{
    /// <summary>
    /// Message to the main window when the MotorRun command changed
    /// </summary>
    public class MessageToMainWindow_MotorRunCommandChanged
    {
        /// <summary>
        /// Gets or sets the command
        /// </summary>
        /// <value>Command</value>
        public MotorRunCommand Command { get; set; }
    }
}

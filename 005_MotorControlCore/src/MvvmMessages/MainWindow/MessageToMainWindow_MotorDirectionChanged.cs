using MotorControl.Core.Enums;

namespace MotorControl.Core.MvvmMessages.MainWindow
{
    /// <summary>
    /// Message to the main window when the motor direction changed
    /// </summary>
    public class MessageToMainWindow_MotorDirectionChanged
    {
        /// <summary>
        /// Gets or sets the direction
        /// </summary>
        /// <value>The direction</value>
        public Rotation Direction { get; set; }
    }
}

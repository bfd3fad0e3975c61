/*
 * Main window message carrying one integer motor speed; no bounds are applied here, so any int can
 * be sent.
 */
namespace MotorControl.Core.MvvmMessages.MainWindow
{
    public class MessageToMainWindow_ChangeMotorSpeed
    {
        /// <summary>
        /// Gets or sets the motor speed
        /// </summary>
        /// <value>The motor speed</value>
        public int Speed { get; set; }
    }
}

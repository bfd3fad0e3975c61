using MotorControl.Core.Enums;

namespace MotorControl.Core.MvvmMessages.MainWindow
{
    /// <summary>
    /// Message to the main window when the connect type changed
    /// </summary>
    public class MessageToMainWindow_ConnectCommandChanged
    {
        /// <summary>
        /// Gets or sets the protocol
        /// </summary>
        /// <value>The protocol</value>
        public Protocol _Protocol { get; set; }
    }
}

/*
 * Status bar message that pairs a connection flag with a firmware version string.
 */
namespace MotorControl.Core.MvvmMessages.StatusBar
{
    /// <summary>
    /// The status bar message
    /// </summary>
    public class MessageToStatusBar
    {
        /// <summary>
        /// Gets or sets the value indicating whether the app connected to firmware
        /// </summary>
        /// <value>true if is connected to firmware</value>
        public bool IsConnected { get; set; }


        /// <summary>
        /// Set on its own, apart from IsConnected, and stays null unless the sender sets it.
        /// </summary>
        public string FirmwareVersion { get; set; }
    }
}

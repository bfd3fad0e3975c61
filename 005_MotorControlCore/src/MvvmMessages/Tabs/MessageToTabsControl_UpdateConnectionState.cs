using MotorControl.Core.Enums;

namespace MotorControl.Core.MvvmMessages.Tabs
{
    /// <summary>
    /// Message to the TabsControl when the connection state changed
    /// </summary>
    public class MessageToTabsControl_UpdateConnectionState
    {
        /// <summary>
        /// Gets or sets the value indicating whether the application is connected
        /// </summary>
        /// <value>true if connected</value>
        public bool Connected { get; set; }

        /// <summary>
        /// Gets or sets the protocol
        /// </summary>
        /// <value>protocol type</value>
        public Protocol protocol { get; set; }

        /// <summary>
        /// Gets or sets the value indicating whether AFE is hardware
        /// </summary>
        /// <value>true if AFE is hardware</value>
        public bool AFE_Hardware { get; set; }
    }
}

namespace MotorControl.Core.MvvmMessages.ManagementPanel
{
    /// <summary>
    /// The message to the MotorControlControl the control mode changed
    /// </summary>
    public class MessageToMotorControlControl_ControlModeChanged
    {
        /// <summary>
        /// Gets or sets the control mode
        /// </summary>
        /// <value>control mode</value>
        public int ControlMode { get; set; }

        /// <summary>
        /// Gets or sets the speed source
        /// </summary>
        /// <value>The speed source</value>
        public int SpeedSource { get; set; }

        /// <summary>
        /// Gets or sets the start stop source
        /// </summary>
        /// <value>The start stop source</value>
        public int StartStopSource { get; set; }

        /// <summary>
        /// Gets or sets the rotation source
        /// </summary>
        /// <value>The rotation source</value>
        public int DirectionSource { get; set; }
    }
}

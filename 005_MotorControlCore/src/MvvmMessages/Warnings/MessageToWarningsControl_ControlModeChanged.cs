namespace MotorControl.Core.MvvmMessages.Warnings
{
    /// <summary>
    /// The message to the WarningsControl the control mode changed
    /// </summary>
    public class MessageToWarningsControl_ControlModeChanged
    {
        /// <summary>
        /// Gets or sets the control mode
        /// </summary>
        /// <value>control mode</value>
        public int ControlMode { get; set; }

        /// <summary>
        /// Gets or sets the start stop source
        /// </summary>
        /// <value>The start stop source</value>
        public int StartStopSource { get; set; }

        /// <summary>
        /// Gets or sets the clear faults source
        /// </summary>
        /// <value>The clear faults source</value>
        public int ClearFaultsSource { get; set; }
    }
}

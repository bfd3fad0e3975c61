namespace MotorControl.Core.MvvmMessages.ManagementPanel
{
    /// <summary>
    /// The message to MotorControlControl when the motor run state changed
    /// </summary>
    public class MessageToMotorControlControl_MotorRunStateChanged
    {
        /// <summary>
        /// Gets or sets the is motor running
        /// </summary>
        public bool IsMotorRunning { get; set; }
    }
}

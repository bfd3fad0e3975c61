namespace MotorControl.Core.MvvmMessages.ManagementPanel
{
    /// <summary>
    /// The message to MotorControlControl when the speed readback changed
    /// </summary>
    public class MessageToMotorControlControl_ChangedSpeedReadback
    {
        /// <summary>
        /// Gets or sets the readback
        /// </summary>
        /// <value>The readback</value>
        public int Readback { get; set; }
    }
}

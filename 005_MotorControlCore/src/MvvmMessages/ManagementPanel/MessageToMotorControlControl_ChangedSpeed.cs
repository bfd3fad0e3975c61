namespace MotorControl.Core.MvvmMessages.ManagementPanel
{
    /// <summary>
    /// The message to MotorControlControl when the speed changed
    /// </summary>
    public class MessageToMotorControlControl_ChangedSpeed
    {
        /// <summary>
        /// Gets or sets the speed 
        /// </summary>
        /// <value>The speed</value>
        public int Speed { get; set; }


        /// <summary>
        /// Gets or sets the speed readback
        /// </summary>
        /// <value>The speed readback</value>
        public int SpeedReadback { get; set; }
    }
}

namespace MotorControl.Core.MvvmMessages.ManagementPanel
{

    /// <summary>
    /// The message to the MotorControlControl to set properties up
    /// </summary>
    public class MessageToMotorControlControl_Setup
    {
        /// <summary>
        /// Gets or sets the speed minimum
        /// </summary>
        /// <value>The speed minimum</value>
        public int SpeedMin { get; set; }

        /// <summary>
        /// Gets or sets the speed maximum
        /// </summary>
        /// <value>The speed maximum</value>
        public int SpeedMax { get; set; }
    }
}

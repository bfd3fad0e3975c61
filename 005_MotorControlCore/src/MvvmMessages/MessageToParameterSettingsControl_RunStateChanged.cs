namespace MotorControl.Core.MvvmMessages
{
    /// <summary>
    /// The message to the ParameterSettingsControl when the motor state changed
    /// </summary>
    public class MessageToParameterSettingsControl_RunStateChanged
    {
        /// <summary>
        /// Gets or sets the value indicating whether motor is running
        /// </summary>
        /// <value>true if motor is running</value>
        public bool MotorRunning { get; set; }
    }
}

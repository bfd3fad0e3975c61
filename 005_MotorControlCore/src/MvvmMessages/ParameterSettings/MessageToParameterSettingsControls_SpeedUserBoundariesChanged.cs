namespace MotorControl.Core.MvvmMessages.ParameterSettings
{
    using MotorControl.Core.Enums;

    /// <summary>
    /// MessageToParameterSettingsControls_SpeedUserBoundariesChanged
    /// </summary>
    public class MessageToParameterSettingsControls_SpeedUserBoundariesChanged
    {
        /// <summary>
        /// Gets or sets the boundary
        /// </summary>
        /// <value>The boundary</value>
        public SpeedUserBoundary Boundary { get; set; }

        /// <summary>
        /// Gets value
        /// </summary>
        /// <value>The value</value>
        public decimal Value { get; set; }
    }
}

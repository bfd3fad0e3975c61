using MotorControl.Core.Enums;

namespace MotorControl.Core.MvvmMessages.ManagementPanel
{
    /// <summary>
    /// The message to MotorControlControl when the DirectionAllowed changed
    /// </summary>
    public class MessageToMotorControlControl_ChangedDirectionAllowed
    {
        /// <summary>
        /// Gets or sets the allowed direction
        /// </summary>
        /// <value>The allowed direction</value>
        public RotationAllowed DirectionAllowed { get; set; }
    }
}

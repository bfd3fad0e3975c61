using MotorControl.Core.Enums;

namespace MotorControl.Core.MvvmMessages.ManagementPanel
{
    /// <summary>
    /// The message to MotorControlControl when the Direction changed
    /// </summary>
    public class MessageToMotorControlControl_ChangedDirection
    {
        /// <summary>
        /// Gets or sets the direction
        /// </summary>
        /// <value>The direction</value>
        public Rotation Direction { get; set; }
    }
}

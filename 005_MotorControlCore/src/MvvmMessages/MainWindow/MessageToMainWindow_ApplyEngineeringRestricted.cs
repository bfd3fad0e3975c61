using MotorControl.Core.Models;

namespace MotorControl.Core.MvvmMessages.MainWindow
{
    /// <summary>
    /// The message to Apply EngineeringRestricted to the device
    /// </summary>
    public class MessageToMainWindow_ApplyEngineeringRestricted
    {
        /// <summary>
        /// Gets or sets model
        /// </summary>
        /// <value>EngineeringRestricted model</value>
        public MotorControl.Core.Models.EngineeringRestricted Model { get; set; }
    }
}

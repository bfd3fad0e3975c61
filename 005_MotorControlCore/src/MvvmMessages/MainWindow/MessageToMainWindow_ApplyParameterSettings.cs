using MotorControl.Core.Models;

namespace MotorControl.Core.MvvmMessages.MainWindow
{
    /// <summary>
    /// Message the main window to apply parameter settings to the device
    /// </summary>
    public class MessageToMainWindow_ApplyParameterSettings
    {
        /// <summary>
        /// Gets or sets the model
        /// </summary>
        /// <value>ParameterSettings model</value>
        public MotorControl.Core.Models.ParameterSettings Model { get; set; }
    }
}

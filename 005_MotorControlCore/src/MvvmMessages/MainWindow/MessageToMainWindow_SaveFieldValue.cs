using MotorControl.Core.Models;

namespace MotorControl.Core.MvvmMessages.MainWindow
{
    /// <summary>
    /// Message to the main window when we want to save the view field value
    /// </summary>
    public class MessageToMainWindow_SaveFieldValue
    {
        /// <summary>
        /// Gets or sets the field
        /// </summary>
        /// <value>The field</value>
        public ViewField Field { get; set; }
    }
}

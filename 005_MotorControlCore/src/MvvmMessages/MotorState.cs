/*
 * Base for many screen messages, giving each a Connected flag alongside its own data.
 */
namespace MotorControl.Core.MvvmMessages
{
    public class MotorState
    {
        /// <summary>
        /// Gets or sets the value indicating whether firmware connected
        /// </summary>
        /// <value>true if firmware connected</value>
        public bool Connected { get; set; }
    }
}

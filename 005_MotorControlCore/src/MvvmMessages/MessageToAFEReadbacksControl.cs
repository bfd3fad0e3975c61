using MotorControl.Core.Interfaces.ModBus;

namespace MotorControl.Core.MvvmMessages
{
    /// <summary>
    /// The message to AFE readbacks control
    /// </summary>
    public class MessageToAFEReadbacksControl: MotorState
    {
        /// <summary>
        /// Gets or sets modbus instance
        /// </summary>
        /// <value>IModBusRegisters instance</value>
        public IModBusRegisters? ModBus { get; set; }
    }
}

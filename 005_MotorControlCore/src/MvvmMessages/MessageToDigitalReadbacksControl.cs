using MotorControl.Core.Interfaces.ModBus;

namespace MotorControl.Core.MvvmMessages
{
    /// <summary>
    /// The message to DigitalReadbacks control
    /// </summary>
    public class MessageToDigitalReadbacksControl: MotorState
    {
        /// <summary>
        /// Gets or sets modbus instance
        /// </summary>
        /// <value>IModBusRegisters instance</value>
        public IModBusRegisters? ModBus { get; set; }
    }
}

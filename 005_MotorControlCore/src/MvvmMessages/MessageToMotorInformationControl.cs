using MotorControl.Core.Interfaces.ModBus;

namespace MotorControl.Core.MvvmMessages
{
    /// <summary>
    /// The message to the Motor information control
    /// </summary>
    public class MessageToMotorInformationControl: MotorState
    {
        /// <summary>
        /// Gets or sets the modbus instance
        /// </summary>
        /// <value>IModBusRegisters instance</value>
        public IModBusRegisters? ModBus { get; set; }
    }
}

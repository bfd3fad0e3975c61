using MotorControl.Core.Interfaces.ModBus;

namespace MotorControl.Core.MvvmMessages
{
    /// <summary>
    /// The message to the TemperatureReadbacksControl
    /// </summary>
    public class MessageToTemperatureReadbacksControl: MotorState
    {
        /// <summary>
        /// Gets or sets modbus instance
        /// </summary>
        /// <value>IModBusRegisters instance</value>
        public IModBusRegisters? ModBus { get; set; }
    }
}

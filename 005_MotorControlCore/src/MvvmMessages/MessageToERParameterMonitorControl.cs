using MotorControl.Core.Interfaces.ModBus;

namespace MotorControl.Core.MvvmMessages
{
    /// <summary>
    /// The message to the ERParameterMonitorControl
    /// </summary>
    public class MessageToERParameterMonitorControl: MotorState
    {
        /// <summary>
        /// Gets or sets modbus instance
        /// </summary>
        /// <value>IModBusRegisters instance</value>
        public IModBusRegisters? ModBus { get; set; }
    }
}

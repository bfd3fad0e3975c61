using MotorControl.Core.Interfaces.ModBus;
using MotorControl.Core.Models;

namespace MotorControl.Core.MvvmMessages.ManagementPanel
{
    /// <summary>
    /// The message to the MotorControl control
    /// </summary>
    public class MessageToMotorControlControl: MotorState
    {
        /// <summary>
        /// Gets or sets modbus instance
        /// </summary>
        /// <value>IModBusRegisters instance</value>
        public IModBusRegisters? ModBus { get; set; }
    }
}

using MotorControl.Core.Interfaces.ModBus;
using MotorControl.Core.Models;

namespace MotorControl.Core.MvvmMessages
{
    /// <summary>
    /// The message to the EngineeringRestrictedControl
    /// </summary>
    public class MessageToEngineeringRestrictedControl: MotorState
    {
        /// <summary>
        /// Gets or sets modbus instance
        /// </summary>
        /// <value>IModBusRegisters instance</value>
        public IModBusRegisters? ModBus { get; set; }
    }
}

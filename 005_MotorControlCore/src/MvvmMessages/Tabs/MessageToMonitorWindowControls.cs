using MotorControl.Core.Interfaces.ModBus;

namespace MotorControl.Core.MvvmMessages.Tabs
{
    /// <summary>
    /// The message to the monitor window
    /// </summary>
    public class MessageToMonitorWindowControls: MotorState
    {
        /// <summary>
        /// Gets or sets modbus instance
        /// </summary>
        /// <value>IModBusRegisters instance</value>
        public IModBusRegisters? ModBus { get; set; }
    }
}

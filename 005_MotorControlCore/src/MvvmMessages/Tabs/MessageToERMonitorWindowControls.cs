using MotorControl.Core.Interfaces.ModBus;

namespace MotorControl.Core.MvvmMessages.Tabs
{
    /// <summary>
    /// Message to the Engineering restricted monitor window 
    /// </summary>
    public class MessageToERMonitorWindowControls : MotorState
    {
        /// <summary>
        /// Gets or sets modbus instance
        /// </summary>
        /// <value>IModBusRegisters instance</value>
        public IModBusRegisters? ModBus { get; set; }
    }
}

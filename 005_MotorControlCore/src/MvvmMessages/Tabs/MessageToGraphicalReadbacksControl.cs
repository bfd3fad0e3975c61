namespace MotorControl.Core.MvvmMessages.Tabs
{
    using MotorControl.Core.Interfaces.ModBus;

    /// <summary>
    /// Message to the graphical readbacks control
    /// </summary>
    public class MessageToGraphicalReadbacksControl : MotorState
    {
        /// <summary>
        /// Gets or sets modbus instance
        /// </summary>
        /// <value>IModBusRegisters instance</value>
        public IModBusRegisters? ModBus { get; set; }
    }
}

using System;
using MotorControl.Core.Enums;
using MotorControl.Core.Interfaces.ModBus;

namespace MotorControl.Core.MvvmMessages.EngineeringRestricted
{
    /// <summary>
    /// The message to the engineering restricted controls
    /// </summary>
    public class MessageToEngineeringRestrictedControls
    {
        /// <summary>
        /// Gets or sets the model
        /// </summary>
        /// <value>The model</value>
        public object Model { get; set; }

        /// <summary>
        /// Gets or sets the message parameters mode
        /// </summary>
        /// <value>The message parameters mode</value>
        public MessageParametersMode Mode { get; set; }

        /// <summary>
        /// Gets or sets the action to be called when we received valid / invalid state of the input (field content is valid)
        /// </summary>
        public Action<bool> SetValidState { get; set; }

        /// <summary>
        /// Gets or sets modbus instance
        /// </summary>
        /// <value>IModBusRegisters instance</value>
        public IModBusRegisters? ModBus { get; set; }
    }
}

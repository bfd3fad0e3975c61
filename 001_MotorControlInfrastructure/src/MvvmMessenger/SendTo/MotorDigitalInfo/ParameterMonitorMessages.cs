/*
 * Hands the ModBus register set to the parameter monitor control through the shared messenger,
 * returning this for chaining.
 */
using MotorControl.Core.Interfaces.ModBus;
using MotorControl.Core.MvvmMessages;
using GalaSoft.MvvmLight.Messaging;

namespace MotorControl.Infrastructure.MvvmMessenger.SendTo.MotorDigitalInfo
{
    public class ParameterMonitorMessages : MessageTo
    {
        public ParameterMonitorMessages Fill(IModBusRegisters modBus)
        {
            // A null modBus is sent as null.
            Messenger.Default.Send(new MessageToParameterMonitorControl
            {
                ModBus = modBus
            });
            return this;
        }
    }
}

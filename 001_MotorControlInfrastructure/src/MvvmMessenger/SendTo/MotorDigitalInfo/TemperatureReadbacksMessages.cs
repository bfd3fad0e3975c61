/*
 * Hands the ModBus register set to the temperature readbacks control through the shared messenger,
 * returning this for chaining.
 */
using MotorControl.Core.Interfaces.ModBus;
using MotorControl.Core.MvvmMessages;
using GalaSoft.MvvmLight.Messaging;

namespace MotorControl.Infrastructure.MvvmMessenger.SendTo.MotorDigitalInfo
{
    public class TemperatureReadbacksMessages : MessageTo
    {
        public TemperatureReadbacksMessages Fill(IModBusRegisters modBus)
        {
            // A null modBus is sent as null, unchecked.
            Messenger.Default.Send(new MessageToTemperatureReadbacksControl
            {
                ModBus = modBus
            });
            return this;
        }
    }
}

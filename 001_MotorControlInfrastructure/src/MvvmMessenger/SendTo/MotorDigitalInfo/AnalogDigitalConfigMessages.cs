/*
 * Hands the given IModBusRegisters object to recipients of MessageToAnalogDigitalConfigControl
 * through the default messenger, then returns this so calls can be chained.
 */
using GalaSoft.MvvmLight.Messaging;
using MotorControl.Core.Interfaces.ModBus;
using MotorControl.Core.MvvmMessages;

namespace MotorControl.Infrastructure.MvvmMessenger.SendTo.MotorDigitalInfo
{
    public class AnalogDigitalConfigMessages : MessageTo
    {
        public AnalogDigitalConfigMessages Fill(IModBusRegisters modBus)
        {
            Messenger.Default.Send(new MessageToAnalogDigitalConfigControl()
            {
                ModBus = modBus
            });
            return this;
        }
    }
}

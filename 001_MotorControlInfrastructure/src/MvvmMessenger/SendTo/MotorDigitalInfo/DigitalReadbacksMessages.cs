/*
 * Sends the given IModBusRegisters object to recipients of MessageToDigitalReadbacksControl
 * through the default messenger, then returns this so calls can chain.
 */
using GalaSoft.MvvmLight.Messaging;
using MotorControl.Core.Interfaces.ModBus;
using MotorControl.Core.MvvmMessages;

namespace MotorControl.Infrastructure.MvvmMessenger.SendTo.MotorDigitalInfo
{
    public class DigitalReadbacksMessages : MessageTo
    {
        public DigitalReadbacksMessages Fill(IModBusRegisters modBus)
        {
            Messenger.Default.Send(new MessageToDigitalReadbacksControl()
            {
                ModBus = modBus
            });
            return this;
        }
    }
}

/*
 * Sends the given IModBusRegisters object to recipients of MessageToERAFEReadbacksControl through
 * the default messenger, then returns this so calls can chain.
 */
using GalaSoft.MvvmLight.Messaging;
using MotorControl.Core.Interfaces.ModBus;
using MotorControl.Core.MvvmMessages;

namespace MotorControl.Infrastructure.MvvmMessenger.SendTo.MotorDigitalInfo
{
    public class ERAFEReadbacksMessages : MessageTo
    {
        public ERAFEReadbacksMessages Fill(IModBusRegisters modBus)
        {
            Messenger.Default.Send(new MessageToERAFEReadbacksControl()
            {
                ModBus = modBus
            });
            return this;
        }
    }
}

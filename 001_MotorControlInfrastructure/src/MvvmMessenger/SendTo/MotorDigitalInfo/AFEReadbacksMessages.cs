/*
 * Sends the given IModBusRegisters object to any recipient of MessageToAFEReadbacksControl through
 * the shared default messenger, then returns this so calls can chain.
 */
using GalaSoft.MvvmLight.Messaging;
using MotorControl.Core.Interfaces.ModBus;
using MotorControl.Core.MvvmMessages;

namespace MotorControl.Infrastructure.MvvmMessenger.SendTo.MotorDigitalInfo
{
    public class AFEReadbacksMessages : MessageTo
    {
        public AFEReadbacksMessages Fill(IModBusRegisters modBus)
        {
            Messenger.Default.Send(new MessageToAFEReadbacksControl()
            {
                ModBus = modBus
            });
            return this;
        }
    }
}

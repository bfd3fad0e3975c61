/*
 * Sends the given IModBusRegisters object to recipients of MessageToDebugInformationControl
 * through the default messenger, then returns this so calls can chain.
 */
using GalaSoft.MvvmLight.Messaging;
using MotorControl.Core.Interfaces.ModBus;
using MotorControl.Core.MvvmMessages;

namespace MotorControl.Infrastructure.MvvmMessenger.SendTo.MotorDigitalInfo
{
    public class DebugInformationMessages : MessageTo
    {
        public DebugInformationMessages Fill(IModBusRegisters modBus)
        {
            Messenger.Default.Send(new MessageToDebugInformationControl()
            {
                ModBus = modBus
            });
            return this;
        }
    }
}

/*
 * Sends the given IModBusRegisters object to recipients of MessageToERParameterMonitorControl
 * through the default messenger, then returns this so calls can chain.
 */
using GalaSoft.MvvmLight.Messaging;
using MotorControl.Core.Interfaces.ModBus;
using MotorControl.Core.MvvmMessages;

namespace MotorControl.Infrastructure.MvvmMessenger.SendTo.MotorDigitalInfo
{
    public class ERParameterMonitorMessages : MessageTo
    {
        public ERParameterMonitorMessages Fill(IModBusRegisters modBus)
        {
            Messenger.Default.Send(new MessageToERParameterMonitorControl()
            {
                ModBus = modBus
            });
            return this;
        }
    }
}

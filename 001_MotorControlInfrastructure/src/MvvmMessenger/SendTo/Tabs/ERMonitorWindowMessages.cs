/*
 * Sends the ModBus register set to the ER monitor window's controls by wrapping it in a
 * `MessageToERMonitorWindowControls` and sending it through the default messenger. `Fill` returns
 * the same sender, so more sends can be chained.
 */
using GalaSoft.MvvmLight.Messaging;


using MotorControl.Core.Interfaces.ModBus;
using MotorControl.Core.MvvmMessages.Tabs;

namespace MotorControl.Infrastructure.MvvmMessenger.SendTo.Tabs
{
    public class ERMonitorWindowMessages : MessageTo
    {
        public ERMonitorWindowMessages Fill(IModBusRegisters modBus)
        {
            MessageToERMonitorWindowControls messageToERMonitorWindowControls = new MessageToERMonitorWindowControls
            {
                ModBus = modBus
            };
            Messenger.Default.Send(messageToERMonitorWindowControls);
            return this;
        }
    }
}

/*
 * Sends the given IModBusRegisters object to recipients of MessageToMonitorWindowControls through
 * the default messenger, then returns this so calls can chain.
 */
using GalaSoft.MvvmLight.Messaging;
using MotorControl.Core.Interfaces.ModBus;
using MotorControl.Core.MvvmMessages.Tabs;

namespace MotorControl.Infrastructure.MvvmMessenger.SendTo.Tabs
{
    public class MonitorWindowMessages : MessageTo
    {
        public MonitorWindowMessages Fill(IModBusRegisters modBus)
        {
            Messenger.Default.Send(new MessageToMonitorWindowControls()
            { 
                ModBus = modBus
            });
            return this;
        }
    }
}

/*
 * Hands the given IModBusRegisters object to the graphical readbacks control through the default
 * messenger for charting, then returns this so calls can chain.
 */
using GalaSoft.MvvmLight.Messaging;
using MotorControl.Core.Interfaces.ModBus;
using MotorControl.Core.MvvmMessages.Tabs;

namespace MotorControl.Infrastructure.MvvmMessenger.SendTo.Tabs
{
    public class GraphicalReadbacksMessages : MessageTo
    {
        public GraphicalReadbacksMessages PlotToChart(IModBusRegisters modBus)
        {
            Messenger.Default.Send(new MessageToGraphicalReadbacksControl()
            { 
                ModBus = modBus
            });
            return this;
        }
    }
}

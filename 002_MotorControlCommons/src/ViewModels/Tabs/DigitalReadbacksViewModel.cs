/*
 * View model of the digital readbacks tab. The readbacks it shows (digital and analog I/O, speed,
 * torque, power, stator RMS current) are the ones ParameterMonitorViewModel already formats, so it
 * reuses that class and fills it from each register snapshot.
 */
using MotorControl.Core.Interfaces.ModBus;

namespace MotorControl.Commons.ViewModels.Tabs
{
    public class DigitalReadbacksViewModel : ParameterMonitorViewModel
    {
        public void FillDigitalOutput(IModBusRegisters modBus)
        {
            FillParameterMonitor(modBus);
        }
    }
}

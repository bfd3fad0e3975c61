/*
 * View model of the digital readbacks tab. The readbacks it shows (digital and analog I/O, speed,
 * torque, power, stator RMS current) are the ones ParameterMonitorViewModel already formats, so it
 * reuses that class and fills it from each register snapshot; the DC bus voltage is the one
 * reading the tab shows that the monitor does not format.
 */
using MotorControl.Core.Interfaces.ModBus;

namespace MotorControl.Commons.ViewModels.Tabs
{
    public class DigitalReadbacksViewModel : ParameterMonitorViewModel
    {
        private string _dcBusVoltage;

        public string DcBusVoltage
        {
            get => _dcBusVoltage;
            set => SetPropertyValue(ref _dcBusVoltage, value);
        }

        public void FillDigitalOutput(IModBusRegisters modBus)
        {
            FillParameterMonitor(modBus);
            DcBusVoltage = PadLeft(modBus.BusVoltage.ToString("f1"), 10);
        }
    }
}

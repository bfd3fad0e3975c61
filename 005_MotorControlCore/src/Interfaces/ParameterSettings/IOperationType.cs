/*
 * Control mode and the speed, start/stop, direction, clear-fault, interlock and override sources,
 * each as a selected index. SelectedIndexControlMode has no same-named property in
 * IModBusRegisters.
 */
namespace MotorControl.Core.Interfaces.ParameterSettings
{
    public interface IOperationType
    {
        int SelectedIndexControlMode { get; set; }
        int SelectedIndexSpeedInputSource { get; set; }
        int SelectedIndexStartStopInputSource { get; set; }
        int SelectedIndexDirectionInputSource { get; set; }
        int SelectedIndexClearFaultInputSource { get; set; }
        int SelectedIndexInterlockInputSource { get; set; }
        int SelectedIndexOverrideInputSource { get; set; }
    }
}

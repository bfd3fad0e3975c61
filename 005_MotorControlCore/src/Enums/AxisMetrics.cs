/*
 * Lists eight measured quantities by name, such as currents, voltages, torque and speed.
 */
namespace MotorControl.Core.Enums
{
    public enum AxisMetrics
    {
        InputCurrent,
        InputVoltage,
        PowerOutput,
        Torque,
        Speed,
        StatorTemperature,
        DcBusVoltage,
        StatorCurrent
    }
}

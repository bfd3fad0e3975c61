/*
 * MbMon settings: enable, resume and stop as selected indices, and timeout and speed as plain
 * ints.
 */
namespace MotorControl.Core.Interfaces.ParameterSettings
{
    public interface IModbusFailOverSettings
    {
        int SelectedIndexMbMonEnable { get; set; }
        int MbMonTimeout { get; set; }
        int SelectedIndexMbMonResume { get; set; }
        int SelectedIndexMbMonStop { get; set; }
        int MbMonSpeed { get; set; }
    }
}

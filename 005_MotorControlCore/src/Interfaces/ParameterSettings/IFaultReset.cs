/*
 * Reset delay as a decimal and attempt count as a selected index.
 */
namespace MotorControl.Core.Interfaces.ParameterSettings
{
    public interface IFaultReset
    {
        decimal ResetDelay { get; set; }
        int SelectedIndexNumberAttempts { get; set; }
    }
}

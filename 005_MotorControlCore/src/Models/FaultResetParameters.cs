/*
 * Fault reset settings: the number of attempts as a selected-index int and the reset delay as a
 * float.
 */
namespace MotorControl.Core.Models
{
    public class FaultResetParameters
    {
        public int SelectedIndexNumberAttempts { get; set; }
        public float ResetDelay { get; set; }
    }
}

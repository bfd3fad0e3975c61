/*
 * Fault and warning temperature limits for four thermistors, the stator RTD, the stator phase and
 * the board, together with EnableTempCheckWord. All are decimal here but int in IModBusRegisters
 * under the same names. Copying from here to there needs an explicit conversion from decimal to
 * int, which drops any fraction.
 */
namespace MotorControl.Core.Interfaces.EngineeringRestricted
{
    public interface IERTempSettings
    {
        decimal Therm1TempFaultLimit { get; set; }
        decimal Therm2TempFaultLimit { get; set; }
        decimal Therm3TempFaultLimit { get; set; }
        decimal Therm4TempFaultLimit { get; set; }
        decimal StatorRTDTempFaultLimit { get; set; }
        decimal StatorPhaseTempFaultLimit { get; set; }
        decimal BoardTempFaultLimit { get; set; }
        decimal Therm1TempWarningLimit { get; set; }
        decimal Therm2TempWarningLimit { get; set; }
        decimal Therm3TempWarningLimit { get; set; }
        decimal Therm4TempWarningLimit { get; set; }
        decimal StatorRTDTempWarningLimit { get; set; }
        decimal StatorPhaseTempWarningLimit { get; set; }
        decimal BoardTempWarningLimit { get; set; }
        decimal EnableTempCheckWord { get; set; }
        /// <summary>
        /// Unlike the decimal limits above, the RTD sensor choice is an int selected index.
        /// </summary>
        int SelectedIndexUseRTDTempSensor { get; set; }
    }
}

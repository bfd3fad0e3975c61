/*
 * Bit flags for over-temperature faults, with nine single-bit members covering six thermistors,
 * two stator sensors and the board, and 0 meaning none.
 */
using System;
using System.ComponentModel;

namespace MotorControl.Core.Enums
{
    /// <summary>
    /// Enum representing Over Temperature Faults
    /// </summary>
    [Flags]
    public enum OverTempFaults : int
    {
        [Description("No Faults")]
        No_Faults = 0,

        /// <summary>
        /// Each member doubles the previous value, so a stored 9 means Thermistor_1 and
        /// Thermistor_4 together.
        /// </summary>
        [Description("Thermistor 1 Temp")]
        Thermistor_1 = 1,

        [Description("Thermistor 2 Temp")]
        Thermistor_2 = 2,

        [Description("Thermistor 3 Temp")]
        Thermistor_3 = 4,

        [Description("Thermistor 4 Temp")]
        Thermistor_4 = 8,

        [Description("Thermistor 5 Temp")]
        Thermistor_5 = 16,

        [Description("Thermistor 6 Temp")]
        Thermistor_6 = 32,

        [Description("Stator RTD Temp")]
        Stator_RTD_Temp = 64,

        [Description("Stator Phase Temp")]
        Stator_Phase_Temp = 128,

        [Description("Board Temp")]
        Board_Temp = 256
    }
}

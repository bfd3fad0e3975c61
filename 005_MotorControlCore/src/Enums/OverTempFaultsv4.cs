/*
 * Bit flags for over-temperature faults, with the same nine bits and member names as
 * OverTempFaultsv3. Zero means none, and each bit has a Description.
 */
using System;
using System.ComponentModel;

namespace MotorControl.Core.Enums
{
    [Flags]
    public enum OverTempFaultsv4
    {
        [Description("No Faults")]
        No_Faults           = 0,
        [Description("Thermistor 1 Temp")]
        Thermistor_1        = 1 << 0,
        /// <summary>
        /// Bits 1 to 3 display stator and heat-sink labels that differ from their member names.
        /// </summary>
        [Description("Stator Therm 1 Temp")]
        Thermistor_2        = 1 << 1,
        [Description("Heat Sink Temp")]
        Thermistor_3        = 1 << 2,
        [Description("Stator Therm 2 Temp")]
        Thermistor_4        = 1 << 3,
        [Description("Thermistor 5 Temp")]
        Thermistor_5        = 1 << 4,
        [Description("Thermistor 6 Temp")]
        Thermistor_6        = 1 << 5,
        [Description("Stator RTD Temp")]
        Stator_RTD_Temp     = 1 << 6,
        [Description("Stator Phase Temp")]
        Stator_Phase_Temp   = 1 << 7,
        [Description("Board Temp")]
        Board_Temp          = 1 << 8
    }
}

/*
 * Uses the same 16 bit positions and member names as Warningsv3, so a given bit gets the same
 * member under either enum. Only the Description text differs: bits 1, 2 and 3 read as stator
 * thermistor 1, heat sink and stator thermistor 2, while the member names still say Thermistor_2,
 * 3 and 4.
 */
using System;
using System.ComponentModel;
using System.Windows;

namespace MotorControl.Core.Enums
{
    /// <summary>
    /// NEW for v4
    /// </summary>
    [Flags]
    public enum Warningsv4
    {
        [Description("No Warnings")]
        No_Warnings = 0,

        [Description("Thermistor 1 Temp")]
        Thermistor_1_Temp = 1 << 0,

        /// <summary>
        /// The display text no longer follows the member name; setting bit 1 (value 2) shows Stator
        /// Therm 1 Temp.
        /// </summary>
        [Description("Stator Therm 1 Temp")]
        Thermistor_2_Temp = 1 << 1,

        [Description("Heat Sink Temp")]
        Thermistor_3_Temp = 1 << 2,

        [Description("Stator Therm 2 Temp")]
        Thermistor_4_Temp = 1 << 3,

        [Description("Thermistor 5 Temp")]
        Thermistor_5_Temp = 1 << 4,

        [Description("Thermistor 6 Temp")]
        Thermistor_6_Temp = 1 << 5,

        [Description("Stator RTD Temp")]
        Stator_RTD_Temp = 1 << 6,

        [Description("Stator Phase Temp")]
        Stator_Phase_Temp = 1 << 7,

        [Description("Board Temp")]
        Board_Temp = 1 << 8,

        /// <summary>
        /// The overcurrent and Undefined bits have no Description attribute, as in Warningsv3.
        /// </summary>
        Software_Overcurrent_U = 1 << 9,
        Software_Overcurrent_V = 1 << 10,
        Software_Overcurrent_W = 1 << 11,
        Undefined_4096 = 1 << 12,
        Undefined_8192 = 1 << 13,
        Undefined_16384 = 1 << 14,
        Undefined_32768 = 1 << 15
    }
}

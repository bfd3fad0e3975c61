/*
 * Warning bits for a 16-bit word. Bits 0 to 8 are temperature warnings whose display text sits in
 * Description attributes, bits 9 to 11 are the U, V and W software overcurrent warnings, and bits
 * 12 to 15 carry names built from their own numeric value.
 */
using System;
using System.ComponentModel;
using System.Windows;

namespace MotorControl.Core.Enums
{
    /// <summary>
    /// Flags lets values combine with OR; a word of 65 (0x41) reads as Thermistor_1_Temp |
    /// Stator_RTD_Temp, since bit 0 is 1 and bit 6 is 64.
    /// </summary>
    [Flags]
    public enum Warningsv3
    {
        [Description("No Warnings")]
        No_Warnings = 0,

        [Description("Thermistor 1 Temp")]
        Thermistor_1_Temp = 1 << 0,

        [Description("Thermistor 2 Temp")]
        Thermistor_2_Temp = 1 << 1,

        [Description("Thermistor 3 Temp")]
        Thermistor_3_Temp = 1 << 2,

        [Description("Thermistor 4 Temp")]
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
        /// From here on the members have no Description attribute.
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

/*
 * Bit flags for communication and I/O faults, where several can be set together and zero means
 * none. Each of bits 0 to 5 has a Description that gives its display text.
 */
using System;
using System.ComponentModel;

namespace MotorControl.Core.Enums
{
    [Flags]
    public enum CommIOFaultsv3
    {
        [Description("No Faults")]
        NO_Faults               = 0,
        [Description("Inverter Communication")]
        INV_Comm                = 1 << 0,
        [Description("Digital Input")]
        Digital_Input           = 1 << 1,
        [Description("Analog Input")]
        Analog_Input            = 1 << 2,
        [Description("User 24V")]
        USER_24V                = 1 << 3,
        [Description("Inverter Settings")]
        Inverter_Settings       = 1 << 4,
        [Description("Inverter FS")]
        Inverter_FS             = 1 << 5
    }
}

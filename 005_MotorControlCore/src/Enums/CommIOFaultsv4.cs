/*
 * Bit flags for communication and I/O faults, where zero means none and each bit has a Description
 * for display. Bits 0 to 4 match CommIOFaultsv3.
 */
using System;
using System.ComponentModel;

namespace MotorControl.Core.Enums
{
    [Flags]
    public enum CommIOFaultsv4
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
        /// <summary>
        /// Bit 5 means Interlock here, while CommIOFaultsv3 uses the same bit for Inverter FS.
        /// </summary>
        [Description("Interlock")]
        Interlock               = 1 << 5,
        [Description("Speed Override")]
        Override                = 1 << 6,
        [Description("Modbus Fail Over")]
        Modbus_FailOver         = 1 << 7,
        [Description("Analog Fail Over")]
        Analog_FailOver         = 1 << 8,
    }
}

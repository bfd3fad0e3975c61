/*
 * Bit flags for status and fault conditions, so one word can report several at once, and zero
 * means none. Only bits 0 to 6 have a Description giving display text.
 */
using System;
using System.ComponentModel;

namespace MotorControl.Core.Enums
{
    [Flags]
    public enum AFEFaults
    {
        [Description("No Warnings")] No_Warnings = 0,
        [Description("Hardware")] Hardware_Trip = 1 << 0,
        [Description("Overcurrent")] OverPeakcurrent = 1 << 1,
        [Description("Overvoltage")] Overvoltage = 1 << 2,
        [Description("Undervoltage")] Undervoltage = 1 << 3,
        [Description("Over Temperature")] Over_Temperature = 1 << 4,
        [Description("Gate Drive")] DC_Bus_Imbalance = 1 << 5,
        [Description("Gate Drive UV")] Hw_Uv_Ov_Trip = 1 << 6,
        /// <summary>
        /// Bits 7 to 15 have no Description attribute.
        /// </summary>
        DC_Hw_DC_OC_Trip = 1 << 7,
        Comm_Fault = 1 << 8,
        Current_Imbalance = 1 << 9,
        Voltage_Imbalance = 1 << 10,
        Vienna_Parameter_Error = 1 << 11,
        Over_Load_Error = 1 << 12,
        Current_Offset_Check = 1 << 13,
        Voltage_Offset_Check = 1 << 14,
        Unused = 1 << 15
    }
}

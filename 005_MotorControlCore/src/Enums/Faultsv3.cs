/*
 * Bit flags for drive faults across bits 0 to 16, so they need more than 16 bits but still fit in
 * an int. Several can be set together, and zero means none. Only bits 0 to 6 have a Description
 * for display.
 */
using System;
using System.ComponentModel;

namespace MotorControl.Core.Enums
{
    [Flags]
    public enum Faultsv3
    {
        [Description("No Faults")]
        No_Faults               = 0,
        [Description("HW Overcurrent")]
        HW_Overcurrent          = 1 << 0,
        [Description("SW Overcurrent")]
        SW_Overcurrent          = 1 << 1,
        [Description("Overvoltage")]
        Overvoltage             = 1 << 2,
        [Description("Undervoltage")]
        Undervoltage            = 1 << 3,
        [Description("Over Temperature")]
        Over_Temperature        = 1 << 4,
        [Description("Gate Drive")]
        Gate_Drive              = 1 << 5,
        [Description("Gate Drive UV")]
        Gate_Drive_UV           = 1 << 6,
        /// <summary>
        /// From here on, members carry no Description attribute.
        /// </summary>
        DC_Bus_Overcurrent      = 1 << 7,
        UART_Comm_Error         = 1 << 8,
        Current_Phase_Imbalance = 1 << 9,
        Voltage_Phase_Imbalance = 1 << 10,
        Motor_Parameters        = 1 << 11,
        Motor_Disable           = 1 << 12,
        /// <summary>
        /// These two name bits 13 and 14, so that every bit up to 16 has a member.
        /// </summary>
        Undefined_8192          = 1 << 13,
        Undefined_16384         = 1 << 14,
        CIM_Fault               = 1 << 15,
        Motor_Parameters_Not_Updated              = 1 << 16
    }
}

/*
 * Bit flags for drive faults across bits 0 to 16, where zero means none and only bits 0 to 6 have
 * a Description. The layout matches Faultsv3 except for bits 0, 13, 14 and 15.
 */
using System;
using System.ComponentModel;

namespace MotorControl.Core.Enums
{
    [Flags]
    public enum Faultsv4
    {
        [Description("No Faults")]
        No_Faults               = 0,
        [Description("Hardware")]
        Hardware                = 1 << 0,
        [Description("Overcurrent")]
        Overcurrent             = 1 << 1,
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
        DC_Bus_Overcurrent      = 1 << 7,
        UART_Comm_Error         = 1 << 8,
        Current_Phase_Imbalance = 1 << 9,
        Voltage_Phase_Imbalance = 1 << 10,
        Motor_Parameters        = 1 << 11,
        Motor_Disable           = 1 << 12,
        /// <summary>
        /// Bits 13 to 15 mean Inverter_Flash, Inverter_Error and Startup here, not Faultsv3's
        /// undefined bits and CIM_Fault.
        /// </summary>
        Inverter_Flash          = 1 << 13,
        Inverter_Error          = 1 << 14,
        Startup                 = 1 << 15,
        Motor_Parameters_Not_Updated = 1 << 16
    }
}

/*
 * Bit flags for gate-drive faults that hold one combined fault bit and UVLO in bit 3. Bits 1 and 2
 * are named as undefined.
 */
using System;
using System.ComponentModel;

namespace MotorControl.Core.Enums
{
    [Flags]
    public enum GateDriveFaultsv4
    {
        [Description("No Faults")]
        No_Faults       = 0,
        [Description("Gate Drive Fault")]
        GateDrive     = 1 << 0,
        Undefined_2bit     = 1 << 1,
        Undefined_3bit     = 1 << 2,
        [Description("Gate Drive Fault UVLO")]
        GateDrive_UVLO  = 1 << 3
    }
}

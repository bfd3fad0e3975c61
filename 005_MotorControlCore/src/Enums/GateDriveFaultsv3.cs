/*
 * Bit flags for gate-drive faults: one per phase U, V and W in bits 0 to 2, plus UVLO in bit 3.
 * Zero means none, and each member has a Description.
 */
using System;
using System.ComponentModel;

namespace MotorControl.Core.Enums
{
    [Flags]
    public enum GateDriveFaultsv3
    {
        [Description("No Faults")]
        No_Faults       = 0,
        [Description("Gate Drive Fault U")]
        GateDrive_U     = 1 << 0,
        [Description("Gate Drive Fault V")]
        GateDrive_V     = 1 << 1,
        [Description("Gate Drive Fault W")]
        GateDrive_W     = 1 << 2,
        [Description("Gate Drive Fault UVLO")]
        GateDrive_UVLO  = 1 << 3
    }
}

/*
 * Flag type with only zero for no warnings and a single bit named None.
 */
using System;
using System.ComponentModel;

namespace MotorControl.Core.Enums
{
    [Flags]
    public enum None
    {
        [Description("No Warnings")]
        No_Warnings                 = 0,
        [Description("None")] 
        None                          = 1 << 0,
    }
}

/*
 * Voltage set points, fault and warn limits for phase and DC current, and the offset, startup and
 * trip values. All ten are ints with properties of the same name in IModBusRegisters. Fault and
 * warn limits are separate values; nothing here relates them.
 */
using MotorControl.Core.Enums;
using System.ComponentModel.DataAnnotations;

namespace MotorControl.Core.Interfaces.EngineeringRestricted
{
    public interface IERLimitSettings
    {
        int OverVoltageSetPoint { get; set; }
        int UnderVoltageSetPoint { get; set; }
        int FaultCurrentLimit { get; set; }
        int WarnCurrentLimit { get; set; }
        int FaultDcCurrentLimit { get; set; }
        int WarnDcCurrentLimit { get; set; }
        int VoltageFeedbackOffset { get; set; }
        int StartUpCurrentValue { get; set; }
        int HWOvercurrentTripLimit { get; set; }
        int DCBusVoltageOffset { get; set; }
    }
}

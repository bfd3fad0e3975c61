/*
 * CIM fan enable index plus rising and falling thresholds, named like the FanCIM properties.
 */
namespace MotorControl.Core.Interfaces.EngineeringRestricted
{
    public interface IERFanSettings
    {
        int SelectedIndexEnableCIMFans { get; set; }
        int CIMFanThresholdTempRising { get; set; }
        int CIMFanThresholdTempFalling { get; set; }
    }
}

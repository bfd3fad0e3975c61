/*
 * User speed bounds and ramps are decimals. Skip speeds are ints, given both as three values with
 * a bandwidth and as two explicit Min and Max pairs, plus a direction index and load inertia.
 */
namespace MotorControl.Core.Interfaces.ParameterSettings
{
    public interface IOperatingLimits
    {
        decimal SpeedUserMin { get; set; }
        decimal SpeedUserMax { get; set; }
        decimal AccelerationRamp { get; set; }
        decimal DecelerationRamp { get; set; }
        int SkipSpeed1 { get; set; }
        int SkipSpeed2 { get; set; }
        int SkipSpeed3 { get; set; }
        int SkipSpeedBandwidth { get; set; }
        int SkipSpeed1Min { get; set; }
        int SkipSpeed1Max { get; set; }
        int SkipSpeed2Min { get; set; }
        int SkipSpeed2Max { get; set; }
        /// <summary>
        /// Cast to RotationAllowed, index 0 is Both, 1 is CCW_Only and 2 is CW_Only.
        /// </summary>
        int SelectedIndexDirectionAllowed { get; set; }
        int LoadInertia { get; set; }
    }
}

/*
 * Engineering enable options held as int selected indices. Each one shares its name, minus the
 * SelectedIndex prefix, with an int property in IModBusRegisters; for example, EnableFlyingStart
 * and TestMaskFaults.
 */
namespace MotorControl.Core.Interfaces.EngineeringRestricted
{
    public interface IEREnable
    {
        int SelectedIndexEnableStatorResistanceRecalc { get; set; }
        int SelectedIndexEnableOnlineStatorResistanceCalc { get; set; }
        int SelectedIndexEnableOffsetCal { get; set; }
        int SelectedIndexEnableForceAngle { get; set; }
        int SelectedIndexEnableFlyingStart { get; set; }
        int SelectedIndexEnableDcBusComp { get; set; }
        int SelectedIndexEnableDataLog { get; set; }
        int SelectedIndexEnableFieldWeakening { get; set; }
        int SelectedIndexTestMaskFaults { get; set; }
    }
}

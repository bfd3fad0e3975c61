/*
 * One engineering option: foldback enable, held as a selected index.
 */
namespace MotorControl.Core.Interfaces.EngineeringRestricted
{
    public interface IEROperationType
    {
        int SelectedIndexEnableFoldback { get; set; }
    }
}

/*
 * Engineering password and factory-defaults reload value, both plain ints.
 */
namespace MotorControl.Core.Interfaces.EngineeringRestricted
{
    public interface IERPassword
    {
        int EngineeringPassword { get; set; }
        int ReloadFactoryDefaults { get; set; }
    }
}

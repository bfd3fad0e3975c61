/*
 * AO1 range and AI1 filter as decimals; the IModBusRegisters properties are floats.
 */
namespace MotorControl.Core.Interfaces.EngineeringRestricted
{
    public interface IERTerminalSettings
    {
        decimal AO1MinSetting { get; set; }
        decimal AO1MaxSetting { get; set; }
        decimal AI1Filter { get; set; }
    }
}

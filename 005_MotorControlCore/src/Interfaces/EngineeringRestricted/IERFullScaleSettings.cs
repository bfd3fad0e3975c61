/*
 * Full-scale values for frequency, current, voltage and DC current. Each is an int with a property
 * of the same name in IModBusRegisters.
 */
namespace MotorControl.Core.Interfaces.EngineeringRestricted
{
    public interface IERFullScaleSettings
    {
        int MotorFullScaleFrequencyHz { get; set; }
        int IQFullScaleCurrent { get; set; }
        int ADCFullScaleCurrent { get; set; }
        int IQFullScaleVoltage { get; set; }
        int ADCFullScaleVoltage { get; set; }
        int IQFullScaleDcCurrent { get; set; }
        int ADCFullScaleDcCurrent { get; set; }
    }
}

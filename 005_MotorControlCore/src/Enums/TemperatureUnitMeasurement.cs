/*
 * Temperature unit choice: Celsius is 0 and Fahrenheit is 1.
 */
namespace MotorControl.Core.Enums
{
    public enum TemperatureUnitMeasurement
    {
        Celsius,
        Fahrenheit
    }
}

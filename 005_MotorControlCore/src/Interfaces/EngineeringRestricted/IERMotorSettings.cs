/*
 * Ten motor model and PWM parameters, all ints. Every one has a property of the same name in
 * IModBusRegisters, including PMWSwFreqSetPoint.
 */
using MotorControl.Core.Enums;
using System.ComponentModel.DataAnnotations;

namespace MotorControl.Core.Interfaces.EngineeringRestricted
{
    public interface IERMotorSettings
    {
        int PMWSwFreqSetPoint { get; set; }
        int SVPWMAngle { get; set; }
        int MotorROHM { get; set; }
        int MotorLq { get; set; }
        int MotorRatedFlux { get; set; }
        int MotorPolePairs { get; set; }
        int MotorRatedVoltage { get; set; }
        int RatedSpeed { get; set; }
        int MotorRatedCurrent { get; set; }
        int MotorInertia { get; set; }
    }
}

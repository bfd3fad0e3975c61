/*
 * PI gains for the speed and current loops, plus bandwidth, overmodulation, dead band and
 * PILoopDelta. All are ints with properties of the same name.
 */
namespace MotorControl.Core.Interfaces.EngineeringRestricted
{
    public interface IERPILoopSettings
    {
        int PIConstKpForSpeedLoop { get; set; }
        int PIConstKiForSpeedLoop { get; set; }
        int PIConstKpForCurrentLoop { get; set; }
        int PIConstKiForCurrentLoop { get; set; }
        int PiBandwidth { get; set; }
        int SetOverModulation { get; set; }
        int DeadBandns { get; set; }
        int PILoopDelta { get; set; }
    }
}

namespace MotorControl.Core.Enums
{
    /// <summary>
    /// Index into Globals.MbMonStops: what the drive does when the Modbus monitor times out.
    /// </summary>
    public enum MbMonStop
    {
        FailOverSpeed,
        Stop
    }
}

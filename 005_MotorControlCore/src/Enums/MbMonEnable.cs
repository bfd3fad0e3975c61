namespace MotorControl.Core.Enums
{
    /// <summary>
    /// Index into Globals.Enables for the Modbus monitor.
    /// </summary>
    public enum MbMonEnable
    {
        Disable,
        Enable
    }
}

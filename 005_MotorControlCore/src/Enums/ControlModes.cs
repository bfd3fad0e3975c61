namespace MotorControl.Core.Enums
{
    /// <summary>
    /// Compared with the int control mode and input source registers. Local is index 0 of both
    /// Globals.ControlModes (sources as configured) and the input source lists ("ModBus").
    /// </summary>
    public static class ControlModes
    {
        public const int Local = 0;
    }
}

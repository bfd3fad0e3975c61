namespace MotorControl.Core.Enums
{
    /// <summary>
    /// Values select which processor's firmware a reprogramming pass targets; None means no target
    /// is chosen.
    /// </summary>
    public enum ReprogTask
    {
        None,
        Kern,
        INV,
        CIM,
        FSF,
        AFE,

        // Stage names of the firmware update child: kernel, inverter and CIM images.
        Update = Kern,
        Verify = INV,
        Upload = CIM
    }
}

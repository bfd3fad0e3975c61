namespace MotorControl.Core.Enums
{
    /// <summary>
    /// This list mixes transport kinds with serial and Modbus setting names.
    /// </summary>
    public enum Protocol
    {
        TCP,
        Serial,
        BaudRate,
        Parity,
        StopBits,
        UnitIdentifier
    }
}

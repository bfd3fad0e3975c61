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
        UnitIdentifier,
        Null,

        // Other names the callers use for the members above; declared after them so that
        // ToString() still gives the original name.
        ETH = TCP,
        Tcp = TCP,
        RTU = Serial,
        ModBus = Serial,
        SerialBaudRate = BaudRate,
        SerialParity = Parity
    }
}

namespace MotorControl.Core.Enums
{
    /// <summary>
    /// Connecting and Disconnecting are the in-between states while the link changes.
    /// </summary>
    public enum ConnectionStatus
    {
        Connected,
        Connecting,
        Disconnecting,
        Disconnected
    }
}

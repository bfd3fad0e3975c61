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
        Disconnected,
        ConnectFailed,

        // The start state, so that the first connect press moves on to Connecting.
        Default = Disconnected
    }
}

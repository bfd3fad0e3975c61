namespace MotorControl.Core.Enums
{
    /// <summary>
    /// Tracks whether a read is in progress.
    /// </summary>
    public enum ReadStatus
    {
        ReadReady,
        Reading,
        Undefined,

        // Aliases of ReadReady: the start state, and the states sent once a read is over.
        Default = ReadReady,
        NotReading = ReadReady,
        Read = ReadReady
    }
}

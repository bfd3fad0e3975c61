namespace MotorControl.Core.Enums
{
    /// <summary>
    /// Tracks whether a read is in progress.
    /// </summary>
    public enum ReadStatus
    {
        ReadReady,
        Reading
    }
}

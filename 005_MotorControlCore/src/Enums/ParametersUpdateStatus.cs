namespace MotorControl.Core.Enums
{
    /// <summary>
    /// Compared with the int parameters update register; 0 means the update succeeded.
    /// </summary>
    public static class ParametersUpdateStatus
    {
        public const int Success = 0;
    }
}

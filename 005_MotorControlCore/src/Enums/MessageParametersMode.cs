namespace MotorControl.Core.Enums
{
   /// <summary>
   /// Selects which action a parameter message carries out.
   /// </summary>
   public enum MessageParametersMode
    {
        Get,
        Set,
        Reset,
        Validate,
        RevalidateInputs,
        Default
    }
}

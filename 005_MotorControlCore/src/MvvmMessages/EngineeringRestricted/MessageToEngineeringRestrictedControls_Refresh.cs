namespace MotorControl.Core.MvvmMessages.EngineeringRestricted
{
    /// <summary>
    /// The message to the engineering restricted control
    /// </summary>
    public class MessageToEngineeringRestrictedControls_Refresh
    {
    }
}

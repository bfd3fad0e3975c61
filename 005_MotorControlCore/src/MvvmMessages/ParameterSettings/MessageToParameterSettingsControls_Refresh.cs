namespace MotorControl.Core.MvvmMessages.ParameterSettings
{
    /// <summary>
    /// The message to the parameter settings control, to tell that we want it to reupdate data in UI
    /// </summary>
    public class MessageToParameterSettingsControls_Refresh
    {
    }
}

namespace MotorControl.Core.MvvmMessages.MainWindow
{
    /// <summary>
    /// The message to clear the faults and warnings
    /// </summary>
    public class MessageToMainWindow_ClearFaultsAndWarnings
    {
    }
}

namespace MotorControl.Core.MvvmMessages.MainWindow
{
    /// <summary>
    /// Message to the main window to refresh the UI, e.g. close a tabbed window 
    /// </summary>
    public class MessageToMainWindow_BackToApplication
    {
    }
}

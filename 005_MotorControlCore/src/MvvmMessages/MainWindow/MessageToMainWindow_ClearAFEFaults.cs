/*
 * No data travels with this message; its type is the whole content.
 */
namespace MotorControl.Core.MvvmMessages.MainWindow
{
    public class MessageToMainWindow_ClearAFEFaults
    {
    }
}

/*
 * Empty message type that carries no data, so only its type matters.
 */
namespace MotorControl.Core.MvvmMessages.MainWindow
{
    public class MessageToMainWindow_AFEEnableDisable
    {
    }
}

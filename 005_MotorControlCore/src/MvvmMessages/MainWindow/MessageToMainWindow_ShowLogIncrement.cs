/*
 * Empty message with nothing to read, so only its type counts.
 */
namespace MotorControl.Core.MvvmMessages.MainWindow
{
    public class MessageToMainWindow_ShowLogIncrement
    {
    }
}

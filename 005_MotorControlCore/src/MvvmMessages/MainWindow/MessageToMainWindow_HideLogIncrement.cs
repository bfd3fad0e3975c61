/*
 * Carries no fields, so a receiver can react only to its arrival.
 */
namespace MotorControl.Core.MvvmMessages.MainWindow
{
    public class MessageToMainWindow_HideLogIncrement
    {
    }
}

/*
 * Has no members; sending it conveys nothing beyond its type.
 */
namespace MotorControl.Core.MvvmMessages.MainWindow
{
    public class MessageToMainWindow_ClearCIMFanWarnings
    {
    }
}

/*
 * Empty type whose sole meaning is its own type name.
 */
namespace MotorControl.Core.MvvmMessages.MainWindow
{
    public class MessageToMainWindow_ModbusOverride
    {
    }
}

/*
 * Empty message type that carries no data, so only its type matters.
 */
namespace MotorControl.Core.MvvmMessages.Tabs
{
    public class MessageToFirmwareUpdateControl_ShowCIM
    {
    }
}

/*
 * Empty message with nothing to read, so only its type counts.
 */
namespace MotorControl.Core.MvvmMessages.Tabs
{
    public class MessageToFirmwareUpdateControl_ShowConfigureConnection
    {
    }
}

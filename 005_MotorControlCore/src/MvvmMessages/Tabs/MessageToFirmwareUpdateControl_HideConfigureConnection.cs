/*
 * Empty type whose sole meaning is its own type name.
 */
namespace MotorControl.Core.MvvmMessages.Tabs
{
    public class MessageToFirmwareUpdateControl_HideConfigureConnection
    {
    }
}

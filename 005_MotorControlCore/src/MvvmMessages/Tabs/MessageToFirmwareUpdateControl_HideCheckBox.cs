/*
 * No data travels with this message; its type is the whole content.
 */
namespace MotorControl.Core.MvvmMessages.Tabs
{
    public class MessageToFirmwareUpdateControl_HideCheckBox
    {
    }
}

/*
 * Has no members; sending it conveys nothing beyond its type.
 */
namespace MotorControl.Core.MvvmMessages.Tabs
{
    public class MessageToFirmwareUpdateControl_DisableFSFCompare
    {
    }
}

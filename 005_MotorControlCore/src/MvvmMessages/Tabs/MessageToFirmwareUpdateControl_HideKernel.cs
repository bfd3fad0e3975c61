/*
 * Has no members, so sending it conveys nothing beyond its type.
 */
namespace MotorControl.Core.MvvmMessages.Tabs
{

    public class MessageToFirmwareUpdateControl_HideKernel
    {
    }
}

/*
 * Carries no fields, so a receiver can react only to its arrival.
 */
namespace MotorControl.Core.MvvmMessages.Tabs
{
    public class MessageToFirmwareUpdateControl_HideCIM
    {
    }
}

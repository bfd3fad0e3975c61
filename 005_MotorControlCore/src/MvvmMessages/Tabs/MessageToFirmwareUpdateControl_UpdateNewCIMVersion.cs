/*
 * Carries one new version string, which stays null unless the sender sets it.
 */
namespace MotorControl.Core.MvvmMessages.Tabs
{
    public class MessageToFirmwareUpdateControl_UpdateNewCIMVersion
    {
        public string NewCIMVersion { get; set; }
    }
}

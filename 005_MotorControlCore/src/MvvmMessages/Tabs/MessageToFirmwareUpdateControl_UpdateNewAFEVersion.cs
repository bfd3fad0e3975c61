/*
 * Carries one new version string, which stays null unless the sender sets it.
 */
namespace MotorControl.Core.MvvmMessages.Tabs
{
    public class MessageToFirmwareUpdateControl_UpdateNewAFEVersion
    {
        public string NewAFEVersion { get; set; }
    }
}

/*
 * Message carrying version strings, motor model, type, FSFRev and serial number as text, plus two
 * flags. Each string stays null and each flag false unless the sender sets them.
 */
namespace MotorControl.Core.MvvmMessages.Tabs
{
    public class MessageToFirmwareUpdateControl_ShowVersions
    {
        public string CIMVersion { get; set; }

        public string INVVersion { get; set; }

        public string AFEVersion { get; set; }

        public string MotorModel { get; set; }

        public string MotorType { get; set; }

        public string FSFRev { get; set; }

        public string SerialNumber { get; set; }

        public bool Gen4Firmware { get; set; }

        public bool AFEFirmware { get; set; }
    }
}

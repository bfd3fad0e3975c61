namespace MotorControl.Core.MvvmMessages.Tabs
{
    /// <summary>
    /// Message to the firmware update control to apply new connection settings
    /// </summary>
    public class MessageToFirmwareUpdateControl_ApplyFWConnectionSettings
    {
        public string Ip { get; set; }

        public string ComPort { get; set; }

        public string BaudRate { get; set; }

        public string Parity { get; set; }

        public string StopBits { get; set; }

        public string UnitIdentifier { get; set; }
    }
}

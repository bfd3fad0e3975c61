namespace MotorControl.Core.MvvmMessages.Tabs
{
    /// <summary>
    /// Message to the firmware update control to apply connection settings for a range of unit identifiers
    /// </summary>
    public class MessageToFirmwareUpdateControl_ApplyFWMultiConnectionSettings
    {
        public string Ip { get; set; }

        public string ComPort { get; set; }

        public string BaudRate { get; set; }

        public string Parity { get; set; }

        public string StopBits { get; set; }

        public string UnitIdentifierStart { get; set; }

        public string UnitIdentifierStop { get; set; }
    }
}

namespace MotorControl.Core.MvvmMessages.MainWindow
{
    /// <summary>
    /// Message to the main window to apply new TCP or serial connection settings
    /// </summary>
    public class MessageToMainWindow_ApplyConnectionSettings
    {
        public string Ip { get; set; }

        public string ComPort { get; set; }

        public string BaudRate { get; set; }

        public string Parity { get; set; }

        public string StopBits { get; set; }

        public string UnitIdentifier { get; set; }
    }
}

namespace MotorControl.Core.MvvmMessages.MotorConnection.MotorConnectionPopupMessages
{
    /// <summary>
    /// Message to the motor connection pop up serial config control
    /// </summary>
    public class MessageToMotorConnectionSerialConfigControl
    {
        public string ComPort { get; set; }

        public string BaudRate { get; set; }

        public string Parity { get; set; }

        public string StopBits { get; set; }

        public string UnitIdentifier { get; set; }
    }
}

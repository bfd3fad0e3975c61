using MotorControl.Core.Enums;

namespace MotorControl.Core.MvvmMessages.MotorConnection
{
    /// <summary>
    /// Message to the motor connection control, when the connection state changed
    /// </summary>
    public class MessageToMotorConnectionControl
    {
        public ConnectionStatus IsMotorConnected { get; set; }

        public Protocol Protocol { get; set; }

        public string Address { get; set; }

        public string SlaveAddress { get; set; }

        public string BaudRate { get; set; }

        public string Parity { get; set; }

        public string StopBits { get; set; }
    }
}

/*
 * Pushes connection status, read status and checked state to the motor connection control over the
 * shared messenger, and each method returns this for chaining.
 */
using MotorControl.Core.Enums;
using MotorControl.Core.MvvmMessages.MotorConnection;
using GalaSoft.MvvmLight.Messaging;

namespace MotorControl.Infrastructure.MvvmMessenger.SendTo.MotorConnection
{
    public class MotorConnectionMessages : MessageTo
    {
        public MotorConnectionMessages UpdateConnectionState(ConnectionStatus isConnected, Protocol protocol = Protocol.Null, string address = null, string slaveAddress = null, string baudRate = null, string parity = null, string stopbits = null)
        {
            // Only isConnected is required. Calling UpdateConnectionState(status) alone sends
            // Protocol.Null and null for address, slave address, baud rate, parity and stop bits,
            // so receivers must handle missing details.
            Messenger.Default.Send(new MessageToMotorConnectionControl()
            {
                IsMotorConnected = isConnected,
                Protocol = protocol,
                Address = address,
                SlaveAddress = slaveAddress,
                BaudRate = baudRate,
                Parity = parity,
                StopBits = stopbits
            });
            return this;
        }

        public MotorConnectionMessages UpdateReadStatus(ReadStatus readStatus)
        {
            Messenger.Default.Send(new MessageToMotorConnectionControl_UpdateReadStatus
            {
                ReadStatus = readStatus
            });
            return this;
        }

        public MotorConnectionMessages UpdateCheckedStatus(bool checkedStatus)
        {
            // Works like MainWindowMessages.ChangeCheckedStatus but uses this control's own
            // message type.
            Messenger.Default.Send(new MessageToMotorConnectionControl_UpdateCheckedStatus
            {
                CheckedStatus = checkedStatus
            });
            return this;
        }
    }
}

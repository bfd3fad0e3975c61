/*
 * Sends serial port settings to the serial configuration popup control through the shared
 * messenger, returning this for chaining.
 */
using GalaSoft.MvvmLight.Messaging;
using MotorControl.Core.MvvmMessages.MotorConnection.MotorConnectionPopupMessages;

namespace MotorControl.Infrastructure.MvvmMessenger.SendTo.MotorConnection.MotorConnectionPopupMessages
{
    public class MotorConnectionSerialMessages : MessageTo
    {
        public MotorConnectionSerialMessages UpdateComPort(string comPort, string baudRate, string parity, string stopbits, string unit_identifier)
        {
            // All five values are forwarded as raw strings, with unit_identifier filling
            // UnitIdentifier, and nothing is parsed or checked here.
            Messenger.Default.Send(new  MessageToMotorConnectionSerialConfigControl
            {
                ComPort = comPort,
                BaudRate = baudRate,
                Parity = parity,
                StopBits = stopbits,
                UnitIdentifier = unit_identifier
            });
            return this;
        }
    }
}

/*
 * Sends an IP address string to the TCP configuration popup control through the shared messenger.
 */
using GalaSoft.MvvmLight.Messaging;
using MotorControl.Core.MvvmMessages.MotorConnection.MotorConnectionPopupMessages;

namespace MotorControl.Infrastructure.MvvmMessenger.SendTo.MotorConnection.MotorConnectionPopupMessages
{
    public class MotorConnectionTCPMessages : MessageTo
    {
        public MotorConnectionTCPMessages UpdateIp(string ip)
        {
            // The address goes out unparsed and unvalidated, and a null ip is sent as null.
            Messenger.Default.Send(new MessageToMotorConnectionTCPConfigControl
            {
                Ip = ip,
            });
            return this;
        }
    }
}

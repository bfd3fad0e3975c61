/*
 * Sends the connection flag and an optional firmware version to the status bar; a caller that
 * omits the version sends it as null.
 */
using GalaSoft.MvvmLight.Messaging;
using MotorControl.Core.MvvmMessages.StatusBar;

namespace MotorControl.Infrastructure.MvvmMessenger.SendTo.StatusBar
{
    public class StatusBarMessages : MessageTo
    {
        public StatusBarMessages UpdateData(bool isConnected, string firmwareVersion = null)
        {
            Messenger.Default.Send(new MessageToStatusBar()
            {
                FirmwareVersion = firmwareVersion,
                IsConnected = isConnected
            });
            return this;
        }
    }
}

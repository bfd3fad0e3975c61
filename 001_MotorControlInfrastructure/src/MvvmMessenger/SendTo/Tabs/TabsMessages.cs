/*
 * Sends connection state, a checked status and a deselect request to the tabs control through the
 * default messenger, using one message type per method, and each method returns this for chaining.
 */
using GalaSoft.MvvmLight.Messaging;
using MotorControl.Core.Enums;
using MotorControl.Core.MvvmMessages.Tabs;

namespace MotorControl.Infrastructure.MvvmMessenger.SendTo.Tabs
{
    public class TabsMessages : MessageTo
    {
        /// <summary>
        /// The connection flag, the protocol and the AFE_Hardware flag are sent together in one
        /// message, so the recipient receives them as a single update.
        /// </summary>
        public TabsMessages UpdateConnectionState(bool _connected, Protocol _protocol, bool AFE_Hardware)
        {
            Messenger.Default.Send(new MessageToTabsControl_UpdateConnectionState
            {
                Connected = _connected,
                protocol = _protocol, 
                AFE_Hardware = AFE_Hardware
            });
            return this;
        }

        public TabsMessages UpdateCheckedStatus(bool checkedStatus)
        {
            Messenger.Default.Send(new MessageToTabsControl_UpdateCheckedStatus()
            {
                CheckedStatus = checkedStatus
            });
            return this;
        }

        public TabsMessages Deselect()
        {
            Messenger.Default.Send(new MessageToTabsControl_Deselect());
            return this;
        }
    }
}

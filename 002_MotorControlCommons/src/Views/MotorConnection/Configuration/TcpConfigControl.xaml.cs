/*
 * Hosts the TCP settings dialog and forwards the IP string from each
 * MessageToMotorConnectionTCPConfigControl to its resource view model, which loads it into the
 * address editor and keeps it for Cancel.
 */
using MotorControl.Core.MvvmMessages.MotorConnection.MotorConnectionPopupMessages;
using System.Windows.Controls;

namespace MotorControl.Commons.Views.MotorConnection.Configuration
{
    public partial class TcpConfigControl : UserControl
    {
        public TcpConfigControl()
        {
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<MessageToMotorConnectionTCPConfigControl>(this, message =>
                {
                    ViewModel.UpdateIp(message.Ip);
                }, false);

            InitializeComponent();
        }

        private TcpConfigControlViewModel ViewModel => (TcpConfigControlViewModel)Resources["ViewModel"];
    }
}

/*
 * Hosts the serial settings dialog and hands the COM port name from each
 * MessageToMotorConnectionSerialConfigControl to its resource view model, which selects that port
 * only if it is already listed.
 */
using MotorControl.Core.MvvmMessages.MotorConnection.MotorConnectionPopupMessages;
using System.Windows.Controls;

namespace MotorControl.Commons.Views.MotorConnection.Configuration
{
    public partial class SerialConfigControl : UserControl
    {
        public SerialConfigControl()
        {
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<MessageToMotorConnectionSerialConfigControl>(this, message =>
                {
                    ViewModel.UpdateComPort(message.ComPort);
                }, false);

            InitializeComponent();
        }

        private SerialConfigControlViewModel ViewModel => (SerialConfigControlViewModel)Resources["ViewModel"];
    }
}

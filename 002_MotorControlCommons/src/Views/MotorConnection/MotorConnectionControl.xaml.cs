/*
 * Swaps the connection panel between a protocol picker and a per-link view, driven by MVVM Light
 * messages and by the two continuous-read check boxes. MessageHandler passes each connection
 * update to the view model held in the control's resources. It then shows the IP fields and TCP
 * check box for ETH, or the port, baud and parity fields and serial check box for RTU; any status
 * other than Connected restores the start-up layout. Every Show/Hide helper marshals itself
 * through Dispatcher.Invoke, so it can be called from the messenger's sending thread.
 */
#region Using Directives

using MotorControl.Commons.ViewModels.MotorConnection;
using MotorControl.Core.Enums;
using MotorControl.Core.MvvmMessages.MotorConnection;
using MotorControl.Infrastructure.MvvmMessenger;
using System.Windows;
using System.Windows.Controls;

#endregion

namespace MotorControl.Commons.Views.MotorConnection
{
    /// <summary>
    /// Interaction logic for MotorConnectionControl.xaml
    /// </summary>
    public partial class MotorConnectionControl : UserControl
    {
        public MotorConnectionControl()
        {
            // Registered on the default messenger with keepTargetAlive false, so the messenger
            // holds this control only weakly; the two registrations below follow the same rule.
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<MessageToMotorConnectionControl>(this, MessageHandler, false);
            InitializeComponent();

            // Start-up layout: only the protocol picker is visible. MessageHandler repeats this
            // same set of calls whenever the status is not Connected.
            HideCheckBoxTCP();
            HideIPAddress();
            HideCheckBoxSerial();
            HideBaudParityPort();
            HideReadRegistersButton();
            ShowConnectionProtocol();

            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<MessageToMotorConnectionControl_UpdateReadStatus>(this, UpdateReadStatus, false);
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<MessageToMotorConnectionControl_UpdateCheckedStatus>(this, Uncheck, false);

        }
        /// <summary>
        /// Nothing in the message is used; every arrival simply resets the view model to
        /// NotReading.
        /// </summary>
        public void UpdateReadStatus(MessageToMotorConnectionControl_UpdateReadStatus message)
        {
            ViewModel.UpdateReadStatus(ReadStatus.NotReading);
        }
        /// <summary>
        /// Only the view model's flag is cleared; the check boxes keep whatever IsChecked value
        /// they had.
        /// </summary>
        public void Uncheck(MessageToMotorConnectionControl_UpdateCheckedStatus message)
        {
            ViewModel.UpdateCheckedStatus(false);
        }

        private Messages _messages = new Messages();
        private void MessageHandler(MessageToMotorConnectionControl message)
        {
            // The view model is updated first, for every status, so its bindings carry the new
            // address, slave address, baud rate and parity before the layout changes.
            ViewModel.UpdateConnectionState(message.IsMotorConnected, message.Protocol, message.Address, message.SlaveAddress, message.BaudRate, message.Parity);
            if(message.IsMotorConnected == ConnectionStatus.Connected)
            {
                HideConnectionProtocol();
                if(message.Protocol == Protocol.ETH)
                {
                    ShowIPAddress();
                    ShowCheckBoxTCP();
                    // IsChecked must be read on the UI thread. A box left ticked from an earlier
                    // ETH session keeps continuous read on and the read button hidden; otherwise
                    // the button comes back.
                    Dispatcher.Invoke(() => {
                        if (this.continousReadCBTCP.IsChecked == true)
                        {
                            HideReadRegistersButton();
                            ViewModel.UpdateCheckedStatus(true);
                        }
                        else
                        {
                            ShowReadRegistersButton();
                            ViewModel.UpdateCheckedStatus(false);
                        }

                    });
                }else if(message.Protocol == Protocol.RTU)
                {
                    ShowBaudParityPort();
                    ShowCheckBoxSerial();
                    HideReadRegistersButton();
                    // For RTU, continuous read is always switched on. Setting IsChecked raises
                    // Checked only if the box was unticked, so HandleCheckSerial then also runs
                    // and sends ShowLogIncrement; if the box was already ticked, no message is
                    // sent.
                    Dispatcher.Invoke(() =>
                    {
                        ViewModel.UpdateCheckedStatus(true);
                        continousReadCBSerial.IsChecked = true;
                    });
                }
                HideConnectionProtocol();
            }
            else
            {
                // For Disconnected or any other status, every link-specific field and both check
                // boxes are collapsed and the picker returns.
                HideIPAddress();
                HideBaudParityPort();
                HideReadRegistersButton();
                HideCheckBoxTCP();
                HideCheckBoxSerial();
                ShowConnectionProtocol();
            }
        }

        /// <summary>
        /// Resolves the object declared as the "ViewModel" resource in the XAML. The Grid uses that
        /// same object as its DataContext, so changes made through this property reach the
        /// bindings.
        /// </summary>
        private MotorConnectionViewModel ViewModel
        {
            get => (MotorConnectionViewModel)Resources["ViewModel"];
        }

        /// <summary>
        /// Continuous read and the manual Read Registers button are mutually exclusive: ticking
        /// hides the button and asks the main window to show its log increment. The serial pair
        /// below behaves identically.
        /// </summary>
        public void HandleCheckTCP(object sender, RoutedEventArgs e)
        {
            ViewModel.UpdateCheckedStatus(true);
            HideReadRegistersButton();
            _messages.To.MainWindow.ShowLogIncrement();
        }

        public void HandleUncheckedTCP(object sender, RoutedEventArgs e)
        {
            ViewModel.UpdateCheckedStatus(false);
            ShowReadRegistersButton();
            _messages.To.MainWindow.HideLogIncrement();
        }

        public void HandleCheckSerial(object sender, RoutedEventArgs e)
        {
            ViewModel.UpdateCheckedStatus(true);
            HideReadRegistersButton();
            _messages.To.MainWindow.ShowLogIncrement();
        }

        public void HandleUncheckedSerial(object sender, RoutedEventArgs e)
        {
            ViewModel.UpdateCheckedStatus(false);
            ShowReadRegistersButton();
            _messages.To.MainWindow.HideLogIncrement();

        }
        /// <summary>
        /// Collapses the picker's row and gives the address row star height; the IP fields and the
        /// port/slave fields share that row.
        /// </summary>
        public void HideConnectionProtocol()
        {
            Dispatcher.Invoke(() => {
                connectionProtocolSettings.Visibility = Visibility.Collapsed;
                connectionProtocolSettingsRow.Height = new GridLength(0);
                addrRow.Height = new GridLength(1, GridUnitType.Star);
            });

        }
        /// <summary>
        /// Besides restoring the picker's row, this zeroes the address and baud/parity rows, so
        /// only the picker takes space.
        /// </summary>
        public void ShowConnectionProtocol()
        {
            Dispatcher.Invoke(() => {
                connectionProtocolSettings.Visibility = Visibility.Visible;
                connectionProtocolSettingsRow.Height = new GridLength(1, GridUnitType.Star);
                addrRow.Height = new GridLength(00);
                baudParityRow.Height = new GridLength(0);
            });

        }

        public void HideCheckBoxTCP()
        {
            Dispatcher.Invoke(() => {
                this.continousReadCBTCP.Visibility = Visibility.Collapsed;
            });
        }
        public void ShowCheckBoxTCP()
        {
            Dispatcher.Invoke(() => {
                this.continousReadCBTCP.Visibility = Visibility.Visible;

            });
        }

        public void HideCheckBoxSerial()
        {
            Dispatcher.Invoke(() => {
                this.continousReadCBSerial.Visibility = Visibility.Collapsed;
            });
        }
        public void ShowCheckBoxSerial()
        {
            Dispatcher.Invoke(() => {
                this.continousReadCBSerial.Visibility = Visibility.Visible;
            });
        }

        public void HideIPAddress()
        {
            Dispatcher.Invoke(() => {
                this.iPAddrStack.Visibility = Visibility.Collapsed;
                this.iPAddr.Visibility = Visibility.Collapsed;
                this.Addr.Visibility = Visibility.Collapsed;
            });
        }
        public void ShowIPAddress()
        {
            Dispatcher.Invoke(() => {
                this.iPAddrStack.Visibility = Visibility.Visible;
                this.iPAddr.Visibility = Visibility.Visible;
                this.Addr.Visibility = Visibility.Visible;

            });

        }
        /// <summary>
        /// Hidden alone would keep the button's space, so the row height is also set to zero.
        /// </summary>
        public void HideReadRegistersButton()
        {
            Dispatcher.Invoke(() => {
                this.ReadCommandButtonRow.Height = new GridLength(0);
                this.ReadCommandButton.Visibility = Visibility.Hidden;
            });
        }

        public void ShowReadRegistersButton()
        {
            Dispatcher.Invoke(() => {
                this.ReadCommandButtonRow.Height = new GridLength(1, GridUnitType.Star); ;
                this.ReadCommandButton.Visibility = Visibility.Visible;
            });
        }
        public void HideBaudParityPort()
        {
            Dispatcher.Invoke(() => {
                this.portSlaveAddr.Visibility = Visibility.Collapsed;
                this.baudRateParity.Visibility = Visibility.Collapsed;
            });
        }
        public void ShowBaudParityPort()
        {
            Dispatcher.Invoke(() => {
                this.portSlaveAddr.Visibility = Visibility.Visible;
                this.baudRateParity.Visibility = Visibility.Visible;
                baudParityRow.Height = new GridLength(1, GridUnitType.Star);

            });
        }
    }
}

/*
 * Holds the state shown on the motor connection tile: connection status, read status, a checked
 * flag, the protocol and the link details. Its commands forward requests to the main window
 * through `Messages`. The connect command advances the status and asks the main window to change
 * the connection for the selected protocol. The read command marks reading and tells the main
 * window to start. The config command opens a protocol-specific settings control in the
 * "RootDialog" dialog host. `UpdateConnectionState`, `UpdateReadStatus` and `UpdateCheckedStatus`
 * are public entry points that set the tile's state from outside.
 */
using MaterialDesignThemes.Wpf;
using MotorControl.Commons.Shared;
using MotorControl.Commons.Views.MotorConnection.Configuration;
using MotorControl.Core.Commanding.RelayCommand;
using MotorControl.Core.Enums;
using MotorControl.Core.Extensions;
using MotorControl.Infrastructure.MvvmMessenger;
using System.Threading.Tasks;
using System.Windows.Controls;

namespace MotorControl.Commons.ViewModels.MotorConnection
{
    public class MotorConnectionViewModel : BaseViewModel
    {
        private ConnectionStatus _status;
        private ReadStatus _readStatus;
        private bool _checkedStatus;
        private Messages _messages;

        private bool _isOpenPopup = true;

        private Protocol _selectedProtocol;
        private string _tileTitle;
        private string _address;
        private string _slaveAddress;
        private string _baudRate;
        private string _parity;
        /// <summary>
        /// Both config controls are created once in the constructor, and the same instance is shown
        /// on every config opening.
        /// </summary>
        private readonly UserControl _tcpConfigControl;
        private readonly UserControl _serialConfigControl;

        public MotorConnectionViewModel()
        {
            _status = ConnectionStatus.Default;
            _readStatus = ReadStatus.Default;
            _checkedStatus = false;
            _messages = new Messages();

            ConnectCommand = new RelayCommand(ConnectCommandHandler);
            ConfigCommand = new RelayCommandAsync(ConfigCommandHandler);
            ReadCommand = new RelayCommand(ReadCommandHandler);

            _tcpConfigControl = new TcpConfigControl();
            _serialConfigControl = new SerialConfigControl();


        }

        private async System.Threading.Tasks.Task ConfigCommandHandler()
        {
            // `Serial` selects the serial control and any other protocol selects the TCP one. The
            // call needs a `DialogHost` with the identifier "RootDialog" in the visual tree and
            // completes when that dialog closes.
            await DialogHost.Show(SelectedProtocol == Protocol.Serial ? _serialConfigControl : _tcpConfigControl, "RootDialog");
        }

        public RelayCommand ConnectCommand { get; }
        public RelayCommandAsync ConfigCommand { get; }
        public RelayCommand ReadCommand { get; }
        public RelayCommand BoxChecked { get; }
        public RelayCommand BoxUnchecked { get; }
   
        public ConnectionStatus Status
        {
            get => _status;
            set => SetPropertyValue(ref _status, value);
        }

        public ReadStatus ReadStatus
        {
            get => _readStatus;
            set => SetPropertyValue(ref _readStatus, value);
        }

        public bool CheckedStatus
        {
            get => _checkedStatus;
            set => SetPropertyValue(ref _checkedStatus, value);
        }

        public bool IsOpenPopup
        {
            get => _isOpenPopup;
            set => SetPropertyValue(ref _isOpenPopup, value);
        }

        public Protocol SelectedProtocol
        {
            get => _selectedProtocol;
            set => SetPropertyValue(ref _selectedProtocol, value);
        }

        public string TileTitle
        {
            get => _tileTitle;
            set => SetPropertyValue(ref _tileTitle, value);
        }

        public string Address
        {
            get => _address;
            set => SetPropertyValue(ref _address, value);
        }

        public string SlaveAddress
        {
            get => _slaveAddress;
            set => SetPropertyValue(ref _slaveAddress, value);
        }

        public string BaudRate
        {
            get => _baudRate;
            set => SetPropertyValue(ref _baudRate, value);
        }

        public string Parity
        {
            get => _parity;
            set => SetPropertyValue(ref _parity, value);
        }

        /// <summary>
        /// Only a `Connected` status copies the protocol and link details, with the tile title
        /// taken from the protocol name. Any other status clears `TileTitle` and `Address` but
        /// keeps `SelectedProtocol`, `SlaveAddress`, `BaudRate` and `Parity`. Example: after a
        /// serial connection drops, the baud rate and parity stay set and the title is empty.
        /// </summary>
        public void UpdateConnectionState(ConnectionStatus status, Protocol protocol, string address, string slaveAddress, string baudRate, string parity)
        {
            Status = status;

            if (status == ConnectionStatus.Connected)
            {
                TileTitle = protocol.ToString();
                SelectedProtocol = protocol;
                Address = address;
                SlaveAddress = slaveAddress;
                BaudRate = baudRate;
                Parity = parity;
            }
            else
            {
                TileTitle = Address = null;
            }
        }
   
        private void ConnectCommandHandler()
        {
            // `Status` is advanced locally through `MoveNext` before the request goes out.
            // `UpdateConnectionState` sets `Status` directly whenever it is called.
            Status = Status.MoveNext();
            _messages.To.MainWindow.ChangeConnectState(SelectedProtocol);
        }

        private void ReadCommandHandler()
        {          
            // The tile shows Reading before the main window is told to start reading.
            UpdateReadStatus(ReadStatus.Reading);
            _messages.To.MainWindow.SetReading(true);
        }

        public void UpdateReadStatus(ReadStatus readStatus)
        {
            ReadStatus = readStatus;
            // The change notification is raised again after the setter, so bindings are notified
            // on every call.
            OnPropertyChanged(nameof(ReadStatus));
        }

        public void UpdateCheckedStatus(bool checkedStatus)
        {
            // The flag is stored locally and then forwarded to the main window, so both hold the
            // same value.
            CheckedStatus = checkedStatus;
            _messages.To.MainWindow.ChangeCheckedStatus(CheckedStatus);
        }
    }
}

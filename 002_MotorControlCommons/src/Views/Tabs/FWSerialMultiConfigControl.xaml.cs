/*
 * Backs a popup that sets up a serial firmware update for a range of unit identifiers, from a
 * start to a stop address, together with the port, baud rate and parity. The view forwards port
 * messages to the view model found in its XAML resources. That view model selects the port if the
 * list holds it and caches it as the applied choice. Each time the combo box gets focus, the port
 * list is rebuilt from the system's serial port names. Apply caches every selection, sends all six
 * values on as strings and closes the dialog. Cancel writes the cached values back before closing.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using MotorControl.Commons.Shared;
using MotorControl.Core.MvvmMessages.MotorConnection.MotorConnectionPopupMessages;
using GalaSoft.MvvmLight.Messaging;
using System.Collections.ObjectModel;
using System.IO.Ports;
using MotorControl.Core.Commanding.RelayCommand;
using MotorControl.Core.Extensions;
using System.Windows;
using MotorControl.Core.Interfaces.SerialCommunicationSettings;
using MotorControl.Infrastructure.MvvmMessenger;
using MaterialDesignThemes.Wpf;

namespace MotorControl.Commons.Views.Tabs
{
    /// <summary>
    /// Interaction logic for FWSerialMultiConfigControl.xaml
    /// </summary>
    public partial class FWSerialMultiConfigControl : UserControl
    {

        public FWSerialMultiConfigControl()
        {
            // The view model is looked up inside the lambda at the moment a message arrives, not
            // when the registration is made.
            Messenger.Default.Register<MessageToMotorConnectionSerialConfigControl>(this, message =>
            {
                ViewModel.UpdateComPort(message.ComPort);
            });

            InitializeComponent();
        }


        private FWSerialMultiConfigControlViewModel ViewModel
        {
            get
            {
                // A missing resource key gives null, while a resource of another type makes this
                // cast throw.
                return (FWSerialMultiConfigControlViewModel)this.Resources["ViewModel"];
            }
        }

    }

    public class FWSerialMultiConfigControlViewModel : BaseViewModel, IFWSerialMultiCommunicationSettings
    {
        // The Dependency Property of this class
        public static readonly DependencyProperty UnitIdentifierStartProperty = DependencyProperty.Register("UnitIdentifierStart", typeof(int), typeof(IFWSerialCommunicationSettings));
        public static readonly DependencyProperty UnitIdentifierStopProperty = DependencyProperty.Register("UnitIdentifierStop", typeof(int), typeof(IFWSerialCommunicationSettings));


        #region Fields


        public Messages _messages;


        /// <summary>
        /// -1 stands for no selected port; CanUserApplyConfigSettings keeps Apply disabled in that
        /// state.
        /// </summary>
        public int _selectedIndexComPort = -1;
        /// <summary>
        /// These index BaudRate and Parity, so 4 selects "19200 bps" and 1 selects "Even Parity".
        /// They equal the cached defaults, so an early Cancel restores them.
        /// </summary>
        public int _selectedIndexBaudRate = 4;
        public int _selectedIndexParity = 1;
        /// <summary>
        /// Index into Globals.RTUStopBitOptions: 0 is one stop bit.
        /// </summary>
        public int _selectedIndexStopBits = 0;

        /// <summary>
        /// Start and stop both begin at 247, giving a range that covers one unit until the user
        /// widens it.
        /// </summary>
        public int _UnitIdentifierStart = 247;
        public int _UnitIdentifierStop = 247;

        /// <summary>
        /// These are the values from the last Apply, plus the port from UpdateComPort. Cancel
        /// copies them back into the properties.
        /// </summary>
        public int _cachedComPort = -1;
        public int _cachedBaudRate = 4;
        public int _cachedParity = 1;
        public int _cachedStopBits = 0;
        public int _cachedUnitIdentifierStart = 247;
        public int _cachedUnitIdentifierStop = 247;

        /// <summary>
        /// Read-only bounds for the start and stop identifiers, published through
        /// UnitIdentifierAbsoluteMin and UnitIdentifierAbsoluteMax.
        /// </summary>
        public int _UnitIdentifierAbsoluteMin = 1;
        public int _UnitIdentifierAbsoluteMax = 247;

        #endregion


        #region Public Properties

        public string[] BaudRate { get; set; } = new string[] {
                "1200 bps", "2400 bps", "4800 bps", "9600 bps", "19200 bps", "38400 bps", "57600 bps",
                    "76800 bps", "115200 bps"
            };

        public string[] Parity { get; set; } = new string[] { "No Parity", "Even Parity", "Odd Parity" };


        #endregion


        #region inits
        public FWSerialMultiConfigControlViewModel()
        {
            _messages = new Messages();

            ComPorts = new ObservableCollection<string>();
            ApplyCommand = new RelayCommand(ApplyCommandHandler, CanUserApplyConfigSettings);
            CancelCommand = new RelayCommand(CancelCommandHandler);
            ComboBoxGotFocusCommand = new RelayCommand(ComboBoxGotFocusHandler);
        }
        #endregion


        #region ICommands and Predicates


        public RelayCommand ApplyCommand { get; set; }
        public RelayCommand CancelCommand { get; set; }
        public RelayCommand ComboBoxGotFocusCommand { get; set; }
        #endregion


        #region Properties
        public int SelectedIndexComPort
        {
            get { return _selectedIndexComPort; }
            set { SetPropertyValue(ref _selectedIndexComPort, value); }
        }

        public int SelectedIndexBaudRate
        {
            get { return _selectedIndexBaudRate; }
            set { SetPropertyValue(ref _selectedIndexBaudRate, value); }
        }

        public int SelectedIndexParity
        {
            get { return _selectedIndexParity; }
            set { SetPropertyValue(ref _selectedIndexParity, value); }
        }

        public int SelectedIndexStopBits
        {
            get { return _selectedIndexStopBits; }
            set { SetPropertyValue(ref _selectedIndexStopBits, value); }
        }
        public int UnitIdentifierStart
        {
            get { return _UnitIdentifierStart; }
            set { SetPropertyValue(ref _UnitIdentifierStart, value); }
        }

        public int UnitIdentifierStop
        {
            get { return _UnitIdentifierStop; }
            set { SetPropertyValue(ref _UnitIdentifierStop, value); }
        }

        public int UnitIdentifierAbsoluteMin
        {
            get { return _UnitIdentifierAbsoluteMin; }
        }

        public int UnitIdentifierAbsoluteMax
        {
            get { return _UnitIdentifierAbsoluteMax; }
        }

        public ObservableCollection<string> ComPorts { get; set; }
        #endregion


        #region Handlers

        /// <summary>
        /// Only a port already in ComPorts is selected. Before the combo box first gets focus the
        /// list is empty, so the message leaves the selection and the cache unchanged.
        /// </summary>
        public void UpdateComPort(string comPort)
        {
            var index = ComPorts.IndexOf(comPort);

            if (index != -1)
            {
                SelectedIndexComPort = index;
                _cachedComPort = index;
            }
        }

        /// <summary>
        /// Predicate handed to ApplyCommand: Apply is enabled only while SelectedIndexComPort is 0
        /// or more.
        /// </summary>
        public bool CanUserApplyConfigSettings()
        {
            return SelectedIndexComPort > -1;
        }

        public void ApplyCommandHandler()
        {
            // ElementAtOrDefault gives null if the index is past the end of the list.
            var comPort = SelectedIndexComPort == -1 ? null :
                ComPorts.ElementAtOrDefault(SelectedIndexComPort);

            _cachedComPort = SelectedIndexComPort;
            _cachedBaudRate = SelectedIndexBaudRate;
            _cachedParity = SelectedIndexParity;
            _cachedStopBits = SelectedIndexStopBits;
            _cachedUnitIdentifierStart = UnitIdentifierStart;
            _cachedUnitIdentifierStop = UnitIdentifierStop;

            // Baud rate and parity are sent as indexes, so the default selections send "4" and "1"
            // rather than their labels. The start and stop identifiers go out as decimal text,
            // "247" each by default. The leading null fills the slot the TCP dialog uses for an
            // address.
            _messages.To.FirmwareUpdate.ApplyFWMultiConnectionSettings(
                null,
                comPort,
                $"{SelectedIndexBaudRate}",
                $"{SelectedIndexParity}",
                $"{SelectedIndexStopBits}",
                $"{UnitIdentifierStart}",
                $"{UnitIdentifierStop}");

            ClosePopup();
        }

        public void CancelCommandHandler()
        {
            // Puts back the values from the last Apply or port message, undoing any edits made
            // while the popup was open.
            SelectedIndexComPort = _cachedComPort;
            SelectedIndexBaudRate = _cachedBaudRate;
            SelectedIndexParity = _cachedParity;
            SelectedIndexStopBits = _cachedStopBits;
            UnitIdentifierStart = _cachedUnitIdentifierStart;
            UnitIdentifierStop = _cachedUnitIdentifierStop;
            _messages.To.FirmwareUpdate.RevertCheck();
            ClosePopup();
        }

        /// <summary>
        /// The selected port is kept by name across the refresh, because the list can change order
        /// or size. If nothing was selected, or the port has disappeared, IndexOf gives -1 and the
        /// selection is cleared.
        /// </summary>
        public void ComboBoxGotFocusHandler()
        {
            // get the currently selected com port in the Collection
            var comPort = ComPorts.ElementAtOrDefault(SelectedIndexComPort);
            var cachedComPort = ComPorts.ElementAtOrDefault(_cachedComPort);

            // update the content of the list
            ComPorts.ClearAndPush(SerialPort.GetPortNames());

            // select the last selected com port if it is still in the updated ComPorts Collection
            SelectedIndexComPort = ComPorts.IndexOf(comPort);
            _cachedComPort = ComPorts.IndexOf(cachedComPort);
        }

        public void ClosePopup()
        {
            // Both Apply and Cancel close the dialog registered under "RootDialog".
            DialogHost.Close("RootDialog");
        }
        #endregion
    }
}

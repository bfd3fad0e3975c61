/*
 * Backs a popup where the user picks a serial port, baud rate, parity and a single unit identifier
 * for a firmware update connection. The view listens for port messages and passes them to the view
 * model kept in its XAML resources, which selects that port and also caches it. The port list is
 * filled only when the combo box gets focus, from the system's serial port names. Apply copies the
 * current selections into the cached fields, sends them on as index strings and closes the dialog.
 * Cancel writes the cached fields back, so the popup reopens on the last applied values.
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
    /// Interaction logic for FWSerialConfigControl.xaml
    /// </summary>
    public partial class FWSerialConfigControl : UserControl
    {

        public FWSerialConfigControl()
        {
            // ViewModel is looked up inside the lambda each time a message arrives, not when the
            // registration is made.
            Messenger.Default.Register<MessageToMotorConnectionSerialConfigControl>(this, message =>
            {
                ViewModel.UpdateComPort(message.ComPort);
            });

            InitializeComponent();
        }


        public FWSerialConfigControlViewModel ViewModel
        {
            get
            {
                // A direct cast: a missing key yields null, and a resource of another type throws
                // InvalidCastException.
                return (FWSerialConfigControlViewModel)this.Resources["ViewModel"];
            }
        }

    }

    public class FWSerialConfigControlViewModel : BaseViewModel, IFWSerialCommunicationSettings
    {
        // The Dependency Property of this class
        public static readonly DependencyProperty UnitIdentifierStartProperty = DependencyProperty.Register("UnitIdentifier", typeof(int), typeof(IFWSerialCommunicationSettings));


        #region Fields


        public Messages _messages;


        /// <summary>
        /// -1 means no port is selected, and ApplyCommand stays disabled until this becomes 0 or
        /// more.
        /// </summary>
        public int _selectedIndexComPort = -1;
        /// <summary>
        /// These are indexes into BaudRate and Parity below: 4 is "19200 bps" and 1 is "Even
        /// Parity". They match the cached defaults, so Cancel before any Apply returns to them.
        /// </summary>
        public int _selectedIndexBaudRate = 4;
        public int _selectedIndexParity = 1;
        /// <summary>
        /// Index into Globals.RTUStopBitOptions: 0 is one stop bit.
        /// </summary>
        public int _selectedIndexStopBits = 0;

        public int _UnitIdentifier = 247;

        /// <summary>
        /// These hold the last applied values. ApplyCommandHandler writes them, UpdateComPort
        /// writes the port, and CancelCommandHandler reads them back.
        /// </summary>
        public int _cachedComPort = -1;
        public int _cachedBaudRate = 4;
        public int _cachedParity = 1;
        public int _cachedStopBits = 0;
        public int _cachedUnitIdentifier = 247;

        /// <summary>
        /// Bounds for the unit identifier, exposed through read-only properties; the default of 247
        /// sits at the upper bound.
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
        public FWSerialConfigControlViewModel()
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
        public int UnitIdentifier
        {
            get { return _UnitIdentifier; }
            set { SetPropertyValue(ref _UnitIdentifier, value); }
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
        /// IndexOf returns -1 when the name is not in ComPorts, which stays empty until the combo
        /// box first gets focus. In that case both the selection and the cache keep their old
        /// values.
        /// </summary>
        public void UpdateComPort(string comPort)
        {
            var index = ComPorts.IndexOf(comPort);

            if(index != -1)
            {
                SelectedIndexComPort = index;
                _cachedComPort = index;
            }
        }

        /// <summary>
        /// Can-execute predicate of ApplyCommand: it returns true only while a port is selected.
        /// </summary>
        public bool CanUserApplyConfigSettings()
        {
            return SelectedIndexComPort > -1;
        }

        public void ApplyCommandHandler()
        {
            var comPort = SelectedIndexComPort == -1 ? null :
                ComPorts.ElementAtOrDefault(SelectedIndexComPort);

            _cachedComPort = SelectedIndexComPort;
            _cachedBaudRate = SelectedIndexBaudRate;
            _cachedParity = SelectedIndexParity;
            _cachedStopBits = SelectedIndexStopBits;
            _cachedUnitIdentifier = UnitIdentifier;


            // Baud rate and parity go out as their list indexes, not their labels, so index 4
            // sends "4" rather than "19200 bps". The first argument carries the IP address in the
            // TCP dialog and is null here.
            _messages.To.FirmwareUpdate.ApplyFWConnectionSettings(
                null,
                comPort,
                $"{SelectedIndexBaudRate}",
                $"{SelectedIndexParity}",
                $"{SelectedIndexStopBits}",
                $"{UnitIdentifier}");
            
                ClosePopup();

        }

        public void CancelCommandHandler()
        {
            // Restores the values cached by the last Apply or port message, dropping every edit
            // made since.
            SelectedIndexComPort = _cachedComPort;
            SelectedIndexBaudRate = _cachedBaudRate;
            SelectedIndexParity = _cachedParity;
            SelectedIndexStopBits = _cachedStopBits;
            UnitIdentifier = _cachedUnitIdentifier;
            _messages.To.FirmwareUpdate.RevertCheck();
            ClosePopup();
        }

        /// <summary>
        /// The port is captured by name before the list changes, because its old index could point
        /// at a different port afterwards. If nothing was selected, or the port is no longer
        /// listed, the index becomes -1 and Apply is disabled.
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
            // Closes the dialog hosted under "RootDialog"; both Apply and Cancel end here.
            DialogHost.Close("RootDialog");
        }
        #endregion
    }
}

/*
 * Backs the serial settings dialog, whose combo boxes bind to the selected indexes. Apply sends
 * the chosen port name and the baud, parity and unit identifier values to the main window, and
 * both Apply and Cancel close the "RootDialog" host. The COM port list starts empty and is filled
 * from SerialPort.GetPortNames only when the port combo gains focus. Applied values are cached so
 * that Cancel can restore the port selection.
 */
using MaterialDesignThemes.Wpf;
using MotorControl.Core.Commanding.RelayCommand;
using MotorControl.Core.Extensions;
using MotorControl.Core.Interfaces.SerialCommunicationSettings;
using MotorControl.Commons.Shared;
using MotorControl.Infrastructure.MvvmMessenger;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.IO.Ports;

namespace MotorControl.Commons.Views.MotorConnection.Configuration
{
    public class SerialConfigControlViewModel : BaseViewModel, ISerialCommunicationSettings
    {
        public static readonly DependencyProperty UnitIdentifierProperty = DependencyProperty.Register(nameof(UnitIdentifier), typeof(int), typeof(ISerialCommunicationSettings));

        /// <summary>
        /// An index of -1 means no port is chosen, which keeps Apply disabled. The defaults pick
        /// index 4 ("19200 bps") and index 1 ("Even Parity") from the arrays below; 0xF7 is 247.
        /// </summary>
        private int _selectedIndexComPort = -1;
        private int _selectedIndexBaudRate = 4;
        private int _selectedIndexParity = 1;
        private int _selectedIndexStopBits = 0;
        private int _UnitIdentifier = 0xF7;
        public int _UnitIdentifierAbsoluteMin = 0x01;
        public int _UnitIdentifierAbsoluteMax = 0xF7;
        

        private int _cachedComPort = -1;
        private int _cachedBaudRate;
        private int _cachedParity;
        private int _cachedUnitIdentifier;

        private  Messages _messages;
        public  SerialConfigControlViewModel()
        {
            _messages = new Messages();
            ComPorts = new ObservableCollection<string>();
            ApplyCommand = new RelayCommand(ApplyCommandHandler, CanUserApplyConfigSettings);
            CancelCommand = new RelayCommand(CancelCommandHandler);
            ComboBoxGotFocusCommand = new RelayCommand(ComboBoxGotFocusHandler);
        }

        public RelayCommand ApplyCommand { get; set; }
        public RelayCommand CancelCommand { get; set; }
        public RelayCommand ComboBoxGotFocusCommand { get; set; }

        public int SelectedIndexComPort
        {
            get => _selectedIndexComPort;
            set => SetPropertyValue(ref _selectedIndexComPort, value);
        }

        public int SelectedIndexBaudRate
        {
            get => _selectedIndexBaudRate;
            set => SetPropertyValue(ref _selectedIndexBaudRate, value);
        }

        public int SelectedIndexParity
        {
            get => _selectedIndexParity;
            set => SetPropertyValue(ref _selectedIndexParity, value);
        }

        /// <summary>
        /// Index into Globals.RTUStopBitOptions; 0 ("One") by default.
        /// </summary>
        public int SelectedIndexStopBits
        {
            get => _selectedIndexStopBits;
            set => SetPropertyValue(ref _selectedIndexStopBits, value);
        }
        

        public int UnitIdentifier
        {
            get => _UnitIdentifier;
            set => SetPropertyValue(ref _UnitIdentifier, value);
        }
        public int UnitIdentifierAbsoluteMin
        {
            get => _UnitIdentifierAbsoluteMin;
        }
        public int UnitIdentifierAbsoluteMax
        {
            get => _UnitIdentifierAbsoluteMax;
        }

        public ObservableCollection<string> ComPorts { get; private set; }

        public string[] BaudRate { get; private set; } =
            { "1200 bps", "2400 bps", "4800 bps", "9600 bps", "19200 bps", "38400 bps", "57600 bps", "76800 bps", "115200 bps" };

        public string[] Parity { get; private set; } =
            { "No Parity", "Even Parity", "Odd Parity" };

        /// <summary>
        /// Selects the pushed port only if its name is already in ComPorts. The list stays empty
        /// until the combo first gains focus, so a push before then changes nothing. A match also
        /// becomes the Cancel target.
        /// </summary>
        public void UpdateComPort(string comPort)
        {
            int index = ComPorts.IndexOf(comPort);
            if (index != -1)
            {
                SelectedIndexComPort = index;
                _cachedComPort = index;
            }

        }

        private bool CanUserApplyConfigSettings() => SelectedIndexComPort > -1;

        private void ApplyCommandHandler()
        {
            // Baud rate, parity and stop bits are sent as their list indexes, not as the displayed
            // text. With the defaults, the call carries "4", "1", "0" and "247"; the address
            // argument is null for serial.
            var comPort = SelectedIndexComPort == -1 ? null : ComPorts.ElementAtOrDefault(SelectedIndexComPort);

            _cachedComPort = SelectedIndexComPort;
            _cachedBaudRate = SelectedIndexBaudRate;
            _cachedParity = SelectedIndexParity;
            _cachedUnitIdentifier = UnitIdentifier;

            _messages.To.MainWindow.ApplyConnectionSettings(null, comPort, SelectedIndexBaudRate.ToString(), SelectedIndexParity.ToString(), SelectedIndexStopBits.ToString(), UnitIdentifier.ToString());
            ClosePopup();
        }

        private void CancelCommandHandler()
        {
            // Restores the last applied or pushed port index before closing.
            SelectedIndexComPort = _cachedComPort;
            ClosePopup();
        }

        private void ComboBoxGotFocusHandler()
        {
            // The index is kept across the refresh, not the port name. When ports exist, the old
            // position is reselected; when none exist, the selection drops to -1 and Apply is
            // disabled.
            var index = SelectedIndexComPort;
            ComPorts.ClearAndPush(System.IO.Ports.SerialPort.GetPortNames());
            SelectedIndexComPort = ComPorts.Count > 0 ? index : -1;
        }

        private void ClosePopup()
        {
            DialogHost.Close("RootDialog");
        }
    }
}

/*
 * Backs a popup that takes an IP address for a firmware update connection. The entry itself lives
 * in an IpAddressViewModel, which also reports whether the text is valid. Messages from elsewhere
 * in the app set the address and cache it. Apply sends the address, with the serial fields left
 * null, and caches it. Cancel puts the cached address back into the entry.
 */
using System.Windows.Controls;
using MotorControl.Commons.Shared;
using MotorControl.Core.MvvmMessages.MotorConnection.MotorConnectionPopupMessages;
using GalaSoft.MvvmLight.Messaging;
using System.Collections.ObjectModel;
using System.IO.Ports;
using MotorControl.Core.Commanding.RelayCommand;
using MotorControl.Commons.Controls.Common.ViewModels;
using MotorControl.Infrastructure.MvvmMessenger;
using MaterialDesignThemes.Wpf;

namespace MotorControl.Commons.Views.Tabs
{
    /// <summary>
    /// Interaction logic for FWTcpConfigControl.xaml
    /// </summary>
    public partial class FWTcpConfigControl : UserControl
    {

        public FWTcpConfigControl()
        {
            Messenger.Default.Register<MessageToMotorConnectionTCPConfigControl>(this, message =>
            {
                // UpdateIp fills the entry and also records the address as the cached one, so a
                // later Cancel returns to it.
                ViewModel.UpdateIp(message.Ip);
            });

            InitializeComponent();
        }


        public FWTcpConfigControlViewModel ViewModel
        {
            get
            {
                return (FWTcpConfigControlViewModel)this.Resources["ViewModel"];
            }
        }


    }


    public class FWTcpConfigControlViewModel : BaseViewModel
    {
        #region Fields


        public IpAddressViewModel _ipVM;
        public Messages _messages;

        /// <summary>
        /// The last applied or received address, which stays null until one of these happens.
        /// </summary>
        public string _cachedIp;

        #endregion


        #region Inits
        public FWTcpConfigControlViewModel()
        {
            _ipVM = new IpAddressViewModel();
            _messages = new Messages();
            ComPorts = new ObservableCollection<string>();
            ApplyCommand = new RelayCommand(ApplyCommandHandler, CanUserApplyConfigSettings);
            CancelCommand = new RelayCommand(CancelCommandHandler);
        }
        #endregion


        #region ICommands and Predicates


        public RelayCommand ApplyCommand { get; set; }
        public RelayCommand CancelCommand { get; set; }
        public RelayCommand ComboBoxGotFocusCommand { get; set; }
        #endregion


        #region Properties
        public IpAddressViewModel IpAddressViewModel
        {
            get => _ipVM;
            set => SetPropertyValue(ref _ipVM, value);
        }
        public ObservableCollection<string> ComPorts { get; set; }
        #endregion


        #region Handlers


        /// <summary>
        /// The raw string is cached unchanged, whatever SetAddress makes of it.
        /// </summary>
        public void UpdateIp(string ip)
        {
            _ipVM.SetAddress(ip);
            _cachedIp = ip;
        }

        public bool CanUserApplyConfigSettings()
        {
            // Apply is enabled only while the entered address is valid.
            return _ipVM.IsValidIp;
        }

        public void ApplyCommandHandler()
        {
            // Because Apply runs only with a valid address, this normally holds AddressText;
            // GetConfigs returns null only for an invalid one.
            var configString = GetConfigs();

            _cachedIp = configString;
            // Uses the same message as the serial dialog: the address goes first and the five
            // serial fields are null.
            _messages.To.FirmwareUpdate.ApplyFWConnectionSettings(configString,null, null,null, null, null);
            ClosePopup();
        }

        public void CancelCommandHandler()
        {
            // Restores the cached address into the entry, whose value is null before any Apply or
            // IP message.
            _ipVM.SetAddressEvenEmpty(_cachedIp);
            ClosePopup();
        }

        public void ClosePopup()
        {
            DialogHost.Close("RootDialog");
        }

        /// <summary>
        /// Returns the entry's text only when it is a valid address, and null otherwise.
        /// </summary>
        public string GetConfigs()
        {
            if (!_ipVM.IsValidIp)
                return null;
            
            return _ipVM.AddressText;
        }
        #endregion

    }
}

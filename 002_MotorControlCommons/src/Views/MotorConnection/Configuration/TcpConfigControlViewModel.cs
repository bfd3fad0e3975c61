/*
 * Backs the TCP settings dialog around an IpAddressViewModel. Apply is enabled only while that
 * editor reports a valid address; it then sends the address text to the main window and closes the
 * "RootDialog" host. Cancel puts back the last applied or pushed address.
 */
using MaterialDesignThemes.Wpf;
using MotorControl.Core.Commanding.RelayCommand;
using MotorControl.Commons.Controls.Common.ViewModels;
using MotorControl.Commons.Shared;
using MotorControl.Infrastructure.MvvmMessenger;
using System.Collections.ObjectModel;

namespace MotorControl.Commons.Views.MotorConnection.Configuration
{
    public class TcpConfigControlViewModel : BaseViewModel
    {
        private IpAddressViewModel _ipVM;
        private string _cachedIp;
        private Messages _messages;
        public TcpConfigControlViewModel()
        {
            _ipVM = new IpAddressViewModel();
            _messages = new Messages();
            ComPorts = new ObservableCollection<string>();
            ApplyCommand = new RelayCommand(ApplyCommandHandler, CanUserApplyConfigSettings);
            CancelCommand = new RelayCommand(CancelCommandHandler);
        }

        public RelayCommand ApplyCommand { get; set; }
        public RelayCommand CancelCommand { get; set; }
        public RelayCommand ComboBoxGotFocusCommand { get; set; }


        public IpAddressViewModel IpAddressViewModel
        {
            get => _ipVM;
            set => SetPropertyValue(ref _ipVM, value);
        }

        public ObservableCollection<string> ComPorts { get; private set; }
        
        public void UpdateIp(string ip)
        {
            _ipVM.SetAddress(ip);
            _cachedIp = ip;
        }

        private bool CanUserApplyConfigSettings() => _ipVM.IsValidIp;

        private void ApplyCommandHandler()
        {
            var ip = GetConfigs();

            _cachedIp = ip;
            // The serial arguments are fixed: port null and the strings "4", "1", "0" and "247",
            // the same values the serial dialog sends with its defaults.
            _messages.To.MainWindow.ApplyConnectionSettings(ip, null,"4","1","0","247");
            ClosePopup();
        }

        private void CancelCommandHandler()
        {
            // _cachedIp stays null until UpdateIp or Apply sets it, so cancelling before either
            // passes null to the editor.
            _ipVM.SetAddressEvenEmpty(_cachedIp);
            ClosePopup();
        }



        private void ClosePopup()
        {
            DialogHost.Close("RootDialog");
        }
        private string GetConfigs()
        {
            // Returns null for an invalid address; otherwise returns the editor's current text.
            if (!_ipVM.IsValidIp)
                return null;

            return _ipVM.AddressText;
        }
    }
}

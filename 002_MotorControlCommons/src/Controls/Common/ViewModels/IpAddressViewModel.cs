/*
 * Backs an IPv4 address editor: the text the user types and whether it is a valid address, i.e.
 * four dot-separated parts of one to three digits, each 0-255 (e.g. "127.0.0.1").
 */
using MotorControl.Commons.Shared;
using System.Linq;

namespace MotorControl.Commons.Controls.Common.ViewModels
{
    public class IpAddressViewModel : BaseViewModel
    {
        private string _addressText = string.Empty;

        public string AddressText
        {
            get => _addressText;
            set
            {
                if (SetPropertyValue(ref _addressText, value))
                {
                    OnPropertyChanged(nameof(IsValidIp));
                }
            }
        }

        public bool IsValidIp => IsValid(AddressText);

        /// <summary>
        /// Shows the address; a null or empty one leaves the current text.
        /// </summary>
        public void SetAddress(string address)
        {
            if (!string.IsNullOrEmpty(address))
            {
                AddressText = address;
            }
        }

        /// <summary>
        /// Shows the address, clearing the text when it is null or empty.
        /// </summary>
        public void SetAddressEvenEmpty(string address)
        {
            AddressText = address ?? string.Empty;
        }

        private static bool IsValid(string text)
        {
            var parts = text?.Split('.');
            return parts != null && parts.Length == 4 && parts.All(p =>
                p.Length >= 1 && p.Length <= 3 && p.All(c => c >= '0' && c <= '9') && int.Parse(p) <= 255);
        }
    }
}

/*
 * Popup that closes the "RootDialog" DialogHost with true for Connect or false for Cancel.
 * SelectedProtocol is a plain property and raises no change notification.
 */
using System.Windows;
using System.Windows.Controls;
using MotorControl.Core.Commanding.RelayCommand;
using MotorControl.Core.Enums;
using MotorControl.Core.Globals;
using MaterialDesignThemes.Wpf;

namespace MotorControl.Commons.Popups
{
   /// <summary>
   /// Interaction logic for FirmwareConnectDialog.xaml
   /// </summary>
   public partial class FirmwareConnectDialog : UserControl
   {
      public Protocol SelectedProtocol { get; set; }

      public FirmwareConnectDialog()
      {
         ConnectCommand = new RelayCommand(ConnectCommandHandler);
         CancelCommand = new RelayCommand(CancelCommandHandler);

         InitializeComponent();
      }

      public RelayCommand ConnectCommand { get; }
      public RelayCommand CancelCommand { get; }

      private void CancelCommandHandler()
      {
         ClosePopup(false);
      }

      private void ConnectCommandHandler()
      {
         ClosePopup(true);
      }

      /// <summary>
      /// The bool is the value the DialogHost returns to whoever opened it.
      /// </summary>
      private void ClosePopup(bool result)
      {
         DialogHost.Close("RootDialog", result);
      }
   }
}

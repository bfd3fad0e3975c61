/*
 * Modal question window used by MotorControlDialog: shows the message with Yes and No, or with a
 * single OK when onlyOk is set. UserAgrees is true only when Yes (or OK) was pressed.
 */
using System.Windows;

namespace MotorControl.Commons.Popups
{
   public partial class YesNoDialog : Window
   {
      public YesNoDialog(string message, bool onlyOk)
      {
         InitializeComponent();

         messageText.Text = message;
         if (onlyOk)
         {
            noButton.Visibility = Visibility.Collapsed;
            yesButton.Content = "OK";
         }
      }

      public bool UserAgrees { get; private set; }

      private void YesClick(object sender, RoutedEventArgs e)
      {
         UserAgrees = true;
         Close();
      }

      private void NoClick(object sender, RoutedEventArgs e)
      {
         Close();
      }
   }
}

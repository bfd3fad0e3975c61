/*
 * Shows a modal YesNoDialog over the main window and returns the user's choice. The main window is
 * disabled and grayed while the dialog is open. Its original background is then restored.
 */
using MaterialDesignThemes.Wpf;
using System.Windows;
using System.Windows.Media;

namespace MotorControl.Commons.Popups
{
   public static class MotorControlDialog
   {
      public static bool Show(string message, bool onlyOk = false)
      {
         var parent = Application.Current.MainWindow;
         // The original brush is saved so it can be restored after the dialog closes.
         var parentBack = parent.Background;

         parent.IsEnabled = false;
         parent.Background = Brushes.Gray;

         // onlyOk is passed through to the dialog; the return value is whatever UserAgrees holds
         // after it closes.
         var dialog = new YesNoDialog(message, onlyOk) { Owner = parent };
         dialog.ShowDialog();

         parent.IsEnabled = true;
         parent.Background = parentBack;

         return dialog.UserAgrees;
      }
   }
}

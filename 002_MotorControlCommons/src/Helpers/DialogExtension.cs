/*
 * Asks a yes/no question in the modal MotorControlDialog on the UI thread, whatever thread calls,
 * and returns only after the answer; then runs yes or no on the calling thread.
 */
using MotorControl.Commons.Popups;
using MotorControl.Core.Helpers;
using System;

namespace MotorControl.Commons.Helpers
{
   public static class DialogExtension
   {
      public static void ShowWarning(string message, Action yes, Action no = null)
      {
         var agrees = false;
         DispatcherHelper.ExecuteOnUI(() => agrees = MotorControlDialog.Show(message));

         if (agrees)
         {
            yes();
         }
         else
         {
            no?.Invoke();
         }
      }
   }
}

using System;
using System.Windows;

namespace MotorControl.Core.Helpers
{
  public static class DispatcherHelper
  {
    /// <summary>
    /// Runs the action on the application's UI thread and waits for it; without an application
    /// dispatcher, or when already on the UI thread, it runs directly.
    /// </summary>
    public static void ExecuteOnUI(Action action)
    {
      var dispatcher = Application.Current?.Dispatcher;
      if (dispatcher == null || dispatcher.CheckAccess())
      {
        action();
        return;
      }

      dispatcher.Invoke(action);
    }
  }
}

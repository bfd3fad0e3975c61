using System;
using System.Threading.Tasks;

namespace MotorControl.Core.Helpers
{
  public static class TimeoutWatcher
  {
    /// <summary>
    /// Runs the action once on the UI thread after the given number of milliseconds; the caller
    /// is not blocked.
    /// </summary>
    public static void Start(Action action, double milliseconds)
    {
      Task.Delay(TimeSpan.FromMilliseconds(milliseconds))
        .ContinueWith(_ => DispatcherHelper.ExecuteOnUI(action));
    }
  }
}

/*
 * Drives a start/stop toggle for the motor. MoveNext refuses while a transition is in progress,
 * and otherwise moves Stopped to Starting or Started to Stopping. GetCommand turns that
 * transitional state into Start or Stop, and Get maps a running flag back to Started or Stopped.
 */
using MotorControl.Core.Enums;

namespace MotorControl.Core.Extensions
{
  public static class MotorRunStateExtension
  {
    public static bool MoveNext(
      this MotorRunStatus state,
      out MotorRunStatus nextState)
    {
      // nextState starts as the current state, so it stays unchanged on a false result and for any
      // state not listed; an unlisted state still returns true.
      nextState = state;
      switch (state)
      {
        case MotorRunStatus.Starting:
        case MotorRunStatus.Stopping:
          return false;

        case MotorRunStatus.Stopped:
          nextState = MotorRunStatus.Starting;
          break;

        case MotorRunStatus.Started:
          nextState = MotorRunStatus.Stopping;
          break;
      }

      return true;
    }

    public static MotorRunCommand GetCommand(this MotorRunStatus status)
    {
      switch(status)
      {
        case MotorRunStatus.Starting:
          return MotorRunCommand.Start;

        case MotorRunStatus.Stopping:
        // Every state other than Starting, including Stopped and Started, yields Stop.
        default:
          return MotorRunCommand.Stop;
      }
    }

    public static MotorRunStatus Get(this bool isMotorRunning)
    {
      if (isMotorRunning)
      {
        return MotorRunStatus.Started;
      }

      return MotorRunStatus.Stopped;
    }
  }
}

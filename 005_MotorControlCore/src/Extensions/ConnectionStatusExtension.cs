/*
 * Maps connection states for a connect toggle. MoveNext gives Connecting from Disconnected, and
 * Disconnecting from any other state. Update gives Connected only when the nullable flag is true;
 * both false and null give Disconnected.
 */
using MotorControl.Core.Enums;

namespace MotorControl.Core.Extensions
{
  public static class ConnectionStatusExtension
  {
    public static ConnectionStatus MoveNext(this ConnectionStatus status)
    {
      switch (status)
      {
        case ConnectionStatus.Disconnected:
          return ConnectionStatus.Connecting;

        default:
          return ConnectionStatus.Disconnecting;
      }
    }

    public static ConnectionStatus Update(this ConnectionStatus status, bool? connected)
    {
      if (connected == true)
      {
        return ConnectionStatus.Connected;
      }

      return ConnectionStatus.Disconnected;
    }
  }
}

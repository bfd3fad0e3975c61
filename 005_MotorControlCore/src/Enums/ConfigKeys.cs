/*
 * Holds the key names used to look up configuration settings; each value is the same as its
 * field's name.
 */
namespace MotorControl.Core.Enums
{
  public static class ConfigKeys
  {
    public static string IPAddress = "IPAddress";

    public static string ComPort = "ComPort";

    public static string TimerIntervalMS = "TimerIntervalMS";

    public static string MACAddress = "MACAddress";

    public static string SecondsHistory = "SecondsHistory";
  }
}

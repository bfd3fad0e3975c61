/*
 * RTU slave address as a number; baud rate, parity and stop bits as selected indices; plus
 * IOTUpdateRate.
 */
namespace MotorControl.Core.Interfaces.ParameterSettings
{
    public interface ICommunicationSettings
    {
        int RTUSlaveAddr { get; set; }
        int SelectedIndexRTUBaudRate { get; set; }
        int SelectedIndexRTUParity { get; set; }
        int SelectedIndexRTUStopBits { get; set; }
        int IOTUpdateRate { get; set; }
    }
}

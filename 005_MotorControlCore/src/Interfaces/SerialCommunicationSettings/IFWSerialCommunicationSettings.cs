/*
 * Read-write serial settings: int indexes for baud rate, parity and stop bits, plus one unit
 * identifier.
 */
namespace MotorControl.Core.Interfaces.SerialCommunicationSettings
{
    public interface IFWSerialCommunicationSettings
    {
        public int SelectedIndexBaudRate { get; set; }
        public int SelectedIndexParity { get; set; }
        public int SelectedIndexStopBits { get; set; }
        public int UnitIdentifier { get; set; }
    }
}

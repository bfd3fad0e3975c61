/*
 * Read-write serial settings: int indexes for baud rate, parity and stop bits, and a
 * UnitIdentifierStart to UnitIdentifierStop pair.
 */
namespace MotorControl.Core.Interfaces.SerialCommunicationSettings
{
    public interface IFWSerialMultiCommunicationSettings
    {
        public int SelectedIndexBaudRate { get; set; }
        public int SelectedIndexParity { get; set; }
        public int SelectedIndexStopBits { get; set; }
        public int UnitIdentifierStart { get; set; }
        public int UnitIdentifierStop { get; set; }
    }
}

/*
 * Serial link settings: baud rate, parity and stop bits as selected-index ints, plus a unit
 * identifier, exposed through ISerialCommunicationSettings.
 */
using MotorControl.Core.Interfaces.SerialCommunicationSettings;

namespace MotorControl.Core.Models
{
    public class CommunicationSettings : ISerialCommunicationSettings
    {
        public int SelectedIndexBaudRate { get; set; }
        public int SelectedIndexParity { get; set; }
        public int SelectedIndexStopBits { get; set; }
        public int UnitIdentifier { get; set; }
    }
}

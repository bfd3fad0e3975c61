/*
 * Has the same four members as IFWSerialCommunicationSettings but is a separate type, so neither
 * converts to the other.
 */
namespace MotorControl.Core.Interfaces.SerialCommunicationSettings
{
    public interface ISerialCommunicationSettings
    {
        public int SelectedIndexBaudRate { get; set; }
        public int SelectedIndexParity { get; set; }
        public int SelectedIndexStopBits { get; set; }
        public int UnitIdentifier { get; set; }
    }
}

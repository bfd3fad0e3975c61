/*
 * Adds connection control, register-level reads and writes, and change events on top of the
 * register properties. Connect takes every link setting as a string and returns a bool, and
 * LastError exposes error text. WriteAllRegisters and WriteAllERRegisters return the wrapper
 * itself, so the two calls can be chained.
 */
using MotorControl.Core.Enums;

namespace MotorControl.Core.Interfaces.ModBus
{
    public interface IModBusWrapper : IModBusRegisters
    {
        event ConnectedHandler OnConnected;
        event MotorRunningHandler OnMotorRunning;
        event MotorSpeedChangedHandler OnMotorSpeedChanged;
        event MotorDirectionChangedHandler OnMotorDirectionChanged;
        string LastError { get; }
        bool Connected { get; }
        /// <summary>
        /// new hides the inherited current_address with the same type and getter.
        /// </summary>
        new string current_address { get; }
        bool Connect(Protocol protocol, string address, string baudRate, string parity, string stopbits, string unit_identifier);
        bool Disconnect(bool force = false);
        void WriteRegister(RegisterIndex register, int value);
        ModbusStatuses readRegisterRange(RegisterIndex register, int value);
        /// <summary>
        /// Takes both the new and the original value and returns an int.
        /// </summary>
        int WriteCheckRegister(RegisterIndex register, int new_value, int original_value);
        void ResetRegisters();
        ModbusStatuses ReadAllRegisters(bool overRide);
        ModbusStatuses ReadAllChangingRegisters(bool overRide);
        IModBusWrapper WriteAllRegisters();
        IModBusWrapper WriteAllERRegisters();
        int[] readMultipleRegisters(int registerIndex, int numRead);
        void writeSingleRegister(int register, int value);
        void writeMultipleRegisters(int register, int[] values);
        void reloadFactoryDefaults();

        /// <summary>
        /// The delegates are nested in the interface, so subscribers refer to them as
        /// IModBusWrapper.ConnectedHandler and so on.
        /// </summary>
        public delegate void ConnectedHandler(bool connected);
        public delegate void MotorDirectionChangedHandler(Rotation motorDirection);
        public delegate void MotorRunningHandler(bool motorRunning);
        public delegate void MotorSpeedChangedHandler(int motorSpeed);
    }
}

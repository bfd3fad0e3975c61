/*
 * Tests ProtocolConnectionFactory, whose constructor takes the COM port, IP, baud rate, parity,
 * stop bits and unit identifier in that order. GetConnection looks up a value by Protocol key, and
 * an unknown key throws KeyNotFoundException. UpdateConnection replaces only the values that are
 * not null.
 */
using System;
using System.Collections.Generic;
using MotorControl.Core.Enums;
using MotorControl.Core.Factories;
using Xunit;

namespace MotorControl.Tests.Core
{
    public class ProtocolConnectionFactoryTests
    {
        [Fact]
        public void SettingsAreFoundUnderTheNamesTheCallersUse()
        {
            var factory = new ProtocolConnectionFactory("COM3", "127.0.0.1", "19200", "Even", "One", "1");

            // TCP gives back the IP and Serial gives back the COM port.
            Assert.Equal("127.0.0.1", factory.GetConnection(Protocol.TCP));
            Assert.Equal("COM3", factory.GetConnection(Protocol.Serial));
            Assert.Equal("19200", factory.GetConnection(Protocol.SerialBaudRate));
            Assert.Equal("Even", factory.GetConnection(Protocol.SerialParity));
            Assert.Throws<KeyNotFoundException>(() => factory.GetConnection(Protocol.Null));
        }

        [Fact]
        public void UpdateKeepsTheValuesPassedAsNull()
        {
            var factory = new ProtocolConnectionFactory("COM3", "127.0.0.1", "19200", "Even", "One", "1");

            // The nulls keep the old COM port, baud rate and stop bits, while the empty string
            // replaces the parity.
            factory.UpdateConnection(null, "10.0.0.5", null, "", null, "7");

            Assert.Equal("COM3", factory.GetConnection(Protocol.Serial));
            Assert.Equal("10.0.0.5", factory.GetConnection(Protocol.TCP));
            // BaudRate reaches the same value as SerialBaudRate above, and Parity the same value
            // as SerialParity.
            Assert.Equal("19200", factory.GetConnection(Protocol.BaudRate));
            Assert.Equal("", factory.GetConnection(Protocol.Parity));
            Assert.Equal("7", factory.GetConnection(Protocol.UnitIdentifier));
        }

        [Theory]
        [InlineData("", "127.0.0.1", "comPort")]
        [InlineData("COM3", null, "ip")]
        public void ComPortAndIpAreRequired(string comPort, string ip, string parameter)
        {
            // An empty COM port and a null IP are both rejected, and ParamName names the argument
            // at fault.
            var error = Assert.Throws<ArgumentException>(() => new ProtocolConnectionFactory(comPort, ip, "9600", "None", "One", "1"));
            Assert.Equal(parameter, error.ParamName);
        }
    }
}

/*
 * Keeps the connection settings for one device link in a dictionary keyed by Protocol: a serial
 * port name, an IP address, the serial framing values and a unit identifier, all as strings. The
 * constructor fills all six entries, GetConnection reads one of them, and UpdateConnection
 * replaces any entry for which a non-null value is passed.
 */
using System;
using System.Collections.Generic;
using MotorControl.Core.Enums;

namespace MotorControl.Core.Factories
{
    public class ProtocolConnectionFactory
    {
        private readonly IDictionary<Protocol, string> _protocolMap;

        /// <summary>
        /// Only comPort and ip are checked, and an empty or null value for either throws
        /// ArgumentException; the other four may be null or empty and are stored as given.
        /// </summary>
        public ProtocolConnectionFactory(string comPort, string ip,string baudRate, string parity, string stopbits, string unit_identifier)
        {
            if (string.IsNullOrEmpty(comPort))
            {
                throw new ArgumentException("Value cannot be null or empty.", nameof(comPort));
            }

            if (string.IsNullOrEmpty(ip))
            {
                throw new ArgumentException("Value cannot be null or empty.", nameof(ip));
            }

            _protocolMap = new Dictionary<Protocol, string>()
            {
                [Protocol.Serial] = comPort,
                [Protocol.TCP] = ip,
                [Protocol.BaudRate] = baudRate,
                [Protocol.Parity] = parity,
                [Protocol.StopBits] = stopbits,
                [Protocol.UnitIdentifier] = unit_identifier
            };
        }

        public string GetConnection(Protocol protocol)
        {
            // All six keys are set in the constructor, so only a Protocol value outside those six
            // makes the indexer throw KeyNotFoundException.
            return _protocolMap[protocol];
        }

        public void UpdateConnection(string comPort, string ip, string baudRate, string parity, string stopbits, string unit_identifier)
        {
            // A null argument keeps the current value, but an empty string replaces it, so the
            // constructor's non-empty rule for port and ip does not hold after an update.
            _protocolMap[Protocol.Serial] = comPort ?? _protocolMap[Protocol.Serial];
            _protocolMap[Protocol.TCP] = ip ?? _protocolMap[Protocol.TCP];
            _protocolMap[Protocol.BaudRate] = baudRate ?? _protocolMap[Protocol.BaudRate];
            _protocolMap[Protocol.Parity] = parity ?? _protocolMap[Protocol.Parity];
            _protocolMap[Protocol.StopBits] = stopbits ?? _protocolMap[Protocol.StopBits];
            _protocolMap[Protocol.UnitIdentifier] = unit_identifier ?? _protocolMap[Protocol.UnitIdentifier];
        }
    }
}

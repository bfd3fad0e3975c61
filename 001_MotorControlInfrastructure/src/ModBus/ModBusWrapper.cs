namespace MotorControl.Infrastructure.ModBus
{
    using EasyModbus;
    using MotorControl.Core.Enums;
    using MotorControl.Core.Globals;
    using MotorControl.Core.Interfaces.ModBus;
    using System;
    using System.IO.Ports;
    using System.Threading;

    /// <summary>
    /// The program's Modbus client for the drive, over TCP or RTU. It keeps a copy of the drive's
    /// holding registers: the reads refresh it block by block, the register properties
    /// (ModBusWrapper.Registers.cs) read and stage values in it, and the writes send the staged values.
    /// Polling and writes come from different threads, so every use of the client is serialised.
    /// </summary>
    public partial class ModBusWrapper : IModBusWrapper
    {
        /// <summary>
        /// The Modbus TCP port. The callers pass only the drive's IP address; an address written as
        /// "host:port" names another port.
        /// </summary>
        public const int DefaultTcpPort = 502;

        /// <summary>The value written to 9001 to reload the factory defaults, as the configuration loader does.</summary>
        private const int ReloadFactoryDefaultsCommand = 11;

        /// <summary>Full read: each register group of the drive as one block (first register, count).</summary>
        private static readonly (int Start, int Count)[] AllBlocks =
        {
            (1002, 2), (1101, 16), (1201, 10), (1301, 2), (2001, 15), (2101, 4), (2201, 5), (2301, 5), (2401, 2),
            (3001, 6), (3101, 15), (3151, 14), (3201, 4), (3301, 8), (3501, 1), (3601, 1), (3701, 4), (3801, 2),
            (4011, 11), (4031, 19), (4501, 19), (4581, 3), (4611, 17), (6901, 6), (7001, 44), (7101, 3),
            (8601, 15), (8651, 5), (8801, 63), (8901, 8), (9001, 2),
        };

        /// <summary>
        /// The registers that change while the motor runs, read between full reads: speed and
        /// direction settings, input sources, electrical values, temperatures, outputs, readbacks,
        /// I/O, fault words and the live AFE values.
        /// </summary>
        private static readonly (int Start, int Count)[] ChangingBlocks =
        {
            (1002, 2), (1201, 10), (3001, 6), (3101, 15), (3151, 14), (3201, 4), (3301, 8), (3501, 1), (3601, 1),
            (3701, 4), (3801, 2), (4011, 11), (4501, 19), (4581, 3),
        };

        /// <summary>What WriteAllRegisters writes: the registers behind the parameter-settings pages.</summary>
        private static readonly RegisterIndex[] ParameterSettingsRegisters =
        {
            RegisterIndex.LimitsSpeedUserMin, RegisterIndex.LimitsSpeedUserMax, RegisterIndex.LimitsAccelRampDuration,
            RegisterIndex.LimitsDecelRampDuration, RegisterIndex.LimitsSkipSpeed1Min, RegisterIndex.LimitsSkipSpeed1Max,
            RegisterIndex.LimitsSkipSpeed2Min, RegisterIndex.LimitsSkipSpeed2Max, RegisterIndex.LimitsDirectionAllowed,
            RegisterIndex.LimitsLoadInertia,
            RegisterIndex.ControlOverride, RegisterIndex.LevelSpeedInputSource, RegisterIndex.LevelStartStopInputSource,
            RegisterIndex.LevelDirectionInputSource, RegisterIndex.LevelClearFaultInputSource, RegisterIndex.LevelInterlockInputSource,
            RegisterIndex.LevelOverrideInputSource, RegisterIndex.LevelFaultResetAttempts, RegisterIndex.LevelFaultResetDelay,
            RegisterIndex.ConfigAI1Function, RegisterIndex.ConfigAI1MinSetting, RegisterIndex.ConfigAI1MaxSetting,
            RegisterIndex.ConfigAI1Type, RegisterIndex.ConfigAI1OpenMax, RegisterIndex.ConfigAI1OpenSpeed, (RegisterIndex)2012,
            (RegisterIndex)2013, RegisterIndex.ConfigAI1OpenStop, RegisterIndex.ConfigAI1OpenTimeout,
            RegisterIndex.ConfigConstantSpeed1, RegisterIndex.ConfigConstantSpeed2, RegisterIndex.ConfigConstantSpeed3,
            RegisterIndex.ConfigConstantSpeed4, RegisterIndex.ConfigOverrideSpeed, RegisterIndex.ConfigAO1Function,
            RegisterIndex.ConfigAO1Type, RegisterIndex.ConfigDO1Function, RegisterIndex.ConfigDO2Function,
            RegisterIndex.RTUSlaveAddr, RegisterIndex.RTUBaudRate, RegisterIndex.RTUParity, RegisterIndex.IOTUpdateRate,
            RegisterIndex.RTUStopBits, RegisterIndex.MbMonEnable, RegisterIndex.MbMonTimeout, RegisterIndex.MbMonStop,
            RegisterIndex.MbMonResume, RegisterIndex.MbMonSpeed,
        };

        /// <summary>
        /// What WriteAllERRegisters writes after the password: the registers behind the
        /// engineering-restricted pages.
        /// </summary>
        private static readonly RegisterIndex[] EngineeringRegisters =
        {
            RegisterIndex.LimitsSpeedMotorTypeMin, RegisterIndex.LimitsSpeedMotorTypeMax, RegisterIndex.LevelEnableFoldbackInputSource,
            RegisterIndex.ConfigAI1Filter, RegisterIndex.ConfigAO1MinSetting, RegisterIndex.ConfigAO1MaxSetting,
            RegisterIndex.StatusEnableTempCheckWord, RegisterIndex.StatusTherm1TempFaultLimit, RegisterIndex.StatusTherm2TempFaultLimit,
            RegisterIndex.StatusTherm3TempFaultLimit, RegisterIndex.StatusTherm4TempFaultLimit, RegisterIndex.StatusStatorRTDTempFaultLimit,
            RegisterIndex.StatusStatorPhaseTempFaultLimit, RegisterIndex.StatusBoardTempFaultLimit, RegisterIndex.StatusTherm1TempWarningLimit,
            RegisterIndex.StatusTherm2TempWarningLimit, RegisterIndex.StatusTherm3TempWarningLimit, RegisterIndex.StatusTherm4TempWarningLimit,
            RegisterIndex.StatusStatorRTDTempWarningLimit, RegisterIndex.StatusStatorPhaseTempWarningLimit, RegisterIndex.StatusBoardTempWarningLimit,
            RegisterIndex.FanCIMFansEnable, RegisterIndex.FanCIMFanThresholdTempRising, RegisterIndex.FanCIMFanThresholdTempFalling,
            RegisterIndex.EnableStatorResistanceRecalc, RegisterIndex.EnableOnlineStatorResistanceCalc, RegisterIndex.EnableOffsetCal,
            RegisterIndex.EnableForceAngle, RegisterIndex.EnableFlyingStart, RegisterIndex.PIConstKpForSpeedLoop,
            RegisterIndex.PIConstKiForSpeedLoop, RegisterIndex.PIConstKpForCurrentLoop, RegisterIndex.PIConstKiForCurrentLoop,
            RegisterIndex.PMWSwFreqSetPoint, RegisterIndex.SVPWMAngle, RegisterIndex.EnableDcBusComp, RegisterIndex.MotorROHM,
            RegisterIndex.MotorLq, RegisterIndex.MotorRatedFlux, RegisterIndex.MotorPolePairs, RegisterIndex.MotorRatedVoltage,
            RegisterIndex.RatedSpeed, RegisterIndex.MotorRatedCurrent, RegisterIndex.MotorInertia, RegisterIndex.MotorFullScaleFrequencyHz,
            RegisterIndex.IQFullScaleCurrent, RegisterIndex.ADCFullScaleCurrent, RegisterIndex.IQFullScaleVoltage,
            RegisterIndex.ADCFullScaleVoltage, RegisterIndex.IQFullScaleDcCurrent, RegisterIndex.ADCFullScaleDcCurrent,
            RegisterIndex.OverVoltageSetPoint, RegisterIndex.UnderVoltageSetPoint, RegisterIndex.FaultCurrentLimit,
            RegisterIndex.WarnCurrentLimit, RegisterIndex.FaultDcCurrentLimit, RegisterIndex.WarnDcCurrentLimit,
            RegisterIndex.TestMaskFaults, RegisterIndex.EnableDataLog, RegisterIndex.PiBandwidth, RegisterIndex.EnableFieldWeakening,
            RegisterIndex.SetOverModulation, RegisterIndex.DeadBandns, RegisterIndex.PILoopDelta, RegisterIndex.VoltageFeedbackOffset,
            RegisterIndex.StartUpCurrentValue, RegisterIndex.HWOvercurrentTripLimit, RegisterIndex.DCBusVoltageOffset,
            RegisterIndex.UseRTDTempSensor,
        };

        private readonly object _sync = new object();
        /// <summary>The registers as the properties show them: read from the drive, or staged by a setter.</summary>
        private readonly ushort[] _values = new ushort[ushort.MaxValue + 1];
        /// <summary>The registers as last read from or written to the drive.</summary>
        private readonly ushort[] _device = new ushort[ushort.MaxValue + 1];
        private ModbusClient _client;

        public event IModBusWrapper.ConnectedHandler OnConnected;
        public event IModBusWrapper.MotorRunningHandler OnMotorRunning;
        public event IModBusWrapper.MotorSpeedChangedHandler OnMotorSpeedChanged;
        public event IModBusWrapper.MotorDirectionChangedHandler OnMotorDirectionChanged;

        public string LastError { get; private set; }

        /// <summary>
        /// From a successful Connect to Disconnect, also once the drive has gone: reads and writes
        /// then fail, and a disconnect still closes the link as usual.
        /// </summary>
        public bool Connected => _client != null;

        /// <summary>
        /// TCP: address is the drive's IP ("host:port" for another port than 502). Serial: address
        /// is the COM port, and baudRate, parity and stopbits are indexes into Globals.RTUBaudRates,
        /// RTUParities and RTUStopBitOptions. unit_identifier is the Modbus unit (slave) address.
        /// </summary>
        public bool Connect(Protocol protocol, string address, string baudRate, string parity, string stopbits, string unit_identifier)
        {
            lock (_sync)
            {
                try
                {
                    CloseClient();
                    ModbusClient client;
                    string baudText = null, parityText = null, stopBitsText = null;
                    if (protocol == Protocol.TCP)
                    {
                        string[] hostAndPort = address.Split(':');
                        client = new ModbusClient(hostAndPort[0], hostAndPort.Length == 2 ? int.Parse(hostAndPort[1]) : DefaultTcpPort);
                    }
                    else if (protocol == Protocol.Serial)
                    {
                        baudText = Globals.RTUBaudRates[int.Parse(baudRate)];
                        parityText = Globals.RTUParities[int.Parse(parity)];
                        stopBitsText = Globals.RTUStopBitOptions[int.Parse(stopbits)];
                        client = new ModbusClient(address)
                        {
                            Baudrate = int.Parse(baudText.Split(' ')[0]),
                            Parity = parityText.StartsWith("Even") ? Parity.Even : parityText.StartsWith("Odd") ? Parity.Odd : Parity.None,
                            StopBits = Enum.Parse<StopBits>(stopBitsText),
                        };
                    }
                    else
                    {
                        throw new ArgumentException("Protocol " + protocol + " is neither TCP nor Serial");
                    }
                    client.UnitIdentifier = byte.Parse(unit_identifier);
                    client.Connect();

                    _client = client;
                    current_protocol = protocol;
                    current_address = address;
                    current_slaveAddress = protocol == Protocol.Serial ? unit_identifier : null;
                    current_baudRate = baudText;
                    current_parity = parityText;
                    current_stopbits = stopBitsText;
                }
                catch (Exception ex)
                {
                    LastError = "Connecting to " + address + " failed: " + ex.Message;
                    return false;
                }
            }
            OnConnected?.Invoke(true);
            return true;
        }

        /// <summary>A normal disconnect does not proceed while the drive reports the motor running; force does.</summary>
        public bool Disconnect(bool force = false)
        {
            if (!force && MotorEnableReadback)
            {
                LastError = "The motor is running";
                return false;
            }
            lock (_sync)
            {
                if (_client == null)
                {
                    return true;
                }
                CloseClient();
            }
            OnConnected?.Invoke(false);
            return true;
        }

        public void ResetRegisters()
        {
            lock (_sync)
            {
                Array.Clear(_values);
                Array.Clear(_device);
            }
        }

        public ModbusStatuses ReadAllRegisters(bool overRide)
        {
            return Read(AllBlocks, overRide);
        }

        public ModbusStatuses ReadAllChangingRegisters(bool overRide)
        {
            return Read(ChangingBlocks, overRide);
        }

        /// <summary>
        /// Reads the blocks into the register copy, then raises the motor events for readbacks that
        /// changed. While another thread uses the client (a write in progress), a read without
        /// overRide is skipped and gives STATUS_NONE; with overRide it waits its turn.
        /// </summary>
        private ModbusStatuses Read((int Start, int Count)[] blocks, bool overRide)
        {
            bool running = MotorEnableReadback;
            int speed = MotorSpeedReadback;
            Rotation direction = MotorDirectionReadback;

            if (!Monitor.TryEnter(_sync, overRide ? Timeout.Infinite : 0))
            {
                return ModbusStatuses.STATUS_NONE;
            }
            try
            {
                foreach ((int start, int count) in blocks)
                {
                    readMultipleRegisters(start, count);
                }
            }
            catch (Exception)
            {
                return ModbusStatuses.ReadFailed;
            }
            finally
            {
                Monitor.Exit(_sync);
            }

            if (MotorEnableReadback != running)
                OnMotorRunning?.Invoke(MotorEnableReadback);
            if (MotorSpeedReadback != speed)
                OnMotorSpeedChanged?.Invoke(MotorSpeedReadback);
            if (MotorDirectionReadback != direction)
                OnMotorDirectionChanged?.Invoke(MotorDirectionReadback);
            return ModbusStatuses.ReadSuccess;
        }

        public ModbusStatuses readRegisterRange(RegisterIndex register, int value)
        {
            try
            {
                readMultipleRegisters((int)register, value);
                return ModbusStatuses.ReadSuccess;
            }
            catch (Exception)
            {
                return ModbusStatuses.ReadFailed;
            }
        }

        /// <summary>Reads registers and keeps them in the register copy; values come back signed.</summary>
        public int[] readMultipleRegisters(int registerIndex, int numRead)
        {
            lock (_sync)
            {
                int[] values = Use(client => client.ReadHoldingRegisters(registerIndex, numRead));
                for (int i = 0; i < values.Length; i++)
                {
                    // A value staged by a setter waits for its write; a poll in between keeps it.
                    if (_values[registerIndex + i] == _device[registerIndex + i])
                    {
                        _values[registerIndex + i] = (ushort)values[i];
                    }
                    _device[registerIndex + i] = (ushort)values[i];
                }
                return values;
            }
        }

        public void WriteRegister(RegisterIndex register, int value)
        {
            writeMultipleRegisters((int)register, new[] { value });
        }

        public void writeSingleRegister(int register, int value)
        {
            writeMultipleRegisters(register, new[] { value });
        }

        /// <summary>
        /// Writes each value (-32768 to 65535) with function 6, or a run of them with function 16,
        /// and keeps them in the register copy.
        /// </summary>
        public void writeMultipleRegisters(int register, int[] values)
        {
            lock (_sync)
            {
                Use(client =>
                {
                    if (values.Length == 1)
                        client.WriteSingleRegister(register, values[0]);
                    else
                        client.WriteMultipleRegisters(register, values);
                    return values;
                });
                for (int i = 0; i < values.Length; i++)
                {
                    _values[register + i] = _device[register + i] = (ushort)values[i];
                }
            }
        }

        /// <summary>Writes the register only when the new value differs from the original; returns 1 if it wrote, else 0.</summary>
        public int WriteCheckRegister(RegisterIndex register, int new_value, int original_value)
        {
            if ((ushort)new_value == (ushort)original_value)
            {
                return 0;
            }
            WriteRegister(register, new_value);
            return 1;
        }

        /// <summary>Writes the staged parameter settings that differ from what the drive holds.</summary>
        public IModBusWrapper WriteAllRegisters()
        {
            lock (_sync)
            {
                WriteChanged(ParameterSettingsRegisters);
            }
            return this;
        }

        /// <summary>Writes the password first, then the staged engineering settings that differ from what the drive holds.</summary>
        public IModBusWrapper WriteAllERRegisters()
        {
            lock (_sync)
            {
                WriteRegister(RegisterIndex.EngineeringPassword, _values[(int)RegisterIndex.EngineeringPassword]);
                WriteChanged(EngineeringRegisters);
            }
            return this;
        }

        private void WriteChanged(RegisterIndex[] registers)
        {
            try
            {
                foreach (RegisterIndex register in registers)
                {
                    WriteCheckRegister(register, _values[(int)register], _device[(int)register]);
                }
            }
            finally
            {
                // Whatever was staged and not written gives way to the drive's values again.
                Array.Copy(_device, _values, _values.Length);
            }
        }

        /// <summary>Asks the drive to reload its factory defaults, then reads everything again.</summary>
        public void reloadFactoryDefaults()
        {
            WriteRegister(RegisterIndex.ReloadFactoryDefaults, ReloadFactoryDefaultsCommand);
            ReadAllRegisters(true);
        }

        /// <summary>Runs one call on the client; a failure is kept in LastError and thrown on.</summary>
        private T Use<T>(Func<ModbusClient, T> call)
        {
            try
            {
                if (_client == null)
                {
                    throw new InvalidOperationException("Not connected");
                }
                return call(_client);
            }
            catch (Exception ex)
            {
                LastError = ex.Message;
                throw;
            }
        }

        private void CloseClient()
        {
            _client?.Disconnect();
            _client = null;
        }

        private int Int(RegisterIndex register) => (short)_values[(int)register];

        private uint UInt(RegisterIndex register) => _values[(int)register];

        /// <summary>No scale is known for the float registers, so they hold the raw value.</summary>
        private float Float(RegisterIndex register) => (short)_values[(int)register];

        private bool Bool(RegisterIndex register) => _values[(int)register] != 0;

        private void Set(RegisterIndex register, int value) => _values[(int)register] = (ushort)value;

        private void Set(RegisterIndex register, float value) => Set(register, (int)Math.Round(value));

        /// <summary>
        /// A serial-number word of two ASCII characters, high byte first (as the loaders read
        /// 7011/7012); a zero byte is padding. "INVALID" when a byte is not printable ASCII.
        /// </summary>
        private string SerialText(RegisterIndex register)
        {
            string text = "";
            foreach (int b in new[] { _values[(int)register] >> 8, _values[(int)register] & 0xFF })
            {
                if (b != 0 && (b < 0x20 || b > 0x7E))
                {
                    return "INVALID";
                }
                if (b != 0)
                {
                    text += (char)b;
                }
            }
            return text;
        }

        /// <summary>A serial-number word that holds a number, written with at least three digits.</summary>
        private string SerialNumber(RegisterIndex register) => _values[(int)register].ToString("000");
    }
}

/*
 * Keeps one Modbus connection to the drive and spreads its register values to the other screens
 * through a message bus. On load it wires the wrapper's events and starts a timer whose first tick
 * tries a TCP connect with the stored address. Once the saved session is restored, the timer's
 * handler switches to UpdateDisplayedData. That handler polls registers, refreshes every screen,
 * writes CSV rows at the chosen interval and saves a state snapshot when the fault words change.
 * On serial, user writes pause polling by clearing CheckedStatus and sleeping before the write,
 * then set it again. Shared state is CheckedStatus, IsMotorConnected, _protocol, _address and the
 * four stopwatches.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using LiveCharts.Wpf;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using MaterialDesignThemes.Wpf;
using MotorControl.Commons.Helpers;
using MotorControl.Infrastructure.Extensions;
using MotorControl.Commons.Popups;
using MotorControl.Core.Commanding.RelayCommand;
using MotorControl.Core.Compatibility;
using MotorControl.Core.Enums;
using MotorControl.Core.Factories;
using MotorControl.Core.Globals;
using MotorControl.Core.Interfaces;
using MotorControl.Core.Interfaces.ModBus;
using MotorControl.Core.Mappers;
using MotorControl.Core.Models;
using MotorControl.Commons.Shared;
using MotorControl.Infrastructure.MvvmMessenger;
using MotorControl.Infrastructure.Services;
using Serilog;
using MotorControl.Infrastructure.ModBus;
using System.Threading;

namespace MotorControl.Commons.ViewModels
{
    public class MainWindowViewModel : BaseViewModel
    {
        /// <summary>
        /// Fluent sender built in the constructor; each `.To.Target.Method(...)` call returns
        /// something the next target can chain onto, so one statement can update several screens in
        /// order.
        /// </summary>
        private readonly Messages _messages;
        private readonly IConfiguration _configuration;
        private readonly ISessionLoader _sessionLoader;
        /// <summary>
        /// Holds one connection string per Protocol value: TCP gives the IP, Serial the COM port,
        /// and SerialParity, SerialBaudRate, StopBits and UnitIdentifier the serial extras. It is
        /// seeded from configuration and overwritten by ApplyConnectionSettings; ConnectToMotor
        /// reads it.
        /// </summary>
        private ProtocolConnectionFactory _protocolConnectionFactory;

        /// <summary>
        /// Set through SetMotorEmulatorRunning; OnClosing calls KillEmulator only while this is
        /// true.
        /// </summary>
        public bool MotorEmulatorRunning;
        private TabsControl _control;
        private bool _isMotorConnected;
        private bool _isMotorNowConnected;
        /// <summary>
        /// One-shot request set by SetReading. The polling handler acts on it only while continuous
        /// polling is off, and ReadRegistersCommand clears it before reading.
        /// </summary>
        public bool Reading;
        private bool _connectionProtocolBlockEnabled = true;
        /// <summary>
        /// Gates continuous polling in UpdateDisplayedData together with IsMotorConnected.
        /// ModBus_OnConnected starts it false for serial and true for TCP, and every serial write
        /// method drops it for the length of the write.
        /// </summary>
        public bool CheckedStatus;
        /// <summary>
        /// When true, each successful poll compares the fault words with the previous poll and may
        /// write a snapshot to SaveStatePath.
        /// </summary>
        public bool SaveStateCheckedStatus;

        public MainWindowViewModel()
        {
            // Two separate ModBusStateLogging helpers are built below, one over each of these
            // loggers: one for periodic CSV rows and one for state snapshots.
            _logger = ServiceCollectionKeeper.ServiceProvider?.GetRequiredService<ILogger>();
            _saveStateLogger = ServiceCollectionKeeper.ServiceProvider?.GetRequiredService<ILogger>();
            _configuration = ServiceCollectionKeeper.ServiceProvider?.GetRequiredService<IConfiguration>();

            // The object initializer runs after the constructor, so Interval ends up as 520 ms
            // whatever TimerIntervalMS holds. This single timer first drives the one-time
            // auto-connect and later the polling loop.
            _timer = new System.Timers.Timer(_configuration.GetValue<int>("TimerIntervalMS"))
            {
                Interval = 520,
            };

            // _stopWatch1 throttles reads to Parameter_Delay * 500 ms, and _stopWatch2 spaces full
            // serial reads. _stopWatchLog measures how long the current log file has been open,
            // and _stopWatchLogEvent spaces log rows.
            _stopWatch1 = new Stopwatch();
            _stopWatch2 = new Stopwatch();
            _stopWatchLog = new Stopwatch();
            _stopWatchLogEvent = new Stopwatch();

            // Internal_Use picks the full column set. The external sets drop torque, power, DC bus
            // voltage and stator current, giving 26 columns instead of 30 for GEN4 and 24 instead
            // of 28 for GEN2.
            if (Globals.Internal_Use)
            {
            // Headers are joined with bare commas for the file's first line. The row format from
            // LineFormat has one placeholder per header name, so GEN2 rows use {0}..{27} and full
            // GEN4 rows use {0}..{29}.
            _fileHeaderGEN2 = string.Join(",", FileHeaderGEN2);
            _fileHeaderGEN4 = string.Join(",", FileHeaderGEN4);
            _lineFormatGEN2 = LineFormat(FileHeaderGEN2);
            _lineFormatGEN4 = LineFormat(FileHeaderGEN4);
            }

            else
            {
            _fileHeaderGEN2 = string.Join(",", FileHeaderGEN2External);
            _fileHeaderGEN4 = string.Join(",", FileHeaderGEN4External);
            _lineFormatGEN2 = LineFormat(FileHeaderGEN2External);
            _lineFormatGEN4 = LineFormat(FileHeaderGEN4External);
            }

            // SetupModBus replaces this instance with a new ModBusWrapper on load and hooks the
            // events only on the replacement, so this resolved instance is used only until
            // OnLoaded runs.
            _modBus = ServiceCollectionKeeper.ServiceProvider?.GetRequiredService<IModBusWrapper>();
            _sessionLoader = ServiceCollectionKeeper.ServiceProvider?.GetRequiredService<ISessionLoader>();
            _messages = new Messages();

            // Argument order is COM port, IP, baud rate, parity, stop bits, unit identifier;
            // ApplyConnectionSettings reorders its own arguments to match.
            _protocolConnectionFactory = new ProtocolConnectionFactory(
                _configuration.GetValue<string>("ComPort"),
                _configuration.GetValue<string>("IPAddress"),
                _configuration.GetValue<string>("BaudRate"),
                _configuration.GetValue<string>("Parity"),
                _configuration.GetValue<string>("StopBits"),
                _configuration.GetValue<string>("UnitIdentifier"));

            LogCommand = new MotorControl.Core.Commanding.RelayCommand.RelayCommand(LogCommandHandler);
            SaveStateCommand = new MotorControl.Core.Commanding.RelayCommand.RelayCommand(SaveStateCommandHandler);
            BackToAppCommand = new MotorControl.Core.Commanding.RelayCommand.RelayCommand(BackToAppCommandHandler);

            // Only the log helper gets the CSV headers. The save-state helper writes whole-state
            // files through SaveStateFile, so it is given null headers.
            _logHelper = new ModBusStateLogging(24, _logger, _fileHeaderGEN2, _fileHeaderGEN4);
            _saveStateHelper = new ModBusStateLogging(24, _saveStateLogger, null, null);
        }
        private readonly string _fileHeaderGEN2;
        private readonly string _fileHeaderGEN4;
        private readonly string _fileHeaderState;
        /// <summary>
        /// Both formats are passed on every _logHelper.Log call, so each must keep matching its
        /// header's column count.
        /// </summary>
        private readonly string _lineFormatGEN2;
        private readonly string _lineFormatGEN4;

        /// <summary>
        /// These public arrays are used by the constructor even though they are declared after it.
        /// Field initializers run before the constructor body, so the arrays are already filled
        /// when LineFormat reads them.
        /// </summary>
        public string[] FileHeaderGEN2 = { "Timestamp (Unix Time since Epoch)", "Date Time (Local Time Zone)", "Fault Word",
        "Gate Drive Fault Word", "Over Temp Fault Word", "CommIO Fault Word", "Torque (Nm)", "Power Output (W)", "DC Bus Voltage (V)",
        "Stator RMS Current (A)", "Stator RTD Temp (degrees Celsius)", "Inverter Board Temp (degrees Celsius)", "Heat Sink Temp (degrees Celsius)",
        "CIM Board Temp (degrees Celsius)", "Set Motor Enable State", "Actual Motor Enable State", "Set Direction", "Actual Direction", 
        "Set Speed (RPM)", "Actual Speed (RPM)", "AI1 Value (%)", "AO1 Value (%)", "DI1 Value", "DI2 Value", "DI3 Value", "DI4 Value",
        "DO1 Value", "DO2 Value"};

        public string[] FileHeaderGEN2External = { "Timestamp (Unix Time since Epoch)", "Date Time (Local Time Zone)", "Fault Word",
        "Gate Drive Fault Word", "Over Temp Fault Word", "CommIO Fault Word",
        "Stator RTD Temp (degrees Celsius)", "Inverter Board Temp (degrees Celsius)", "Heat Sink Temp (degrees Celsius)",
        "CIM Board Temp (degrees Celsius)", "Set Motor Enable State", "Actual Motor Enable State", "Set Direction", "Actual Direction", "Set Speed (RPM)",
        "Actual Speed (RPM)", "AI1 Value (%)", "AO1 Value (%)", "DI1 Value",
        "DI2 Value", "DI3 Value", "DI4 Value",
        "DO1 Value", "DO2 Value"};

        public string[] FileHeaderGEN4 = { "Timestamp (Unix Time since Epoch)", "Date Time (Local Time Zone)", 
        "Fault Word", "Gate Drive Fault Word", "Over Temp Fault Word", "CommIO Fault Word",                      
        "Torque (Nm)", "Power Output (W)", "DC Bus Voltage (V)",  
        "Stator RMS Current (A)", "Stator Avg Temp (degrees Celsius)", "Heat Sink Temp (degrees Celsius)",          
        "Stator Therm 1 Temp (degrees Celsius)", "Inverter Board Temp (degrees Celsius)", "Stator Therm 2 Temp (degrees Celsius)", 
        "CIM Board Temp (degrees Celsius)", "Set Motor Enable State", "Actual Motor Enable State", "Set Direction", "Actual Direction",
        "Set Speed (RPM)", "Actual Speed (RPM)", "AI1 Value (%)", "AO1 Value (%)", 
        "DI1 Value", "DI2 Value", "DI3 Value", 
        "DI4 Value", "DO1 Value", "DO2 Value"};

        public string[] FileHeaderGEN4External = { "Timestamp (Unix Time since Epoch)", "Date Time (Local Time Zone)", 
        "Fault Word", "Gate Drive Fault Word", "Over Temp Fault Word", "CommIO Fault Word",                      
        "Stator Avg Temp (degrees Celsius)", "Heat Sink Temp (degrees Celsius)",          
        "Stator Therm 1 Temp (degrees Celsius)", "Inverter Board Temp (degrees Celsius)", "Stator Therm 2 Temp (degrees Celsius)", 
        "CIM Board Temp (degrees Celsius)", "Set Motor Enable State", "Actual Motor Enable State", "Set Direction", "Actual Direction",
        "Set Speed (RPM)", "Actual Speed (RPM)", "AI1 Value (%)", "AO1 Value (%)", 
        "DI1 Value", "DI2 Value", "DI3 Value", 
        "DI4 Value", "DO1 Value", "DO2 Value"};

        /// <summary>
        /// Previous-poll copies of the fault words, used to detect edges in UpdateDisplayedData.
        /// lastMPNUFBit starts at 1 because the snapshot test treats a ParametersUpdate of 1 as the
        /// normal state, so a first poll reading 1 does not count as a change.
        /// </summary>
        public int lastMPNUFBit = 1;
        public uint lastFaultBits;
        public uint lastGateDriveFaultBits;
        public uint lastOverTempFaultBits;
        public uint lastCommIOFaultBits;

        /// <summary>
        /// Parallel to logIncrements by index. The row threshold is seconds * 998 ms: index 2 gives
        /// 30 * 998 = 29940 ms. Rows are only checked on poll ticks, so the real spacing rounds up
        /// to the next successful read, which is why index 0 is labelled "1-2 secs".
        /// </summary>
        public int[] logIncrementsListSeconds { get; } = { 1, 10, 30, 60, 300, 600, 1200, 1800, 3600, 7200, 14400 };

        public string[] logIncrements { get; } = { "1-2 secs", "10 secs", "30 secs", "1 min", "5 mins", "10 mins", "20 mins", "30 mins", "1 hr", "2 hr", "4 hrs" };

        /// <summary>
        /// Defaults to 0, a 1 second interval. An index outside 0..10 makes the lookup in the poll
        /// throw inside its try block, and that path goes to ModBusReadErrorHandle.
        /// </summary>
        public int selectedIndexLogIncrements { get; set; }

        /// <summary>
        /// Each alert stays on screen for 2 seconds; Alert enqueues with an "Ok" action and no
        /// handler.
        /// </summary>
        public MaterialDesignThemes.Wpf.SnackbarMessageQueue MessageQueue { get; set; } = new SnackbarMessageQueue(TimeSpan.FromSeconds(2));

        /// <summary>
        /// SetupModBus must run before SetupTimer, because the first tick calls ConnectToMotor,
        /// which uses the wrapper and its events. The connection screens then receive the stored IP
        /// and serial settings to display.
        /// </summary>
        public override void OnLoaded(object sender, RoutedEventArgs args)
        {
            SetupModBus();
            SetupTimer();

            _messages.To
                .MotorConnectionTCP.UpdateIp(_protocolConnectionFactory.GetConnection(Protocol.TCP))
                .MotorConnectionSerial.UpdateComPort(_protocolConnectionFactory.GetConnection(Protocol.Serial), _protocolConnectionFactory.GetConnection(Protocol.SerialBaudRate), _protocolConnectionFactory.GetConnection(Protocol.SerialParity), _protocolConnectionFactory.GetConnection(Protocol.StopBits), _protocolConnectionFactory.GetConnection(Protocol.UnitIdentifier));

            base.OnLoaded(sender, args);
        }

        /// <summary>
        /// Disconnects first, shows the new IP, then stores it with fixed serial values and no COM
        /// port; the next connect uses the stored values.
        /// </summary>
        public void UpdateIP(string ip)
        {
            DisconnectFromMotor();
            _messages.To.MotorConnectionTCP.UpdateIp(ip);
            ApplyConnectionSettings(ip, null, "4", "1", "0", "247");
        }

        /// <summary>
        /// Every connection, run, speed and direction change from the device reaches the screens
        /// through these four handlers.
        /// </summary>
        private void SetupModBus()
        {
            _modBus = new ModBusWrapper();
            _modBus.OnConnected += ModBus_OnConnected;
            _modBus.OnMotorRunning += ModBus_OnMotorRunning;
            _modBus.OnMotorSpeedChanged += ModBus_OnMotorSpeedChanged;
            _modBus.OnMotorDirectionChanged += ModBus_OnMotorDirectionChanged;
        }

        /// <summary>
        /// AutoReset is true, but TryConnectToDevice stops the timer on entry, so the auto-connect
        /// runs once. SetTimerToDisplayData later swaps the handler and restarts the timer.
        /// </summary>
        private void SetupTimer()
        {
            _timer.AutoReset = true;
            _timer.Elapsed += TryConnectToDevice;
            _timer.Start();
        }

        private void ModBus_OnMotorDirectionChanged(Rotation motorDirection)
        {
            _messages.To.MotorControl.ChangeDirection(motorDirection);
        }

        private void ModBus_OnMotorSpeedChanged(int motorSpeed)
        {
            _messages.To.MotorControl.UpdateSpeedReadback(motorSpeed);
        }

        /// <summary>
        /// The cached run state drives the "Motor is still Running" prompts in DisconnectFromMotor
        /// and OnClosing.
        /// </summary>
        private void ModBus_OnMotorRunning(bool motorRunning)
        {
            IsMotorRunning = motorRunning;

            _messages.To.MotorControl.MotorRunStateChanged(motorRunning)
                .ParameterSettings.MotorRunStateChanged(motorRunning)
                .EngineeringRestricted.MotorRunStateChanged(motorRunning);
        }

        /// <summary>
        /// Raised by the wrapper on connect and disconnect, and also called directly with false by
        /// DisposeAll and ModBusLostConnectionHandle to reset the screens. The save-state option is
        /// switched off first; the rest runs on a pool thread.
        /// </summary>
        private void ModBus_OnConnected(bool connected)
        {

            UpdateSaveStateCheckedStatus(false);

            Task.Run(() =>
            {
                // Blocks session saving while fields are refilled from the device. LoadAppState
                // clears the flag after the saved session is restored.
                SessionSaver.FieldChangesBlockedSaveToFile = true;

                _protocol = _modBus.current_protocol;


                //first connection attempt
                if (!IsMotorConnected || _protocol == Protocol.TCP)
                {
                    if (_protocol == Protocol.Serial)
                    {
                        CheckedStatus = false;
                    }
                    else
                    {
                        CheckedStatus = true;
                    }
                    IsMotorConnected = connected;
                }
                else
                {
                    //connection attempt while motor is already running and connected
                    //just change the protocol, address or port
                    IsMotorConnected = false;
                }

                _address = _modBus.current_address;

                // TCP is shown as Connected straight away. Serial shows Connecting until a full
                // register read succeeds, then shows Connected along with slave address, baud rate
                // and parity.
                if (!IsMotorConnected)
                {
                    _messages.To.MotorConnection.UpdateConnectionState(ConnectionStatus.Disconnected, _protocol, _address, null, null, null);
                }
                else
                {
                    if(_protocol == Protocol.TCP)
                    {
                        _messages.To.MotorConnection.UpdateConnectionState(ConnectionStatus.Connected, _protocol, _address, null, null, null);
                    }
                    else
                    {
                        _messages.To.MotorConnection.UpdateConnectionState(ConnectionStatus.Connecting, _protocol, _address, null, null, null);
                    }
                }

                // Logging stops on every connection change, so the user must start a new log after
                // reconnecting.
                StopLogging();

                _messages.To.StatusBar.UpdateData(IsMotorConnected).Tabs.UpdateConnectionState(IsMotorConnected, _protocol, Globals.AFE_project);

                if (IsMotorConnected)
                {
                    // A full read with override confirms the link. On success the static and live
                    // data are filled, then LoadAppState restores the session and starts polling.
                    // A failed read on serial is treated as a lost link.
                    var status = ModBusReadAllRegisters(true);


                    if (status == ModbusStatuses.ReadSuccess)
                    {
                        FillMotorInformation();
                        FillAllMotorInformation();
                        LoadAppState();

                        if (_protocol == Protocol.Serial)
                        {                            
                                _messages.To.MotorConnection.UpdateConnectionState(ConnectionStatus.Connected, _protocol, _address, _modBus.current_slaveAddress, _modBus.current_baudRate, _modBus.current_parity);
                        }
                    }
                    else
                    {
                        if (_protocol == Protocol.Serial)
                        {
                            IsMotorConnected = false;
                            ModBusLostConnectionHandle();
                            _messages.To.StatusBar.UpdateData(IsMotorConnected).Tabs.UpdateConnectionState(IsMotorConnected, _protocol, Globals.AFE_project);
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Runs on a timer pool thread once after load. It tries only TCP, with the stored IP, and
        /// on failure tells the user to check settings or connect manually.
        /// </summary>
        private void TryConnectToDevice(object sender, System.Timers.ElapsedEventArgs e)
        {
            _timer.Stop();

            if (!ConnectToMotor(Protocol.TCP))
            {
                Alert("The application could not connect with the motor automatically.\nReview configuration settings or try to connect manually.");
            }
        }

        /// <summary>
        /// Dispatcher.CurrentDispatcher on the timer's pool thread returns that thread's own
        /// dispatcher, so Invoke runs the body inline there rather than on the UI thread.
        /// </summary>
        private void UpdateDisplayedData(object sender, System.Timers.ElapsedEventArgs e)
        {
            Dispatcher.CurrentDispatcher.Invoke(() =>
            {
                // Two modes: continuous polling when CheckedStatus and IsMotorConnected are both
                // true, otherwise a single read when SetReading asked for one.
                if (CheckedStatus && IsMotorConnected)
                {
                    try
                    {
                        // Read throttle: a read happens only once more than Parameter_Delay * 500
                        // ms has passed. If Parameter_Delay were 2, that is over 1000 ms, so a
                        // read happens on every second 520 ms tick.
                        if (!_stopWatch1.IsRunning)
                            _stopWatch1.Start();

                        //for TCP there is always complete read
                        if (_protocol == Protocol.TCP)
                            _stopWatch2.Stop();
                        else if(!_stopWatch2.IsRunning)
                            _stopWatch2.Start();

                        if (_stopWatch1.ElapsedMilliseconds > Globals.Parameter_Delay * 500)
                        {
                            if (_stopWatch1.IsRunning)
                                _stopWatch1.Reset();

                            if (_modBus.Connected)
                            {
                                var readStatus = false;

                                //this will reset all parameter changes
                                if(_protocol == Protocol.TCP || _stopWatch2.ElapsedMilliseconds > Globals.Full_Parameter_Delay * 900)
                                {
                                    ChangeCheckedStatus(false);
                                    readStatus = ModBusReadAllRegisters(false) == ModbusStatuses.ReadSuccess;
                                    ChangeCheckedStatus(true);

                                    // Reset also stops the stopwatch; the next tick starts it
                                    // again, so the full-read interval counts from this read.
                                    if (_stopWatch2.IsRunning)
                                        _stopWatch2.Reset();
                                }
                                else
                                    readStatus = ModBusReadAllChangingRegisters(false) == ModbusStatuses.ReadSuccess;

                                // Logging, screen updates, snapshots and fault memory all happen
                                // only after a successful read, so none of them act on stale or
                                // partial data.
                                if (readStatus)
                                {
                                    if (LogState == LogStates.Started)
                                    {
                                        if(!_stopWatchLog.IsRunning)
                                            _stopWatchLog.Start();
                                        if(!_stopWatchLogEvent.IsRunning)
                                            _stopWatchLogEvent.Start();

                                        //file delimiter
                                        if (_stopWatchLog.ElapsedMilliseconds > Globals.CreateNewLogSeconds * 1000 && Selected_Path != null)
                                        {
                                            var path = Selected_Path;
                                            StopLogging();
                                            Selected_Path = path;
                                            EnableLogging(Selected_Path);
                                            _stopWatchLog.Reset();
                                            _stopWatchLog.Start();
                                        }

                                        //selected increments
                                        if (_stopWatchLogEvent.ElapsedMilliseconds >= logIncrementsListSeconds[selectedIndexLogIncrements] * 998 && Selected_Path != null)
                                        {
                                            _logHelper.Log(_modBus, _lineFormatGEN2, _lineFormatGEN4);

                                            _stopWatchLogEvent.Reset();
                                            _stopWatchLogEvent.Start();
                                        }
                                    }
                                    else
                                    {
                                        // When not logging, both stopwatches are zeroed, so a new
                                        // logging session times its first file and first row from
                                        // zero.
                                        _stopWatchLog.Reset();
                                        _stopWatchLog.Stop();
                                        _stopWatchLogEvent.Reset();
                                        _stopWatchLogEvent.Stop();
                                    }
                                    
                                    FillAllMotorInformation();
                                

                                    // A snapshot is written only when some fault word differs from
                                    // the last poll and the new state is abnormal. FaultBits going
                                    // 0→4 writes one snapshot. 4 staying 4 writes nothing more,
                                    // and 4→0 with ParametersUpdate at 1 also writes nothing.
                                    if (SaveStateCheckedStatus)
                                        {
                                            //if current saveState is different from last saveState update to file.
                                                if (_modBus.FaultBits != lastFaultBits || _modBus.GateDriveFaultBits != lastGateDriveFaultBits || _modBus.OverTempFaultBits != lastOverTempFaultBits || _modBus.CommIOFaultBits != lastCommIOFaultBits || _modBus.ParametersUpdate != lastMPNUFBit)
                                                {

                                                if (_modBus.FaultBits != 0 || _modBus.GateDriveFaultBits != 0 || _modBus.OverTempFaultBits != 0 || _modBus.CommIOFaultBits != 0 || _modBus.ParametersUpdate != 1)
                                                {
                                                SaveState(SaveStatePath);
                                                }
                                                }
                                            }
                                    
                                    // The previous values are updated even while save-state is
                                    // off, so turning it on later compares against the latest
                                    // poll.
                                    lastFaultBits = _modBus.FaultBits;
                                    lastGateDriveFaultBits = _modBus.GateDriveFaultBits;
                                    lastOverTempFaultBits = _modBus.OverTempFaultBits;
                                    lastCommIOFaultBits = _modBus.CommIOFaultBits;
                                    lastMPNUFBit = _modBus.ParametersUpdate;
                                }
                            }
                            else
                            {
                                // The wrapper reports no connection, so the lost-connection path
                                // disconnects and resets the screens.
                                ModBusLostConnectionHandle();
                            }

                            if (_stopWatch1.IsRunning)
                                _stopWatch1.Reset();
                        }
                    }
                    catch (Exception ex)
                    {
                        ModBusReadErrorHandle(ex.Message);
                        return;
                    }

                }
                else
                {
                    // Single manual read: the flag is consumed, all registers are read and the
                    // live screens are filled.
                    if (Reading)
                    {
                        ReadRegistersCommand();
                        FillAllMotorInformation();
                    }
                }
            });
        }

        /// <summary>
        /// Wraps the full read. A failure disconnects through ModBusReadErrorHandle. The control
        /// sources are synced from the wrapper either way, and the status goes back to the caller.
        /// </summary>
        private ModbusStatuses ModBusReadAllRegisters(bool overRide)
        {
            var status = _modBus.ReadAllRegisters(overRide);

            if (status == ModbusStatuses.ReadFailed)
            {
                ModBusReadErrorHandle("\nContinuous Read Registers Loop Failed.");
            }

            ChangeControls(_modBus.ControlOverride,_modBus.SpeedInputSource,_modBus.StartStopInputSource,_modBus.DirectionInputSource,_modBus.ClearFaultInputSource,_modBus.InterlockInputSource,_modBus.OverrideInputSource);

            return status;
        }

        /// <summary>
        /// Same as ModBusReadAllRegisters but reads only the changing registers; used between full
        /// serial reads.
        /// </summary>
        private ModbusStatuses ModBusReadAllChangingRegisters(bool overRide)
        {
            var status = _modBus.ReadAllChangingRegisters(overRide);

            if (status == ModbusStatuses.ReadFailed)
            {
                ModBusReadErrorHandle("\nInitial Read Registers Loop Failed.");
            }

            ChangeControls(_modBus.ControlOverride, _modBus.SpeedInputSource, _modBus.StartStopInputSource, _modBus.DirectionInputSource, _modBus.ClearFaultInputSource, _modBus.InterlockInputSource, _modBus.OverrideInputSource);

            return status;
        }

        /// <summary>
        /// The flag is cleared before reading, so later ticks do not repeat the request even if
        /// this read fails.
        /// </summary>
        private void ReadRegistersCommand()
        {
            Reading = false;
            ReadRegisters();
            _messages.To.MotorConnection.UpdateReadStatus(ReadStatus.Read);
        }

        /// <summary>
        /// Toggles logging. When stopped, it asks for a folder, and cancelling leaves it stopped.
        /// When started, it stops logging and the null path returns before restarting.
        /// </summary>
        private void LogCommandHandler()
        {
            string path = null;
            if (LogState == LogStates.Stopped)
            {
                path = GetFolderPath();
            }
            else
            {
                StopLogging();
            }

            if(path == null)
            {
                return;
            }

            Selected_Path = path;
            EnableLogging(path);
        }

        /// <summary>
        /// One-off snapshot to a folder the user picks. It does not change SaveStatePath, which is
        /// used only by automatic snapshots.
        /// </summary>
        private void SaveStateCommandHandler()
        {
            string path = null;

            path = GetFolderPath();

            if(path == null)
            {
                return;
            }

            SaveState(path);
        }

        public void SetReading()
        {
            Reading = true;
        }

        public void ChangeCheckedStatus(bool checkedStatus)
        {
            CheckedStatus = checkedStatus;
        }

        public bool getCheckedStatus()
        {
            return CheckedStatus;
        }

        /// <summary>
        /// The comparison uses the cached fields against the wrapper's current values, not against
        /// the arguments. When any differ, the user is alerted, with 1 meaning all controls are
        /// under Modbus, and the arguments are copied and sent to the control and warnings screens.
        /// </summary>
        public void ChangeControls(int controlMode, int speedInputSource, int startStopInputSource, int directionInputSource, int clearFaultInputSource, int interlockInputSource, int overrideInputSource)
        {
            if (ControlMode != _modBus.ControlOverride || SpeedInputSource != _modBus.SpeedInputSource || StartStopInputSource != _modBus.StartStopInputSource || DirectionInputSource != _modBus.DirectionInputSource || ClearFaultInputSource != _modBus.ClearFaultInputSource || InterlockInputSource != _modBus.InterlockInputSource || OverrideInputSource != _modBus.OverrideInputSource)
            {
                if (controlMode == 1)
                {
                    Alert("Modbus Motor Control is Enabled for all Controls");
                }
                else
                {
                    Alert("Modbus Motor Control is Disabled for some Controls");
                }
                ControlMode = controlMode; 
                SpeedInputSource = speedInputSource; 
                StartStopInputSource = startStopInputSource; 
                DirectionInputSource = directionInputSource;
                ClearFaultInputSource = clearFaultInputSource;
                InterlockInputSource = interlockInputSource;
                OverrideInputSource = overrideInputSource;
                _messages.To.MotorControl.ControlModeChanged(ControlMode, SpeedInputSource, StartStopInputSource, DirectionInputSource);
                _messages.To.Warnings.ControlModeChanged(ControlMode, StartStopInputSource, ClearFaultInputSource);
            }
        }

        /// <summary>
        /// One-time data pushed on connect and after the first good read: device information, debug
        /// view, speed slider limits, both settings pages, and the status bar with the inverter
        /// firmware as "major.minor".
        /// </summary>
        private void FillMotorInformation()
        {
            _messages.To
                .MotorInformation.Fill(_modBus)
                .DebugInformation.Fill(_modBus)
                .MotorControl.Setup(_modBus.LimitsSpeedUserMin,_modBus.LimitsSpeedUserMax)                
                .ParameterSettings.Update(_modBus, IsMotorConnected)
                .EngineeringRestricted.Update(_modBus, IsMotorConnected)
                .StatusBar.UpdateData(IsMotorConnected, $"{_modBus.DeviceFWVersionInvMajor}.{_modBus.DeviceFWVersionInvMinor}");
        }

        /// <summary>
        /// Live data pushed on every read: control readbacks, I/O, temperatures, chart points, both
        /// parameter monitors, and the warnings panel with all fault words and firmware versions.
        /// </summary>
        private void FillAllMotorInformation()
        {
            _messages.To
                .MotorControl.Update(_modBus)
                .DigitalReadbacks.Fill(_modBus)
                .AnalogDigitalConfig.Fill(_modBus)
                .TemperatureReadbacks.Fill(_modBus)
                .GraphicalReadbacks.PlotToChart(_modBus)
                .ParameterMonitor.Fill(_modBus)
                .ERParameterMonitor.Fill(_modBus)
                .Warnings.Update(_modBus.FaultBits, _modBus.ParametersUpdate, _modBus.GateDriveFaultBits, _modBus.OverTempFaultBits, _modBus.CommIOFaultBits,
                _modBus.WarningBits, _modBus.HasActiveFaults, _modBus.HasActiveWarnings, _modBus.DeviceFWVersionCimMajor,
                _modBus.DeviceFWVersionCimMinor, _modBus.DeviceFWVersionCimBuild, _modBus.DeviceFWVersionInvMajor, _modBus.DeviceFWVersionInvMinor, _modBus.DeviceFWVersionInvBuild,
                _modBus.HardwareIDCIM, _modBus.HardwareIDINV);
        }

        /// <summary>
        /// On serial with polling on, CheckedStatus is cleared on a pool task and this thread
        /// sleeps RTUWriteDelay. That gives the clear time to land and a running poll time to end
        /// before the writes share the line. TCP skips the pause.
        /// </summary>
        public void ApplyParameterSettings(MotorControl.Core.Models.ParameterSettings model)
        {
            var changedCheckedStatus = false;

            if (_protocol == Protocol.Serial && CheckedStatus)
            {
                Task.Run(() => { CheckedStatus = false; });
                Thread.Sleep(Globals.RTUWriteDelay);
                
                changedCheckedStatus = true;
            }

            Dispatcher.CurrentDispatcher.Invoke(() =>
            {
                try
                {
                    // The order is fixed: the model is mapped into the wrapper, all registers are
                    // written, then the values are stored permanently on the device.
                    _modBus
                        .MapOver(model)
                        .WriteAllRegisters()
                        .StorePermanentParameterSettings(IsMotorConnected);
                    // Speed limits may be part of the model, so the control slider range is
                    // refreshed along with the settings page.
                    _messages.To
                        .ParameterSettings.Update(_modBus, IsMotorConnected)
                        .MotorControl.Setup(_modBus.LimitsSpeedUserMin, _modBus.LimitsSpeedUserMax);
                    ChangeControls(model.SelectedIndexControlMode,model.SelectedIndexSpeedInputSource,model.SelectedIndexStartStopInputSource,model.SelectedIndexDirectionInputSource, model.SelectedIndexClearFaultInputSource,model.SelectedIndexInterlockInputSource,model.SelectedIndexOverrideInputSource);

                    // Serial waits RTUUpdateDelay before reading back, so the read returns the
                    // values the device now holds.
                    if (_protocol == Protocol.Serial)
                        Thread.Sleep(Globals.RTUUpdateDelay);

                    // Reading back replaces the page values with what the device reports. Any
                    // exception shows the wrapper's LastError, and nothing already written is
                    // undone.
                    ReadRegisters();
                    _messages.To.ParameterSettingsControls.Refresh();

                    MotorControlDialog.Show("Parameter Settings successfully applied.", true);
                }
                catch (Exception ex)
                {
                    MotorControlDialog.Show("Exception: " + ex.Message + ", ModBus: " + _modBus.LastError +"\nParameter Settings not applied.", true);
                }
            });

            if (changedCheckedStatus)
            {
                Task.Run(() => { CheckedStatus = true; });
            }
        }

        public void StorePermanentParameterSettings()
        {
            _modBus.StorePermanentParameterSettings(IsMotorConnected);
        }

        /// <summary>
        /// Uses the same serial pause and restore as ApplyParameterSettings around the engineering
        /// write.
        /// </summary>
        public void ApplyEngineeringRestricted(MotorControl.Core.Models.EngineeringRestricted model)
        {
            bool changedCheckedStatus = false;

            if (_protocol == Protocol.Serial && CheckedStatus)
            {
                Task.Run(() => { CheckedStatus = false; });
                Thread.Sleep(Globals.RTUWriteDelay);

                changedCheckedStatus = true;
            }

            Dispatcher.CurrentDispatcher.Invoke(() =>
            {
                try
                {
                    // The password check below reads _modBus.EngineeringPassword after MapEROver,
                    // so it tests the value the mapping just stored from the model.
                    var mappedModBus = _modBus.MapEROver(model);

                    // Any value other than these four shows Access Denied and writes no
                    // engineering registers, though the mapping into the wrapper has already
                    // happened.
                    if (_modBus.EngineeringPassword == 13 || _modBus.EngineeringPassword == 57005 || _modBus.EngineeringPassword == 48879 || _modBus.EngineeringPassword == 51966)
                    {
                        mappedModBus
                            .WriteAllERRegisters()
                            .StorePermanentParameterSettings(IsMotorConnected);

                        // At most one reload branch runs per apply. Each calls
                        // reloadFactoryDefaults, refreshes the parameter page and speed limits,
                        // and then clears its own flag so the next apply does not reload again.
                        if (_modBus.Original_ReloadFactoryDefaults == 1)
                        {
                            _modBus.reloadFactoryDefaults();
                            _messages.To.ParameterSettings.Update(_modBus, IsMotorConnected)
                                .MotorControl.Setup(_modBus.LimitsSpeedUserMin, _modBus.LimitsSpeedUserMax); 
                            _modBus.Original_ReloadFactoryDefaults = 0;
                        }
                        else if (_modBus.UpdateMotorSettings)
                        {
                            _modBus.reloadFactoryDefaults();
                            _messages.To.ParameterSettings.Update(_modBus, IsMotorConnected)
                                .MotorControl.Setup(_modBus.LimitsSpeedUserMin, _modBus.LimitsSpeedUserMax); 
                            _modBus.UpdateMotorSettings = false;
                        }

                        // The engineering page is updated before the read-back, then refreshed
                        // again afterwards through its controls.
                        _messages.To.EngineeringRestricted.Update(_modBus, IsMotorConnected);

                        if (_protocol == Protocol.Serial)
                            Thread.Sleep(Globals.RTUUpdateDelay);

                        ReadRegisters();
                        _messages.To.EngineeringRestrictedControls.Refresh();

                        MotorControlDialog.Show("Engineering Restricted Settings successfully applied.", true);
                    }
                    else
                    {
                        MotorControlDialog.Show("Access Denied: Engineering Restricted Password is incorrect.", true);
                    }

                }
                catch (Exception ex)
                {
                    MotorControlDialog.Show("Exception: " + ex.Message + ", ModBus: " + _modBus.LastError + "\nParameter Settings not applied.", true);
                }
            });

            if (changedCheckedStatus)
            {
                Task.Run(() => { CheckedStatus = true; });
            }
        }
        
        /// <summary>
        /// Only stores the values; the next ConnectToMotor uses them. The factory takes the COM
        /// port first, so the arguments are reordered here.
        /// </summary>
        public void ApplyConnectionSettings(string ip, string comPort, string baudRate, string parity, string stopbits, string unit_identifier)
        {
            _protocolConnectionFactory.UpdateConnection(comPort, ip, baudRate, parity, stopbits, unit_identifier);
        }

        public void Alert(string message)
        {
            MessageQueue.Enqueue(message, "Ok", null);
        }

        /// <summary>
        /// Any protocol other than TCP or Serial throws. ConnectToMotor calls this inside its try,
        /// so that throw ends in an alert.
        /// </summary>
        public void NotReachedEndpointAlert(Protocol protocol, string address)
        {
            switch (protocol)
            {
                case Protocol.TCP:
                    Alert("Failed to connect with the motor at the following IP address: " + address + "\nProtocol: TCP");
                    break;
                case Protocol.Serial:
                    Alert("Failed to connect with the motor at the following COM port: " + address + "\nProtocol: Serial");
                    break;
                default:
                    throw new IndexOutOfRangeException(nameof(protocol));
            }
        }

        /// <summary>
        /// Acts as a toggle: when connected it disconnects. Otherwise it connects on a pool task so
        /// the UI is not blocked during the attempt.
        /// </summary>
        public void ConnectCommandChanged(Protocol protocol)
        {
            if (IsMotorConnected)
            {
                DisconnectFromMotor();
                return;
            }

            Task.Run(() => ConnectToMotor(protocol));
        }

        /// <summary>
        /// After a good full read, logs one row outside the interval timer if logging is on. It
        /// then fills the screens and restores the session on a pool task. A failed read or a
        /// missing link goes to the lost-connection path.
        /// </summary>
        public void ReadRegisters()
        {
            if (_modBus.Connected)
            {
                var status = ModBusReadAllRegisters(true);
                
                if (status == ModbusStatuses.ReadSuccess)
                {
                    if (LogState == LogStates.Started)
                    {
                        _logHelper.Log(_modBus, _lineFormatGEN2, _lineFormatGEN4);
                    }

                    Task.Run(() =>
                    {
                        FillAllMotorInformation();
                        LoadAppState();
                    });
                }
                else
                {
                    ModBusLostConnectionHandle();
                }
            }
            else
            {
                ModBusLostConnectionHandle();
            }
        }

        /// <summary>
        /// Writes only inside the user limits, both ends included. With limits 500..3000, 3000 is
        /// written and 3001 is silently ignored. An exception from the write shows an alert.
        /// </summary>
        public void ChangeMotorSpeed(int speed)
        {
            bool changedCheckedStatus = false;

            if (_protocol == Protocol.Serial && CheckedStatus)
            {
                Task.Run(() => { CheckedStatus = false; });
                Thread.Sleep(Globals.RTUWriteDelay);

                changedCheckedStatus = true;
            }
            try
            {
                if (speed >= _modBus.LimitsSpeedUserMin && speed <= _modBus.LimitsSpeedUserMax)
                {
                    _modBus.MotorSpeedSetting = speed;
                }
            }
            catch (Exception e)
            {
                Alert("Error Change Speed: " + e.Message);
            }

            if (changedCheckedStatus)
            {
                Task.Run(() => { CheckedStatus = true; });
            }
        }

        /// <summary>
        /// Only FORWARD or REVERSE is written; any other Rotation value is ignored without an
        /// alert.
        /// </summary>
        public void ChangeMotorDirection(Rotation direction)
        {
            var changedCheckedStatus = false;

            if (_protocol == Protocol.Serial && CheckedStatus)
            {
                Task.Run(() => { CheckedStatus = false; });
                Thread.Sleep(Globals.RTUWriteDelay);

                changedCheckedStatus = true;
            }
            try
            {
                if (direction == Rotation.FORWARD || direction == Rotation.REVERSE)
                { 
                    _modBus.MotorDirection = direction;
                }
            }
            catch (Exception e)
            {
                Alert("Error Change Motor Direction: " + e.Message);
            }

            if (changedCheckedStatus)
            {
                Task.Run(() => { CheckedStatus = true; });
            }
        }

        /// <summary>
        /// Faults and warnings are cleared in separate try blocks, so a failure on one still
        /// attempts the other.
        /// </summary>
        public void ClearFaultsAndWarnings()
        {
            bool changedCheckedStatus = false;

            if (_protocol == Protocol.Serial && CheckedStatus)
            {
                Task.Run(() => { CheckedStatus = false; });
                Thread.Sleep(Globals.RTUWriteDelay);

                changedCheckedStatus = true;
            }

            try
            {
                _modBus.WriteRegister(RegisterIndex.ClearFaults, 1);
            }
            catch (Exception e)
            {
                Alert("Error Clearing Faults: " + e.Message);
            }
            try
            {
                _modBus.WriteRegister(RegisterIndex.ClearWarnings, 1);
            }
            catch (Exception e)
            {
                Alert("Error Clearing Warnings: " + e.Message);
            }

            if (changedCheckedStatus)
            {
                Task.Run(() => { CheckedStatus = true; });
            }
            // The warnings panel is refreshed from the wrapper's cached values, which show the
            // clear only once the next read has run.
            _messages.To.Warnings.Update(_modBus.FaultBits, _modBus.ParametersUpdate, _modBus.GateDriveFaultBits, _modBus.OverTempFaultBits, _modBus.CommIOFaultBits, _modBus.WarningBits, _modBus.HasActiveFaults, _modBus.HasActiveWarnings,
                _modBus.DeviceFWVersionCimMajor, _modBus.DeviceFWVersionCimMinor, _modBus.DeviceFWVersionCimBuild, _modBus.DeviceFWVersionInvMajor, _modBus.DeviceFWVersionInvMinor, _modBus.DeviceFWVersionInvBuild,
                _modBus.HardwareIDCIM, _modBus.HardwareIDINV);
        }

        /// <summary>
        /// While a firmware-update connection is open, the protocol selection is locked and closing
        /// or leaving prompts a warning.
        /// </summary>
        public void FirmwareConnectionStateChanged(bool connected)
        {
            ConnectionProtocolBlockEnabled = !connected;
            FirmwareConnectionEstablished = connected;
        }

        private bool ConnectToMotor(Protocol protocol)
        {
            // The Connecting state is sent with the previous protocol and address, because both
            // are updated only after Connect returns.
            _messages.To.MotorConnection.UpdateConnectionState(ConnectionStatus.Connecting, _protocol, _address, null, null, null);

            // Clears the wrapper's registers and pushes the empties to every screen, so old
            // readings do not show during the attempt. When the session load finishes,
            // LoadAppState also switches the timer to polling.
            _modBus.ResetRegisters();

            FillMotorInformation();
            FillAllMotorInformation();
            LoadAppState();

            // Holds the IP for TCP or the COM port for Serial, whichever protocol is passed.
            var Address = _protocolConnectionFactory.GetConnection(protocol);
            var SerialParity = _protocolConnectionFactory.GetConnection(Protocol.SerialParity);
            var SerialBaudRate = _protocolConnectionFactory.GetConnection(Protocol.SerialBaudRate);
            var SerialStopBits = _protocolConnectionFactory.GetConnection(Protocol.StopBits);
            var unit_identifier = _protocolConnectionFactory.GetConnection(Protocol.UnitIdentifier);

            var connected = false;
            try
            {
                // Connect throws or returns false on failure. On a false return the endpoint is
                // marked failed, the user is alerted and everything is torn down. Serial success
                // stays in Connecting until ModBus_OnConnected's first read confirms the link.
                connected = _modBus.Connect(protocol, Address, SerialBaudRate, SerialParity, SerialStopBits, unit_identifier);
                _address = Address;
                _protocol = protocol;
                if (connected)
                {
                    if(_protocol == Protocol.TCP)
                        _messages.To.MotorConnection.UpdateConnectionState(ConnectionStatus.Connected, _protocol, _address, null, null, null);
                }
                else
                {
                    _messages.To.MotorConnection.UpdateConnectionState(ConnectionStatus.ConnectFailed, _protocol, _address, null, null, null);
                    NotReachedEndpointAlert(protocol, Address);
                    DisconnectFromMotor();
                    _messages.To.MotorConnection.UpdateConnectionState(ConnectionStatus.Disconnected, _protocol, _address, null, null, null);
                }

                _messages.To.StatusBar.UpdateData(connected).Tabs.UpdateConnectionState(connected, _protocol, Globals.AFE_project);
            }
            catch (Exception ex)
            {
                Alert(ex.Message);
            }
            return connected;
        }

        /// <summary>
        /// When running and not for internal use, the user confirms: yes stops the motor and
        /// disconnects, no puts back the Connected display. For internal use it disconnects without
        /// stopping. When not running, external users still get a Stop command before
        /// disconnecting.
        /// </summary>
        private void DisconnectFromMotor()
        {
            if (IsMotorRunning)
            {
                //Motor is Running
                if (_modBus.current_protocol == Protocol.TCP)
                {
                    //Protocol is TCP
                    if (!Globals.Internal_Use)
                    {
                        //User
                        DialogExtension.
                            ShowWarning("Motor is still Running.\nDo you want to disconnect?",
                            StopMotorAndDisposeAll,
                            () =>
                            {
                                _messages.To.MotorConnection.UpdateConnectionState(ConnectionStatus.Connected, _protocol, _address, null, null, null);
                            });
                    }
                    else
                    {
                        //Admin
                        DisposeAll();
                    }
                }
                else
                {
                    //Protocol is Serial
                    if (!Globals.Internal_Use)
                    {
                        //User
                        DialogExtension.
                            ShowWarning("Motor is still Running.\nDo you want to disconnect?",
                            StopMotorAndDisposeAll,
                            () =>
                            {
                                _messages.To.MotorConnection.UpdateConnectionState(ConnectionStatus.Connected, _protocol, _address, _modBus.current_slaveAddress, _modBus.current_baudRate, _modBus.current_parity);
                            });
                    }
                    else
                    {
                        //Admin
                        DisposeAll();
                    }
                }
            }
            else
            {
                //Motor is Not Running
                if (!Globals.Internal_Use)
                {
                    //User
                    StopMotorAndDisposeAll();
                }
                else
                {
                    //Admin
                    DisposeAll();
                }
            }
        }

        /// <summary>
        /// Shows the failure and the wrapper's LastError, tears down the connection, then marks it
        /// Disconnected.
        /// </summary>
        private void ModBusReadErrorHandle(string exceptionMessage = "")
        {
            _messages.To.MotorConnection.UpdateConnectionState(ConnectionStatus.ConnectFailed, _protocol, _address, null, null, null);
            Alert("Lost connection. " + "\nModBus error: " + _modBus.LastError + ", exception: " + exceptionMessage);
            DisposeAll();
            IsMotorConnected = false;
            _messages.To.MotorConnection.UpdateConnectionState(ConnectionStatus.Disconnected, _protocol, _address, null, null, null);
        }

        /// <summary>
        /// Acts only while the timer is enabled. The timer is stopped at the end, so repeated calls
        /// after the first do nothing.
        /// </summary>
        private void ModBusLostConnectionHandle()
        {
            if (_timer.Enabled)
            {
                Alert("Lost connection to ModBus.");
                _modBus?.Disconnect(true);
                IsMotorConnected = false;
                ModBus_OnConnected(false);
                _timer?.Stop();
            }
        }

        /// <summary>
        /// Yes closes the firmware-update connection and deselects its tab; no runs the supplied
        /// action.
        /// </summary>
        private void ShowWarningForFirmwareConnection(Action no = null)
        {
            DialogExtension
                .ShowWarning("Firmware update connection is still active.\nDo you want to disconnect?",
                    () =>
                    {
                        _messages.To.FirmwareUpdate.Disconnect().Tabs.Deselect();
                    },
                    no
                );
        }

        public override void OnUnloaded(object sender, RoutedEventArgs args)
        {
            DisposeAll();
            base.OnUnloaded(sender, args);
        }

        /// <summary>
        /// Close order: firmware warning, then a broadcast of CloseEventArgs to every screen, then
        /// the motor-running prompt, disconnect, emulator shutdown and logging stop.
        /// </summary>
        public override void OnClosing(object sender, CancelEventArgs e)
        {
            if (FirmwareConnectionEstablished)
            {
                ShowWarningForFirmwareConnection(() =>
                {
                    e.Cancel = true;
                });
            }

            var eventArgs = new CloseEventArgs(e, true);
            _messages.To.All.Send(eventArgs);

            // Closing stops here when a receiver left Skip false and the wrapped args were
            // cancelled.
            if (!eventArgs.Skip && eventArgs.Args.Cancel)
            {
                return;
            }

            // External users confirm when the motor is running, and no cancels the close. Internal
            // use disconnects without stopping the motor.
            if (IsMotorRunning)
            {
                if (!Globals.Internal_Use)
                {
                    DialogExtension
                        .ShowWarning("Motor is still Running.\nDo you want to disconnect?",
                                StopMotorAndDisposeAll,
                                () =>
                                {
                                    e.Cancel = true;
                                }
                                );

                    if (e.Cancel)
                        return;
                }
                else
                {
                    DisposeAll();
                }
            }
            else
            {
                DisposeAll();
            }

            if (MotorEmulatorRunning)
            {
                KillEmulator();
            }

            if (LogState == LogStates.Started) 
                 StopLogging();

            base.OnClosing(sender, e);
        }

        /// <summary>
        /// The state is set to Started before the helper opens a new file in the folder.
        /// </summary>
        public void EnableLogging(string selectedPath)
        {
            LogState = LogStates.Started;
            _logHelper.New(selectedPath);
        }

        public void SaveState(string selectedPath)
        {
            _saveStateHelper.SaveStateFile(_modBus, selectedPath);
        }

        /// <summary>
        /// Writes a fixed sequence of single registers and then reads back. It uses the same serial
        /// pause and restore as the other writes.
        /// </summary>
        public void ModbusOverride()
        {
            var changedCheckedStatus = false;

            if (_protocol == Protocol.Serial && CheckedStatus)
            {
                Task.Run(() => { CheckedStatus = false; });
                Thread.Sleep(Globals.RTUWriteDelay);

                changedCheckedStatus = true;
            }

            try
            {
                _modBus?.writeSingleRegister(1201, 1);
                _modBus?.writeSingleRegister(1202, 0);
                _modBus?.writeSingleRegister(1203, 0);
                _modBus?.writeSingleRegister(1204, 0);
                _modBus?.writeSingleRegister(1205, 0);
                _modBus?.writeSingleRegister(1209, 0);

                // Register 1210 is written only when the CIM firmware passes the Gen41
                // compatibility check.
                if (Compatibility.CheckCIMCompatibility(_modBus.DeviceFWVersionCimMajor, _modBus.DeviceFWVersionCimMinor, Globals.Gen41CIMMajor, Globals.Gen41CIMMinor, _modBus.DeviceFWVersionCimBuild))
                {
                    _modBus?.writeSingleRegister(1210, 0);
                }

                _modBus?.writeSingleRegister(8701, 1);

                if (_protocol == Protocol.Serial)
                    Thread.Sleep(Globals.RTUUpdateDelay);

                ReadRegisters();
            }
            catch (Exception)
            {
            }

            if (changedCheckedStatus)
            {
                Task.Run(() => { CheckedStatus = true; });
            }
        }

        /// <summary>
        /// The whole command runs on a pool task. The returned Task lets StopMotorAndDisposeAll
        /// wait for the stop before disconnecting.
        /// </summary>
        public Task MotorRunCommandChanged(MotorRunCommand command)
        {
            var checkedStatusChanged = false;

            return Task.Run(() =>
            {
                if (_protocol == Protocol.Serial && CheckedStatus)
                {
                    Task.Run(() => { CheckedStatus = false; });
                    Thread.Sleep(Globals.RTUWriteDelay);

                    checkedStatusChanged = true;
                }

                try
                {
                    var enable = command == MotorRunCommand.Start;
                    _modBus.MotorRunEnable = enable;
                    IsMotorRunning = enable;
                }
                catch (Exception ex)
                {
                    _messages.To.MotorControl.MotorRunStateChanged(false);
                    // IsMotorRunning is updated only after a successful write, so it still holds
                    // the old state. A failed Stop while running reads "Error Stopping Motor". The
                    // exception is rethrown into the returned Task.
                    Alert("ModBus error: " + _modBus.LastError + ", Error " + (IsMotorRunning ? "Stopping" : "Starting") + " Motor");
                    throw new Exception(ex.Message, ex);
                }

                if (checkedStatusChanged)
                {
                    Task.Run(() =>
                    {
                        CheckedStatus = true;
                        Task.Delay(1500);
                    });
                }
            });
        }

        /// <summary>
        /// Awaiting the finished load task gives the saved state, which is broadcast to every
        /// screen when not null. Session saving is then unblocked and polling starts, so polling
        /// always waits for the session restore.
        /// </summary>
        private void LoadAppState()
        {
            _sessionLoader.LoadFields().ContinueWith(async loadTask =>
            {
                var state = await loadTask;

                if (state != null)
                {
                    _messages.To.All.Send(state);
                }

                SessionSaver.FieldChangesBlockedSaveToFile = false;
                SetTimerToDisplayData();
            });
        }

        /// <summary>
        /// Swaps the one-time connect handler for the polling handler and starts the timer; the
        /// polling handler is removed first, so repeated calls leave it attached once.
        /// </summary>
        private void SetTimerToDisplayData()
        {
            _timer.Elapsed -= TryConnectToDevice;
            _timer.Elapsed -= UpdateDisplayedData;
            _timer.Elapsed += UpdateDisplayedData;
            _timer.Start();
        }

        public void SetMotorEmulatorRunning(bool status)
        {
            MotorEmulatorRunning = status;
        }

        /// <summary>
        /// Sends a HEAD request with a 100 ms timeout. Only a 200 OK returns true; a timeout, an
        /// error status or any other exception returns false.
        /// </summary>
        public async Task<bool> CheckUrlStatus(string Website)
        {
            try
            {
                var request = WebRequest.Create(Website) as HttpWebRequest;
                request.Timeout = 100;
                request.Method = "HEAD";

                using (var response = (HttpWebResponse)request.GetResponse())
                {
                    return response.StatusCode == HttpStatusCode.OK;
                }
            }
            catch
            {
                return false;
            }
           
        }

        /// <summary>
        /// Clears the emulator flag whether or not the endpoint answers. When it is reachable, it
        /// sends a GET to its terminate path and waits for the reply body; any error is ignored.
        /// </summary>
        public async Task KillEmulator()
        {
            var check = await CheckUrlStatus("http://localhost:8080");
            MotorEmulatorRunning = false;
            if (check)
            {
                try
                {
                    using (var client = new HttpClient())
                    {
                        var uri = new Uri("http://localhost:8080/terminate");

                        var result = client.GetAsync(uri);

                        var response = result.Result.Content.ReadAsStringAsync().Result;                        
                    }
                }
                catch (Exception ex)
                {
                    
                }
            }

        }

        public TabsControl Control
        {
            get => _control;
            set => SetPropertyValue(ref _control, value);
        }

        public bool IsMotorConnected
        {
            get => _isMotorConnected;
            set
            {
                SetPropertyValue(ref _isMotorConnected, value);
            }
        }

        public bool IsMotorNowConnected
        {
            get => _isMotorNowConnected;
            set
            {
                SetPropertyValue(ref _isMotorNowConnected, value);
            }
        }


        public bool ConnectionProtocolBlockEnabled
        {
            get => _connectionProtocolBlockEnabled;
            set => SetPropertyValue(ref _connectionProtocolBlockEnabled, value);
        }

        private LogStates _logState = LogStates.Stopped;

        public LogStates LogState
        {
            get => _logState;
            set => SetPropertyValue(ref _logState, value);
        }

        public RelayCommand LogCommand { get; set; }

        public RelayCommand SaveStateCommand { get; set; }

        /// <summary>
        /// When the link is up, it stops the timer, disconnects, resets the screens and marks the
        /// motor disconnected. Otherwise the lost-connection handler runs, and it acts only while
        /// the timer is enabled.
        /// </summary>
        private void DisposeAll()
        {
            if (_modBus.Connected)
            {
                _timer?.Stop();
                _modBus?.Disconnect(true);
                ModBus_OnConnected(false);
                IsMotorConnected = false;
            }
            else
            {
                ModBusLostConnectionHandle();
            }
        }

        /// <summary>
        /// Waits for the stop command to finish before disconnecting. If the stop throws, Wait
        /// rethrows it and DisposeAll does not run.
        /// </summary>
        private void StopMotorAndDisposeAll()
        {
            MotorRunCommandChanged(MotorRunCommand.Stop).Wait();
            DisposeAll();
        }

        /// <summary>
        /// Called with false on every connection change. Turning save-state off also sends
        /// UncheckSaveState to the main window.
        /// </summary>
        public void UpdateSaveStateCheckedStatus(bool saveStateCheckedStatus)
        {
            ChangeSaveStateCheckedStatus(saveStateCheckedStatus);
        }

        /// <summary>
        /// Turning it on asks for the snapshot folder; cancelling returns before SaveStatePath or
        /// the flag are set here.
        /// </summary>
        public void ChangeSaveStateCheckedStatus(bool saveStateCheckedStatus)
        {
            if (saveStateCheckedStatus)
            {
                string path = null;

                path = GetFolderPath();

                if (path == null)
                {
                    return;
                }

                SaveStatePath = path;
            }
            else
            {
                _messages.To.MainWindow.UncheckSaveState();
            }

            SaveStateCheckedStatus = saveStateCheckedStatus;
        }

        /// <summary>
        /// Clearing Selected_Path makes the poll skip rows and rollovers until EnableLogging runs
        /// again, so a caller that wants to roll over must save the path first.
        /// </summary>
        private void StopLogging()
        {
            LogState = LogStates.Stopped;
            Selected_Path = null;
        }

        /// <summary>
        /// Returns null when the dialog is cancelled or closed; callers treat null as "do nothing".
        /// </summary>
        private string GetFolderPath()
        {
            var dialog = new Ookii.Dialogs.Wpf.VistaFolderBrowserDialog();
            if (dialog.ShowDialog() == true)
            {
                return dialog.SelectedPath;
            }
            return null;
        }

        public RelayCommand BackToAppCommand { get; set; }

        /// <summary>
        /// Does something only while a firmware-update connection is open, by offering to close it.
        /// </summary>
        public void BackToAppCommandHandler()
        {
            if (FirmwareConnectionEstablished)
            {
                ShowWarningForFirmwareConnection();
            }
        }

        /// <summary>
        /// Updated by the wrapper's run-state event and by MotorRunCommandChanged after a
        /// successful write.
        /// </summary>
        private bool IsMotorRunning { get; set; }
        public bool FirmwareConnectionEstablished { get; set; }

        private readonly System.Timers.Timer _timer;

        private readonly Stopwatch _stopWatch1;
        private readonly Stopwatch _stopWatch2;
        private readonly Stopwatch _stopWatchLog;
        private readonly Stopwatch _stopWatchLogEvent;

        /// <summary>
        /// Cached control sources start at 1, and ChangeControls compares them with the wrapper to
        /// decide whether to alert and notify the screens.
        /// </summary>
        public int ControlMode = 1;
        public int SpeedInputSource = 1;
        public int StartStopInputSource = 1;
        public int DirectionInputSource = 1;
        public int ClearFaultInputSource = 1;
        public int InterlockInputSource = 1;
        public int OverrideInputSource = 1;

        private ILogger _logger;
        private ILogger _saveStateLogger;
        private IModBusWrapper _modBus;
        private DateTime _loggerStart;
        private ModBusStateLogging _logHelper;
        private ModBusStateLogging _saveStateHelper;

        /// <summary>
        /// Builds one numbered placeholder per header name using escaped braces: three names give
        /// "{0}, {1}, {2}". An empty array gives "".
        /// </summary>
        public string LineFormat(string[] Header)
        {
            if (Header.Length == 0)
            {
                return "";
            }
            var line = "{0}";

            for (var Idx = 1; Idx < Header.Length; Idx++)
            {
                line += $", {{{Idx}}}";
            }

            return line;
        }

        /// <summary>
        /// Builds two placeholders per header name, one line each. Three names give "{0}, {1}" then
        /// "\n {2}, {3}" then "\n {4}, {5}", because key counts the pairs from 1. An empty array
        /// gives "".
        /// </summary>
        public string LineFormatState(string[] Header)
        {
            if (Header.Length == 0)
            {
                return "";
            }
            var line = "{0}, {1}";
            var key = 1;

            for (var Idx = 1; Idx < Header.Length; Idx++)
            {
                line += $"\n {{{2 * key}}}, {{{2 * key + 1}}}";
                key += 1;
            }

            return line;
        }

        /// <summary>
        /// SaveStatePath is the folder for automatic snapshots. Selected_Path is the current log
        /// folder, and null means no rows are written.
        /// </summary>
        public string SaveStatePath;
        public string Selected_Path;

        /// <summary>
        /// The endpoint and protocol last used. ConnectToMotor sets them and ModBus_OnConnected
        /// refreshes them from the wrapper; the poll and every write method branch on _protocol.
        /// </summary>
        private string _address;
        private Protocol _protocol;

    }
}

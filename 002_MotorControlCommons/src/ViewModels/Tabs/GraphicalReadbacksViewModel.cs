/*
 * Keeps time-stamped series of drive readbacks for a live chart and keeps the chart's time window
 * in step with them. UpdateData receives the latest Modbus register values. While the chart is
 * started, it adds one sample to each series at a throttled rate, or thins the series once a long
 * window holds too many points, then slides the axis bounds and rebuilds the device serial number.
 * The Period string sets _duration and AxisStep, which UpdateData, the configure dialog and the
 * trimming code all read. Setup must supply the axis-switch callback before either axis selection
 * is assigned, and SaveChart writes the held points with that serial number to a folder the user
 * picks.
 */
using GalaSoft.MvvmLight;
using MaterialDesignThemes.Wpf;
using MotorControl.Commons.Popups;
using MotorControl.Commons.Shared;
using MotorControl.Core;
using MotorControl.Core.Algorithms;
using MotorControl.Core.Commanding.RelayCommand;
using MotorControl.Core.Compatibility;
using MotorControl.Core.Enums;
using MotorControl.Core.Extensions;
using MotorControl.Core.Globals;
using MotorControl.Core.Interfaces;
using MotorControl.Core.Interfaces.ModBus;
using MotorControl.Core.Interfaces.Popups;
using MotorControl.Core.Interfaces.Tabs;
using MotorControl.Core.Models;
using MotorControl.Infrastructure.ModBus;
using Serilog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LiveCharts;
using Ookii.Dialogs.Wpf;
using MotorControl.Core.Converters;
using Microsoft.Extensions.DependencyInjection;
using AgileObjects.AgileMapper;

namespace MotorControl.Commons.ViewModels.Tabs
{
    /// <summary>
    /// Voltage, current, power and torque are filled only when Globals.Internal_Use is set; speed
    /// and stator temperature are always filled, and Speed is the reference series for point count,
    /// first time stamp and export length.
    /// </summary>
    internal class GraphicalReadbacksViewModel : BaseViewModel, IGraphicalReadbacksSettings, IAppStatePropertyChangedNotifier
    {
        /// <summary>
        /// Set to true every time the configure dialog is opened.
        /// </summary>
        public bool configOverride;
        /// <summary>
        /// Tick count taken by the latest UpdateData call or dialog close;
        /// UpdateParametersAccordingToDuration builds its cutoff from it.
        /// </summary>
        private long _now;

        /// <summary>
        /// Fifteen minutes in ticks (900 s × 10,000,000); longer windows switch UpdateData from
        /// plain appending to downsampling once points pile up.
        /// </summary>
        private const long MIN_15 = 9000000000L;

        /// <summary>
        /// Starts at 0, so the first update after START always passes the throttle.
        /// </summary>
        private long lastUpdate;
        private readonly long _timeAppStart = DateTime.Now.Ticks;

        /// <summary>
        /// Axis values are DateTime ticks, so they are turned back into a DateTime; "hh" is the
        /// 12-hour clock with no AM/PM marker.
        /// </summary>
        public Func<double, string> DateTimeFormatter { get; } = (value => new DateTime((long)value).ToString("hh:mm:ss"));
        public Func<double, string> ValueFormatter { get; } = (value => value.ToString("0.###"));

        public ChartValues<BaseMeasureModel> DCVoltage { get; set; } = new ChartValues<BaseMeasureModel>();
        public ChartValues<BaseMeasureModel> StatorCurrent { get; set; } = new ChartValues<BaseMeasureModel>();
        public ChartValues<BaseMeasureModel> PowerOutput { get; set; } = new ChartValues<BaseMeasureModel>();
        public ChartValues<BaseMeasureModel> Torque { get; set; } = new ChartValues<BaseMeasureModel>();
        public ChartValues<BaseMeasureModel> Speed { get; set; } = new ChartValues<BaseMeasureModel>();
        public ChartValues<BaseMeasureModel> StatorTemperature { get; set; } = new ChartValues<BaseMeasureModel>();

        public GraphicalReadbacksViewModel()
        {

            // With no service provider built, SessionSaver stays null instead of throwing;
            // GetRequiredService still throws if a provider exists without an ISessionSaver.
            SessionSaver = ServiceCollectionKeeper.ServiceProvider?.GetRequiredService<ISessionSaver>();

            ConfigureChartCommand = new RelayCommandAsync(ConfigureChartCommandHandler);
            SaveChartCommand = new RelayCommandAsync(SaveChartCommandHandler);
            StartStopChartCommand = new RelayCommandAsync(StartStopChartCommandHandler);

            SetupChart();
        }

        private void SetupChart()
        {
            // Assigning Period runs its setter, so _duration and AxisStep come from the converter
            // before AxisMin is computed below.
            Period = "30 sec";
            AxisUnit = TimeSpan.TicksPerSecond;
            // Eleven steps back from start, which equals _duration plus one step when the
            // converter accepted the period, the same span UpdateData later uses.
            AxisMin = _timeAppStart - AxisStep * (_stepSize + 1L);
            AxisMax = _timeAppStart;
            // Maps a dropdown label to its series; unknown labels, and the four internal-only
            // labels when Internal_Use is off, give null, which is passed straight to
            // CheckoutToAnotherMeasure.
            _axisMetricsMap = measure =>
            {
                if(Globals.Internal_Use)
                {
                    switch (measure)
                    {
                        case "DC Bus Voltage (V)": return DCVoltage;
                        case "Stator RMS Current (A)": return StatorCurrent;
                        case "Power Output (W)": return PowerOutput;
                        case "Torque (Nm)": return Torque;
                        case "Speed (RPM)": return Speed;
                        case "Stator Temperature (°C)": return StatorTemperature;
                        default: return null;
                    }
                }
                else
                {
                    switch (measure)
                    {
                        case "Speed (RPM)": return Speed;
                        case "Stator Temperature (°C)": return StatorTemperature;
                        default: return null;
                    }
                }
            };
        }

        public RelayCommandAsync ConfigureChartCommand { get; }
        public RelayCommandAsync SaveChartCommand { get; }
        public RelayCommandAsync StartStopChartCommand { get; }
        public ISessionSaver SessionSaver { get; set; }

        private string _selectedLeftAxisMetrics;
        private string _selectedRightAxisMetrics;
        private string _period;
        /// <summary>
        /// The axis setters call this without a null check, so Setup must assign it before any axis
        /// selection is made.
        /// </summary>
        public Action<ChartValues<BaseMeasureModel>, LineScalingYPosition> CheckoutToAnotherMeasure { get; set; }


        public int PointCount => Speed.Count;
        /// <summary>
        /// Throws on an empty series; UpdateData reads it only after PointCount exceeds 900.
        /// </summary>
        public DateTime FirstTimeStamp { get => Speed[0].TimeStamp; }
        private GraphStates _graphState = GraphStates.STOP;
        public GraphStates GraphState
        {
            get => _graphState;
            set => SetPropertyValue(ref _graphState, value);
        }
        public long AxisUnit { get; set; }
        /// <summary>
        /// Divides the window into ten axis steps; one step divided by this again gives the
        /// sampling throttle.
        /// </summary>
        private long _stepSize = 10;
        /// <summary>
        /// Window length in ticks, 30 s by default; _old_duration holds the value seen on the
        /// previous UpdateData so that a change snaps the axis at once.
        /// </summary>
        private long _duration = 300000000;
        private long _old_duration = 300000000;
        private long _axisStep = 100000000;
        public long AxisStep
        {
            get => _axisStep;
            set => SetPropertyValue(ref _axisStep, value);
        }
        private long _axisMax;
        public long AxisMax
        {
            get => _axisMax;
            set => SetPropertyValue(ref _axisMax, value);
        }
        private long _axisMin;
        public long AxisMin
        {
            get => _axisMin;
            set => SetPropertyValue(ref _axisMin, value);
        }

        public string SelectedLeftAxisMetrics
        {
            get => _selectedLeftAxisMetrics;
            set
            {

                SetPropertyValue(ref _selectedLeftAxisMetrics, value, ViewPropertyExtension.PropertyValueChanged);
                // Runs on every assignment, including when the dialog writes back an unchanged
                // selection.
                CheckoutToAnotherMeasure(_axisMetricsMap(value), LineScalingYPosition.Left);
            }
        }
        public string SelectedRightAxisMetrics
        {
            get => _selectedRightAxisMetrics;
            set
            {

                SetPropertyValue(ref _selectedRightAxisMetrics, value, ViewPropertyExtension.PropertyValueChanged);
                CheckoutToAnotherMeasure(_axisMetricsMap(value), LineScalingYPosition.Right);
            }
        }
        public string Period
        {
            get => _period;
            set
            {
                SetPropertyValue(ref _period, value, ViewPropertyExtension.PropertyValueChanged);
                // When the converter yields null, the label still changes but the window keeps its
                // previous length and step.
                var durStep = DurationConverter.Convert(value);
                if (durStep != null)
                {
                    // E.g. a period of 300,000,000 ticks (30 s) gives an AxisStep of 30,000,000
                    // ticks, 3 s.
                    AxisStep = ((long)durStep / _stepSize);
                    _duration = (long)durStep;
                }
            }
        }

        private Func<string, ChartValues<BaseMeasureModel>> _axisMetricsMap;
        public void Setup(Action<ChartValues<BaseMeasureModel>, LineScalingYPosition> checkoutToAnotherMeasure)
        {
            CheckoutToAnotherMeasure = checkoutToAnotherMeasure;
        }

        private string _fileChartHeader;
        public string SerialNumber = "";

        public string[] FileChartHeader = { "Timestamp (Unix Time since Epoch)", "Date Time (Local Time Zone)", "Power Output (W)", "Torque (Nm)", "Speed (RPM)", "Stator Temp (°C)", "DC Bus Voltage (V)", "Stator RMS Current (A)" };
        public string[] FileChartHeaderExternal = { "Timestamp (Unix Time since Epoch)", "Date Time (Local Time Zone)", "Speed (RPM)", "Stator Temp (°C)" };
        private ModBusStateLogging _chartHelper;
        private ModBusStateLogging _saveChartHelper;
        private string _lineChartFormat;
        /// <summary>
        /// One placeholder per header column, e.g. four headers give "{0}, {1}, {2}, {3}"; an empty
        /// header gives an empty format.
        /// </summary>
        public string LineFormat(string[] Header){
            if(Header.Length == 0)
            {
                return "";
            }
            string LineFormat = "{0}";
            for(int i = 1; i < Header.Length; i++)
            {
                LineFormat += ", {" + i + "}";
            }
            return LineFormat;
        }
        public ILogger _chartLogger;
        
        /// <summary>
        /// Runs even while stopped, so a period change still moves the axis; sampling,
        /// downsampling, the axis slide and the serial number happen only when started and past the
        /// throttle.
        /// </summary>
        public void UpdateData(IModBusRegisters modBus)
        {
            DateTime now = DateTime.Now;
            _now = now.Ticks;
            AxisStep = _duration / _stepSize;
            // Cutoff one step older than the window: for 30 s with a 3 s step, points older than
            // now minus 33 s are out of view.
            var earliestAllowedTime = _now - _duration - AxisStep;

            // Snap the axis right after a period change, even when the chart is stopped.
            if (_duration != _old_duration)
            {
                AxisMax = _now;
                AxisMin = earliestAllowedTime;
            }
            _old_duration = _duration;
            // At most one sample per hundredth of the window (_duration / 10 / 10): 0.3 s for a 30
            // s window, 9 s for fifteen minutes.
            if (GraphState == GraphStates.START && ((_now - lastUpdate) > (AxisStep / _stepSize)))
            {
                lastUpdate = _now;
                if (_duration <= MIN_15)
                {
                    UpdateParameters(modBus, earliestAllowedTime, now);
                }
                else
                {
                    // Past fifteen minutes, once there are over 900 points and the oldest is still
                    // inside the window, this tick downsamples every series to 600 instead of
                    // adding a sample.
                    if (PointCount > 900)
                    {
                        if (FirstTimeStamp.Ticks >= earliestAllowedTime)
                        {
                            if(Globals.Internal_Use)
                            {
                                LTTB.DownsampleMeasureRange(600, DCVoltage, StatorCurrent, PowerOutput, Torque, Speed, StatorTemperature);
                            }
                            else
                            {
                                LTTB.DownsampleMeasureRange(600, Speed, StatorTemperature);
                            }

                            // Axis step becomes a third of the span held, e.g. 30 minutes of data
                            // gives a 10-minute step; the next UpdateData resets it from _duration
                            // before anything else.
                            AxisStep = ((now.Ticks - FirstTimeStamp.Ticks) / 3);
                        }
                        else
                        {
                            // The oldest point has aged out of the window, so a new sample is
                            // added, and its Add call receives the current cutoff.
                            UpdateParameters(modBus, earliestAllowedTime, now);
                        }
                    }
                    else
                    {
                        UpdateParameters(modBus, earliestAllowedTime, now);
                    }
                }
                AxisMax = _now;
                AxisMin = earliestAllowedTime;
            

                // Read only on accepted ticks, so SerialNumber stays empty until the first sample
                // after START. A passing CIM firmware check selects the seven GEN4 parts,
                // otherwise the four GEN2 parts; one INVALID part makes the whole value INVALID,
                // otherwise the parts are joined in order.
                if (Compatibility.CheckCIMCompatibility(modBus.DeviceFWVersionCimMajor, modBus.DeviceFWVersionCimMinor, Globals.Gen4CIMMajor, Globals.Gen4CIMMinor, modBus.DeviceFWVersionCimBuild))
                {
                    if (modBus.DeviceGEN4SerialNumber1 == "INVALID" || modBus.DeviceGEN4SerialNumber2 == "INVALID" || modBus.DeviceGEN4SerialNumber3 == "INVALID" ||
                        modBus.DeviceGEN4SerialNumber4 == "INVALID" || modBus.DeviceGEN4SerialNumber5 == "INVALID" || modBus.DeviceGEN4SerialNumber6 == "INVALID" ||
                        modBus.DeviceGEN4SerialNumber7 == "INVALID")
                    {
                        SerialNumber = "INVALID";
                    }
                    else
                    {
                        SerialNumber = modBus.DeviceGEN4SerialNumber1 + modBus.DeviceGEN4SerialNumber2 + modBus.DeviceGEN4SerialNumber3 +
                                    modBus.DeviceGEN4SerialNumber4 + modBus.DeviceGEN4SerialNumber5 + modBus.DeviceGEN4SerialNumber6 +
                                    modBus.DeviceGEN4SerialNumber7;
                    }
                }
                else
                {
                    if (modBus.DeviceGEN2SerialNumber1 == "INVALID" || modBus.DeviceGEN2SerialNumber2 == "INVALID" || modBus.DeviceGEN2SerialNumber3 == "INVALID" ||
                        modBus.DeviceGEN2SerialNumber4 == "INVALID")
                    {
                        SerialNumber = "INVALID";
                    }
                    else
                    {
                        SerialNumber = modBus.DeviceGEN2SerialNumber1 + modBus.DeviceGEN2SerialNumber2 + modBus.DeviceGEN2SerialNumber3 + modBus.DeviceGEN2SerialNumber4;
                    }
                }
            }
        }

        /// <summary>
        /// Prefills the dialog with the current axes and period, falling back to "30 sec" when no
        /// period is set; ClosingEventHandler applies the result.
        /// </summary>
        private async Task ConfigureChartCommandHandler()
        {
            var model = new ConfigureChartControl()
            {
                LeftAxis = SelectedLeftAxisMetrics,
                RightAxis = SelectedRightAxisMetrics
            };
            model.Duration = Period ?? "30 sec";
            configOverride = true;
            await DialogHost.Show(model, "RootDialog", ClosingEventHandler);
        }

        /// <summary>
        /// Toggles between START and STOP; UpdateData samples only in START. Completes
        /// synchronously despite being async.
        /// </summary>
        private async Task StartStopChartCommandHandler()
        {
            if (GraphState == GraphStates.STOP)
            {
                GraphState = GraphStates.START;
            }
            else
            {
                GraphState = GraphStates.STOP;
            }
        }

        /// <summary>
        /// Does nothing when no points are held or when the folder dialog is cancelled.
        /// </summary>
        private async Task SaveChartCommandHandler()
        {
            if (Speed.Count > 0)
            {
                string selectedPath = null;
                selectedPath = GetFolderPath();
                if (selectedPath == null)
                {
                    return;
                }
                SaveChart(selectedPath);
            }
        }

        /// <summary>
        /// Copies the series into parallel arrays at Speed's indices, so every series read must
        /// hold at least Speed.Count points. Outside internal use, the voltage, current, power and
        /// torque arrays stay empty but are still passed, and the shorter header is used.
        /// </summary>
        public void SaveChart(string selectedPath)
        {
            List<float> _voltage = new List<float>();
            List<float> _current = new List<float>();
            List<float> _power = new List<float>();
            List<float> _torque = new List<float>();
            List<float> _speed = new List<float>();
            List<float> _statorTemp = new List<float>();
            List<DateTime> _times = new List<DateTime>();
            int size = Speed.Count;
            for (int i = 0; i < size; i++)
            {
                if (Globals.Internal_Use)
                {
                    _voltage.Add(DCVoltage[i].Value);
                    _current.Add(StatorCurrent[i].Value);
                    _power.Add(PowerOutput[i].Value);
                    _torque.Add(Torque[i].Value);
                }
                _speed.Add(Speed[i].Value);
                _statorTemp.Add(StatorTemperature[i].Value);
                _times.Add(Speed[i].TimeStamp);
            }
            if (Globals.Internal_Use)
            {
                _fileChartHeader = string.Join(",", FileChartHeader);
                _lineChartFormat = LineFormat(FileChartHeader);
            }
            else
            {
                _fileChartHeader = string.Join(",", FileChartHeaderExternal);
                _lineChartFormat = LineFormat(FileChartHeaderExternal);
            }
            _chartHelper = new ModBusStateLogging(24, _chartLogger, _fileChartHeader);
            _chartLogger = ServiceCollectionKeeper.ServiceProvider?.GetRequiredService<ILogger>();
            _chartHelper.New(selectedPath);
            // SerialNumber is whatever the last accepted UpdateData assembled, or empty if none
            // ran.
            _chartHelper.SaveChart(_voltage.ToArray(), _current.ToArray(), _power.ToArray(), _torque.ToArray(),
                _speed.ToArray(), _statorTemp.ToArray(),
                _times.ToArray(), SerialNumber, _lineChartFormat, _chartLogger);
        }

        /// <summary>
        /// Null when the dialog is cancelled or closed without a choice.
        /// </summary>
        private string GetFolderPath()
        {
            var dialog = new VistaFolderBrowserDialog();

            if (dialog.ShowDialog() == true)
            {
                return dialog.SelectedPath;
            }
            return null;
        }


        /// <summary>
        /// A closing without a parameter returns early; a parameter of another type makes the cast
        /// throw.
        /// </summary>
        private void ClosingEventHandler(object sender, DialogClosingEventArgs eventArgs)
        {
            var parameter = (IChartConfiguration)eventArgs.Parameter;
            if (parameter == null)
            {
                return;
            }

            // A new duration refreshes _now, sets Period (which updates _duration), recomputes the
            // step and drops points outside a shorter window; a longer window removes nothing.
            if (parameter.LDuration != null)
            {
                _now = DateTime.Now.Ticks;
                Period = parameter.Duration;
                AxisStep = _duration / _stepSize;
                UpdateParametersAccordingToDuration();
            }
            // A null axis value keeps the current selection, but the setter still runs and calls
            // the axis callback again.
            SelectedLeftAxisMetrics = (parameter.LeftAxis ?? SelectedLeftAxisMetrics);
            SelectedRightAxisMetrics = (parameter.RightAxis ?? SelectedRightAxisMetrics);
        }

        /// <summary>
        /// Updates the measurement ranges with an inserted new measurement point and also removes older measurement points up to earliestAllowedTime. 
        /// </summary>
        /// <param name="modBus">The modbus which contains the new measurement points.</param>
        /// <param name="earliestAllowedTime">Time defining which measurement points are still in the graph space. 
        /// Measurements earlier than earliestAllowedTime get removed.</param>
        private void UpdateParameters(IModBusRegisters modBus, long earliestAllowedTime, DateTime now)
        {
            // Every series gets the same time stamp, which keeps them index-aligned for SaveChart.
            if(Globals.Internal_Use)
            {
                DCVoltage.Add(new BaseMeasureModel() { TimeStamp = now, Value = modBus.BusVoltage }, earliestAllowedTime);
                StatorCurrent.Add(new BaseMeasureModel() { TimeStamp = now, Value = modBus.StatorCurrent }, earliestAllowedTime);
                PowerOutput.Add(new BaseMeasureModel() { TimeStamp = now, Value = (float)modBus.PowerOutput }, earliestAllowedTime);
                Torque.Add(new BaseMeasureModel() {TimeStamp = now, Value = modBus.MotorTorque}, earliestAllowedTime);
            }
            
            Speed.Add(new BaseMeasureModel() { TimeStamp = now, Value = (float)modBus.MotorSpeedReadback }, earliestAllowedTime);
            
            //sets temp based on which temp sensor is initialized
            if (modBus.HardwareIDCIM == Globals.GEN4CIMHardware)
            {
                // On GEN4 CIM hardware, a UseRTDTempSensor of 0 plots Temperature2 and any other
                // value plots Temperature1; other hardware always plots Temperature1.
                if(modBus.UseRTDTempSensor == 0)
                {
                    StatorTemperature.Add(new BaseMeasureModel() { TimeStamp = now, Value = (float)modBus.Temperature2 }, earliestAllowedTime);
                }
                else
                {
                    StatorTemperature.Add(new BaseMeasureModel() { TimeStamp = now, Value = (float)modBus.Temperature1 }, earliestAllowedTime);
                }
            }
            else
            {
                StatorTemperature.Add(new BaseMeasureModel() { TimeStamp = now, Value = (float)modBus.Temperature1 }, earliestAllowedTime);
            }
        }

        private void UpdateParametersTime()
        {
            if(Globals.Internal_Use)
            {
                DCVoltage.RemoveAt(-1);
                StatorCurrent.RemoveAt(-1);
                PowerOutput.RemoveAt(-1);
                Torque.RemoveAt(-1);
            }
            Speed.RemoveAt(-1);
            StatorTemperature.RemoveAt(-1);
        }

        private void AddInitChartData(long earliestAllowedTime, DateTime now)
        {
            var measure = new BaseMeasureModel() { TimeStamp = now, Value = 0 };
            if(Globals.Internal_Use)
            {
                DCVoltage.Add(measure, earliestAllowedTime);
                StatorCurrent.Add(measure, earliestAllowedTime);
                PowerOutput.Add(measure, earliestAllowedTime);
                Torque.Add(measure, earliestAllowedTime);
            }
            Speed.Add(measure, earliestAllowedTime);
            StatorTemperature.Add(measure, earliestAllowedTime);
        }
        /// <summary>
        /// Drops leading points older than the cutoff built from _now, assuming each series is
        /// ordered oldest first; stops at the first point inside the window or when a series
        /// empties.
        /// </summary>
        private void UpdateParametersAccordingToDuration()
        {
            if (Speed.Count > 0)
            {
                var earliestAllowedTime = _now - _duration - AxisStep;
                
                ChartValues<BaseMeasureModel>[] charts;
                if(Globals.Internal_Use)
                {
                    charts = new ChartValues<BaseMeasureModel>[] { DCVoltage, StatorCurrent, PowerOutput, Torque, Speed, StatorTemperature };
                }
                else
                {
                    charts = new ChartValues<BaseMeasureModel>[] { Speed, StatorTemperature };
                }
                foreach (var chart in charts)
                {
                    while (chart.Count > 0 && chart[0].TimeStamp.Ticks < earliestAllowedTime)
                    {
                        chart.RemoveAt(0);
                    }
                }
            }
        }

        /// <summary>
        /// AgileMapper copies the saved state's IGraphicalReadbacksSettings members over this
        /// instance, so the settings it writes go through their property setters.
        /// </summary>
        public void LoadState(AppState state)
        {
            Mapper.Map<IGraphicalReadbacksSettings>(state).Over<IGraphicalReadbacksSettings>(this);
        }
    }
}

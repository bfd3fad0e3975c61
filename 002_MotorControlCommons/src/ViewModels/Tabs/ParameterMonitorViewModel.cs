/*
 * Turns one snapshot of the drive's register values into display strings for the monitor view, and
 * tracks which of its collapsible sections are open. FillParameterMonitor reads an
 * IModBusRegisters instance, formats each reading, and writes it to a string property. Most of
 * these are right-aligned to ten characters by PadLeft. Six section flags share state with a
 * master flag: setting the master pushes its value into every section, and each section setter
 * calls CheckExpandedAll, which flips the master when the sections it tests all agree. The
 * expand-all command only inverts the master flag.
 */
using MotorControl.Core.Commanding.RelayCommand;
using MotorControl.Commons.Shared;
using MotorControl.Core.Interfaces.ModBus;
using MotorControl.Core.Globals;
using System.Text.Json.Serialization;
using MotorControl.Core.Compatibility;

namespace MotorControl.Commons.ViewModels.Tabs
{
    /// <summary>
    /// Derives from BaseViewModel so every setter can go through SetPropertyValue. It keeps no
    /// reference to the register source between refreshes, so each refresh must pass one in.
    /// </summary>
    public class ParameterMonitorViewModel : BaseViewModel
    {
        #region Members

        /// <summary>
        /// Master expand state. Within this class it is written only through the IsExpandedAll
        /// setter, which CheckExpandedAll reaches through the command handler.
        /// </summary>
        private bool _isExpandedAll;
        /// <summary>
        /// Per-section open states. All start false, so every section and the master flag begin
        /// collapsed.
        /// </summary>
        private bool _isExpanded1;
        private bool _isExpanded2;
        private bool _isExpanded3;
        private bool _isExpanded4;
        private bool _isExpanded5;
        private bool _isExpanded6;

        /// <summary>
        /// Display text for each reading. These stay null until the first FillParameterMonitor
        /// call.
        /// </summary>
        private string _speedMotorTypeMinimum;
        private string _speedMotorTypeMaximum;
        private string _maxAcceleration;
        private string _maxDeceleration;
        private string _voltage;
        private string _maxCurrent;
        private string _statorRMSCurrent;
        private string _motorMWh;
        private string _driveRunTime;
        private string _motorRunTime;
        private string _outputTorque;
        private string _outputPower;
        private string _startStopActual;
        private string _directionActual;
        private string _speedActual;
        private string _aI1Value;
        private string _aO1Value;
        private string _dI1Value;
        private string _dI2Value;
        private string _dI3Value;
        private string _dI4Value;
        private string _dO1Value;
        private string _dO2Value;
        private string _accelerometerStatus;
        private string _accelerometerX;
        private string _accelerometerY;
        private string _accelerometerZ;

        #endregion

        #region Constructor

		public ParameterMonitorViewModel()
		{
            // Created once here. The handler takes no argument and only inverts the master flag,
            // so the same command both expands and collapses.
            ExpandOrCollapseAllCommand = new RelayCommand(ExpandOrCollapseAllCommandHandler);
		}
      
		#endregion

        #region Command Methods

        private void ExpandOrCollapseAllCommandHandler()
        {
            // Goes through the property rather than the field, so the cascade to all six sections
            // runs. Example: with the master false, one call sets it true and expands every
            // section.
            IsExpandedAll = !_isExpandedAll;
        }

        public bool IsExpandedAll
        {
            get { return _isExpandedAll; }
            set
            {
                // The new value is stored before the cascade. Each section's CheckExpandedAll then
                // already sees the master at its new value and does not toggle it back, which
                // would otherwise re-enter this setter.
                SetPropertyValue(ref _isExpandedAll, value, nameof(IsExpandedAll));
                // Chained assignment sets IsExpanded6 first and IsExpanded1 last, all to the same
                // value. Because the master already holds that value, none of the intermediate
                // checks toggles it.
                IsExpanded1 = IsExpanded2 = IsExpanded3 = IsExpanded4 = IsExpanded5 = IsExpanded6 = value;
            }
        }

        public bool IsExpanded1
        {
            get { return _isExpanded1; }
            set
            {
                SetPropertyValue(ref _isExpanded1, value, nameof(IsExpanded1));
                // Each section records its own change first, then lets CheckExpandedAll decide
                // whether the master should follow.
                CheckExpandedAll();
            }
        }

        public bool IsExpanded2
        {
            get { return _isExpanded2; }
            set
            {
                SetPropertyValue(ref _isExpanded2, value, nameof(IsExpanded2));
                CheckExpandedAll();
            }
        }

        public bool IsExpanded3
        {
            get { return _isExpanded3; }
            set
            {
                SetPropertyValue(ref _isExpanded3, value, nameof(IsExpanded3));
                CheckExpandedAll();
            }
        }

        public bool IsExpanded4
        {
            get { return _isExpanded4; }
            set
            {
                SetPropertyValue(ref _isExpanded4, value, nameof(IsExpanded4));
                CheckExpandedAll();
            }
        }

        public bool IsExpanded5
        {
            get { return _isExpanded5; }
            set
            {
                SetPropertyValue(ref _isExpanded5, value, nameof(IsExpanded5));
                CheckExpandedAll();
            }
        }

        public bool IsExpanded6
        {
            get { return _isExpanded6; }
            set
            {
                SetPropertyValue(ref _isExpanded6, value, nameof(IsExpanded6));
                CheckExpandedAll();
            }
        }


        /// <summary>
        /// Keeps the master consistent with the sections. It turns the master on when every section
        /// it tests is expanded and off when they are all collapsed; any mixed state leaves it
        /// unchanged. Example: with the master off, expanding the last collapsed tested section
        /// toggles the master on, and its setter then sets all six sections to expanded.
        /// </summary>
        public void CheckExpandedAll()
        {
            if (_isExpanded1 && _isExpanded2 && _isExpanded3 && _isExpanded4 && _isExpanded5 && _isExpanded6)
            {
                // The guard prevents a second toggle while the master is already on, which is the
                // case during the IsExpandedAll cascade itself.
                if (!_isExpandedAll)
                {
                    ExpandOrCollapseAllCommandHandler();
                }
                // Returning here skips the all-collapsed test, which cannot match once the tested
                // sections are expanded.
                return;
            }

            // Collapses the master only when it is currently on. The handler inverts the flag, so
            // calling it while the master is already off would turn it on instead.
            if (!_isExpanded1 && !_isExpanded2 && !_isExpanded3 && !_isExpanded4 && !_isExpanded5 && !_isExpanded6 && _isExpandedAll)
            {
                ExpandOrCollapseAllCommandHandler();
            }
        }


        /// <summary>
        /// Bound by the view and assigned once in the constructor.
        /// </summary>
        public RelayCommand ExpandOrCollapseAllCommand { get; set; }

        #endregion

        #region Properties

        /// <summary>
        /// Each display property holds already formatted text. Each setter hands its backing field
        /// and its own name to SetPropertyValue, so when a reading is added by copying a property,
        /// the field and the nameof argument must be changed together.
        /// </summary>
        public string SpeedMotorTypeMinimum
        {
            get { return _speedMotorTypeMinimum; }
            set { SetPropertyValue(ref _speedMotorTypeMinimum, value, nameof(SpeedMotorTypeMinimum)); }
        }

        public string SpeedMotorTypeMaximum
        {
            get { return _speedMotorTypeMaximum; }
            set { SetPropertyValue(ref _speedMotorTypeMaximum, value, nameof(SpeedMotorTypeMaximum)); }
        }

        public string MaxAcceleration
        {
            get { return _maxAcceleration; }
            set { SetPropertyValue(ref _maxAcceleration, value, nameof(MaxAcceleration)); }
        }

        public string MaxDeceleration
        {
            get { return _maxDeceleration; }
            set { SetPropertyValue(ref _maxDeceleration, value, nameof(MaxDeceleration)); }
        }

        public string MaxCurrent
        {
            get { return _maxCurrent; }
            set { SetPropertyValue(ref _maxCurrent, value, nameof(MaxCurrent)); }
        }

        public string StatorRMSCurrent
        {
            get { return _statorRMSCurrent; }
            set { SetPropertyValue(ref _statorRMSCurrent, value, nameof(StatorRMSCurrent)); }
        }

        public string MotorMWh
        {
            get { return _motorMWh; }
            set { SetPropertyValue(ref _motorMWh, value, nameof(MotorMWh)); }
        }

        public string DriveRunTime
        {
            get { return _driveRunTime; }
            set { SetPropertyValue(ref _driveRunTime, value, nameof(DriveRunTime)); }
        }

        public string MotorRunTime
        {
            get { return _motorRunTime; }
            set { SetPropertyValue(ref _motorRunTime, value, nameof(MotorRunTime)); }
        }

        public string OutputTorque
        {
            get { return _outputTorque; }
            set { SetPropertyValue(ref _outputTorque, value, nameof(OutputTorque)); }
        }

        public string OutputPower
        {
            get { return _outputPower; }
            set { SetPropertyValue(ref _outputPower, value, nameof(OutputPower)); }
        }

        public string StartStopActual
        {
            get { return _startStopActual; }
            set { SetPropertyValue(ref _startStopActual, value, nameof(StartStopActual)); }
        }

        public string DirectionActual
        {
            get { return _directionActual; }
            set { SetPropertyValue(ref _directionActual, value, nameof(DirectionActual)); }
        }

        public string SpeedActual
        {
            get { return _speedActual; }
            set { SetPropertyValue(ref _speedActual, value, nameof(SpeedActual)); }
        }

        public string AI1Value
        {
            get { return _aI1Value; }
            set { SetPropertyValue(ref _aI1Value, value, nameof(AI1Value)); }
        }

        public string AO1Value
        {
            get { return _aO1Value; }
            set { SetPropertyValue(ref _aO1Value, value, nameof(AO1Value)); }
        }

        public string DI1Value
        {
            get { return _dI1Value; }
            set { SetPropertyValue(ref _dI1Value, value, nameof(DI1Value)); }
        }

        public string DI2Value
        {
            get { return _dI2Value; }
            set { SetPropertyValue(ref _dI2Value, value, nameof(DI2Value)); }
        }

        public string DI3Value
        {
            get { return _dI3Value; }
            set { SetPropertyValue(ref _dI3Value, value, nameof(DI3Value)); }
        }

        public string DI4Value
        {
            get { return _dI4Value; }
            set { SetPropertyValue(ref _dI4Value, value, nameof(DI4Value)); }
        }

        public string DO1Value
        {
            get { return _dO1Value; }
            set { SetPropertyValue(ref _dO1Value, value, nameof(DO1Value)); }
        }

        public string DO2Value
        {
            get { return _dO2Value; }
            set { SetPropertyValue(ref _dO2Value, value, nameof(DO2Value)); }
        }

        public string AccelerometerStatus
        {
            get { return _accelerometerStatus; }
            set { SetPropertyValue(ref _accelerometerStatus, value, nameof(AccelerometerStatus)); }
        }

        public string AccelerometerX
        {
            get { return _accelerometerX; }
            set { SetPropertyValue(ref _accelerometerX, value, nameof(AccelerometerX)); }
        }

        public string AccelerometerY
        {
            get { return _accelerometerY; }
            set { SetPropertyValue(ref _accelerometerY, value, nameof(AccelerometerY)); }
        }

        public string AccelerometerZ
        {
            get { return _accelerometerZ; }
            set { SetPropertyValue(ref _accelerometerZ, value, nameof(AccelerometerZ)); }
        }

        #endregion

        #region Functions

        /// <summary>
        /// Refreshes every display property from one register snapshot. Call it whenever new
        /// readings arrive, since nothing in this class polls. Numbers are converted with ToString,
        /// so decimal separators follow the current culture.
        /// </summary>
        public void FillParameterMonitor(IModBusRegisters modBus)
        {
            // Common width for right alignment. Values longer than this are kept whole rather than
            // cut.
            int rightAlignedLength = 10;

            // The f2 format gives two decimals, so 3.456 shows as "3.46" with six leading spaces,
            // making ten characters.
            MaxCurrent = PadLeft(modBus.DeviceMaxCurrent.ToString("f2"), rightAlignedLength);
            StatorRMSCurrent = PadLeft(modBus.StatorCurrent.ToString("f2"), rightAlignedLength);
            // Energy and the two run times use plain ToString with no padding, so they keep their
            // natural width.
            MotorMWh = modBus.MotorMWh.ToString();
            DriveRunTime = modBus.DeviceDriveRunTime.ToString();
            MotorRunTime = modBus.DeviceMotorRunTime.ToString();
            OutputTorque = PadLeft(modBus.MotorTorque.ToString(), rightAlignedLength);
            OutputPower = PadLeft(modBus.PowerOutput.ToString(), rightAlignedLength);

            // The enable readback is a boolean shown as a word. "Running" has seven characters, so
            // it gets three leading spaces.
            if (modBus.MotorEnableReadback)
            {
                StartStopActual = PadLeft("Running", rightAlignedLength);
            }
            else
            {
                StartStopActual = PadLeft("Stopped", rightAlignedLength);
            }
            
            // Direction and speed appear exactly as their register type's ToString prints them,
            // then are padded.
            DirectionActual = PadLeft(modBus.MotorDirectionReadback.ToString(), rightAlignedLength);
            SpeedActual = PadLeft(modBus.MotorSpeedReadback.ToString(), rightAlignedLength);
            // Analog values keep one decimal. For example, 7.84 shows as "7.8".
            AI1Value = PadLeft(modBus.AI1Value.ToString("f1"), rightAlignedLength);
            AO1Value = PadLeft(modBus.AO1Value.ToString("f1"), rightAlignedLength);

            // Each digital input and output maps true to "High" and false to "Low", padded like
            // the other fields.
            if (modBus.DI1Value)
            {
                DI1Value = PadLeft("High", rightAlignedLength);
            }
            else
            {
                DI1Value = PadLeft("Low", rightAlignedLength);
            }

            if (modBus.DI2Value)
            {
                DI2Value = PadLeft("High", rightAlignedLength);
            }
            else
            {
                DI2Value = PadLeft("Low", rightAlignedLength);
            }

            if (modBus.DI3Value)
            {
                DI3Value = PadLeft("High", rightAlignedLength);
            }
            else
            {
                DI3Value = PadLeft("Low", rightAlignedLength);
            }

            if (modBus.DI4Value)
            {
                DI4Value = PadLeft("High", rightAlignedLength);
            }
            else
            {
                DI4Value = PadLeft("Low", rightAlignedLength);
            }

            if (modBus.DO1Value)
            {
                DO1Value = PadLeft("High", rightAlignedLength);
            }
            else
            {
                DO1Value = PadLeft("Low", rightAlignedLength);
            }

            if (modBus.DO2Value)
            {
                DO2Value = PadLeft("High", rightAlignedLength);
            }
            else
            {
                DO2Value = PadLeft("Low", rightAlignedLength);
            }

            AccelerometerStatus = PadLeft(modBus.AccelerometerStatus.ToString(), rightAlignedLength);
            AccelerometerX = PadLeft(modBus.AccelerometerX.ToString(), rightAlignedLength);
            AccelerometerY = PadLeft(modBus.AccelerometerY.ToString(), rightAlignedLength);
            AccelerometerZ = PadLeft(modBus.AccelerometerZ.ToString(), rightAlignedLength);

            // Chooses which pair of speed limits fills the minimum and maximum fields. If the
            // compatibility check on the device's firmware version numbers passes, the motor-type
            // limits are used; otherwise the model limits are used. Both branches write the same
            // two properties, so the view needs no version logic.
            if (Compatibility.CheckCIMCompatibility(modBus.DeviceFWVersionCimMajor,
                modBus.DeviceFWVersionCimMinor, Globals.ModelSpeedAddedCIMMajor, Globals.ModelSpeedAddedCIMMinor, modBus.DeviceFWVersionCimBuild))
            {
                SpeedMotorTypeMinimum = PadLeft(modBus.LimitsSpeedMotorTypeMin.ToString(), rightAlignedLength);
                SpeedMotorTypeMaximum = PadLeft(modBus.LimitsSpeedMotorTypeMax.ToString(), rightAlignedLength);
            }
            else
            {
                SpeedMotorTypeMinimum = PadLeft(modBus.LimitsSpeedModelMin.ToString(), rightAlignedLength);
                SpeedMotorTypeMaximum = PadLeft(modBus.LimitsSpeedModelMax.ToString(), rightAlignedLength);
            }
            

            // Acceleration and deceleration limits are shown the same way whatever the firmware
            // check returned.
            MaxAcceleration = PadLeft(modBus.LimitsMaxAccelerationAllowed.ToString(), rightAlignedLength);
            MaxDeceleration = PadLeft(modBus.LimitsMaxDecelerationAllowed.ToString(), rightAlignedLength);

        }

        /// <summary>
        /// Right-aligns text to the given width. Null comes back as null, and text already at or
        /// beyond the width comes back unchanged, so nothing is truncated. Example: PadLeft("Low",
        /// 10) gives seven spaces followed by "Low".
        /// </summary>
        public static string PadLeft(string s, int width)
        {
            // The null test must come first because s.Length would throw on null. A width of zero
            // or less also returns s unchanged.
            if (s == null || width <= s.Length) return s;
            return s.PadLeft(width);
        }
        #endregion
    }
}

/*
 * Holds the display state for a monitor tab of inverter diagnostic values. FillERParameterMonitor
 * reads forty values from an IModBusRegisters source, turns each into text with ToString,
 * right-aligns it to padding_value characters through PadLeft, and stores it in a string property
 * for the view. Separately, ten panel flags and one master flag are kept in step. Setting
 * IsExpandedAll copies its value into all ten panels, and every panel setter calls
 * CheckExpandedAll, which flips the master flag once all ten panels end up in the same state.
 * Values change only when FillERParameterMonitor is called again; the class reads no registers on
 * its own.
 */
using MotorControl.Core.Commanding.RelayCommand;
using MotorControl.Commons.Shared;
using MotorControl.Core.Interfaces.ModBus;

namespace MotorControl.Commons.ViewModels.Tabs
{
    /// <summary>
    /// View model whose value properties are all preformatted strings, so padding and conversion
    /// happen once in FillERParameterMonitor rather than in the view.
    /// </summary>
    public class ERParameterMonitorViewModel : BaseViewModel
    {
        /// <summary>
        /// Column width applied to every value in FillERParameterMonitor. Because it is public and
        /// static, a change here affects every instance from its next fill onward. With 20, a
        /// 4-character value such as "1234" gets 16 leading spaces.
        /// </summary>
        public static int padding_value = 20;
        public static int padding_str = 20;

        #region Properties

        #region IsExpanded

        /// <summary>
        /// Master flag for the expand/collapse-all control. It follows the panels only when all ten
        /// agree, and it keeps its last value while they are mixed.
        /// </summary>
        private bool _isExpandedAll;
        public bool IsExpandedAll
        {
            get { return _isExpandedAll; }
            set
            {
                // The master field is stored before any panel is touched. So when the panel
                // setters below run CheckExpandedAll, the last one already sees the master flag
                // matching all ten panels, and the toggle does not fire a second time.
                SetPropertyValue(ref _isExpandedAll, value);

                // C# evaluates the chained assignment right to left, so IsExpanded10 is set first
                // and IsExpanded1 last. Each setter runs CheckExpandedAll, but the panels stay
                // mixed until the final one.
                IsExpanded1 =
                    IsExpanded2 =
                    IsExpanded3 =
                    IsExpanded4 =
                    IsExpanded5 =
                    IsExpanded6 =
                    IsExpanded7 =
                    IsExpanded8 =
                    IsExpanded9 =
                    IsExpanded10 = value;
            }
        }
        /// <summary>
        /// Each of the ten panel properties follows the same pattern: store the new state, then let
        /// CheckExpandedAll decide whether the master flag has to follow.
        /// </summary>
        private bool _isExpanded1;
        public bool IsExpanded1
        {
            get { return _isExpanded1; }
            set
            {
                SetPropertyValue(ref _isExpanded1, value);
                // Runs on every panel change, including the ten changes made by IsExpandedAll
                // itself. During that cascade the panels disagree until the last assignment, so
                // this does nothing until then.
                CheckExpandedAll();
            }
        }

        private bool _isExpanded2;
        public bool IsExpanded2
        {
            get { return _isExpanded2; }
            set
            {
                SetPropertyValue(ref _isExpanded2, value);
                CheckExpandedAll();
            }
        }

        private bool _isExpanded3;
        public bool IsExpanded3
        {
            get { return _isExpanded3; }
            set
            {
                SetPropertyValue(ref _isExpanded3, value);
                CheckExpandedAll();
            }
        }

        private bool _isExpanded4;
        public bool IsExpanded4
        {
            get { return _isExpanded4; }
            set
            {
                SetPropertyValue(ref _isExpanded4, value);
                CheckExpandedAll();
            }
        }

        private bool _isExpanded5;
        public bool IsExpanded5
        {
            get { return _isExpanded5; }
            set
            {
                SetPropertyValue(ref _isExpanded5, value);
                CheckExpandedAll();
            }
        }

        private bool _isExpanded6;
        public bool IsExpanded6
        {
            get { return _isExpanded6; }
            set
            {
                SetPropertyValue(ref _isExpanded6, value);
                CheckExpandedAll();
            }
        }

        private bool _isExpanded7;
        public bool IsExpanded7
        {
            get { return _isExpanded7; }
            set
            {
                SetPropertyValue(ref _isExpanded7, value);
                CheckExpandedAll();
            }
        }

        private bool _isExpanded8;
        public bool IsExpanded8
        {
            get { return _isExpanded8; }
            set
            {
                SetPropertyValue(ref _isExpanded8, value);
                CheckExpandedAll();
            }
        }

        private bool _isExpanded9;
        public bool IsExpanded9
        {
            get { return _isExpanded9; }
            set
            {
                SetPropertyValue(ref _isExpanded9, value);
                CheckExpandedAll();
            }
        }

        private bool _isExpanded10;
        public bool IsExpanded10
        {
            get { return _isExpanded10; }
            set
            {
                SetPropertyValue(ref _isExpanded10, value);
                CheckExpandedAll();
            }
        }

        /// <summary>
        /// Keeps the master flag consistent with the panels after a single panel changes. Example:
        /// with everything collapsed, a user expands panels 1 to 10 one by one. When the tenth
        /// opens, all ten are true while the master is false, so the handler flips the master to
        /// true and reassigns true to every panel. If instead all were expanded and the user
        /// collapses only panel 3, neither branch matches and the master stays true. A following
        /// click on the command then sets it to false and collapses all ten.
        /// </summary>
        public void CheckExpandedAll()
        {
            // The master-flag check in each branch keeps the handler from flipping a flag that
            // already matches; without it the toggle would invert the panels.
            if (_isExpanded1 &&
                _isExpanded2 &&
                _isExpanded3 &&
                _isExpanded4 &&
                _isExpanded5 &&
                _isExpanded6 &&
                _isExpanded7 &&
                _isExpanded8 &&
                _isExpanded9 &&
                _isExpanded10 &&
                !_isExpandedAll)
            {
                // The handler goes through the IsExpandedAll setter, which reassigns the same
                // value to all ten panels. The return skips the collapse test, which cannot match
                // in this state anyway.
                ExpandOrCollapseAllCommandHandler();
                return;
            }
            else if (!_isExpanded1 &&
                !_isExpanded2 &&
                !_isExpanded3 &&
                !_isExpanded4 &&
                !_isExpanded5 &&
                !_isExpanded6 &&
                !_isExpanded7 &&
                !_isExpanded8 &&
                !_isExpanded9 &&
                !_isExpanded10 &&
                _isExpandedAll) ExpandOrCollapseAllCommandHandler();
        }

        #endregion

        /// <summary>
        /// The button command and CheckExpandedAll share one handler, so a click and an automatic
        /// switch change the state in exactly the same way.
        /// </summary>
        public ERParameterMonitorViewModel()
        {
            ExpandOrCollapseAllCommand = new RelayCommand(ExpandOrCollapseAllCommandHandler);
        }

        /// <summary>
        /// Bound by the view. Its handler only inverts IsExpandedAll, leaving the setter to cascade
        /// the new value to the panels.
        /// </summary>
        public RelayCommand ExpandOrCollapseAllCommand { get; set; }

        #region InvErrCnt

        /// <summary>
        /// Every string property from here to WarningWord is written by FillERParameterMonitor with
        /// already padded text. Setting one directly bypasses that padding, and the value is
        /// replaced on the next fill.
        /// </summary>
        private string _invErrCnt;
        public string InvErrCnt
        {
            get { return _invErrCnt; }
            set { SetPropertyValue(ref _invErrCnt, value); }
        }

        #endregion

        #region InvCRCErrCnt

        private string _invCRCErrCnt;
        public string InvCRCErrCnt
        {
            get { return _invCRCErrCnt; }
            set { SetPropertyValue(ref _invCRCErrCnt, value); }
        }

        #endregion

        #region CimCRCErrCnt

        private string _cimCRCErrCnt;
        public string CimCRCErrCnt
        {
            get { return _cimCRCErrCnt; }
            set { SetPropertyValue(ref _cimCRCErrCnt, value); }
        }

        #endregion

        #region WatchdogInterruptCnt

        private string _watchdogInterruptCnt;
        public string WatchdogInterruptCnt
        {
            get { return _watchdogInterruptCnt; }
            set { SetPropertyValue(ref _watchdogInterruptCnt, value); }
        }

        #endregion

        #region MbMonCount

        private string _mbMonCount;
        public string MbMonCount
        {
            get { return _mbMonCount; }
            set { SetPropertyValue(ref _mbMonCount, value); }
        }

        #endregion

        #region CRCAddr

        private string _cRCAddr;
        public string CRCAddr
        {
            get { return _cRCAddr; }
            set { SetPropertyValue(ref _cRCAddr, value); }
        }

        #endregion

        #region CRCInv

        private string _cRCInv;
        public string CRCInv
        {
            get { return _cRCInv; }
            set { SetPropertyValue(ref _cRCInv, value); }
        }

        #endregion

        #region CRCCim

        private string _cRCCim;
        public string CRCCim
        {
            get { return _cRCCim; }
            set { SetPropertyValue(ref _cRCCim, value); }
        }

        #endregion

        #region CRCDATA1

        private string _cRCDATA1;
        public string CRCDATA1
        {
            get { return _cRCDATA1; }
            set { SetPropertyValue(ref _cRCDATA1, value); }
        }

        #endregion

        #region CRCDATA2

        private string _cRCDATA2;
        public string CRCDATA2
        {
            get { return _cRCDATA2; }
            set { SetPropertyValue(ref _cRCDATA2, value); }
        }

        #endregion

        #region SpeedModelMinimum

        private string _speedModelMinimum;
        public string SpeedModelMinimum
        {
            get { return _speedModelMinimum; }
            set { SetPropertyValue(ref _speedModelMinimum, value); }
        }

        #endregion

        #region SpeedModelMaximum

        private string _speedModelMaximum;
        public string SpeedModelMaximum
        {
            get { return _speedModelMaximum; }
            set { SetPropertyValue(ref _speedModelMaximum, value); }
        }

        #endregion

        #region InputPower

        private string _inputPower;
        public string InputPower
        {
            get { return _inputPower; }
            set { SetPropertyValue(ref _inputPower, value); }
        }

        #endregion

        #region MotorEfficiency

        private string _motorEfficiency;
        public string MotorEfficiency
        {
            get { return _motorEfficiency; }
            set { SetPropertyValue(ref _motorEfficiency, value); }
        }

        #endregion

        #region PhaseACurrentSenseOffsetValue

        private string _phaseACurrentSenseOffsetValue;
        public string PhaseACurrentSenseOffsetValue
        {
            get { return _phaseACurrentSenseOffsetValue; }
            set { SetPropertyValue(ref _phaseACurrentSenseOffsetValue, value); }
        }

        #endregion

        #region PhaseBCurrentSenseOffsetValue

        private string _phaseBCurrentSenseOffsetValue;
        public string PhaseBCurrentSenseOffsetValue
        {
            get { return _phaseBCurrentSenseOffsetValue; }
            set { SetPropertyValue(ref _phaseBCurrentSenseOffsetValue, value); }
        }

        #endregion

        #region PhaseCCurrentSenseOffsetValue

        private string _phaseCCurrentSenseOffsetValue;
        public string PhaseCCurrentSenseOffsetValue
        {
            get { return _phaseCCurrentSenseOffsetValue; }
            set { SetPropertyValue(ref _phaseCCurrentSenseOffsetValue, value); }
        }

        #endregion

        #region ParamsUpdate

        private string _paramsUpdate;
        public string ParamsUpdate
        {
            get { return _paramsUpdate; }
            set { SetPropertyValue(ref _paramsUpdate, value); }
        }

        #endregion

        #region GateDriversReady

        private string _gateDriversReady;
        public string GateDriversReady
        {
            get { return _gateDriversReady; }
            set { SetPropertyValue(ref _gateDriversReady, value); }
        }

        #endregion

        #region InvSpeedSetPoint

        private string _invSpeedSetPoint;
        public string InvSpeedSetPoint
        {
            get { return _invSpeedSetPoint; }
            set { SetPropertyValue(ref _invSpeedSetPoint, value); }
        }

        #endregion

        #region EnableState

        private string _enableState;
        public string EnableState
        {
            get { return _enableState; }
            set { SetPropertyValue(ref _enableState, value); }
        }

        #endregion

        #region MotorParamsUpdated

        private string _motorParamsUpdated;
        public string MotorParamsUpdated
        {
            get { return _motorParamsUpdated; }
            set { SetPropertyValue(ref _motorParamsUpdated, value); }
        }

        #endregion

        #region InvFactorySettingsState

        private string _invFactorySettingsState;
        public string InvFactorySettingsState
        {
            get { return _invFactorySettingsState; }
            set { SetPropertyValue(ref _invFactorySettingsState, value); }
        }

        #endregion

        #region StatorResistance

        private string _statorResistance;
        public string StatorResistance
        {
            get { return _statorResistance; }
            set { SetPropertyValue(ref _statorResistance, value); }
        }

        #endregion

        #region MagnetizingCurrent

        private string _magnetizingCurrent;
        public string MagnetizingCurrent
        {
            get { return _magnetizingCurrent; }
            set { SetPropertyValue(ref _magnetizingCurrent, value); }
        }

        #endregion

        #region Flux

        private string _flux;
        public string Flux
        {
            get { return _flux; }
            set { SetPropertyValue(ref _flux, value); }
        }

        #endregion

        #region IdCurrentAmps

        private string _idCurrentAmps;
        public string IdCurrentAmps
        {
            get { return _idCurrentAmps; }
            set { SetPropertyValue(ref _idCurrentAmps, value); }
        }

        #endregion

        #region IqCurrentAmps

        private string _iqCurrentAmps;
        public string IqCurrentAmps
        {
            get { return _iqCurrentAmps; }
            set { SetPropertyValue(ref _iqCurrentAmps, value); }
        }

        #endregion

        #region IsCurrentAmps

        private string _isCurrentAmps;
        public string IsCurrentAmps
        {
            get { return _isCurrentAmps; }
            set { SetPropertyValue(ref _isCurrentAmps, value); }
        }

        #endregion

        #region ControlFrequency

        private string _controlFrequency;
        public string ControlFrequency
        {
            get { return _controlFrequency; }
            set { SetPropertyValue(ref _controlFrequency, value); }
        }

        #endregion

        #region PWMSwFreqActual

        private string _pWMSwFreqActual;
        public string PWMSwFreqActual
        {
            get { return _pWMSwFreqActual; }
            set { SetPropertyValue(ref _pWMSwFreqActual, value); }
        }

        #endregion

        #region SVPWMAngleActual

        private string _sVPWMAngleActual;
        public string SVPWMAngleActual
        {
            get { return _sVPWMAngleActual; }
            set { SetPropertyValue(ref _sVPWMAngleActual, value); }
        }

        #endregion

        #region PhaseAVoltageSenseOffsetValue

        private string _phaseAVoltageSenseOffsetValue;
        public string PhaseAVoltageSenseOffsetValue
        {
            get { return _phaseAVoltageSenseOffsetValue; }
            set { SetPropertyValue(ref _phaseAVoltageSenseOffsetValue, value); }
        }

        #endregion

        #region PhaseBVoltageSenseOffsetValue

        private string _phaseBVoltageSenseOffsetValue;
        public string PhaseBVoltageSenseOffsetValue
        {
            get { return _phaseBVoltageSenseOffsetValue; }
            set { SetPropertyValue(ref _phaseBVoltageSenseOffsetValue, value); }
        }

        #endregion

        #region PhaseCVoltageSenseOffsetValue

        private string _phaseCVoltageSenseOffsetValue;
        public string PhaseCVoltageSenseOffsetValue
        {
            get { return _phaseCVoltageSenseOffsetValue; }
            set { SetPropertyValue(ref _phaseCVoltageSenseOffsetValue, value); }
        }

        #endregion

        #region FaultWord

        /// <summary>
        /// The fault and warning words are shown as whatever ToString returns for the register
        /// value; no bit decoding happens in this class.
        /// </summary>
        private string _faultWord;
        public string FaultWord
        {
            get { return _faultWord; }
            set { SetPropertyValue(ref _faultWord, value); }
        }

        #endregion

        #region FaultWordGateDrive

        private string _faultWordGateDrive;
        public string FaultWordGateDrive
        {
            get { return _faultWordGateDrive; }
            set { SetPropertyValue(ref _faultWordGateDrive, value); }
        }

        #endregion

        #region FaultWordOverTemp

        private string _faultWordOverTemp;
        public string FaultWordOverTemp
        {
            get { return _faultWordOverTemp; }
            set { SetPropertyValue(ref _faultWordOverTemp, value); }
        }

        #endregion

        #region FaultWordCommIO

        private string _faultWordCommIO;
        public string FaultWordCommIO
        {
            get { return _faultWordCommIO; }
            set { SetPropertyValue(ref _faultWordCommIO, value); }
        }

        #endregion

        #region WarningWord

        private string _warningWord;
        public string WarningWord
        {
            get { return _warningWord; }
            set { SetPropertyValue(ref _warningWord, value); }
        }

        #endregion

        #endregion

        #region Methods

        /// <summary>
        /// Inverts the current master flag. Both directions are reached only through the
        /// IsExpandedAll setter, so the panels are always updated along with it.
        /// </summary>
        private void ExpandOrCollapseAllCommandHandler()
        {
            IsExpandedAll = !_isExpandedAll;
        }

        #region FillERParameterMonitor

        /// <summary>
        /// Copies one snapshot of the register values into the display properties, in a fixed
        /// order, with one property change per value. A null modBus throws on the first read,
        /// before any property has changed.
        /// </summary>
        public void FillERParameterMonitor(IModBusRegisters modBus)
        {
            // Every line reads the current padding_value, so all forty values share the same width
            // within one fill.
            InvErrCnt = PadLeft(modBus.InverterErrorCount.ToString(), padding_value);
            InvCRCErrCnt = PadLeft(modBus.InvCrcErrCnt.ToString(), padding_value);
            CimCRCErrCnt = PadLeft(modBus.CimCrcErrCnt.ToString(), padding_value);
            WatchdogInterruptCnt = PadLeft(modBus.WatchdogInterruptCount.ToString(), padding_value);
            MbMonCount = PadLeft(modBus.MbMonCnt.ToString(), padding_value);
            CRCAddr = PadLeft(modBus.CrcAddr.ToString(), padding_value);
            CRCInv = PadLeft(modBus.CrcInv.ToString(), padding_value);
            CRCCim = PadLeft(modBus.CrcCim.ToString(), padding_value);
            CRCDATA1 = PadLeft(modBus.CrcData1.ToString(), padding_value);
            CRCDATA2 = PadLeft(modBus.CrcData2.ToString(), padding_value);
            SpeedModelMinimum = PadLeft(modBus.LimitsSpeedModelMin.ToString(), padding_value);
            SpeedModelMaximum = PadLeft(modBus.LimitsSpeedModelMax.ToString(), padding_value);
            InputPower = PadLeft(modBus.PowerInput.ToString(), padding_value);
            MotorEfficiency = PadLeft(modBus.MotorEfficiency.ToString(), padding_value);
            PhaseACurrentSenseOffsetValue = PadLeft(modBus.PhaseACurrentSenseOffset.ToString(), padding_value);
            PhaseBCurrentSenseOffsetValue = PadLeft(modBus.PhaseBCurrentSenseOffset.ToString(), padding_value);
            PhaseCCurrentSenseOffsetValue = PadLeft(modBus.PhaseCCurrentSenseOffset.ToString(), padding_value);
            ParamsUpdate = PadLeft(modBus.ParametersUpdate.ToString(), padding_value);
            GateDriversReady = PadLeft(modBus.GateDriversReady.ToString(), padding_value);
            InvSpeedSetPoint = PadLeft(modBus.InverterSpeedSetPoint.ToString(), padding_value);
            EnableState = PadLeft(modBus.EnableState.ToString(), padding_value);
            MotorParamsUpdated = PadLeft(modBus.MotorParamsUpdated.ToString(), padding_value);
            InvFactorySettingsState = PadLeft(modBus.InverterFactorySettingsState.ToString(), padding_value);
            StatorResistance = PadLeft(modBus.StatorResistance.ToString(), padding_value);
            MagnetizingCurrent = PadLeft(modBus.MagnetizingCurrent.ToString(), padding_value);
            Flux = PadLeft(modBus.Flux.ToString(), padding_value);
            IdCurrentAmps = PadLeft(modBus.IdCurrentAmps.ToString(), padding_value);
            IqCurrentAmps = PadLeft(modBus.IqCurrentAmps.ToString(), padding_value);
            IsCurrentAmps = PadLeft(modBus.IsCurrentAmps.ToString(), padding_value);
            ControlFrequency = PadLeft(modBus.ControlFrequency.ToString(), padding_value);
            PWMSwFreqActual = PadLeft(modBus.PWMSwFreqActual.ToString(), padding_value);
            SVPWMAngleActual = PadLeft(modBus.SVPWMAngleActual.ToString(), padding_value);
            PhaseAVoltageSenseOffsetValue = PadLeft(modBus.PhaseAVoltageSenseOffset.ToString(), padding_value);
            PhaseBVoltageSenseOffsetValue = PadLeft(modBus.PhaseBVoltageSenseOffset.ToString(), padding_value);
            PhaseCVoltageSenseOffsetValue = PadLeft(modBus.PhaseCVoltageSenseOffset.ToString(), padding_value);
            FaultWord = PadLeft(modBus.FaultBits.ToString(), padding_value);
            FaultWordGateDrive = PadLeft(modBus.GateDriveFaultBits.ToString(), padding_value);
            FaultWordOverTemp = PadLeft(modBus.OverTempFaultBits.ToString(), padding_value);
            FaultWordCommIO = PadLeft(modBus.CommIOFaultBits.ToString(), padding_value);
            // The warning word is the last value written, so a handler observing WarningWord sees
            // the other thirty-nine fields already refreshed.
            WarningWord = PadLeft(modBus.WarningBits.ToString(), padding_value);
        }

        #endregion

        #region PadLeft
        /// <summary>
        /// Right-aligns text to a minimum width and never shortens it. For example, "-12.5" with
        /// width 20 becomes 15 spaces followed by "-12.5", while a 25-character string is returned
        /// unchanged.
        /// </summary>
        public static string PadLeft(string s, int width)
        {
            // A null input is passed through as null instead of being padded.
            if (s == null) return s;

            // This guard also covers a negative width, which string.PadLeft would reject with an
            // exception; here such a width simply leaves the text as it is.
            if (width <= s.Length) return s;

            // Pads with spaces on the left up to exactly width characters.
            return s.PadLeft(width);
        }
        #endregion

        #endregion
    }
}

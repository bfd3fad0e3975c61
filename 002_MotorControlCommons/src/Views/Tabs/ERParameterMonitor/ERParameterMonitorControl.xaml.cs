/*
 * Code-behind for a diagnostics view that labels each row with its register address and shows or
 * hides rows by controller firmware version. The constructor subscribes to
 * MessageToERParameterMonitorControl on MVVM Light's default messenger and then writes the label
 * texts. Each message hands its ModBus data to the view model kept in the control's resources. It
 * then checks the CIM firmware version against five thresholds from Globals, each of which
 * controls one optional section. The Show and Hide methods run their changes through
 * Dispatcher.Invoke, and the handler reads each section's current Visibility so it only calls them
 * when the state must change.
 */
#region Using Directives

using System.Text.Json;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

using AgileObjects.AgileMapper;

using GalaSoft.MvvmLight.Messaging;

using KellermanSoftware.CompareNetObjects;

using MotorControl.Commons.ViewModels.Tabs;
using MotorControl.Commons.Views.Tabs.ERParameterMonitor;
using MotorControl.Core.Compatibility;
using MotorControl.Core.Globals;
using MotorControl.Core.MvvmMessages;

using Newtonsoft.Json;


using MenuItem = System.Windows.Controls.MenuItem;

#endregion

namespace MotorControl.Commons.Views.Tabs.ERParameterMonitor
{
    /// <summary>
    /// Interaction logic for ERParameterMonitorControl.xaml
    /// </summary>
    public partial class ERParameterMonitorControl
    {
        #region Public Constructors

        public ERParameterMonitorControl()
        {
            // From here on, every MessageToERParameterMonitorControl sent through
            // Messenger.Default reaches MessageHandler on the thread that sent it.
            Messenger.Default.Register<MessageToERParameterMonitorControl>(this, MessageHandler);

            // InitializeComponent builds the XAML tree and assigns the named fields, so every
            // label assignment below must come after it.
            InitializeComponent();

            // Each label is the register address in parentheses followed by a description; for
            // example this line yields "(8608) Inverter Error Count". The int is turned into text
            // by string concatenation.
            InvErrCntLabel.Text = "(" + 8608 + ") Inverter Error Count";
            InvCRCErrCntLabel.Text = "(" + 8901 + ") Inverter CRC Error Count";
            CimCRCErrCntLabel.Text = "(" + 8902 + ") CIM CRC Error Count";
            // The optional rows get their text here as well, so a row already reads correctly when
            // MessageHandler later shows it.
            WatchdogInterruptCntLabel.Text = "(" + 9002 + ") Watchdog Interrupt Count";
            MbMonCntLabel.Text = "(" + 8908 + ") Modbus Monitor Count";
            CRCAddrLabel.Text = "(" + 8903 + ") CRC Address";
            CRCInvLabel.Text = "(" + 8904 + ") CRC Inverter";
            CRCCimLabel.Text = "(" + 8905 + ") CRC CIM";
            CRCDATA1Label.Text = "(" + 8906 + ") CRC DATA 1";
            CRCDATA2Label.Text = "(" + 8907 + ") CRC DATA 2";
            InputPowerLabel.Text = "(" + 3003 + ") Input Power, AC mains (W)";
            MotorEfficiencyLabel.Text = "(" + 3204 + ") Motor Efficiency (%)";
            PhaseACurrentSenseOffsetValueLabel.Text = "(" + 8808 + ") Phase A Current Sense Offset (V)";
            PhaseBCurrentSenseOffsetValueLabel.Text = "(" + 8809 + ") Phase B Current Sense Offset (V)";
            PhaseCCurrentSenseOffsetValueLabel.Text = "(" + 8810 + ") Phase C Current Sense Offset (V)";

            SpeedModelMinimumLabel.Text = "(" + 1103 + ") Speed Model/Absolute Minimum (RPM)";
            SpeedModelMaximumLabel.Text = "(" + 1104 + ") Speed Model/Absolute Maximum (RPM)";

            // From here down, the labels sit inside the MonitorOperating expander, so their text
            // is set even while that expander is collapsed.
            ParamsUpdateLabel.Text = "(" + 3304 + ") Parameters Update";
            GateDriversReadyLabel.Text = "(" + 3305 + ") Gate Drivers Ready";
            InvSpeedSetPointLabel.Text = "(" + 3306 + ") Inv Speed Set Point (RPM)";
            EnableStateLabel.Text = "(" + 3307 + ") Enable State";
            MotorParamsUpdatedLabel.Text = "(" + 8850 + ") Motor Params Updated";
            InvFactorySettingsStateLabel.Text = "(" + 3308 + ") Inv Factory Settings State";

            StatorResistanceLabel.Text = "(" + 8807 + ") Stator Resistance (mOhm)";
            MagnetizingCurrentLabel.Text = "(" + 8814 + ") Magnetizing Current (A)";
            FluxLabel.Text = "(" + 8815 + ") Flux (V/Hz)";
            IdCurrentAmpsLabel.Text = "(" + 8820 + ") Id CurrentAmps (A)";
            IqCurrentAmpsLabel.Text = "(" + 8821 + ") Iq CurrentAmps (A)";
            IsCurrentAmpsLabel.Text = "(" + 8822 + ") Is CurrentAmps (A)";
            ControlFrequencyLabel.Text = "(" + 8825 + ") Control Frequency (Hz)";
            PWMSwFreqActualLabel.Text = "(" + 8826 + ") PWM Sw Freq Actual (kHz)";
            SVPWMAngleActualLabel.Text = "(" + 8827 + ") SVPWM Angle Actual (Degrees)";
            
            PhaseAVoltageSenseOffsetValueLabel.Text = "(" + 8811 + ") Phase A Voltage Sense Offset (V)";
            PhaseBVoltageSenseOffsetValueLabel.Text = "(" + 8812 + ") Phase B Voltage Sense Offset (V)";
            PhaseCVoltageSenseOffsetValueLabel.Text = "(" + 8813 + ") Phase C Voltage Sense Offset (V)";

            FaultWordLabel.Text = "(" + 4011 + ") Fault Word - Main";
            FaultWordGateDriveLabel.Text = "(" + 4012 + ") Fault Word - Gate Drive";
            FaultWordOverTempLabel.Text = "(" + 4013 + ") Fault Word - Over Temp";
            FaultWordCommIOLabel.Text = "(" + 4014 + ") Fault Word - Comm/IO";
            WarningWordLabel.Text = "(" + 4021 + ") Warning Word";
        }

        #endregion

        /// <summary>
        /// These four rows are hidden as a group because MessageHandler tests only
        /// GateDriversReady.Visibility for all of them. Each row's height is set to zero so the
        /// Grid gives back the space; Hidden alone would still reserve it.
        /// </summary>
        public void HideGateDriversReady()
        {
            Dispatcher.Invoke(new UIDelegate(delegate
            {
                GateDriversReadyRow.Height = new GridLength(0);
                GateDriversReady.Visibility = Visibility.Hidden;
                GateDriversReadyLabel.Visibility = Visibility.Hidden;
                InvSpeedSetPointRow.Height = new GridLength(0);
                InvSpeedSetPoint.Visibility = Visibility.Hidden;
                InvSpeedSetPointLabel.Visibility = Visibility.Hidden;
                EnableStateRow.Height = new GridLength(0);
                EnableState.Visibility = Visibility.Hidden;
                EnableStateLabel.Visibility = Visibility.Hidden;
                MotorParamsUpdatedRow.Height = new GridLength(0);
                MotorParamsUpdated.Visibility = Visibility.Hidden;
                MotorParamsUpdatedLabel.Visibility = Visibility.Hidden;
            }));
        }

        /// <summary>
        /// A height of one star restores each row to the "*" it has in XAML, so the rows share the
        /// space evenly again.
        /// </summary>
        public void ShowGateDriversReady()
        {
            Dispatcher.Invoke(new UIDelegate(delegate
            {
                GateDriversReadyRow.Height = new GridLength(1, GridUnitType.Star);
                GateDriversReady.Visibility = Visibility.Visible;
                GateDriversReadyLabel.Visibility = Visibility.Visible;
                InvSpeedSetPointRow.Height = new GridLength(1, GridUnitType.Star);
                InvSpeedSetPoint.Visibility = Visibility.Visible;
                InvSpeedSetPointLabel.Visibility = Visibility.Visible;
                EnableStateRow.Height = new GridLength(1, GridUnitType.Star);
                EnableState.Visibility = Visibility.Visible;
                EnableStateLabel.Visibility = Visibility.Visible;
                MotorParamsUpdatedRow.Height = new GridLength(1, GridUnitType.Star);
                MotorParamsUpdated.Visibility = Visibility.Visible;
                MotorParamsUpdatedLabel.Visibility = Visibility.Visible;
            }));
        }

        /// <summary>
        /// Like the other Hide methods, this sets the row height to zero and hides both the value
        /// and its label, which leaves no empty gap in the Grid.
        /// </summary>
        public void HideWatchdogInterruptCnt()
        {
            Dispatcher.Invoke(new UIDelegate(delegate
            {
                WatchdogInterruptCntRow.Height = new GridLength(0);
                WatchdogInterruptCnt.Visibility = Visibility.Hidden;
                WatchdogInterruptCntLabel.Visibility = Visibility.Hidden;
            }));
        }

        public void ShowWatchdogInterruptCnt()
        {
            Dispatcher.Invoke(new UIDelegate(delegate
            {
                WatchdogInterruptCntRow.Height = new GridLength(1, GridUnitType.Star);
                WatchdogInterruptCnt.Visibility = Visibility.Visible;
                WatchdogInterruptCntLabel.Visibility = Visibility.Visible;
            }));
        }

        /// <summary>
        /// MessageHandler controls this row with the InvFactorySettingsState firmware threshold,
        /// separately from the GateDriversReady group.
        /// </summary>
        public void HideInvFactorySettingsState()
        {
            Dispatcher.Invoke(new UIDelegate(delegate
            {
                InvFactorySettingsStateRow.Height = new GridLength(0);
                InvFactorySettingsState.Visibility = Visibility.Hidden;
                InvFactorySettingsStateLabel.Visibility = Visibility.Hidden;
            }));
        }

        public void ShowInvFactorySettingsState()
        {
            Dispatcher.Invoke(new UIDelegate(delegate
            {
                InvFactorySettingsStateRow.Height = new GridLength(1, GridUnitType.Star);
                InvFactorySettingsState.Visibility = Visibility.Visible;
                InvFactorySettingsStateLabel.Visibility = Visibility.Visible;
            }));
        }

        /// <summary>
        /// MessageHandler controls this row with the FailOver firmware threshold.
        /// </summary>
        public void HideMbMonCnt()
        {
            Dispatcher.Invoke(new UIDelegate(delegate
            {
                MbMonCntRow.Height = new GridLength(0);
                MbMonCnt.Visibility = Visibility.Hidden;
                MbMonCntLabel.Visibility = Visibility.Hidden;
            }));
        }

        public void ShowMbMonCnt()
        {
            Dispatcher.Invoke(new UIDelegate(delegate
            {
                MbMonCntRow.Height = new GridLength(1, GridUnitType.Star);
                MbMonCnt.Visibility = Visibility.Visible;
                MbMonCntLabel.Visibility = Visibility.Visible;
            }));
        }

        /// <summary>
        /// Returns the "ViewModel" resource declared in XAML, which is also the StackPanel's
        /// DataContext, so filling it updates the bound view. The as-cast gives null if that
        /// resource is not an ERParameterMonitorViewModel.
        /// </summary>
        private ERParameterMonitorViewModel ViewModel { get { return Resources["ViewModel"] as ERParameterMonitorViewModel; } }

        /// <summary>
        /// The expander uses Collapsed rather than Hidden so the StackPanel gives it no space.
        /// MessageHandler compares against Collapsed and Visible, so changing this to Hidden would
        /// stop ShowMonitorOperating from ever being called.
        /// </summary>
        public void CollapseMonitorOperating()
        {
            Dispatcher.Invoke(new UIDelegate(delegate
            {
                MonitorOperating.Visibility = Visibility.Collapsed;
            }));
        }

        public void ShowMonitorOperating()
        {
            Dispatcher.Invoke(new UIDelegate(delegate
            {
                MonitorOperating.Visibility = Visibility.Visible;
            }));
        }

        #region Private Methods

        /// <summary>
        /// For each of the five sections, a passing version check shows the section and a failing
        /// one hides it. Each Show or Hide call only runs when the current Visibility is the
        /// opposite state, which skips a Dispatcher.Invoke on unchanged messages.
        /// </summary>
        private void MessageHandler(MessageToERParameterMonitorControl message)
        {
            // The view model is filled before any visibility check. When ModBus is null, the whole
            // block below is skipped and every section keeps its last state.
            ViewModel.FillERParameterMonitor(message.ModBus);

            // Show/Hide section based on CIM firmware
            if (message.ModBus != null)
            {
                // The call takes the device's CIM major and minor version, the required major and
                // minor from Globals, and the device build. A true result shows the Operating
                // expander.
                if (Compatibility.CheckCIMCompatibility(message.ModBus.DeviceFWVersionCimMajor, 
                        message.ModBus.DeviceFWVersionCimMinor, Globals.ERReg1AddedCIMMajor, 
                        Globals.ERReg1AddedCIMMinor, message.ModBus.DeviceFWVersionCimBuild))
                {
                    // The expander starts out Visible because the XAML sets no Visibility, so on
                    // the first message only the collapse branch can change anything.
                    if (MonitorOperating.Visibility == Visibility.Collapsed)
                    {
                        ShowMonitorOperating();
                    }
                }
                else
                {
                    if (MonitorOperating.Visibility == Visibility.Visible)
                    {
                        CollapseMonitorOperating();
                    }
                }

                if (Compatibility.CheckCIMCompatibility(message.ModBus.DeviceFWVersionCimMajor, 
                        message.ModBus.DeviceFWVersionCimMinor, Globals.ERReg2AddedCIMMajor, 
                        Globals.ERReg2AddedCIMMinor, message.ModBus.DeviceFWVersionCimBuild))
                {
                    // The XAML gives GateDriversReady no Visibility, so it starts Visible. For
                    // example, on firmware that passes the ERReg2 check, the first message finds
                    // it Visible and does nothing; on firmware that fails the check,
                    // HideGateDriversReady runs once.
                    if (GateDriversReady.Visibility == Visibility.Hidden)
                    {
                        ShowGateDriversReady();
                    }
                }
                else
                {
                    if (GateDriversReady.Visibility == Visibility.Visible)
                    {
                        HideGateDriversReady();
                    }
                }

                if (Compatibility.CheckCIMCompatibility(message.ModBus.DeviceFWVersionCimMajor,
                        message.ModBus.DeviceFWVersionCimMinor, Globals.ERReg3AddedCIMMajor,
                        Globals.ERReg3AddedCIMMinor, message.ModBus.DeviceFWVersionCimBuild))
                {
                    // Same pattern with the ERReg3 threshold, applied to the single watchdog-count
                    // row.
                    if (WatchdogInterruptCnt.Visibility == Visibility.Hidden)
                    {
                        ShowWatchdogInterruptCnt();
                    }
                }
                else
                {
                    if (WatchdogInterruptCnt.Visibility == Visibility.Visible)
                    {
                        HideWatchdogInterruptCnt();
                    }
                }

                // Checks CIM version to determine if ER_Reg2 - InvFactorySettingsState is available to view.
                if (Compatibility.CheckCIMCompatibility(message.ModBus.DeviceFWVersionCimMajor, message.ModBus.DeviceFWVersionCimMinor, Globals.InvFactorySettingsStateAddedCIMMajor, Globals.InvFactorySettingsStateAddedCIMMinor, message.ModBus.DeviceFWVersionCimBuild))
                {
                    // Hidden is the only off state these rows use, so testing for Hidden is enough
                    // to detect that the row needs to be shown.
                    if (InvFactorySettingsState.Visibility == Visibility.Hidden)
                    {
                        ShowInvFactorySettingsState();
                    }
                }
                else
                {
                    if (InvFactorySettingsState.Visibility == Visibility.Visible)
                    {
                        HideInvFactorySettingsState();
                    }
                }

                // Checks CIM version to determine if Failover is avaliable to view.
                if (Compatibility.CheckCIMCompatibility(message.ModBus.DeviceFWVersionCimMajor, message.ModBus.DeviceFWVersionCimMinor, Globals.FailOverAddedCIMMajor, Globals.FailOverAddedCIMMinor, message.ModBus.DeviceFWVersionCimBuild))
                {
                    // The Modbus monitor count row follows the FailOver threshold.
                    if (MbMonCnt.Visibility == Visibility.Hidden)
                    {
                        ShowMbMonCnt();
                    }
                }
                else
                {
                    if (MbMonCnt.Visibility == Visibility.Visible)
                    {
                        HideMbMonCnt();
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// This parameterless delegate type wraps the anonymous blocks passed to Dispatcher.Invoke,
        /// which runs each one synchronously on the control's dispatcher thread.
        /// </summary>
        private delegate void UIDelegate();
    }
}

/*
 * Backs a two-column grid of Disable/Enable combo boxes, one per drive feature, each bound to an
 * int dependency property that holds the selected index. The control listens on the default
 * messenger for MessageToEngineeringRestrictedControls. Depending on the message mode, it copies
 * its values onto the shared model, loads them from it, or runs the base-class reset and
 * validation helpers. After any mode is handled, a message that carries ModBus data also decides,
 * from the firmware version it reports, whether the DC bus comp row and a group of three later
 * rows are shown or collapsed. Row changes always go through the dispatcher, so the Show/Hide
 * methods can be called from any thread.
 */
using AgileObjects.AgileMapper;
using GalaSoft.MvvmLight.Messaging;
using MotorControl.Commons.Popups;
using MotorControl.Core.Compatibility;
using MotorControl.Core.Enums;
using MotorControl.Core.Globals;
using MotorControl.Core.Interfaces.EngineeringRestricted;
using MotorControl.Core.MvvmMessages.EngineeringRestricted;
using MotorControl.Infrastructure.MvvmMessenger;
using System;
using System.Windows;

namespace MotorControl.Commons.Views.Tabs.EngineeringRestricted
{
    /// <summary>
    /// Interaction logic for ParameterEREnableControl.xaml
    /// </summary>
    public partial class ParameterEREnableControl : EngineeringRestricted, IEREnable
    {
        /// <summary>
        /// Parameterless delegate type that lets the lambdas below be cast and handed to
        /// Dispatcher.Invoke as a Delegate.
        /// </summary>
        private delegate void UIDelegate();

        public readonly Messages messages = new Messages();

        /// <summary>
        /// Registered without metadata, so each SelectedIndex property starts at default(int),
        /// which is 0 and selects "Disable", until UpdateData loads real values. nameof keeps the
        /// registered name equal to the wrapper property that the XAML binds to.
        /// </summary>
        private static readonly DependencyProperty SelectedIndexEnableStatorResistanceRecalcProperty =
            DependencyProperty.Register(nameof(SelectedIndexEnableStatorResistanceRecalc), typeof(int),
                typeof(ParameterEREnableControl));

        private static readonly DependencyProperty SelectedIndexEnableOnlineStatorResistanceCalcProperty =
            DependencyProperty.Register(nameof(SelectedIndexEnableOnlineStatorResistanceCalc), typeof(int),
                typeof(ParameterEREnableControl));

        private static readonly DependencyProperty SelectedIndexEnableOffsetCalProperty =
            DependencyProperty.Register(nameof(SelectedIndexEnableOffsetCal), typeof(int),
                typeof(ParameterEREnableControl));

        private static readonly DependencyProperty SelectedIndexEnableForceAngleProperty =
            DependencyProperty.Register(nameof(SelectedIndexEnableForceAngle), typeof(int),
                typeof(ParameterEREnableControl));

        private static readonly DependencyProperty SelectedIndexEnableFlyingStartProperty =
            DependencyProperty.Register(nameof(SelectedIndexEnableFlyingStart), typeof(int),
                typeof(ParameterEREnableControl));

        private static readonly DependencyProperty SelectedIndexEnableDcBusCompProperty =
            DependencyProperty.Register(nameof(SelectedIndexEnableDcBusComp), typeof(int),
                typeof(ParameterEREnableControl));

        private static readonly DependencyProperty SelectedIndexEnableDataLogProperty =
            DependencyProperty.Register(nameof(SelectedIndexEnableDataLog), typeof(int),
                typeof(ParameterEREnableControl));

        private static readonly DependencyProperty SelectedIndexEnableFieldWeakeningProperty =
            DependencyProperty.Register(nameof(SelectedIndexEnableFieldWeakening), typeof(int),
                typeof(ParameterEREnableControl));

        private static readonly DependencyProperty SelectedIndexTestMaskFaultsProperty =
            DependencyProperty.Register(nameof(SelectedIndexTestMaskFaults), typeof(int),
                typeof(ParameterEREnableControl));

        /// <summary>
        /// Every option list has "Disable" at index 0 and "Enable" at index 1, so the bound
        /// SelectedIndex doubles as the 0/1 value copied to and from the model; reordering an array
        /// would invert that meaning.
        /// </summary>
        public string[] EnableStatorResistanceRecalc { get; } = {
            "Disable",
            "Enable"
        };

        public string[] EnableOnlineStatorResistanceCalc { get; } = {
            "Disable",
            "Enable"
        };

        public string[] EnableOffsetCal { get; } = {
            "Disable",
            "Enable"
        };

        public string[] EnableForceAngle { get; } = {
            "Disable",
            "Enable"
        };

        public string[] EnableFlyingStart { get; } = {
            "Disable",
            "Enable"
        };

        public string[] EnableDcBusComp { get; } = {
            "Disable",
            "Enable"
        };

        public string[] EnableDataLog { get; } = {
            "Disable",
            "Enable"
        };

        public string[] EnableFieldWeakening { get; } = {
            "Disable",
            "Enable"
        };

        public string[] TestMaskFaults { get; } = {
            "Disable",
            "Enable"
        };

        /// <summary>
        /// The wrappers only forward to GetValue/SetValue. WPF bindings write the dependency
        /// property directly, so logic added to these accessors would run for the mapper but not
        /// for user edits.
        /// </summary>
        public int SelectedIndexEnableStatorResistanceRecalc
        {
            get => (int) GetValue(SelectedIndexEnableStatorResistanceRecalcProperty);

            set => SetValue(SelectedIndexEnableStatorResistanceRecalcProperty, value);
        }

        public int SelectedIndexEnableOnlineStatorResistanceCalc
        {
            get => (int) GetValue(SelectedIndexEnableOnlineStatorResistanceCalcProperty);

            set => SetValue(SelectedIndexEnableOnlineStatorResistanceCalcProperty, value);
        }

        public int SelectedIndexEnableOffsetCal
        {
            get => (int) GetValue(SelectedIndexEnableOffsetCalProperty);

            set => SetValue(SelectedIndexEnableOffsetCalProperty, value);
        }

        public int SelectedIndexEnableForceAngle
        {
            get => (int) GetValue(SelectedIndexEnableForceAngleProperty);

            set => SetValue(SelectedIndexEnableForceAngleProperty, value);
        }

        public int SelectedIndexEnableFlyingStart
        {
            get => (int) GetValue(SelectedIndexEnableFlyingStartProperty);

            set => SetValue(SelectedIndexEnableFlyingStartProperty, value);
        }

        public int SelectedIndexEnableDcBusComp
        {
            get => (int) GetValue(SelectedIndexEnableDcBusCompProperty);

            set => SetValue(SelectedIndexEnableDcBusCompProperty, value);
        }

        public int SelectedIndexEnableDataLog
        {
            get => (int) GetValue(SelectedIndexEnableDataLogProperty);

            set => SetValue(SelectedIndexEnableDataLogProperty, value);
        }

        public int SelectedIndexEnableFieldWeakening
        {
            get => (int) GetValue(SelectedIndexEnableFieldWeakeningProperty);

            set => SetValue(SelectedIndexEnableFieldWeakeningProperty, value);
        }

        public int SelectedIndexTestMaskFaults
        {
            get => (int) GetValue(SelectedIndexTestMaskFaultsProperty);

            set => SetValue(SelectedIndexTestMaskFaultsProperty, value);
        }

        public ParameterEREnableControl()
        {
            // Every control registered for this message type receives each broadcast, so one
            // message drives all restricted panels at once.
            Messenger.Default.Register<MessageToEngineeringRestrictedControls>(this, MessageHandler);

            InitializeComponent();

            // The label text is built by concatenation: "(" + 8802 + ")..." gives "(8802) Enable
            // Stator Resistance Recalculation". The XAML labels have no content of their own, so
            // the text only exists after this runs.
            enableStatorResistanceRecalculationLabel.Content = "(" + 8802 + ") Enable Stator Resistance Recalculation";
            enableOnlineStatorResistanceCalculationLabel.Content = "(" + 8803 + ") Enable Online Stator Resistance Calculation";
            enableOffsetCalibrationLabel.Content = "(" + 8804 + ") Enable Offset Calibration";
            enableForceAngleLabel.Content = "(" + 8805 + ") Enable Force Angle";
            enableFlyingStartLabel.Content = "(" + 8806 + ") Enable Flying Start";
            enableDcBusCompLabel.Content = "(" + 8828 + ") Enable DC Bus Comp";
            enableTestMaskFaultsLabel.Content = "(" + 8851 + ") Enable Test Mask Faults";
            enableDataLogLabel.Content = "(" + 8852 + ") Enable Data Log";
            enableFieldWeakeningLabel.Content = "(" + 8854 + ") Enable Field Weakening";
        }

        public void HideDcBusComp()
        {
            Dispatcher.Invoke((UIDelegate) (() =>
            {
                // A zero-height row plus a collapsed label and combo box removes the line
                // entirely, so the remaining rows close the gap instead of leaving a blank slot.
                enableDcBusCompRow.Height = new GridLength(0);
                enableDcBusComp.Visibility = Visibility.Collapsed;
                enableDcBusCompLabel.Visibility = Visibility.Collapsed;
            }));
        }

        public void ShowDcBusComp()
        {
            Dispatcher.Invoke((UIDelegate) (() =>
            {
                // Star height gives the row back an equal share. With all nine rows shown, each
                // takes a ninth of the height; with DC bus comp hidden, the other eight take an
                // eighth each.
                enableDcBusCompRow.Height = new GridLength(1, GridUnitType.Star);
                enableDcBusComp.Visibility = Visibility.Visible;
                enableDcBusCompLabel.Visibility = Visibility.Visible;
            }));
        }

        /// <summary>
        /// Collapses Test Mask Faults, Data Log and Field Weakening together. The handler below
        /// checks only the Test Mask Faults combo box, so these three must always be shown and
        /// hidden as one group.
        /// </summary>
        public void HideEnableParams()
        {
            Dispatcher.Invoke((UIDelegate) (() =>
            {
                enableTestMaskFaultsRow.Height = new GridLength(0);
                enableTestMaskFaults.Visibility = Visibility.Collapsed;
                enableTestMaskFaultsLabel.Visibility = Visibility.Collapsed;
                enableDataLogRow.Height = new GridLength(0);
                enableDataLog.Visibility = Visibility.Collapsed;
                enableDataLogLabel.Visibility = Visibility.Collapsed;
                enableFieldWeakeningRow.Height = new GridLength(0);
                enableFieldWeakening.Visibility = Visibility.Collapsed;
                enableFieldWeakeningLabel.Visibility = Visibility.Collapsed;
            }));
        }

        public void ShowEnableParams()
        {
            Dispatcher.Invoke((UIDelegate) (() =>
            {
                enableTestMaskFaultsRow.Height = new GridLength(1, GridUnitType.Star);
                enableTestMaskFaults.Visibility = Visibility.Visible;
                enableTestMaskFaultsLabel.Visibility = Visibility.Visible;
                enableDataLogRow.Height = new GridLength(1, GridUnitType.Star);
                enableDataLog.Visibility = Visibility.Visible;
                enableDataLogLabel.Visibility = Visibility.Visible;
                enableFieldWeakeningRow.Height = new GridLength(1, GridUnitType.Star);
                enableFieldWeakening.Visibility = Visibility.Visible;
                enableFieldWeakeningLabel.Visibility = Visibility.Visible;
            }));
        }

        /// <summary>
        /// Runs the action for the message mode first and only then adjusts row visibility, so an
        /// unknown mode throws before any visibility change.
        /// </summary>
        private void MessageHandler(MessageToEngineeringRestrictedControls message)
        {
            switch (message.Mode)
            {
                case MessageParametersMode.SetModelWithControlValues:
                    // The direct cast assumes the broadcast model implements IEREnable; a model of
                    // another type throws InvalidCastException here.
                    SetModelWithControlValues((IEREnable) message.Model);
                    break;
                case MessageParametersMode.UpdateData:
                    UpdateData((IEREnable) message.Model);
                    break;
                case MessageParametersMode.Reset:
                    Reset();
                    break;
                case MessageParametersMode.SetDefaults:
                    SetDefaults();
                    break;
                case MessageParametersMode.Validate:
                    // An empty InvalidFields result means valid. Otherwise each entry goes on its
                    // own line under the heading; for example, two entries add two lines to the
                    // dialog and false is passed back.
                    var result = InvalidFields();
                    var valid = result.Count == 0;
                    if (!valid)
                        MotorControlDialog.Show("Enable/Disable Settings\nValidation Error:\n" + string.Join("\n", result.ToArray()), true);
                    // The callback is invoked whether or not validation passed, so the sender
                    // always gets an answer from this panel.
                    message.SetValidState.Invoke(valid);
                    break;
                case MessageParametersMode.Revalidate:
                    Revalidate();
                    break;
                default:
                    // Modes outside the handled set throw instead of being ignored.
                    throw new ArgumentOutOfRangeException(nameof(message.Mode));
            }

            // Messages without ModBus data leave the current row visibility untouched.
            if (message.ModBus == null)
                return;

            // When the reported firmware version passes the check against the ERReg1 thresholds,
            // the DC bus comp row is shown; otherwise it is hidden.
            if (Compatibility.CheckCIMCompatibility(
                message.ModBus.DeviceFWVersionCimMajor,
                message.ModBus.DeviceFWVersionCimMinor,
                Globals.ERReg1AddedCIMMajor,
                Globals.ERReg1AddedCIMMinor,
                message.ModBus.DeviceFWVersionCimBuild))
            {
                // Checking the current state first avoids a dispatcher call when nothing would
                // change. The combo box's visibility serves as the flag for the whole row, because
                // Show/Hide always set row, label and box together.
                if (enableDcBusComp.Visibility == Visibility.Collapsed)
                    ShowDcBusComp();
            }
            else
            {
                if (enableDcBusComp.Visibility == Visibility.Visible)
                    HideDcBusComp();
            }

            // The same check against the ERReg3 thresholds decides the three-row group, read from
            // enableTestMaskFaults alone.
            if (Compatibility.CheckCIMCompatibility(
                message.ModBus.DeviceFWVersionCimMajor,
                message.ModBus.DeviceFWVersionCimMinor,
                Core.Globals.Globals.ERReg3AddedCIMMajor,
                Core.Globals.Globals.ERReg3AddedCIMMinor,
                message.ModBus.DeviceFWVersionCimBuild))
            {
                if (enableTestMaskFaults.Visibility == Visibility.Collapsed)
                    ShowEnableParams();
            }
            else
            {
                if (enableTestMaskFaults.Visibility == Visibility.Visible)
                    HideEnableParams();
            }
        }

        private void SetDefaults()
        {
        }

        private void SetModelWithControlValues(IEREnable model)
        {
            // AgileMapper copies this control's IEREnable members over the model, overwriting what
            // it held, so the model receives the current selected indexes.
            Mapper.Map<IEREnable>(this).Over(model);
        }

        private void UpdateData(IEREnable model)
        {
            // This is the reverse copy: model values overwrite the dependency properties, and the
            // SelectedIndex bindings move the combo boxes to match.
            Mapper.Map(model).Over<IEREnable>(this);
        }
    }
}

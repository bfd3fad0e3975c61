/*
 * Code-behind for a panel that edits a drive's operating limits. Each edited value is a dependency
 * property bound two-way to the XAML fields, and the control itself acts as an IOperatingLimits.
 * All work is driven by MVVM Light messages that MessageHandler dispatches on their mode.
 * UpdateData first picks the skip-speed layout from the connected firmware, then copies the shared
 * model into the control. SetModelWithControlValues copies the control back into the model, and
 * Validate reports to the sender whether the entries pass. Changes to the speed-user bounds are
 * broadcast so the pair can be re-checked together.
 */
using AgileObjects.AgileMapper;
using GalaSoft.MvvmLight.Messaging;
using MotorControl.Commons.Controls.Common;
using MotorControl.Commons.Popups;
using MotorControl.Core.Compatibility;
using MotorControl.Core.Enums;
using MotorControl.Core.Globals;
using MotorControl.Core.Interfaces.ParameterSettings;
using MotorControl.Core.MvvmMessages.ParameterSettings;
using MotorControl.Infrastructure.MvvmMessenger;
using System;
using System.Collections.Generic;
using System.Windows;

namespace MotorControl.Commons.Views.Tabs.ParameterSettings
{
    public partial class ParameterOperatingLimitsControl : IOperatingLimits
    {
        /// <summary>
        /// Registered without a default, so as a decimal it starts at 0. The change callback fires
        /// only on real changes, never for that default.
        /// </summary>
        private static readonly DependencyProperty SpeedUserMinProperty = DependencyProperty.Register(
            "SpeedUserMin",
            typeof(decimal),
            typeof(ParameterOperatingLimitsControl),
            new PropertyMetadata(SpeedUserMinChanged));


        /// <summary>
        /// Nullable range for the minimum speed field. It stays null until UpdateData fills it from
        /// the motor-type limits.
        /// </summary>
        private static readonly DependencyProperty SpeedUserMinAbsoluteMinProperty = DependencyProperty.Register(
            "SpeedUserMinAbsoluteMin",
            typeof(decimal?),
            typeof(ParameterOperatingLimitsControl));


        private static readonly DependencyProperty SpeedUserMinAbsoluteMaxProperty = DependencyProperty.Register(
            "SpeedUserMinAbsoluteMax",
            typeof(decimal?),
            typeof(ParameterOperatingLimitsControl));


        /// <summary>
        /// Starts at 1800. Like the minimum, every change goes through a callback that clears the
        /// pair's boundary error and broadcasts the new bound.
        /// </summary>
        private static readonly DependencyProperty SpeedUserMaxProperty = DependencyProperty.Register(
            "SpeedUserMax",
            typeof(decimal),
            typeof(ParameterOperatingLimitsControl),
            new PropertyMetadata((decimal)1800, SpeedUserMaxChanged));


        private static readonly DependencyProperty SpeedUserMaxAbsoluteMinProperty = DependencyProperty.Register(
            "SpeedUserMaxAbsoluteMin",
            typeof(decimal?),
            typeof(ParameterOperatingLimitsControl));


        private static readonly DependencyProperty SpeedUserMaxAbsoluteMaxProperty = DependencyProperty.Register(
            "SpeedUserMaxAbsoluteMax",
            typeof(decimal?),
            typeof(ParameterOperatingLimitsControl));


        /// <summary>
        /// Both ramps start at 30. Their lower limits are overwritten after every message that
        /// carries ModBus data; see the end of MessageHandler.
        /// </summary>
        private static readonly DependencyProperty AccelerationRampProperty = DependencyProperty.Register(
            "AccelerationRamp",
            typeof(decimal),
            typeof(ParameterOperatingLimitsControl),
            new PropertyMetadata((decimal)30));


        private static readonly DependencyProperty AccelerationRampMaxProperty = DependencyProperty.Register(
            "AccelerationRampMax",
            typeof(decimal?),
            typeof(ParameterOperatingLimitsControl));


        private static readonly DependencyProperty AccelerationRampMinProperty = DependencyProperty.Register(
            "AccelerationRampMin",
            typeof(decimal?),
            typeof(ParameterOperatingLimitsControl));


        private static readonly DependencyProperty DecelerationRampProperty = DependencyProperty.Register(
            "DecelerationRamp",
            typeof(decimal),
            typeof(ParameterOperatingLimitsControl),
            new PropertyMetadata((decimal)30));


        private static readonly DependencyProperty DecelerationRampMaxProperty = DependencyProperty.Register(
            "DecelerationRampMax",
            typeof(decimal?),
            typeof(ParameterOperatingLimitsControl));


        private static readonly DependencyProperty DecelerationRampMinProperty = DependencyProperty.Register(
            "DecelerationRampMin",
            typeof(decimal?),
            typeof(ParameterOperatingLimitsControl));


        /// <summary>
        /// The skip-speed, bandwidth and inertia values are plain ints that start at 0. Each of
        /// them belongs to only one firmware layout, so some are hidden at any time but all are
        /// still mapped to and from the model.
        /// </summary>
        private static readonly DependencyProperty SkipSpeed1Property = DependencyProperty.Register(
            "SkipSpeed1",
            typeof(int),
            typeof(ParameterOperatingLimitsControl));


        private static readonly DependencyProperty SkipSpeed2Property = DependencyProperty.Register(
            "SkipSpeed2",
            typeof(int),
            typeof(ParameterOperatingLimitsControl));


        private static readonly DependencyProperty SkipSpeed3Property = DependencyProperty.Register(
            "SkipSpeed3",
            typeof(int),
            typeof(ParameterOperatingLimitsControl));


        private static readonly DependencyProperty SkipSpeedBandwidthProperty = DependencyProperty.Register(
            "SkipSpeedBandwidth",
            typeof(int),
            typeof(ParameterOperatingLimitsControl));


        private static readonly DependencyProperty SkipSpeed1MinProperty = DependencyProperty.Register(
            "SkipSpeed1Min",
            typeof(int),
            typeof(ParameterOperatingLimitsControl));


        private static readonly DependencyProperty SkipSpeed1MaxProperty = DependencyProperty.Register(
            "SkipSpeed1Max",
            typeof(int),
            typeof(ParameterOperatingLimitsControl));


        private static readonly DependencyProperty SkipSpeed2MinProperty = DependencyProperty.Register(
            "SkipSpeed2Min",
            typeof(int),
            typeof(ParameterOperatingLimitsControl));


        private static readonly DependencyProperty SkipSpeed2MaxProperty = DependencyProperty.Register(
            "SkipSpeed2Max",
            typeof(int),
            typeof(ParameterOperatingLimitsControl));


        /// <summary>
        /// Starts at -1, which leaves the combo box with nothing selected. The callback runs only
        /// when a real index is chosen or loaded, and it turns that index into a direction.
        /// </summary>
        private static readonly DependencyProperty SelectedIndexDirectionAllowedProperty = DependencyProperty.Register(
            "SelectedIndexDirectionAllowed",
            typeof(int),
            typeof(ParameterOperatingLimitsControl),
            new PropertyMetadata(-1, SelectedDirectionAllowedChanged));


        private static readonly DependencyProperty LoadInertiaProperty = DependencyProperty.Register(
            "LoadInertia",
            typeof(int),
            typeof(ParameterOperatingLimitsControl));
        /// <summary>
        /// Records which layout the last UpdateData chose, and Validate picks its rule set from it.
        /// Because it starts true, GEN4 rules apply until an UpdateData message says otherwise.
        /// </summary>
        public bool GEN4SkipSpeedChange { get; set; } = true;

        /// <summary>
        /// Outgoing message helper, used both to tell the motor control about direction changes and
        /// to tell the other settings controls about speed-bound changes.
        /// </summary>
        public readonly Messages messages = new Messages();

        /// <summary>
        /// Combo box items. Their position is the index stored in SelectedIndexDirectionAllowed, so
        /// the order here carries meaning.
        /// </summary>
        public string[] RotationsAllowed { get; } = { "Both", "CCW Only", "CW Only" };
        /// <summary>
        /// CLR wrappers over the dependency properties. Bindings and AgileMapper both read and
        /// write through them.
        /// </summary>
        public decimal SpeedUserMin
        {
            get => (decimal)GetValue(SpeedUserMinProperty);

            set => SetValue(SpeedUserMinProperty, value);
        }

        public decimal? SpeedUserMinAbsoluteMin
        {
            get => (decimal?)GetValue(SpeedUserMinAbsoluteMinProperty);

            set => SetValue(SpeedUserMinAbsoluteMinProperty, value);
        }

        public decimal? SpeedUserMinAbsoluteMax
        {
            get => (decimal?)GetValue(SpeedUserMinAbsoluteMaxProperty);

            set => SetValue(SpeedUserMinAbsoluteMaxProperty, value);
        }

        public decimal SpeedUserMax
        {
            get => (decimal)GetValue(SpeedUserMaxProperty);

            set => SetValue(SpeedUserMaxProperty, value);
        }

        public decimal? SpeedUserMaxAbsoluteMin
        {
            get => (decimal?)GetValue(SpeedUserMaxAbsoluteMinProperty);

            set => SetValue(SpeedUserMaxAbsoluteMinProperty, value);
        }

        public decimal? SpeedUserMaxAbsoluteMax
        {
            get => (decimal?)GetValue(SpeedUserMaxAbsoluteMaxProperty);

            set => SetValue(SpeedUserMaxAbsoluteMaxProperty, value);
        }

        public decimal AccelerationRamp
        {
            get => (decimal)GetValue(AccelerationRampProperty);

            set => SetValue(AccelerationRampProperty, value);
        }

        public decimal? AccelerationRampMax
        {
            get => (decimal?)GetValue(AccelerationRampMaxProperty);

            set => SetValue(AccelerationRampMaxProperty, value);
        }

        public decimal? AccelerationRampMin
        {
            get => (decimal?)GetValue(AccelerationRampMinProperty);

            set => SetValue(AccelerationRampMinProperty, value);
        }

        public decimal DecelerationRamp
        {
            get => (decimal)GetValue(DecelerationRampProperty);

            set => SetValue(DecelerationRampProperty, value);
        }

        public decimal? DecelerationRampMax
        {
            get => (decimal?)GetValue(DecelerationRampMaxProperty);

            set => SetValue(DecelerationRampMaxProperty, value);
        }

        public decimal? DecelerationRampMin
        {
            get => (decimal?)GetValue(DecelerationRampMinProperty);

            set => SetValue(DecelerationRampMinProperty, value);
        }

        public int SkipSpeed1
        {
            get => (int)GetValue(SkipSpeed1Property);

            set => SetValue(SkipSpeed1Property, value);
        }

        public int SkipSpeed2
        {
            get => (int)GetValue(SkipSpeed2Property);

            set => SetValue(SkipSpeed2Property, value);
        }

        public int SkipSpeed3
        {
            get => (int)GetValue(SkipSpeed3Property);

            set => SetValue(SkipSpeed3Property, value);
        }

        public int SkipSpeedBandwidth
        {
            get => (int)GetValue(SkipSpeedBandwidthProperty);

            set => SetValue(SkipSpeedBandwidthProperty, value);
        }
        
        public int SkipSpeed1Min
        {
            get => (int)GetValue(SkipSpeed1MinProperty);

            set => SetValue(SkipSpeed1MinProperty, value);
        }
        
        public int SkipSpeed1Max
        {
            get => (int)GetValue(SkipSpeed1MaxProperty);

            set => SetValue(SkipSpeed1MaxProperty, value);
        }
        
        public int SkipSpeed2Min
        {
            get => (int)GetValue(SkipSpeed2MinProperty);

            set => SetValue(SkipSpeed2MinProperty, value);
        }
        
        public int SkipSpeed2Max
        {
            get => (int)GetValue(SkipSpeed2MaxProperty);

            set => SetValue(SkipSpeed2MaxProperty, value);
        }

        public Func<string> CustomValidation { get; set; }

        public int SelectedIndexDirectionAllowed
        {
            get => (int)GetValue(SelectedIndexDirectionAllowedProperty);

            set => SetValue(SelectedIndexDirectionAllowedProperty, value);
        }
        
        public int LoadInertia
        {
            get => (int)GetValue(LoadInertiaProperty);

            set => SetValue(LoadInertiaProperty, value);
        }

        public ParameterOperatingLimitsControl()
        {
            
            // Every parameter-settings message sent through the default messenger reaches
            // MessageHandler, whatever mode it carries.
            Messenger.Default.Register<MessageToParameterSettingsControls>(this, MessageHandler);

            InitializeComponent();
        }


        private static void SelectedDirectionAllowedChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            // Runs for both combo selections and values mapped in by UpdateData, so loading a
            // model also sends a direction change.
            var self = (ParameterOperatingLimitsControl) obj;

            // The index picks the member at the same position in the array returned by
            // Enum.GetValues, which is ordered by underlying value. The n-th label in
            // RotationsAllowed reaches the right direction only if RotationAllowed declares its
            // members in that same order.
            var direction = (RotationAllowed) Enum.GetValues(typeof(RotationAllowed)).GetValue((int) args.NewValue);

            self.messages.To.MotorControl.ChangeDirectionAllowed(direction);
        }

        private static void SpeedUserMinChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var self = (ParameterOperatingLimitsControl) d;

            // The boundary error belongs to the min/max pair, so it is cleared before the new
            // value is announced. Other controls then re-check against a clean state.
            self.ClearIfExistBoundariesError();

            // The message names which bound moved and its new value. Listeners need both to know
            // what to compare it with.
            self.messages.To.ParameterSettingsControls.SpeedUserBoundariesChanged(SpeedUserBoundary.SpeedUserMin, self.SpeedUserMin);
        }

        private static void SpeedUserMaxChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Same steps as SpeedUserMinChanged but for the upper bound. For example, with min
            // 2000 and max 1800 both fields carry the boundary error, and raising max to 2100
            // clears it on min as well.
            var self = (ParameterOperatingLimitsControl) d;

            self.ClearIfExistBoundariesError();

            self.messages.To.ParameterSettingsControls.SpeedUserBoundariesChanged(SpeedUserBoundary.SpeedUserMax, self.SpeedUserMax);
        }
        private void MessageHandler(MessageToParameterSettingsControls message)
        {
            // Lower ramp limits applied after the switch: 1 for devices whose model number is 300
            // or more, 30 for all others.
            var MinRampSetting = 1;
            var MinmalRampSetting = 30;
            switch (message.Mode)
            {
                case MessageParametersMode.SetModelWithControlValues:
                    SetModelWithControlValues((IOperatingLimits)message.Model);
                    break;
               
                case MessageParametersMode.UpdateData:
                    {
                        // GEN4 layout only when the CIM hardware ID is 1 and Compatibility accepts
                        // the device's CIM firmware major, minor and build against the Gen41
                        // version held in Globals. This branch reads message.ModBus without a null
                        // check, so UpdateData messages must carry it.
                        if (message.ModBus.HardwareIDCIM == Globals.GEN4CIMHardwareID &&
                            Compatibility.CheckCIMCompatibility(
                            message.ModBus.DeviceFWVersionCimMajor,
                            message.ModBus.DeviceFWVersionCimMinor,
                            Globals.Gen41CIMMajor,
                            Globals.Gen41CIMMinor,
                            message.ModBus.DeviceFWVersionCimBuild))
                        {
                            // The flag is set before the fields are switched and the data is
                            // mapped. A Validate arriving later then checks the same layout the
                            // user is seeing.
                            GEN4SkipSpeedChange = true;
                            HideGEN2SkipSpeeds();
                            ShowGEN4SkipSpeeds();
                            ShowLoadInertia();
                        }
                        else
                        {
                            GEN4SkipSpeedChange = false;
                            HideGEN4SkipSpeeds();
                            ShowGEN2SkipSpeeds();
                            HideLoadInertia();
                        }
                        // Runs after the layout switch, so the model values land in fields that
                        // are already shown or collapsed.
                        UpdateData((IOperatingLimits)message.Model, (ITerminalSettingsAdditional)message.AdditionalModel);
                        break;
                       
                    }
                    
                    
                case MessageParametersMode.Reset:
                    Reset();
                    break;
                case MessageParametersMode.SetDefaults:
                    SetDefaults();
                    break;

                case MessageParametersMode.Validate:
                    List<string> invalidFields;
                    // Uses the layout chosen by the last UpdateData. Each validator returns a list
                    // of messages for the fields that fail, and an empty list means valid.
                    if (GEN4SkipSpeedChange)
                    {
                        invalidFields = InvalidFieldsOperatingLimitsGEN4();
                    }
                    else
                    {
                        invalidFields = InvalidFieldsOperatingLimits();
                    }
                    var isValid = invalidFields.Count == 0;

                    // All failures are shown in one dialog, one per line below the heading. Two
                    // failing fields give the three heading lines plus two message lines.
                    if (!isValid)
                        MotorControlDialog.Show($"Operating Limits Settings\nValidation Error:\n{string.Join("\n", invalidFields)}", true);

                    // The result goes back to the sender through the message object, so whoever
                    // sent Validate can read it after the synchronous send returns.
                    message.SetValidState(isValid);
                    break;
                case MessageParametersMode.Revalidate:
                    Revalidate();
                    break;
                default:
                    // Unknown modes throw here, before the ramp step below, so no ramp limits
                    // change for them.
                    throw new ArgumentOutOfRangeException(nameof(message.Mode));
            }

            // Applies to any handled mode whose message carries ModBus data. It runs after
            // UpdateData has already mapped values, so only the minimums change, not the current
            // ramps. For example, model number 250 gives both minimums 30.
            if (!(message.ModBus is null))
            {
                if (message.ModBus.DeviceModelNumber >= 300)
                {
                    AccelerationRampMin = MinRampSetting;
                    DecelerationRampMin = MinRampSetting;
                }
                else
                {
                    AccelerationRampMin = MinmalRampSetting;
                    DecelerationRampMin = MinmalRampSetting;
                }
            }
        }

        /// <summary>
        /// Plain parameterless delegate so the lambdas below can be handed to Dispatcher.Invoke.
        /// </summary>
        private delegate void UIDelegate();

        public void HideLoadInertia()
        {
            // Dispatcher.Invoke runs the change on the control's UI thread and blocks until it is
            // done, whatever thread delivered the message.
            Dispatcher.Invoke(new UIDelegate(() =>
            {
                // Collapsed rather than Hidden: the grid rows are Auto height, so a collapsed row
                // takes no space and the remaining fields close up.
                LoadInertiaLabel.Visibility = Visibility.Collapsed;
                LoadInertiaBox.Visibility = Visibility.Collapsed;
            }));
        }
        public void ShowLoadInertia()
        {
            Dispatcher.Invoke(new UIDelegate(() =>
            {
                LoadInertiaLabel.Visibility = Visibility.Visible;
                LoadInertiaBox.Visibility = Visibility.Visible;
            }));
        }
        /// <summary>
        /// The GEN2 layout is three single skip speeds plus one shared bandwidth. UpdateData hides
        /// these when it shows the GEN4 min/max bands.
        /// </summary>
        public void HideGEN2SkipSpeeds()
        {
            Dispatcher.Invoke(new UIDelegate(() =>
            {
                SkipSpeed1Label.Visibility = Visibility.Collapsed;
                SkipSpeed1Box.Visibility = Visibility.Collapsed;


                SkipSpeed2Label.Visibility = Visibility.Collapsed;
                SkipSpeed2Box.Visibility = Visibility.Collapsed;


                SkipSpeed3Label.Visibility = Visibility.Collapsed;
                SkipSpeed3Box.Visibility = Visibility.Collapsed;


                SkipSpeedBandwidthLabel.Visibility = Visibility.Collapsed;
                SkipSpeedBandwidthBox.Visibility = Visibility.Collapsed;
            }));
        }
        public void ShowGEN2SkipSpeeds()
        {
            Dispatcher.Invoke(new UIDelegate(() =>
            {
                SkipSpeed1Label.Visibility = Visibility.Visible;
                SkipSpeed1Box.Visibility = Visibility.Visible;


                SkipSpeed2Label.Visibility = Visibility.Visible;
                SkipSpeed2Box.Visibility = Visibility.Visible;


                SkipSpeed3Label.Visibility = Visibility.Visible;
                SkipSpeed3Box.Visibility = Visibility.Visible;


                SkipSpeedBandwidthLabel.Visibility = Visibility.Visible;
                SkipSpeedBandwidthBox.Visibility = Visibility.Visible;
            }));
        }

        /// <summary>
        /// The GEN4 layout is two skip bands, each with its own minimum and maximum. Exactly one of
        /// the two skip-speed layouts is visible after each UpdateData.
        /// </summary>
        public void HideGEN4SkipSpeeds()
        {
            Dispatcher.Invoke(new UIDelegate(() =>
            {
                SkipSpeed1MinLabel.Visibility = Visibility.Collapsed;
                SkipSpeed1MinBox.Visibility = Visibility.Collapsed;


                SkipSpeed1MaxLabel.Visibility = Visibility.Collapsed;
                SkipSpeed1MaxBox.Visibility = Visibility.Collapsed;


                SkipSpeed2MinLabel.Visibility = Visibility.Collapsed;
                SkipSpeed2MinBox.Visibility = Visibility.Collapsed;


                SkipSpeed2MaxLabel.Visibility = Visibility.Collapsed;
                SkipSpeed2MaxBox.Visibility = Visibility.Collapsed;

            }));
        }

        public void ShowGEN4SkipSpeeds()
        {
            Dispatcher.Invoke(new UIDelegate(() =>
            {
                SkipSpeed1MinLabel.Visibility = Visibility.Visible;
                SkipSpeed1MinBox.Visibility = Visibility.Visible;


                SkipSpeed1MaxLabel.Visibility = Visibility.Visible;
                SkipSpeed1MaxBox.Visibility = Visibility.Visible;


                SkipSpeed2MinLabel.Visibility = Visibility.Visible;
                SkipSpeed2MinBox.Visibility = Visibility.Visible;


                SkipSpeed2MaxLabel.Visibility = Visibility.Visible;
                SkipSpeed2MaxBox.Visibility = Visibility.Visible;
            }));
        }


        private void SetDefaults()
        {
        }

        /// <summary>
        /// AgileMapper reads the control as an IOperatingLimits, so only interface members are
        /// copied. It then overwrites the matching members of the existing model instance.
        /// </summary>
        private void SetModelWithControlValues(IOperatingLimits model)
        {
            Mapper.Map<IOperatingLimits>(this).Over(model);
        }

        private void UpdateData(IOperatingLimits model, ITerminalSettingsAdditional additional)
        {
            // The reverse copy: model values are written into the control's properties, which
            // fires their change callbacks. These broadcast new speed bounds and the direction.
            Mapper.Map(model).Over<IOperatingLimits>(this);

            // Both speed fields get the same motor-type range from the additional settings. The
            // additional argument must therefore not be null.
            SpeedUserMinAbsoluteMin = additional.LimitsSpeedMotorTypeMin;
            SpeedUserMinAbsoluteMax = additional.LimitsSpeedMotorTypeMax;

            SpeedUserMaxAbsoluteMin = additional.LimitsSpeedMotorTypeMin;
            SpeedUserMaxAbsoluteMax = additional.LimitsSpeedMotorTypeMax;
        }

        private void ClearIfExistBoundariesError()
        {
            // Only this exact text is treated as the pair's boundary error. Other errors on either
            // field are left in place.
            if (speedUserMin.LastError == "Invalid Speed User boundaries." ||
                speedUserMax.LastError == "Invalid Speed User boundaries.")
            {
                // Both fields are cleared together, because the error is raised for the pair
                // rather than for one field.
                speedUserMin.ClearErrorsAndNotify("Value");
                speedUserMax.ClearErrorsAndNotify("Value");
            }
        }


    }

}

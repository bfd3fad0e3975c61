/*
 * Keeps the terminal-settings panel in step with the drive through MVVM Light messages. One
 * handler copies the panel's values into a model, loads values and speed limits from a model,
 * picks function lists for the hardware generation, and checks entries before they are used. A
 * second handler applies a new user speed limit to all five speed fields at once. The firmware
 * version cached on each WriteComplete message later decides whether validation forces the
 * override speed to its minimum, and each message's version decides whether the override row is
 * shown. In customer mode the AO1 and DO indices are shifted so that the short lists line up with
 * the full ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AgileObjects.AgileMapper;
using GalaSoft.MvvmLight.Messaging;
using MotorControl.Core.Compatibility;
using MotorControl.Core.Enums;
using MotorControl.Core.Globals;
using MotorControl.Core.Interfaces.ParameterSettings;
using MotorControl.Core.MvvmMessages.ParameterSettings;
using Globals = MotorControl.Core.Globals.Globals;

namespace MotorControl.Commons.Views.Tabs.ParameterSettings
{
    public partial class ParameterTerminalSettingsControl : ParameterSettings, ITerminalSettings
    {
        /// <summary>
        /// Wraps the UI work handed to Dispatcher.Invoke. Invoke runs it synchronously on the
        /// control's own thread, so callers on other threads can touch controls and dependency
        /// properties.
        /// </summary>
        private delegate void UIDelegate();

        /// <summary>
        /// CIM firmware major, minor and build, cached on each WriteComplete message. SetValidState
        /// later checks them against the Gen41 version without needing the device. They stay 0
        /// until the first WriteComplete arrives.
        /// </summary>
        public int CurrentFwCimMajor;
        public int CurrentFwCimMinor;
        public int CurrentFwCimBuild;

        public ParameterTerminalSettingsControl()
        {
            InitializeComponent();
            // Both registrations use this control as the recipient, so every instance receives
            // every broadcast of these two message types.
            Messenger.Default.Register<MessageToParameterSettingsControls>(this,MessageHandler,false);
            Messenger.Default.Register<MessageToParameterSettingsControls_SpeedUserBoundariesChanged>(this,SpeedUserBoundariesChanged,false);
            
            // The AO1 list is chosen once per instance. The index scaling by 4 (on load and in
            // SetModelWithControlValues) assumes that the short external list is shown whenever
            // Internal_Use is false.
            if (Globals.Internal_Use)
            {
                Dispatcher.Invoke(new UIDelegate(delegate
                {
                    AO1Functions = AO1Functions_Internal;
                }));
            }
            else
            {
                Dispatcher.Invoke(new UIDelegate(delegate
                {
                    AO1Functions = AO1Functions_External;
                }));
            }
        }

        /// <summary>
        /// Dispatches on message.Mode. Get pushes the panel's values into message.Model.
        /// WriteComplete loads the model and chooses lists and visibility. SetValidState checks
        /// entries and reports the result through message.SetValidState. After any mode that
        /// carries ModBus data, the override speed row is shown or hidden for that device's
        /// firmware.
        /// </summary>
        private void MessageHandler(MessageToParameterSettingsControls message)
        {
            switch (message.Mode)
            {
                case MessageParametersMode.Get:
                    // Copies this control's ITerminalSettings values over the caller's model, so
                    // the model holds what the user entered.
                    SetModelWithControlValues((ITerminalSettings)message.Model);
                    break;
                case MessageParametersMode.WriteComplete:
                    // The firmware version is cached before anything else so that the later
                    // SetValidState check uses the version of the drive that was last loaded.
                    CurrentFwCimMajor = message.ModBus.DeviceFWVersionCimMajor;
                    CurrentFwCimMinor = message.ModBus.DeviceFWVersionCimMinor;
                    CurrentFwCimBuild = message.ModBus.DeviceFWVersionCimBuild;

                    Dispatcher.Invoke(new UIDelegate(delegate
                        {
                            // A hardware id of 1 selects the GEN4 lists. Any other value falls
                            // back to the three-item GEN2 lists. These combo boxes get their
                            // ItemsSource here rather than through a binding.
                            if (message.ModBus.HardwareIDCIM == Globals.GEN4CIMHardwareID)
                            {
                                AI1Function.ItemsSource = AI1GEN4Functions;

                                // Internal use shows all six GEN4 digital output functions.
                                // Customers get four, with "Speed Override" moved from index 4 to
                                // index 3.
                                if (Globals.Internal_Use)
                                {
                                    DO1Function.ItemsSource = DO1GEN4Functions;
                                    DO2Function.ItemsSource = DO2GEN4Functions;
                                }
                                else
                                {
                                    DO1Function.ItemsSource = DO1GEN4CustomerFunctions;
                                    DO2Function.ItemsSource = DO2GEN4CustomerFunctions;
                                }
                            }
                            else
                            {
                                AI1Function.ItemsSource = AI1GEN2Functions;
                                DO1Function.ItemsSource = DO1GEN2Functions;
                                DO2Function.ItemsSource = DO2GEN2Functions;
                            }
                        })
                    );

                    var loaded = (ITerminalSettings)message.Model;
                    if (!Globals.Internal_Use)
                    {
                        // Integer division maps the full-list index 4 ("10V (for Potentiometer)"
                        // in AO1Functions_Internal) to 1, the same entry in the two-item external
                        // list. It also maps 0 ("Speed") to 0. Indices 1 to 3 would also fall to
                        // 0, and 5 would become 1.
                        loaded.SelectedIndexAO1Function /= 4;

                        // The full-list "Speed Override" (4) is index 3 in the customer DO lists.
                        if (loaded.SelectedIndexDO1Function == 4)
                        {
                            loaded.SelectedIndexDO1Function = 3;
                        }
                        if (loaded.SelectedIndexDO2Function == 4)
                        {
                            loaded.SelectedIndexDO2Function = 3;
                        }
                    }

                    // Copies the model's values onto this control, then sets the five speed ranges
                    // and defaults from the additional model.
                    UpdateData(loaded, (ITerminalSettingsAdditional)message.AdditionalModel);

                    // The AI1 stop min and max settings are shown only when the cached CIM
                    // firmware passes the Gen41 compatibility check.
                    if (Compatibility.CheckCIMCompatibility(CurrentFwCimMajor, CurrentFwCimMinor, Globals.Gen41CIMMajor, Globals.Gen41CIMMinor, CurrentFwCimBuild))
                    {
                        ShowAnalogStopParams();
                    }
                    else
                    {
                        HideAnalogStopParams();
                    }
                    break;
                case MessageParametersMode.Reset:
                    Reset();
                    break;
                case MessageParametersMode.SetDefaults:
                    SetDefaults();
                    break;
                case MessageParametersMode.SetValidState:
                    // With firmware older than the Gen41 check the override row is hidden, so its
                    // value is forced to the minimum. The cast to int truncates, so 300.7 becomes
                    // 300.
                    if (!Compatibility.CheckCIMCompatibility(CurrentFwCimMajor, CurrentFwCimMinor, Globals.Gen41CIMMajor, Globals.Gen41CIMMinor, CurrentFwCimBuild))
                    {
                        OverrideSpeed = (decimal)(int)OverrideSpeedMin;
                    }

                    // Each entry is a message that includes the label text of the failing field.
                    // The loop below finds the speed fields by substring.
                    List<string> invalidFields = InvalidFields();
                    bool valid = invalidFields.Count == 0;
                    bool overrideSpeedIssue = false;

                    if (!valid)
                    {
                        Popups.MotorControlDialog.Show("Terminal Settings\nValidation Error:\n" + string.Join("\n", invalidFields.ToArray()));
                        // Slots 0 to 3 flag Constant Speeds 1 to 4, and slot 4 flags the Override
                        // Speed. A field matching several substrings sets several flags.
                        bool[] invalidSpeeds = new bool[5];

                        foreach (string field in invalidFields)
                        {
                            if (field.Contains("Constant Speed 1"))
                            {
                                invalidSpeeds[0] = true;
                            }
                            if (field.Contains("Constant Speed 2"))
                            {
                                invalidSpeeds[1] = true;
                            }
                            if (field.Contains("Constant Speed 3"))
                            {
                                invalidSpeeds[2] = true;
                            }
                            if (field.Contains("Constant Speed 4"))
                            {
                                invalidSpeeds[3] = true;
                            }
                            if (field.Contains("Override Speed"))
                            {
                                invalidSpeeds[4] = true;
                            }
                        }

                        if (invalidSpeeds.Any(val => val))
                        {
                            // Builds the offer from the flags. With speeds 1 and 3 flagged and a
                            // minimum of 300, the text reads "Would You like to set Constant
                            // Speed(s) 1 3 to 300RPM?" followed by a newline.
                            string setSpeedStr = "Would You like to set Constant Speed(s) ";
                            if (invalidSpeeds[0])
                            {
                                setSpeedStr += "1 ";
                            }
                            if (invalidSpeeds[1])
                            {
                                setSpeedStr += "2 ";
                            }
                            if (invalidSpeeds[2])
                            {
                                setSpeedStr += "3 ";
                            }
                            if (invalidSpeeds[3])
                            {
                                setSpeedStr += "4 ";
                            }
                            if (invalidSpeeds[4])
                            {
                                setSpeedStr += "\nWould You like to set Override Speed";
                            }
                            // ConstantSpeed1Min stands for every speed's minimum. UpdateData and
                            // SpeedUserBoundariesChanged always give all five minimums the same
                            // value.
                            setSpeedStr += "to " + ConstantSpeed1Min + "RPM?\n";
                            // The second argument to Show gives a yes/no answer. A true answer
                            // means the user accepted the change.
                            overrideSpeedIssue = Popups.MotorControlDialog.Show(setSpeedStr, false);
                        }

                        // Only the fields flagged above are rewritten, each to the shared minimum
                        // truncated to an integer. The page is then checked again, so other,
                        // non-speed fields listed as invalid still stop the write.
                        if (overrideSpeedIssue)
                        {
                            if (invalidSpeeds[0])
                            {
                                ConstantSpeed1 = (decimal)(int)ConstantSpeed1Min;
                            }
                            if (invalidSpeeds[1])
                            {
                                ConstantSpeed2 = (decimal)(int)ConstantSpeed1Min;
                            }
                            if (invalidSpeeds[2])
                            {
                                ConstantSpeed3 = (decimal)(int)ConstantSpeed1Min;
                            }
                            if (invalidSpeeds[3])
                            {
                                ConstantSpeed4 = (decimal)(int)ConstantSpeed1Min;
                            }
                            if (invalidSpeeds[4])
                            {
                                OverrideSpeed = (decimal)(int)ConstantSpeed1Min;
                            }

                            valid = InvalidFields().Count == 0;
                        }
                    }

                    // Reports the result back through the message, so the sender can stop or go on
                    // with the write.
                    message.SetValidState(valid);
                    break;
                case MessageParametersMode.Revalidate:
                    Revalidate();
                    break;
                default:
                    // Any mode not handled above throws, so a newly added mode fails loudly
                    // instead of being ignored.
                    throw new ArgumentOutOfRangeException(nameof(message.Model));
            }

            // Runs after every mode whose message carries ModBus data. The check uses this
            // message's firmware version, not the cached one. The current visibility is tested
            // first so that the row is only switched when its state actually changes.
            if (message.ModBus != null)
            {
                if (Compatibility.CheckCIMCompatibility(message.ModBus.DeviceFWVersionCimMajor, message.ModBus.DeviceFWVersionCimMinor, Globals.Gen41CIMMajor, Globals.Gen41CIMMinor, message.ModBus.DeviceFWVersionCimBuild))
                {
                    if (overrideSpeed.Visibility == System.Windows.Visibility.Collapsed)
                    {
                        ShowOverrideSpeed();
                    }
                }
                else
                {
                    if (overrideSpeed.Visibility == System.Windows.Visibility.Visible)
                    {
                        HideOverrideSpeed();
                    }
                }
            }
        }

        /// <summary>
        /// Collapses the AI1 stop labels and fields. Their rows are Auto-sized, so collapsed
        /// contents leave those rows with no height.
        /// </summary>
        public void HideAnalogStopParams()
        {
            Dispatcher.Invoke(new UIDelegate(delegate
                {
                    aI1StopMinSettingLabel.Visibility = System.Windows.Visibility.Collapsed;
                    aI1StopMinSetting.Visibility = System.Windows.Visibility.Collapsed;
                    aI1StopMaxSettingLabel.Visibility = System.Windows.Visibility.Collapsed;
                    aI1StopMaxSetting.Visibility = System.Windows.Visibility.Collapsed;
                })
            );
        }

        public void ShowAnalogStopParams()
        {
            Dispatcher.Invoke(new UIDelegate(delegate
                {
                    aI1StopMinSettingLabel.Visibility = System.Windows.Visibility.Visible;
                    aI1StopMinSetting.Visibility = System.Windows.Visibility.Visible;
                    aI1StopMaxSettingLabel.Visibility = System.Windows.Visibility.Visible;
                    aI1StopMaxSetting.Visibility = System.Windows.Visibility.Visible;
                })
            );
        }

        /// <summary>
        /// Sets the row height to 0 as well as collapsing the field and label. Show and hide are
        /// decided by testing the field's own Visibility.
        /// </summary>
        public void HideOverrideSpeed()
        {
            Dispatcher.Invoke(new UIDelegate(delegate
                {
                    overrideSpeedRow.Height = new System.Windows.GridLength(0);
                    overrideSpeed.Visibility = System.Windows.Visibility.Collapsed;
                    overrideSpeedLabel.Visibility = System.Windows.Visibility.Collapsed;
                })
            );
        }

        /// <summary>
        /// Restores the row as one star rather than the Auto height declared in XAML, so the last
        /// row takes any spare height in the grid.
        /// </summary>
        public void ShowOverrideSpeed()
        {
            Dispatcher.Invoke(new UIDelegate(delegate
                {
                    overrideSpeedRow.Height = new System.Windows.GridLength(1, System.Windows.GridUnitType.Star);
                    overrideSpeed.Visibility = System.Windows.Visibility.Visible;
                    overrideSpeedLabel.Visibility = System.Windows.Visibility.Visible;
                })
            );
        }

        /// <summary>
        /// Applies one boundary to all four constant speeds and the override speed together. This
        /// keeps the five minimums, and the five maximums, equal, which the SetValidState fix
        /// depends on. The default values are not changed here.
        /// </summary>
        private void SpeedUserBoundariesChanged(MessageToParameterSettingsControls_SpeedUserBoundariesChanged message)
        {
            if (message.Boundary == SpeedUserBoundary.Min)
            {
                ConstantSpeed1Min = message.Value;
                ConstantSpeed2Min = message.Value;
                ConstantSpeed3Min = message.Value;
                ConstantSpeed4Min = message.Value;
                OverrideSpeedMin = message.Value;
            }
            else
            {
                ConstantSpeed1Max = message.Value;
                ConstantSpeed2Max = message.Value;
                ConstantSpeed3Max = message.Value;
                ConstantSpeed4Max = message.Value;
                OverrideSpeedMax = message.Value;
            }
        }

        private void SetDefaults()
        {
            ConstantSpeed1 = ConstantSpeed1Default;
            ConstantSpeed2 = ConstantSpeed2Default;
            ConstantSpeed3 = ConstantSpeed3Default;
            ConstantSpeed4 = ConstantSpeed4Default;
            OverrideSpeed = OverrideSpeedDefault;
        }

        /// <summary>
        /// AgileMapper maps only the ITerminalSettings members of this control over the existing
        /// model, overwriting values on that same object. In customer mode the model gets the
        /// full-list indices, as the drive and a saved settings file hold them.
        /// </summary>
        private void SetModelWithControlValues(ITerminalSettings model)
        {
            Mapper.Map<ITerminalSettings>(this).Over<ITerminalSettings>(model);
            if (!Globals.Internal_Use)
            {
                // Reverses the scaling done on load, so the value handed on is a full-list
                // index. The external index 1 becomes 4 and 0 stays 0.
                model.SelectedIndexAO1Function *= 4;

                // The customer DO lists hold "Speed Override" at index 3, while the full
                // GEN4 lists hold it at index 4. This turns the shown index back into the
                // full-list index. Other indices are the same in both lists.
                if (model.SelectedIndexDO1Function == 3)
                {
                    model.SelectedIndexDO1Function = 4;
                }
                if (model.SelectedIndexDO2Function == 3)
                {
                    model.SelectedIndexDO2Function = 4;
                }
            }
        }

        /// <summary>
        /// Reverse of SetModelWithControlValues: the model's ITerminalSettings values overwrite
        /// this control's properties. Then every speed field gets the same user range from the
        /// additional model.
        /// </summary>
        private void UpdateData(ITerminalSettings model, ITerminalSettingsAdditional additionalModel)
        {
            Mapper.Map<ITerminalSettings>(model).Over<ITerminalSettings>(this);

            ConstantSpeed1Min = (decimal)additionalModel.SpeedUserMin;
            ConstantSpeed1Max = (decimal)additionalModel.SpeedUserMax;
            ConstantSpeed2Min = (decimal)additionalModel.SpeedUserMin;
            ConstantSpeed2Max = (decimal)additionalModel.SpeedUserMax;
            ConstantSpeed3Min = (decimal)additionalModel.SpeedUserMin;
            ConstantSpeed3Max = (decimal)additionalModel.SpeedUserMax;
            ConstantSpeed4Min = (decimal)additionalModel.SpeedUserMin;
            ConstantSpeed4Max = (decimal)additionalModel.SpeedUserMax;
            OverrideSpeedMin = (decimal)additionalModel.SpeedUserMin;
            OverrideSpeedMax = (decimal)additionalModel.SpeedUserMax;

            // Every speed default equals the user minimum. With SpeedUserMin 300, all five
            // defaults become 300.
            ConstantSpeed1Default = (decimal)additionalModel.SpeedUserMin;
            ConstantSpeed2Default = (decimal)additionalModel.SpeedUserMin;
            ConstantSpeed3Default = (decimal)additionalModel.SpeedUserMin;
            ConstantSpeed4Default = (decimal)additionalModel.SpeedUserMin;
            OverrideSpeedDefault = (decimal)additionalModel.SpeedUserMin;
        }

        #region Controls

        /// <summary>
        /// The selected-index properties are bound two-way by the combo boxes in XAML. Registered
        /// without metadata, each defaults to 0, the first list entry.
        /// </summary>
        private static readonly System.Windows.DependencyProperty SelectedIndexAI1FunctionProperty = System.Windows.DependencyProperty.Register(
            "SelectedIndexAI1Function",
            typeof(int),
            typeof(ParameterTerminalSettingsControl)
        );

        public int SelectedIndexAI1Function
        {
            get => (int)GetValue(SelectedIndexAI1FunctionProperty);
            set => SetValue(SelectedIndexAI1FunctionProperty, value);
        }

        private static readonly System.Windows.DependencyProperty SelectedIndexAI1TypeProperty = System.Windows.DependencyProperty.Register(
            "SelectedIndexAI1Type",
            typeof(int),
            typeof(ParameterTerminalSettingsControl)
        );

        public int SelectedIndexAI1Type
        {
            get => (int)GetValue(SelectedIndexAI1TypeProperty);
            set => SetValue(SelectedIndexAI1TypeProperty, value);
        }

        private static readonly System.Windows.DependencyProperty SelectedIndexAO1FunctionProperty = System.Windows.DependencyProperty.Register(
            "SelectedIndexAO1Function",
            typeof(int),
            typeof(ParameterTerminalSettingsControl)
        );

        /// <summary>
        /// Holds the index into whichever AO1 list is shown. In customer mode it holds the shown
        /// index between loading and validation, and it holds a full-list index after validation.
        /// </summary>
        public int SelectedIndexAO1Function
        {
            get => (int)GetValue(SelectedIndexAO1FunctionProperty);
            set => SetValue(SelectedIndexAO1FunctionProperty, value);
        }

        private static readonly System.Windows.DependencyProperty SelectedIndexAO1TypeProperty = System.Windows.DependencyProperty.Register(
            "SelectedIndexAO1Type",
            typeof(int),
            typeof(ParameterTerminalSettingsControl)
        );

        public int SelectedIndexAO1Type
        {
            get => (int)GetValue(SelectedIndexAO1TypeProperty);
            set => SetValue(SelectedIndexAO1TypeProperty, value);
        }

        private static readonly System.Windows.DependencyProperty SelectedIndexDO1FunctionProperty = System.Windows.DependencyProperty.Register(
            "SelectedIndexDO1Function",
            typeof(int),
            typeof(ParameterTerminalSettingsControl)
        );

        public int SelectedIndexDO1Function
        {
            get => (int)GetValue(SelectedIndexDO1FunctionProperty);
            set => SetValue(SelectedIndexDO1FunctionProperty, value);
        }

        private static readonly System.Windows.DependencyProperty SelectedIndexDO2FunctionProperty = System.Windows.DependencyProperty.Register(
            "SelectedIndexDO2Function",
            typeof(int),
            typeof(ParameterTerminalSettingsControl)
        );

        public int SelectedIndexDO2Function
        {
            get => (int)GetValue(SelectedIndexDO2FunctionProperty);
            set => SetValue(SelectedIndexDO2FunctionProperty, value);
        }

        /// <summary>
        /// The AI1 settings are plain decimals with no range set in the XAML. They default to 0.
        /// </summary>
        private static readonly System.Windows.DependencyProperty AI1MinSettingProperty = System.Windows.DependencyProperty.Register(
            "AI1MinSetting",
            typeof(decimal),
            typeof(ParameterTerminalSettingsControl)
        );

        public decimal AI1MinSetting
        {
            get => (decimal)GetValue(AI1MinSettingProperty);
            set => SetValue(AI1MinSettingProperty, value);
        }

        private static readonly System.Windows.DependencyProperty AI1MaxSettingProperty = System.Windows.DependencyProperty.Register(
            "AI1MaxSetting",
            typeof(decimal),
            typeof(ParameterTerminalSettingsControl)
        );

        public decimal AI1MaxSetting
        {
            get => (decimal)GetValue(AI1MaxSettingProperty);
            set => SetValue(AI1MaxSettingProperty, value);
        }

        /// <summary>
        /// Bound to the fields that appear only for firmware passing the Gen41 check. The value is
        /// kept and mapped even while the field is hidden.
        /// </summary>
        public static readonly System.Windows.DependencyProperty AI1StopMinSettingProperty = System.Windows.DependencyProperty.Register(
            "AI1StopMinSetting",
            typeof(decimal),
            typeof(ParameterTerminalSettingsControl)
        );

        public decimal AI1StopMinSetting
        {
            get => (decimal)GetValue(AI1StopMinSettingProperty);
            set => SetValue(AI1StopMinSettingProperty, value);
        }

        public static readonly System.Windows.DependencyProperty AI1StopMaxSettingProperty = System.Windows.DependencyProperty.Register(
            "AI1StopMaxSetting",
            typeof(decimal),
            typeof(ParameterTerminalSettingsControl)
        );

        public decimal AI1StopMaxSetting
        {
            get => (decimal)GetValue(AI1StopMaxSettingProperty);
            set => SetValue(AI1StopMaxSettingProperty, value);
        }

        /// <summary>
        /// The speed values default to 0. The Numeric control is limited by the matching Min and
        /// Max properties.
        /// </summary>
        private static readonly System.Windows.DependencyProperty ConstantSpeed1Property = System.Windows.DependencyProperty.Register(
            "ConstantSpeed1",
            typeof(decimal),
            typeof(ParameterTerminalSettingsControl)
        );

        public decimal ConstantSpeed1
        {
            get => (decimal)GetValue(ConstantSpeed1Property);
            set => SetValue(ConstantSpeed1Property, value);
        }

        /// <summary>
        /// Each speed maximum starts at 1800 until UpdateData or a boundary message sets it. The
        /// boxed decimal default fits the decimal? type.
        /// </summary>
        private static readonly System.Windows.DependencyProperty ConstantSpeed1MaxProperty = System.Windows.DependencyProperty.Register(
            "ConstantSpeed1Max",
            typeof(decimal?),
            typeof(ParameterTerminalSettingsControl),
            new System.Windows.PropertyMetadata((decimal)1800)
        );

        public decimal? ConstantSpeed1Max
        {
            get => (decimal?)GetValue(ConstantSpeed1MaxProperty);
            set => SetValue(ConstantSpeed1MaxProperty, value);
        }

        /// <summary>
        /// Each speed minimum has no default metadata, so it is null until UpdateData or a Min
        /// boundary message sets it.
        /// </summary>
        private static readonly System.Windows.DependencyProperty ConstantSpeed1MinProperty = System.Windows.DependencyProperty.Register(
            "ConstantSpeed1Min",
            typeof(decimal?),
            typeof(ParameterTerminalSettingsControl)
        );

        public decimal? ConstantSpeed1Min
        {
            get => (decimal?)GetValue(ConstantSpeed1MinProperty);
            set => SetValue(ConstantSpeed1MinProperty, value);
        }


        private static readonly System.Windows.DependencyProperty ConstantSpeed2Property = System.Windows.DependencyProperty.Register(
            "ConstantSpeed2",
            typeof(decimal),
            typeof(ParameterTerminalSettingsControl)
        );

        public decimal ConstantSpeed2
        {
            get => (decimal)GetValue(ConstantSpeed2Property);
            set => SetValue(ConstantSpeed2Property, value);
        }

        private static readonly System.Windows.DependencyProperty ConstantSpeed2MaxProperty = System.Windows.DependencyProperty.Register(
            "ConstantSpeed2Max",
            typeof(decimal?),
            typeof(ParameterTerminalSettingsControl),
            new System.Windows.PropertyMetadata((decimal)1800)
        );

        public decimal? ConstantSpeed2Max
        {
            get => (decimal?)GetValue(ConstantSpeed2MaxProperty);
            set => SetValue(ConstantSpeed2MaxProperty, value);
        }

        private static readonly System.Windows.DependencyProperty ConstantSpeed2MinProperty = System.Windows.DependencyProperty.Register(
            "ConstantSpeed2Min",
            typeof(decimal?),
            typeof(ParameterTerminalSettingsControl)
        );

        public decimal? ConstantSpeed2Min
        {
            get => (decimal?)GetValue(ConstantSpeed2MinProperty);
            set => SetValue(ConstantSpeed2MinProperty, value);
        }

        private static readonly System.Windows.DependencyProperty ConstantSpeed3Property = System.Windows.DependencyProperty.Register(
            "ConstantSpeed3",
            typeof(decimal),
            typeof(ParameterTerminalSettingsControl)
        );

        public decimal ConstantSpeed3
        {
            get => (decimal)GetValue(ConstantSpeed3Property);
            set => SetValue(ConstantSpeed3Property, value);
        }

        private static readonly System.Windows.DependencyProperty ConstantSpeed3MaxProperty = System.Windows.DependencyProperty.Register(
            "ConstantSpeed3Max",
            typeof(decimal?),
            typeof(ParameterTerminalSettingsControl),
            new System.Windows.PropertyMetadata((decimal)1800)
        );

        public decimal? ConstantSpeed3Max
        {
            get => (decimal?)GetValue(ConstantSpeed3MaxProperty);
            set => SetValue(ConstantSpeed3MaxProperty, value);
        }

        private static readonly System.Windows.DependencyProperty ConstantSpeed3MinProperty = System.Windows.DependencyProperty.Register(
            "ConstantSpeed3Min",
            typeof(decimal?),
            typeof(ParameterTerminalSettingsControl)
        );

        public decimal? ConstantSpeed3Min
        {
            get => (decimal?)GetValue(ConstantSpeed3MinProperty);
            set => SetValue(ConstantSpeed3MinProperty, value);
        }

        private static readonly System.Windows.DependencyProperty ConstantSpeed4Property = System.Windows.DependencyProperty.Register(
            "ConstantSpeed4",
            typeof(decimal),
            typeof(ParameterTerminalSettingsControl)
        );

        public decimal ConstantSpeed4
        {
            get => (decimal)GetValue(ConstantSpeed4Property);
            set => SetValue(ConstantSpeed4Property, value);
        }

        private static readonly System.Windows.DependencyProperty ConstantSpeed4MaxProperty = System.Windows.DependencyProperty.Register(
            "ConstantSpeed4Max",
            typeof(decimal?),
            typeof(ParameterTerminalSettingsControl),
            new System.Windows.PropertyMetadata((decimal)1800)
        );

        public decimal? ConstantSpeed4Max
        {
            get => (decimal?)GetValue(ConstantSpeed4MaxProperty);
            set => SetValue(ConstantSpeed4MaxProperty, value);
        }

        private static readonly System.Windows.DependencyProperty ConstantSpeed4MinProperty = System.Windows.DependencyProperty.Register(
            "ConstantSpeed4Min",
            typeof(decimal?),
            typeof(ParameterTerminalSettingsControl)
        );

        public decimal? ConstantSpeed4Min
        {
            get => (decimal?)GetValue(ConstantSpeed4MinProperty);
            set => SetValue(ConstantSpeed4MinProperty, value);
        }

        private static readonly System.Windows.DependencyProperty OverrideSpeedProperty = System.Windows.DependencyProperty.Register(
            "OverrideSpeed",
            typeof(decimal),
            typeof(ParameterTerminalSettingsControl)
        );

        public decimal OverrideSpeed
        {
            get => (decimal)GetValue(OverrideSpeedProperty);
            set => SetValue(OverrideSpeedProperty, value);
        }

        private static readonly System.Windows.DependencyProperty OverrideSpeedMaxProperty = System.Windows.DependencyProperty.Register(
            "OverrideSpeedMax",
            typeof(decimal?),
            typeof(ParameterTerminalSettingsControl),
            new System.Windows.PropertyMetadata((decimal)1800)
        );

        public decimal? OverrideSpeedMax
        {
            get => (decimal?)GetValue(OverrideSpeedMaxProperty);
            set => SetValue(OverrideSpeedMaxProperty, value);
        }

        private static readonly System.Windows.DependencyProperty OverrideSpeedMinProperty = System.Windows.DependencyProperty.Register(
            "OverrideSpeedMin",
            typeof(decimal?),
            typeof(ParameterTerminalSettingsControl)
        );

        public decimal? OverrideSpeedMin
        {
            get => (decimal?)GetValue(OverrideSpeedMinProperty);
            set => SetValue(OverrideSpeedMinProperty, value);
        }

        /// <summary>
        /// Set in UpdateData to the user minimum for each speed; SetDefaults puts them in the speeds.
        /// </summary>
        public decimal ConstantSpeed1Default { get; set; }
        public decimal ConstantSpeed2Default { get; set; }
        public decimal ConstantSpeed3Default { get; set; }
        public decimal ConstantSpeed4Default { get; set; }
        public decimal OverrideSpeedDefault { get; set; }

        /// <summary>
        /// Set once in the constructor to either the internal or the external list. It has no
        /// change notification of its own.
        /// </summary>
        public string[] AO1Functions { get; set; }

        /// <summary>
        /// AI1Function gets one of these two lists in MessageHandler, chosen by hardware id.
        /// </summary>
        public string[] AI1GEN2Functions { get; } = new[]
        {
            "Speed",
        };
        public string[] AI1GEN4Functions { get; } = new[]
        {
            "Speed",
        };

        public string[] AI1Type { get; } = new[]
        {
            "Voltage",
            "Current",
        };

        /// <summary>
        /// The order matters: "10V (for Potentiometer)" at index 4 is the entry that the scaling by
        /// 4 maps to index 1 of the external list.
        /// </summary>
        public string[] AO1Functions_Internal { get; } = new[]
        {
            "Speed",
            "Torque",
            "Power",
            "Stator RMS Current",
            "10V (for Potentiometer)",
            "Raw",
        };

        public string[] AO1Functions_External { get; } = new[]
        {
            "Speed",
            "10V (for Potentiometer)",
        };

        public string[] AO1Type { get; } = new[]
        {
            "Voltage",
            "Current",
        };

        /// <summary>
        /// GEN2 lists, used for any hardware id other than 1.
        /// </summary>
        public string[] DO1GEN2Functions { get; } = new[]
        {
            "None",
            "Active",
            "Fault",
        };
        public string[] DO2GEN2Functions { get; } = new[]
        {
            "None",
            "Active",
            "Fault",
        };
        /// <summary>
        /// Full GEN4 lists for internal use. Their indices are the ones that customer-mode indices
        /// are translated into during validation.
        /// </summary>
        public string[] DO1GEN4Functions { get; } = new[]
        {
            "None",
            "Active",
            "Fault",
            "Interlock",
            "Speed Override",
            "At Range",
        };
        public string[] DO2GEN4Functions { get; } = new[]
        {
            "None",
            "Active",
            "Fault",
            "Interlock",
            "Speed Override",
            "At Range",
        };

        /// <summary>
        /// Customer GEN4 lists. "Speed Override" sits at index 3 here and at index 4 in the full
        /// lists, which is why validation maps 3 to 4.
        /// </summary>
        public string[] DO1GEN4CustomerFunctions { get; } = new[]
        {
            "None",
            "Active",
            "Fault",
            "Speed Override",
        };
        public string[] DO2GEN4CustomerFunctions { get; } = new[]
        {
            "None",
            "Active",
            "Fault",
            "Speed Override",
        };
        #endregion
    }
}

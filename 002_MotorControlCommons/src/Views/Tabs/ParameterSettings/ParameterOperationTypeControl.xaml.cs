/*
 * Runs the operation-type settings panel. Six integer dependency properties hold the selected
 * positions in fixed option lists for the control mode and for each input source, and changing the
 * control mode rewrites the source positions. The panel answers MVVM Light messages: it copies
 * values between itself and an IOperationType model, resets or revalidates its numerics, or
 * reports whether they are valid. When a message carries ModBus data, the device firmware version
 * chooses the start/stop option list and decides whether the override and interlock rows show, and
 * the control mode locks or unlocks the source selectors.
 */
using MotorControl.Core.Compatibility;
using MotorControl.Core.Globals;
using MotorControl.Core.Interfaces.ParameterSettings;
using MotorControl.Commons.Popups;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using AgileObjects.AgileMapper;
using AgileObjects.AgileMapper.Extensions;
using GalaSoft.MvvmLight.Messaging;
using MotorControl.Core.MvvmMessages.ParameterSettings;
using MotorControl.Core.Enums;

namespace MotorControl.Commons.Views.Tabs.ParameterSettings
{
    /// <summary>
    /// Interaction logic for ParameterOperationTypeControl.xaml
    /// </summary>
    public partial class ParameterOperationTypeControl : MotorControl.Commons.Views.Tabs.ParameterSettings.ParameterSettings, IOperationType
    {
        private delegate void UIDelegate();
        /// <summary>
        /// Position in ControlModes: 0 is "Analog/Digital/Modbus" and 1 is "ModBus Only". Any
        /// change to it runs ControlModeChanged, which overwrites all six source positions.
        /// </summary>
        public int SelectedIndexControlMode
        {
            get => (int)GetValue(SelectedIndexControlModeProperty); set => SetValue(SelectedIndexControlModeProperty, value);
        }

        /// <summary>
        /// Only this property registers a change callback. The source properties below are plain
        /// value stores.
        /// </summary>
        private static readonly DependencyProperty SelectedIndexControlModeProperty =
                        DependencyProperty.Register("SelectedIndexControlMode", typeof(int), typeof(ParameterOperationTypeControl),
                        new PropertyMetadata(ControlModeChanged));

        public int SelectedIndexSpeedInputSource
        {
            get => (int)GetValue(SelectedIndexSpeedInputSourceProperty); 
            set => SetValue(SelectedIndexSpeedInputSourceProperty, value);
        }
        private static readonly DependencyProperty SelectedIndexSpeedInputSourceProperty =
            DependencyProperty.Register("SelectedIndexSpeedInputSource", typeof(int), typeof(ParameterOperationTypeControl));


        public int SelectedIndexStartStopInputSource
        {
            get => (int)GetValue(SelectedIndexStartStopInputSourceProperty); 
            set => SetValue(SelectedIndexStartStopInputSourceProperty, value);
        }
        private static readonly DependencyProperty SelectedIndexStartStopInputSourceProperty =
            DependencyProperty.Register("SelectedIndexStartStopInputSource", typeof(int), typeof(ParameterOperationTypeControl));


        public int SelectedIndexDirectionInputSource
        {
            get => (int)GetValue(SelectedIndexDirectionInputSourceProperty); 
            set => SetValue(SelectedIndexDirectionInputSourceProperty, value);
        }
        private static readonly DependencyProperty SelectedIndexDirectionInputSourceProperty =
            DependencyProperty.Register("SelectedIndexDirectionInputSource", typeof(int), typeof(ParameterOperationTypeControl));

        public int SelectedIndexClearFaultInputSource
        {
            get => (int)GetValue(SelectedIndexClearFaultInputSourceProperty); 
            set => SetValue(SelectedIndexClearFaultInputSourceProperty, value);
        }
        private static readonly DependencyProperty SelectedIndexClearFaultInputSourceProperty =
            DependencyProperty.Register("SelectedIndexClearFaultInputSource", typeof(int), typeof(ParameterOperationTypeControl));


        public int SelectedIndexOverrideInputSource
        {
            get => (int)GetValue(SelectedIndexOverrideInputSourceProperty);
            set => SetValue(SelectedIndexOverrideInputSourceProperty, value);
        }
        private static readonly DependencyProperty SelectedIndexOverrideInputSourceProperty =
            DependencyProperty.Register("SelectedIndexOverrideInputSource", typeof(int), typeof(ParameterOperationTypeControl));

        public int SelectedIndexInterlockInputSource
        {
            get => (int)GetValue(SelectedIndexInterlockInputSourceProperty);
            set => SetValue(SelectedIndexInterlockInputSourceProperty, value);
        }
        private static readonly DependencyProperty SelectedIndexInterlockInputSourceProperty =
            DependencyProperty.Register("SelectedIndexInterlockInputSource", typeof(int), typeof(ParameterOperationTypeControl));


        /// <summary>
        /// These lists are fixed, so the stored integers are positions in them. For example,
        /// SelectedIndexSpeedInputSource 1 means "Analog".
        /// </summary>
        public List<string> ControlModes { get; } = new List<string> { "Analog/Digital/Modbus", "ModBus Only" };
        public string[] SpeedInputSources { get; } = new string[] { "ModBus", "Analog", "DI1 & DI2", "DI2 & DI3", "DI3 & DI4" };
        public string[] StartStopInputSourcesGEN2 { get; } = new string[] { "ModBus", "DI1", "DI2", "DI3", "DI4" };
        /// <summary>
        /// Matches the GEN2 list with "Analog" added at position 5. Only firmware that passes the
        /// Gen41 check is given this list.
        /// </summary>
        public string[] StartStopInputSourcesGEN4 { get; } = new string[] { "ModBus", "DI1", "DI2", "DI3", "DI4", "Analog" };
        public string[] DirectionInputSources { get; } = new string[] { "ModBus", "DI1", "DI2", "DI3", "DI4" };
        public string[] ClearFaultInputSources { get; } = new string[] { "ModBus", "DI1", "DI2", "DI3", "DI4" };
        /// <summary>
        /// Position 0 is "None" here and in the interlock list, while the other source lists begin
        /// with "ModBus".
        /// </summary>
        public string[] OverrideInputSources { get; } = new string[] { "None", "DI1", "DI2", "DI3", "DI4", "Analog" };
        public string[] InterlockInputSources { get; } = new string[] { "None", "DI1", "DI2", "DI3", "DI4"};


        public ParameterOperationTypeControl()
        {
            // Registration comes before InitializeComponent, so a message sent while the XAML is
            // still loading is handed to MessageHandler before named elements such as Interlock
            // exist.
            Messenger.Default.Register<MessageToParameterSettingsControls>(this, message => MessageHandler(message));

            InitializeComponent();
        }

        /// <summary>
        /// Dispatcher.Invoke runs the layout change synchronously on the UI thread, so this method
        /// can be called from any thread. A zero row height together with collapsed controls
        /// removes the row's space in the grid.
        /// </summary>
        public void HideInterlock()
        {
            this.Dispatcher.Invoke(() =>
            {
                InterlockRow.Height = new GridLength(0);
                Interlock.Visibility = Visibility.Collapsed;
                InterlockLabel.Visibility = Visibility.Collapsed;
            });
        }

        /// <summary>
        /// A star height gives the row back its proportional share of the grid.
        /// </summary>
        public void ShowInterlock()
        {
            this.Dispatcher.Invoke(() =>
            {
                InterlockRow.Height = new GridLength(1, GridUnitType.Star);
                Interlock.Visibility = Visibility.Visible;
                InterlockLabel.Visibility = Visibility.Visible;
            });
        }

        public void HideOverride()
        {
            this.Dispatcher.Invoke(() =>
            {
                OverrideRow.Height = new GridLength(0);
                Override.Visibility = Visibility.Collapsed;
                OverrideLabel.Visibility = Visibility.Collapsed;
            });
        }
        public void ShowOverride()
        {
            this.Dispatcher.Invoke(() =>
            {
                OverrideRow.Height = new GridLength(1, GridUnitType.Star);
                Override.Visibility = Visibility.Visible;
                OverrideLabel.Visibility = Visibility.Visible;
            });
        }

        /// <summary>
        /// The mode picks a single action. After that, whatever the mode, any attached ModBus data
        /// updates the option lists and row visibility.
        /// </summary>
        private void MessageHandler(MessageToParameterSettingsControls message)
        {
            switch (message.Mode)
            {
                case MessageParametersMode.SetState:
                    SetModelWithControlValues((IOperationType)message.Model);
                    break;
                case MessageParametersMode.UpdateState:
                    UpdateData((IOperationType)message.Model);
                    break;
                case MessageParametersMode.DefaultState:
                    Reset();
                    break;
                case MessageParametersMode.SetDefaults:
                    SetDefaults();
                    break;
                // Only the Numeric errors found by the base InvalidFields are checked here. For
                // example, two failing fields with Uids A and B produce a dialog that lists A and
                // B on separate lines under the heading.
                case MessageParametersMode.ValidityStateQuery:
                    var invalidFields = InvalidFields();
                    var valid = invalidFields.Count == 0;
                    if (!valid)
                    {
                        MotorControlDialog.Show(string.Format("Operation Type Settings\nValidation Error:\n{0}", string.Join("\n", invalidFields.ToArray())), true);
                    }
                    
                    // The result is written back into the message so that the sender can read it
                    // after Send returns.
                    message.SetValidState(valid);
                    break;
                case MessageParametersMode.RevalidationState:
                    Revalidate();
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(message.Model));
            }

            if (message.ModBus != null)
            {
                // Position 1 is "ModBus Only". In that mode every source selector is forced to
                // position 0 and locked.
                if(SelectedIndexControlMode == 1)
                {
                    DisableInputSource();
                }
                else
                {
                    EnableInputSource();
                }

                // StartStopInput is a UI element, so its ItemsSource is swapped on the dispatcher
                // thread. Firmware that passes the Gen41 check gets the six-entry list that
                // includes "Analog".
                this.Dispatcher.Invoke(() =>
                {
                    if (Compatibility.CheckCIMCompatibility(message.ModBus.DeviceFWVersionCimMajor, message.ModBus.DeviceFWVersionCimMinor, Globals.Gen41CIMMajor, Globals.Gen41CIMMinor, message.ModBus.DeviceFWVersionCimBuild))
                    {
                        StartStopInput.ItemsSource = StartStopInputSourcesGEN4;
                    }
                    else
                    { 
                        StartStopInput.ItemsSource = StartStopInputSourcesGEN2;
                    }
                });


                // Interlock is shown or hidden only when its current visibility differs. The
                // internal-use check further down runs last, so it alone decides the interlock
                // row's final state.
                if (Compatibility.CheckCIMCompatibility(message.ModBus.DeviceFWVersionCimMajor, message.ModBus.DeviceFWVersionCimMinor, Globals.InterlockAddedCIMMajor, Globals.InterlockAddedCIMMinor, message.ModBus.DeviceFWVersionCimBuild))
                {
                    if (Interlock.Visibility == Visibility.Collapsed)
                    {
                        ShowInterlock();
                    }
                }
                else
                {
                    if (Interlock.Visibility == Visibility.Visible)
                    {
                        HideInterlock();
                    }                 
                }


                // Override uses the same Gen41 firmware threshold as the start/stop list, so the
                // override row and the "Analog" start/stop option appear together.
                if (Compatibility.CheckCIMCompatibility(message.ModBus.DeviceFWVersionCimMajor, message.ModBus.DeviceFWVersionCimMinor, Globals.Gen41CIMMajor, Globals.Gen41CIMMinor, message.ModBus.DeviceFWVersionCimBuild))
                {
                    if (Override.Visibility == Visibility.Collapsed)
                    {
                        ShowOverride();
                    }
                }
                else
                {
                    if (Override.Visibility == Visibility.Visible)
                    {
                        HideOverride();
                    }
                    
                }

                // This applies whenever ModBus data is present and replaces the firmware-based
                // interlock decision made above.
                if (!Globals.Internal_Use)
                {
                    HideInterlock();
                }
                else
                {
                    ShowInterlock();
                }
            }               

        }
        
        /// <summary>
        /// Resets all six source positions to 0 ("ModBus" or "None") and then disables the
        /// selectors, so a locked selector never shows another source.
        /// </summary>
        public void DisableInputSource()
        {
            SelectedIndexSpeedInputSource = 0;
            SelectedIndexStartStopInputSource = 0;
            SelectedIndexDirectionInputSource = 0;
            SelectedIndexClearFaultInputSource = 0;
            SelectedIndexInterlockInputSource = 0;
            SelectedIndexOverrideInputSource = 0;
            this.Dispatcher.Invoke(() =>
            {
                SpeedInput.IsEnabled = false;
                StartStopInput.IsEnabled = false;
                DirectionInput.IsEnabled = false;
                ClearFaultInput.IsEnabled = false;

                Interlock.IsEnabled = false;
                Override.IsEnabled = false;
            });

        }

        /// <summary>
        /// Turns the selectors back on but leaves every stored position unchanged.
        /// </summary>
        public void EnableInputSource()
        {

            this.Dispatcher.Invoke(() =>
            {
                SpeedInput.IsEnabled = true;
                StartStopInput.IsEnabled = true;
                DirectionInput.IsEnabled = true;
                ClearFaultInput.IsEnabled = true;

                Interlock.IsEnabled = true;
                Override.IsEnabled = true;
            });


        }

        /// <summary>
        /// A static dependency-property callback, so sender is the control whose value changed. WPF
        /// calls it only when the value really changes.
        /// </summary>
        private static void ControlModeChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var owner = (ParameterOperationTypeControl)sender;

            // "ModBus Only" sets every source to position 0, as DisableInputSource does.
            if (owner.SelectedIndexControlMode == 1)
            {
                owner.SelectedIndexSpeedInputSource = 0;
                owner.SelectedIndexStartStopInputSource = 0;
                owner.SelectedIndexDirectionInputSource = 0;
                owner.SelectedIndexClearFaultInputSource = 0;
                owner.SelectedIndexOverrideInputSource = 0;
                owner.SelectedIndexInterlockInputSource = 0;
            }
            else
            {
                // For any other mode the default sources are Speed=Analog, Start/Stop=DI1,
                // Direction=DI2, Clear Fault=DI3, Override=DI4 and Interlock=None, read from the
                // option lists.
                owner.SelectedIndexSpeedInputSource = 1;
                owner.SelectedIndexStartStopInputSource = 1;
                owner.SelectedIndexDirectionInputSource = 2;
                owner.SelectedIndexClearFaultInputSource = 3;
                owner.SelectedIndexOverrideInputSource = 4;
                owner.SelectedIndexInterlockInputSource = 0;
            }
            
        }

        private void SetDefaults()
        {
            
        }

        /// <summary>
        /// Copies the panel's current IOperationType values over the model. The cast makes the
        /// mapping source typed as the interface.
        /// </summary>
        private void SetModelWithControlValues(IOperationType model)
        {
            Mapper.Map((IOperationType)this).Over(model);
        }

        /// <summary>
        /// The reverse of SetModelWithControlValues. Setting SelectedIndexControlMode this way can
        /// still trigger ControlModeChanged.
        /// </summary>
        private void UpdateData(IOperationType model)
        {
            Mapper.Map(model).Over((IOperationType)this);
        }
    }
}

/*
 * Edits eight PI loop and modulation integers as dependency properties of a panel that reacts only
 * to broadcast messages. A mode in each message picks the action: copy the panel's values onto the
 * model, copy the model's values into the panel, reset, validate or revalidate, with AgileMapper
 * matching properties by name in both directions. After any handled mode, device firmware info in
 * the message decides two layout groups independently: one version gates the PI Loop Delta row,
 * and another gates the bandwidth, overmodulation and deadband rows together. Hidden rows collapse
 * to zero height, and showing them restores the star height the XAML declares.
 */
using GalaSoft.MvvmLight.Messaging;

using MotorControl.Commons.Popups;
using MotorControl.Core.Compatibility;
using MotorControl.Core.Enums;
using MotorControl.Core.Globals;
using MotorControl.Core.Interfaces.EngineeringRestricted;
using MotorControl.Core.MvvmMessages.EngineeringRestricted;
using MotorControl.Infrastructure.MvvmMessenger;

using AgileObjects.AgileMapper;

using System;
using System.Windows;
using System.Windows.Controls;

namespace MotorControl.Commons.Views.Tabs.EngineeringRestricted
{
    /// <summary>
    /// Interaction logic for ParameterERPILoopSettingsControl.xaml
    /// </summary>
    public partial class ParameterERPILoopSettingsControl : EngineeringRestricted, IERPILoopSettings
    {
        #region -- Constructor --
        public ParameterERPILoopSettingsControl()
        {
            // Registers without a token, so every live panel receives each message and handles it
            // against its own interface; registration precedes InitializeComponent, but the
            // handler touches named elements, so a message delivered during construction would
            // find them unset.
            Messenger.Default.Register<MessageToEngineeringRestrictedControls>(this, MessageHandler);
            InitializeComponent();
            // Every label takes the form "(number) text", so this one becomes "(8816) PI Const Kp
            // For Speed Loop".
            piConstKpforSpeedLoopLabel.Content = "(" + 8816.ToString() + ") PI Const Kp For Speed Loop";
            piConstKiforSpeedLoopLabel.Content = "(" + 8817.ToString() + ") PI Const Ki For Speed Loop";
            piConstKpforCurrentLoopLabel.Content = "(" + 8818.ToString() + ") PI Const Kp For Current Loop";
            piConstKiforCurrentLoopLabel.Content = "(" + 8819.ToString() + ") PI Const Ki For Current Loop";
            piBandwidthLabel.Content = "(" + 8853.ToString() + ") PI Bandwidth";
            setOverModulationLabel.Content = "(" + 8855.ToString() + ") Set Overmodulation";
            deadBandnsLabel.Content = "(" + 8856.ToString() + ") DeadBand (ns)";
            pILoopDeltaLabel.Content = "(" + 8858.ToString() + ") PI Loop Delta";
        }
        #endregion

        #region -- Dependency Properties --
        /// <summary>
        /// Registered without metadata, so every value starts at 0 until an Update message maps a
        /// model over it; each nameof name must equal the IERPILoopSettings member name for
        /// AgileMapper to pair them.
        /// </summary>
        public static readonly DependencyProperty PIConstKpForSpeedLoopProperty = DependencyProperty.Register(nameof(PIConstKpForSpeedLoop), typeof(int), typeof(ParameterERPILoopSettingsControl));
        public static readonly DependencyProperty PIConstKiForSpeedLoopProperty = DependencyProperty.Register(nameof(PIConstKiForSpeedLoop), typeof(int), typeof(ParameterERPILoopSettingsControl));
        public static readonly DependencyProperty PIConstKpForCurrentLoopProperty = DependencyProperty.Register(nameof(PIConstKpForCurrentLoop), typeof(int), typeof(ParameterERPILoopSettingsControl));
        public static readonly DependencyProperty PIConstKiForCurrentLoopProperty = DependencyProperty.Register(nameof(PIConstKiForCurrentLoop), typeof(int), typeof(ParameterERPILoopSettingsControl));
        public static readonly DependencyProperty PiBandwidthProperty = DependencyProperty.Register(nameof(PiBandwidth), typeof(int), typeof(ParameterERPILoopSettingsControl));
        public static readonly DependencyProperty SetOverModulationProperty = DependencyProperty.Register(nameof(SetOverModulation), typeof(int), typeof(ParameterERPILoopSettingsControl));
        public static readonly DependencyProperty DeadBandnsProperty = DependencyProperty.Register(nameof(DeadBandns), typeof(int), typeof(ParameterERPILoopSettingsControl));
        public static readonly DependencyProperty PILoopDeltaProperty = DependencyProperty.Register(nameof(PILoopDelta), typeof(int), typeof(ParameterERPILoopSettingsControl));
        #endregion

        #region -- Properties --
        public int PIConstKpForSpeedLoop
        {
            get => (int)GetValue(PIConstKpForSpeedLoopProperty);
            set => SetValue(PIConstKpForSpeedLoopProperty, value);
        }
        public int PIConstKiForSpeedLoop
        {
            get => (int)GetValue(PIConstKiForSpeedLoopProperty);
            set => SetValue(PIConstKiForSpeedLoopProperty, value);
        }
        public int PIConstKpForCurrentLoop
        {
            get => (int)GetValue(PIConstKpForCurrentLoopProperty);
            set => SetValue(PIConstKpForCurrentLoopProperty, value);
        }
        public int PIConstKiForCurrentLoop
        {
            get => (int)GetValue(PIConstKiForCurrentLoopProperty);
            set => SetValue(PIConstKiForCurrentLoopProperty, value);
        }
        public int PiBandwidth
        {
            get => (int)GetValue(PiBandwidthProperty);
            set => SetValue(PiBandwidthProperty, value);
        }
        public int SetOverModulation
        {
            get => (int)GetValue(SetOverModulationProperty);
            set => SetValue(SetOverModulationProperty, value);
        }
        public int DeadBandns
        {
            get => (int)GetValue(DeadBandnsProperty);
            set => SetValue(DeadBandnsProperty, value);
        }
        public int PILoopDelta
        {
            get => (int)GetValue(PILoopDeltaProperty);
            set => SetValue(PILoopDeltaProperty, value);
        }
        #endregion

        #region -- MVVM --
        public readonly Messages messages = new();
        /// <summary>
        /// For SetModelWithControlValue and Update the model must implement IERPILoopSettings, or
        /// the direct cast throws InvalidCastException, so a model shared by all panels must
        /// implement every panel's interface.
        /// </summary>
        private void MessageHandler(MessageToEngineeringRestrictedControls message)
        {
            switch (message.Mode)
            {
                case MessageParametersMode.SetModelWithControlValue:
                    SetModelWithControlValues((IERPILoopSettings)message.Model);
                    break;
                case MessageParametersMode.Update:
                    UpdateData((IERPILoopSettings)message.Model);
                    break;
                case MessageParametersMode.Reset:
                    Reset();
                    break;
                case MessageParametersMode.SetDefaultValues:
                    SetDefaults();
                    break;
                case MessageParametersMode.ValidateCheck:
                    // With failures A and B the dialog text is the title, "Validation Error:",
                    // then A and B on separate lines, and the message is told the result in both
                    // outcomes.
                    var result = InvalidFields();
                    var valid = result.Count == 0;
                    if (!valid)
                    {
                        MotorControlDialog.Show($"PI Loop Settings\nValidation Error:\n{string.Join("\n", result.ToArray())}", true);
                    }
                    message.SetValidState(valid);
                    break;
                case MessageParametersMode.SetValidation:
                    Revalidate();
                    break;
                default:
                    // An unknown mode throws here, so the visibility checks below never run for
                    // it.
                    throw new ArgumentOutOfRangeException(nameof(message.Mode));
            }

            // A null ModBus leaves every row as it was, so visibility only changes on messages
            // that carry device info.
            if (message.ModBus is not null)
            {
                // Only a change of state reaches the dispatcher: a failing check on a visible row
                // hides it, a passing check on a hidden row shows it, and other combinations do
                // nothing.
                if (Compatibility.CheckCIMCompatibility(message.ModBus.DeviceFWVersionCimMajor, message.ModBus.DeviceFWVersionCimMinor, Globals.InterlockAddedCIMMajor, Globals.InterlockAddedCIMMinor, message.ModBus.DeviceFWVersionCimBuild))
                {
                    if (pILoopDelta.Visibility == Visibility.Hidden)
                    {
                        this.ShowPILoopDelta();
                    }
                }
                else
                {
                    if (pILoopDelta.Visibility == Visibility.Visible)
                    {
                        this.HidePILoopDelta();
                    }
                }
                // The three rows move as one group, so the piBandwidth field alone stands for the
                // group's current state; showing or hiding any of them separately would break that
                // test.
                if (Compatibility.CheckCIMCompatibility(message.ModBus.DeviceFWVersionCimMajor, message.ModBus.DeviceFWVersionCimMinor, Globals.ERReg3AddedCIMMajor, Globals.ERReg3AddedCIMMinor, message.ModBus.DeviceFWVersionCimBuild))
                {
                    if (piBandwidth.Visibility == Visibility.Hidden)
                    {
                        this.ShowERParams();
                    }
                }
                else
                {
                    if (piBandwidth.Visibility == Visibility.Visible)
                    {
                        this.HideERParams();
                    }
                }
            }
        }
        #endregion

        #region -- UI Delegate --
        private delegate void UIDelegate();
        #endregion

        #region -- Methods --
        public void HidePILoopDelta()
        {
            // Dispatcher.Invoke runs the body on the control's thread and blocks until it
            // finishes, so layout can change even when the message was sent from another thread.
            this.Dispatcher.Invoke(new UIDelegate(() =>
            {
                // A Hidden element still holds its row's space, so the height drops to 0 to close
                // the gap for the rows around it.
                pILoopDeltaRow.Height = new GridLength(0);
                pILoopDelta.Visibility = Visibility.Hidden;
                pILoopDeltaLabel.Visibility = Visibility.Hidden;
            }));
        }


        public void ShowPILoopDelta()
        {
            this.Dispatcher.Invoke(new UIDelegate(() =>
            {
                // One star matches the XAML height, so the row again gets an equal share with its
                // neighbours.
                pILoopDeltaRow.Height = new GridLength(1.0, GridUnitType.Star);
                pILoopDelta.Visibility = Visibility.Visible;
                pILoopDeltaLabel.Visibility = Visibility.Visible;
            }));
        }


        public void HideERParams()
        {
            // Each row goes to zero height and its field and label to Hidden together, so no empty
            // band remains for any of the three.
            this.Dispatcher.Invoke(new UIDelegate(() =>
            {
                piBandwidthRow.Height = new GridLength(0);
                piBandwidth.Visibility = Visibility.Hidden;
                piBandwidthLabel.Visibility = Visibility.Hidden;

                setOverModulationRow.Height = new GridLength(0);
                setOverModulation.Visibility = Visibility.Hidden;
                setOverModulationLabel.Visibility = Visibility.Hidden;
                
                deadBandnsRow.Height = new GridLength(0);
                deadBandns.Visibility = Visibility.Hidden;
                deadBandnsLabel.Visibility = Visibility.Hidden;
            }));
        }


        public void ShowERParams()
        {
            this.Dispatcher.Invoke(new UIDelegate(() =>
            {
                // Restores the same one-star height all other rows use, so the eight rows divide
                // the space evenly again.
                piBandwidthRow.Height = new GridLength(1.0, GridUnitType.Star);
                piBandwidth.Visibility = Visibility.Visible;
                piBandwidthLabel.Visibility = Visibility.Visible;
                
                setOverModulationRow.Height = new GridLength(1.0, GridUnitType.Star);
                setOverModulation.Visibility = Visibility.Visible;
                setOverModulationLabel.Visibility = Visibility.Visible;
                
                deadBandnsRow.Height = new GridLength(1.0, GridUnitType.Star);
                deadBandns.Visibility = Visibility.Visible;
                deadBandnsLabel.Visibility = Visibility.Visible;
            }));
        }



        private void SetDefaults()
        {
        }

        //SetModelWithControlValues motor control values --> model
        private void SetModelWithControlValues(IERPILoopSettings model)
        {
            // Over writes onto the existing model rather than building a new one, so the caller's
            // reference sees the panel's eight values.
            Mapper.Map(this).Over(model);
        }

        //UpdateData model --> motor control values
        private void UpdateData(IERPILoopSettings model)
        {
            // Setting each dependency property raises its change notification, so the numeric
            // fields bound to them refresh.
            Mapper.Map(model).Over(this);
        }
        #endregion
    }
}

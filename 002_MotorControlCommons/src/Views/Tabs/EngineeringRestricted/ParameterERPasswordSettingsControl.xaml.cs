/*
 * Edits the reload-factory-defaults value and the engineering password as two integer dependency
 * properties, driven only by broadcast messages. The message mode decides whether the panel copies
 * its values onto the model, copies the model into itself, resets, validates or revalidates, and
 * AgileMapper does the copying by matching property names. After any handled mode, message device
 * info decides whether the reload field's column is shown or collapsed.
 */
using GalaSoft.MvvmLight.Messaging;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

using AgileObjects.AgileMapper;

using MotorControl.Core.Interfaces.EngineeringRestricted;
using MotorControl.Infrastructure.MvvmMessenger;
using MotorControl.Core.Enums;
using MotorControl.Core.MvvmMessages.EngineeringRestricted;
using MotorControl.Core.Globals;
using MotorControl.Core.Compatibility;
using MotorControl.Commons.Popups;

namespace MotorControl.Commons.Views.Tabs.EngineeringRestricted
{
    /// <summary>
    /// Interaction logic for ParameterERPasswordSettingsControl.xaml
    /// </summary>
    public partial class ParameterERPasswordSettingsControl : EngineeringRestricted, IERPassword
    {
        #region -- Constructor --
        public ParameterERPasswordSettingsControl()
        {
            // Registers with no token, so every live panel receives the same message object and
            // casts its model to its own interface.
            Messenger.Default.Register<MessageToEngineeringRestrictedControls>(this, MessageHandler);
            InitializeComponent();
            // Each label puts the parameter number in parentheses before its text, giving "(9001)
            // Reload FD".
            RFDLabel.Content = "(" + 9001.ToString() + ") Reload FD";
            passwordLabel.Content = "(" + 8801.ToString() + ") Eng PW";
        }
        #endregion

        #region -- Dependency Properties --
        /// <summary>
        /// Registered without metadata, so both values start at 0 until an Update maps a model over
        /// them; the nameof names must equal the IERPassword member names for the mapping to find
        /// them.
        /// </summary>
        private static readonly DependencyProperty EngineeringPasswordProperty = DependencyProperty.Register(nameof(EngineeringPassword), typeof(int), typeof(ParameterERPasswordSettingsControl));
        private static readonly DependencyProperty ReloadFactoryDefaultsProperty = DependencyProperty.Register(nameof(ReloadFactoryDefaults), typeof(int), typeof(ParameterERPasswordSettingsControl));
        #endregion

        #region -- Properties --
        public int EngineeringPassword
        {
            get => (int)GetValue(EngineeringPasswordProperty);
            set => SetValue(EngineeringPasswordProperty, value);
        }

        public int ReloadFactoryDefaults
        {
            get => (int)GetValue(ReloadFactoryDefaultsProperty);
            set => SetValue(ReloadFactoryDefaultsProperty, value);
        }
        #endregion

        #region -- MVVM --
        /// <summary>
        /// For SetModelWithControlValue and Update the model must implement IERPassword, or the
        /// cast throws InvalidCastException; an unlisted mode throws before the firmware check.
        /// </summary>
        private void MessageHandler(MessageToEngineeringRestrictedControls message)
        {
            switch (message.Mode)
            {
                case MessageParametersMode.SetModelWithControlValue:
                    SetModelWithControlValues((IERPassword)message.Model);
                    break;
                case MessageParametersMode.Update:
                    SetValues((IERPassword)message.Model);
                    break;
                case MessageParametersMode.Reset:
                    Reset();
                    break;
                case MessageParametersMode.SetDefaultValues:
                    SetDefaults();
                    break;
                case MessageParametersMode.ValidateCheck:
                    // With failures A and B the dialog shows the title, "Validation Error:", then
                    // A and B on separate lines; the state is reported whether or not validation
                    // passed.
                    var result = InvalidFields();
                    var valid = result.Count == 0;
                    if (!valid)
                    {
                        MotorControlDialog.Show($"Reload FD/Eng PW Settings\nValidation Error:\n{string.Join("\n", result.ToArray())}", true);
                    }
                    message.SetValidState(valid);
                    break;
                case MessageParametersMode.SetValidation:
                    Revalidate();
                    break;
                default:
                    throw new InvalidEnumArgumentException("Model");
            }

            // Without device info the column keeps its last state, and the Visibility tests call
            // the dispatcher only when the state must change.
            if (message.ModBus is not null)
            {
                if (Compatibility.CheckCIMCompatibility(message.ModBus.DeviceFWVersionCimMajor, message.ModBus.DeviceFWVersionCimMinor, Globals.ERReg2AddedCIMMajor, Globals.ERReg2AddedCIMMinor, message.ModBus.DeviceFWVersionCimBuild))
                {
                    if (RFD.Visibility == Visibility.Hidden)
                    {
                        this.ShowRFD();
                    }
                }
                else
                {
                    if (RFD.Visibility == Visibility.Visible)
                    {
                        this.HideRFD();
                    }
                }
            }
        }
        #endregion

        #region -- Delegates --
        private delegate void UIDelegate();
        #endregion
        
        #region -- Methods --
        /// <summary>
        /// Hidden alone keeps the column's space, so the width drops to 0 and the password column
        /// fills the grid; Dispatcher.Invoke runs this on the control's thread and waits, so
        /// messages from other threads can still change layout.
        /// </summary>
        public void HideRFD()
        {
            this.Dispatcher.Invoke(new UIDelegate(() =>
            {
                RFDCol.Width = new GridLength(0);
                RFD.Visibility = Visibility.Hidden;
                RFDLabel.Visibility = Visibility.Hidden;
            }));
        }

        public void ShowRFD()
        {
            this.Dispatcher.Invoke(new UIDelegate(() =>
            {
                RFDCol.Width = new GridLength(1.0, GridUnitType.Star);
                RFD.Visibility = Visibility.Visible;
                RFDLabel.Visibility = Visibility.Visible;
            }));
        }

        private void SetDefaults()
        {
        }

        private void SetValues(IERPassword model)
        {
            // Over replaces this instance's matching values with the model's;
            // SetModelWithControlValues maps the other way.
            Mapper.Map(model).Over(this);
        }

        private void SetModelWithControlValues(IERPassword model)
        {
            Mapper.Map(this).Over(model);
        }

        #endregion
    }
}

/*
 * Edits automatic fault reset settings, namely the number of attempts as a selected position and
 * the reset delay, which the mapper copies to and from a shared IFaultReset model. A broadcast
 * MessageToParameterSettingsControls drives it. FillGui loads the model and then chooses which
 * attempts list the combo box shows, Versus writes back, and Validate reports every invalid field
 * in one popup.
 */
using GalaSoft.MvvmLight.Messaging;
using MotorControl.Core.Enums;
using MotorControl.Core.Globals;
using MotorControl.Core.Interfaces.ParameterSettings;
using MotorControl.Core.MvvmMessages.ParameterSettings;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace MotorControl.Commons.Views.Tabs.ParameterSettings
{
    /// <summary>
    /// Interaction logic for ParameterFaultResetControl.xaml
    /// </summary>
    public partial class ParameterFaultResetControl : ParameterSettings, IFaultReset
    {
        /// <summary>
        /// A position in the attempts list being shown. With the external list, the last position
        /// is 10 (10 per fault). With the internal list, position 11 is 99 (keep trying).
        /// </summary>
        private static readonly DependencyProperty SelectedIndexNumberAttemptsProperty =
            DependencyProperty.Register("SelectedIndexNumberAttempts", typeof(int), typeof(ParameterFaultResetControl));

        public int SelectedIndexNumberAttempts
        {
            get { return (int)GetValue(SelectedIndexNumberAttemptsProperty); }
            set { SetValue(SelectedIndexNumberAttemptsProperty, value); }
        }

        /// <summary>
        /// No metadata is given, so the delay is 0 until FillGui maps the model in.
        /// </summary>
        private static readonly DependencyProperty ResetDelayProperty =
            DependencyProperty.Register("ResetDelay", typeof(decimal), typeof(ParameterFaultResetControl));

        public decimal ResetDelay
        {
            get { return (decimal)GetValue(ResetDelayProperty); }
            set { SetValue(ResetDelayProperty, value); }
        }

        /// <summary>
        /// Eleven entries at positions 0 to 10. Position n reads n attempts per fault, except 0,
        /// which stops on fault.
        /// </summary>
        public string[] NumberOfAttemptsExternal { get; } =
        {
            "0 (stop on Fault)",
            "1 per Fault",
            "2 per Fault",
            "3 per Fault",
            "4 per Fault",
            "5 per Fault",
            "6 per Fault",
            "7 per Fault",
            "8 per Fault",
            "9 per Fault",
            "10 per Fault",
        };

        /// <summary>
        /// Same as the external list plus a twelfth entry, so only this list has a position 11.
        /// </summary>
        public string[] NumberOfAttemptsInternal { get; } =
{
            "0 (stop on Fault)",
            "1 per Fault",
            "2 per Fault",
            "3 per Fault",
            "4 per Fault",
            "5 per Fault",
            "6 per Fault",
            "7 per Fault",
            "8 per Fault",
            "9 per Fault",
            "10 per Fault",
            "99 (keep trying)"
        };

        public string[] DO2GEN2Functions { get; } =
        {
            "None",
            "Active",
            "Fault"
        };


        /// <summary>
        /// The combo box's items are not set here; they are assigned on each FillGui.
        /// </summary>
        public ParameterFaultResetControl()
        {
            Messenger.Default.Register<MessageToParameterSettingsControls>(this, MessageHandler);

            InitializeComponent();
        }
        private void MessageHandler(MessageToParameterSettingsControls message)
        {
            switch (message.Mode)
            {
                case MessageParametersMode.Versus:
                    SetModelWithControlValues((IFaultReset)message.Model);
                    break;
                case MessageParametersMode.FillGui:
                    // Model values are mapped in first, and the item list is assigned afterwards
                    // on the UI thread. The list is therefore replaced on every FillGui, and
                    // Globals.Internal_Use is read each time rather than cached.
                    SetValues((IFaultReset)message.Model);
                    // fill items source
                    Dispatcher.Invoke(new UIDelegate(() =>
                    {
                        if (Globals.Internal_Use)
                        {
                            NumAttempts.ItemsSource = NumberOfAttemptsInternal;
                        }
                        else
                        {
                            NumAttempts.ItemsSource = NumberOfAttemptsExternal;
                        }
                    }));
                    break;
                case MessageParametersMode.Reset:
                    Reset();
                    break;
                case MessageParametersMode.DefaultSetting:
                    SetDefaults();
                    break;
                case MessageParametersMode.Validate:
                    // Any invalid field fails the check, and all of them are shown together.
                    String[] invalidFileds = InvalidFields().ToArray();
                    bool Validation = (invalidFileds.Length == 0);
                    if (!Validation)
                    {
                        MotorControl.Commons.Popups.MotorControlDialog.Show("Fault Reset Settings\n" +
                                                       "Validation Error:\n" + string.Join("\n", invalidFileds), true);
                    }
                    message.SetValidState(Validation);
                    break;
                case MessageParametersMode.Revalidate:
                    Revalidate();
                    break;
                default:
                    // Unknown modes throw InvalidEnumArgumentException here, where the other two
                    // panels throw ArgumentOutOfRangeException.
                    throw new InvalidEnumArgumentException("Model");
            }
        }

        private void SetDefaults()
        {
        }
        /// <summary>
        /// Copies the model's values over this control's properties. The model is only read.
        /// </summary>
        private void SetValues(IFaultReset model)
        {
            AgileObjects.AgileMapper.Mapper.Map(model).Over(this as IFaultReset);
        }
        /// <summary>
        /// Reverse of SetValues: this control's values overwrite the members of the existing model
        /// object.
        /// </summary>
        private void SetModelWithControlValues(IFaultReset model)
        {
            IFaultReset settings = this;
            AgileObjects.AgileMapper.Mapper.Map(settings).Over(model);
        }

        private delegate void UIDelegate();
    }
}

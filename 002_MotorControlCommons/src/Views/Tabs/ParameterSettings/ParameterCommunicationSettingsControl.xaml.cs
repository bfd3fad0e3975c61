/*
 * Edits the serial RTU link (slave address, baud rate position and parity position) and the IoT
 * update rate. Each value is a dependency property copied to and from a shared
 * ICommunicationSettings model. A broadcast MessageToParameterSettingsControls drives everything:
 * FillGui fills the control from the model, Versus copies the control back onto it, and Validate
 * lists every invalid field in one popup before reporting the result. The IoT row is shown or
 * hidden once, in the constructor, according to Globals.Internal_Use.
 */
using AgileObjects.AgileMapper;
using GalaSoft.MvvmLight.Messaging;
using MotorControl.Core.Enums;
using MotorControl.Core.Globals;
using MotorControl.Core.Interfaces.ParameterSettings;
using MotorControl.Core.MvvmMessages.ParameterSettings;
using System;
using System.Windows;
using System.Windows.Controls;

namespace MotorControl.Commons.Views.Tabs.ParameterSettings
{
    /// <summary>
    /// Interaction logic for ParameterCommunicationSettingsControl.xaml
    /// </summary>
    public partial class ParameterCommunicationSettingsControl : ParameterSettings, ICommunicationSettings
    {
        readonly public Infrastructure.MvvmMessenger.Messages messages = new Infrastructure.MvvmMessenger.Messages();

        /// <summary>
        /// No metadata is given, so the value starts at 0 until FillGui maps the model in. The
        /// absolute limits exposed below are 1 and 247.
        /// </summary>
        public static readonly DependencyProperty RTUSlaveAddrProperty = DependencyProperty.Register(
            "RTUSlaveAddr", typeof(int), typeof(ParameterCommunicationSettingsControl));

        public int RTUSlaveAddr
        {
            get => (int)GetValue(RTUSlaveAddrProperty);
            set => SetValue(RTUSlaveAddrProperty, value);
        }

        /// <summary>
        /// Stored as a position, not a rate. In RTUBaudRate, position 0 is 1200 bps and position 8
        /// is 115200 bps.
        /// </summary>
        public static readonly DependencyProperty SelectedIndexRTUBaudRateProperty = DependencyProperty.Register(
            "SelectedIndexRTUBaudRate", typeof(int), typeof(ParameterCommunicationSettingsControl));

        public int SelectedIndexRTUBaudRate
        {
            get => (int)GetValue(SelectedIndexRTUBaudRateProperty);
            set => SetValue(SelectedIndexRTUBaudRateProperty, value);
        }

        /// <summary>
        /// RTUParity has three entries, so positions 0 to 2 are the ones that have text.
        /// </summary>
        public static readonly DependencyProperty SelectedIndexRTUParityProperty = DependencyProperty.Register(
            "SelectedIndexRTUParity", typeof(int), typeof(ParameterCommunicationSettingsControl));

        public int SelectedIndexRTUParity
        {
            get => (int)GetValue(SelectedIndexRTUParityProperty);
            set => SetValue(SelectedIndexRTUParityProperty, value);
        }

        /// <summary>
        /// Position in Globals.RTUStopBitOptions: 0 is one stop bit, 1 is two.
        /// </summary>
        public static readonly DependencyProperty SelectedIndexRTUStopBitsProperty = DependencyProperty.Register(
            "SelectedIndexRTUStopBits", typeof(int), typeof(ParameterCommunicationSettingsControl));

        public int SelectedIndexRTUStopBits
        {
            get => (int)GetValue(SelectedIndexRTUStopBitsProperty);
            set => SetValue(SelectedIndexRTUStopBitsProperty, value);
        }

        /// <summary>
        /// The absolute limits exposed below are 60 and 65535; the value starts at 0 until FillGui
        /// runs.
        /// </summary>
        public static readonly DependencyProperty IOTUpdateRateProperty = DependencyProperty.Register(
            "IOTUpdateRate", typeof(int), typeof(ParameterCommunicationSettingsControl));

        public int IOTUpdateRate
        {
            get => (int)GetValue(IOTUpdateRateProperty);
            set => SetValue(IOTUpdateRateProperty, value);
        }

        /// <summary>
        /// Nine entries in ascending order from 1200 to 115200 bps. The property is get-only, so
        /// the array reference cannot be replaced, although its elements can.
        /// </summary>
        public string[] RTUBaudRate { get; } =
        {
            "1200 bps",
            "2400 bps",
            "4800 bps",
            "9600 bps",
            "19200 bps",
            "38400 bps",
            "57600 bps",
            "76800 bps",
            "115200 bps",
        };

        public string[] RTUParity { get; } =
        {
            "No Parity",
            "Even Parity",
            "Odd Parity"
        };

        /// <summary>
        /// Getters over the public fields below, so any code that assigns _RTUSlaveAddrAbsoluteMin
        /// or _RTUSlaveAddrAbsoluteMax also changes what these report.
        /// </summary>
        public int RTUSlaveAddrAbsoluteMin
        {
            get { return _RTUSlaveAddrAbsoluteMin; }
        }
        public int RTUSlaveAddrAbsoluteMax
        {
            get { return _RTUSlaveAddrAbsoluteMax; }
        }
        public int _RTUSlaveAddrAbsoluteMin = 1;
        public int _RTUSlaveAddrAbsoluteMax = 247;

        public int IOTUpdateRateAbsoluteMin
        {
            get { return _IOTUpdateRateAbsoluteMin; }
        }
        public int IOTUpdateRateAbsoluteMax
        {
            get { return _IOTUpdateRateAbsoluteMax; }
        }
        public int _IOTUpdateRateAbsoluteMin = 60;
        public int _IOTUpdateRateAbsoluteMax = 65535;

        public Func<string> CustomValidation { get; set; }
       
        /// <summary>
        /// Registers for messages before InitializeComponent, unlike the analog panel.
        /// Globals.Internal_Use is read only here, so a later change to it does not affect this
        /// panel.
        /// </summary>
        public ParameterCommunicationSettingsControl()
        {
            Messenger.Default.Register<MessageToParameterSettingsControls>(this, MessageHandler);

            InitializeComponent();
            
            if (Globals.Internal_Use)
            {
                ShowIoTUpdateRate();
            }
            else
            {
                HideIoTUpdateRate();
            }
        }

        public void HideIoTUpdateRate()
        {
            // Invoked synchronously on the UI thread. Hidden leaves the row's space in the grid.
            this.Dispatcher.Invoke(new UIDelegate(
                delegate ()
                {
                    IOTUpdateFrequency.Visibility = Visibility.Hidden;
                    IOTUpdateFrequencyLabel.Visibility = Visibility.Hidden;
                }
            ));
        }
        public void ShowIoTUpdateRate()
        {
            this.Dispatcher.Invoke(new UIDelegate(
                delegate ()
                {
                    IOTUpdateFrequency.Visibility = Visibility.Visible;
                    IOTUpdateFrequencyLabel.Visibility = Visibility.Visible;
                }
            ));
        }
        /// <summary>
        /// Versus and FillGui cast Model to ICommunicationSettings, so the sender must pass a model
        /// that implements it. An unknown mode throws ArgumentOutOfRangeException.
        /// </summary>
        private void MessageHandler(MessageToParameterSettingsControls message)
        {
            switch (message.Mode)
            {
                case MessageParametersMode.Versus:
                    SetModelWithControlValues((ICommunicationSettings)message.Model);
                    break;
                case MessageParametersMode.FillGui:
                    UpdateData((ICommunicationSettings)message.Model);
                    break;
                case MessageParametersMode.Reset:
                    Reset();
                    break;
                case MessageParametersMode.DefaultSetting:
                    SetDefaults();
                    break;
                case MessageParametersMode.Validate:
                    // All invalid-field messages go into one popup, joined by newlines, and any
                    // entry at all makes the state invalid. The analog panel, by contrast, fails
                    // only on the open-speed entry.
                    String[] invalidFileds = InvalidFields().ToArray();
                    bool Validation = (invalidFileds.Length == 0);
                    if (!Validation)
                    {
                        MotorControl.Commons.Popups.MotorControlDialog.Show("Communication Settings\n" +
                                         "Validation Error:\n" + string.Join("\n", invalidFileds), true);
                    }
                    message.SetValidState(Validation);
                    break;
                case MessageParametersMode.Revalidate:
                    Revalidate();
                    break;
                default:
                    throw new ArgumentOutOfRangeException("Mode");
            }
        }

        private void SetDefaults()
        {
        }
        /// <summary>
        /// Overwrites the members of the existing model with this control's values.
        /// </summary>
        private void SetModelWithControlValues(ICommunicationSettings model)
        {
            ICommunicationSettings settings = this;
            Mapper.Map(settings).Over(model);
        }
        /// <summary>
        /// Model values overwrite this control's properties. The model object used as the source is
        /// only read.
        /// </summary>
        private void UpdateData(ICommunicationSettings model)
        {
            Mapper.Map(model).Over(this as ICommunicationSettings);
        }

        private void ClearIfExistBoundariesError()
        {
            if (RTUSlaveAddress.LastError == "Invalid RTU Slave Address (1-247).")
            {
                RTUSlaveAddress.ClearErrorsAndNotify(nameof(RTUSlaveAddress.Value));
            }
        }

        private delegate void UIDelegate();
    }
}

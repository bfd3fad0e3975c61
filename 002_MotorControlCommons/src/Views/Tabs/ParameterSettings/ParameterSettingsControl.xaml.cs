/*
 * Code-behind that keeps the parameter tab in step with the connected device, driven by messages
 * from the MVVM Light default messenger. A device message hands the Modbus object to the view
 * model and refreshes it. It then shows or collapses each fail-over expander, depending on whether
 * the device's CIM firmware version passes a compatibility check against a global threshold. A
 * run-state message enables or disables the buttons and every parameter sub-control together.
 * Expander visibility is changed through the dispatcher, so it is applied on the UI thread.
 */
using System;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Messaging;
using MotorControl.Commons.ViewModels.ParameterSettings;
using MotorControl.Core.Compatibility;
using MotorControl.Core.MvvmMessages;
using MotorControl.Core.Globals;

namespace MotorControl.Commons.Views.Tabs.ParameterSettings
{
    /// <summary>
    /// Interaction logic for ParameterSettingsControl.xaml
    /// </summary>
    public partial class ParameterSettingsControl : UserControl
    {
        public ParameterSettingsControl()
        {
            // This control is the recipient for both registrations, so each handler runs for every
            // message of its type sent through the default messenger.
            Messenger.Default.Register<MessageToParameterSettingsControl>(
                this, MessageHandler);
            Messenger.Default.Register<MessageToParameterSettingsControl_RunStateChanged>(
                this, RunStateChanged);

            // This creates the ViewModel resource and the named elements that both message
            // handlers read and change.
            InitializeComponent();
        }

        public void HideModbusFailOverSettings()
        {
            // Invoke runs synchronously on the UI thread, so the caller returns only after the
            // visibility has been set.
            Dispatcher.Invoke(new UIDelegate(() =>
            {
                ModbusFailOverSettings.Visibility = System.Windows.Visibility.Collapsed;
            }));
        }

        public void ShowModbusFailOverSettings()
        {
            Dispatcher.Invoke(new UIDelegate(() =>
            {
                ModbusFailOverSettings.Visibility = System.Windows.Visibility.Visible;
            }));
        }


        public void HideAnalogFailOverSettings()
        {
            Dispatcher.Invoke(new UIDelegate(() =>
            {
                AnalogFailOverSettings.Visibility = System.Windows.Visibility.Collapsed;
            }));
        }

        public void ShowAnalogFailOverSettings()
        {
            Dispatcher.Invoke(new UIDelegate(() =>
            {
                AnalogFailOverSettings.Visibility = System.Windows.Visibility.Visible;
            }));
        }

        /// <summary>
        /// Disable buttons and settings on this tab while motor is running
        /// </summary>
        /// <param name="message"></param>
        private void RunStateChanged(
            MessageToParameterSettingsControl_RunStateChanged message)
        {
            // BeginInvoke queues the work and returns at once, so the handler finishes before the
            // controls change. With MotorRunning true, all eleven elements are disabled. This
            // includes the fail-over controls, even when their expanders are collapsed.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                // Buttons
                SaveConfigButton.IsEnabled = !message.MotorRunning;
                LoadConfigButton.IsEnabled = !message.MotorRunning;
                ApplyButton.IsEnabled = !message.MotorRunning;
                RestoreButton.IsEnabled = !message.MotorRunning;
                // Parameter Settings
                OperatingLimitsControl.IsEnabled = !message.MotorRunning;
                OperationTypeControl.IsEnabled = !message.MotorRunning;
                CommunicationSettingsControl.IsEnabled = !message.MotorRunning;
                FaultResetControl.IsEnabled = !message.MotorRunning;
                TerminalSettingsControl.IsEnabled = !message.MotorRunning;
                ModbusFailOverSettingsControl.IsEnabled = !message.MotorRunning;
                AnalogFailOverSettingsControl.IsEnabled = !message.MotorRunning;
            }));
        }

        /// <summary>
        /// Listens for the ModBus object representation of the device being sent
        /// </summary>
        /// <param name="message"></param>
        private void MessageHandler(MessageToParameterSettingsControl message)
        {
            // The device object is set before UpdateData runs, so the refresh uses the device from
            // this message.
            ViewModel.SetModBus(message.ModBus).UpdateData();

            //CIM firmware versions that support fail over show the Modbus fail over settings
            if (Compatibility.CheckCIMCompatibility(message.ModBus.DeviceFWVersionCimMajor, message.ModBus.DeviceFWVersionCimMinor,
                Globals.FailOverAddedCIMMajor, Globals.FailOverAddedCIMMinor, message.ModBus.DeviceFWVersionCimBuild))
            {
                // Visibility only changes when it differs from the check result. A passing version
                // shows a collapsed expander, and a failing version hides a visible one. Repeated
                // messages with the same result make no dispatcher call.
                if (ModbusFailOverSettings.Visibility == System.Windows.Visibility.Collapsed)
                {
                    ShowModbusFailOverSettings();
                }
            }
            else if (ModbusFailOverSettings.Visibility == System.Windows.Visibility.Visible)
            {
                HideModbusFailOverSettings();
            }

            //Gen 4.1 CIM firmware versions show the analog fail over settings
            if (Compatibility.CheckCIMCompatibility(message.ModBus.DeviceFWVersionCimMajor, message.ModBus.DeviceFWVersionCimMinor,
                Globals.Gen41CIMMajor, Globals.Gen41CIMMinor, message.ModBus.DeviceFWVersionCimBuild))
            {
                if (AnalogFailOverSettings.Visibility == System.Windows.Visibility.Collapsed)
                {
                    ShowAnalogFailOverSettings();
                    // No code follows the analog check, so returning here ends the handler just as
                    // falling through would.
                    return;
                }
            }
            else if (AnalogFailOverSettings.Visibility == System.Windows.Visibility.Visible)
            {
                HideAnalogFailOverSettings();
            }
        }

        /// <summary>
        /// Convenience property to access the VM from XAML
        /// </summary>
        private ParameterSettingsViewModel ViewModel =>
            Resources["ViewModel"] as ParameterSettingsViewModel;

        /// <summary>
        /// This is a parameterless void delegate type that wraps the lambdas handed to
        /// Dispatcher.Invoke, which takes a delegate rather than a bare lambda.
        /// </summary>
        private delegate void UIDelegate();
    }
}

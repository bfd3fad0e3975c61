/*
 * Hosts the restricted engineering settings and reacts to two broadcast messages. Each
 * MessageToEngineeringRestrictedControl hands its ModBus data to the view model held in the
 * control's resources and refreshes it. It then shows or hides sections according to the drive's
 * CIM firmware version. A run-state message enables the editing controls only while the motor is
 * stopped. The Show and Hide methods run synchronously on the UI dispatcher.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using MotorControl.Core.Compatibility;
using MotorControl.Core.Globals;
using MotorControl.Core.MvvmMessages;
using MotorControl.Commons.ViewModels.EngineeringRestricted;
using GalaSoft.MvvmLight.Messaging;

namespace MotorControl.Commons.Views.Tabs.EngineeringRestricted
{
    public partial class EngineeringRestrictedControl : UserControl
    {

        public EngineeringRestrictedControl()
        {
            Messenger.Default.Register<MessageToEngineeringRestrictedControl>(this, MessageHandler);
            Messenger.Default.Register<MessageToEngineeringRestrictedControl_RunStateChanged>(this, RunStateChanged);
            InitializeComponent();
        }

        public void HideOperatingLimitSettings() => Dispatcher.Invoke(new UIDelegate(() =>
        {
            OperatingLimitSettings.Visibility = Visibility.Collapsed;
        }));

        public void ShowOperatingLimitSettings() => Dispatcher.Invoke(new UIDelegate(() =>
        {
            OperatingLimitSettings.Visibility = Visibility.Visible;
        }));

        public void HideLimitSettings() => Dispatcher.Invoke(new UIDelegate(() =>
        {
            // Hidden keeps the section's layout space, unlike the Collapsed used for operating
            // limits. MessageHandler tests for exactly Hidden here and exactly Collapsed there, so
            // each section must keep its own hidden value.
            LimitSettings.Visibility = Visibility.Hidden;
        }));

        public void ShowLimitSettings() => Dispatcher.Invoke(new UIDelegate(() =>
        {
            LimitSettings.Visibility = Visibility.Visible;
        }));

        public void HideFullScaleSettings() => Dispatcher.Invoke(new UIDelegate(() =>
        {
            FullScaleSettings.Visibility = Visibility.Hidden;
        }));

        public void ShowFullScaleSettings() => Dispatcher.Invoke(new UIDelegate(() =>
        {
            FullScaleSettings.Visibility = Visibility.Visible;
        }));

        /// <summary>
        /// The update is queued twice on the dispatcher, so the controls change only on a later
        /// dispatcher pass. Every control gets the same flag: a running motor disables all of them,
        /// and a stop enables all of them again.
        /// </summary>
        private void RunStateChanged(MessageToEngineeringRestrictedControl_RunStateChanged message) => Dispatcher.BeginInvoke(new Action(() =>
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                SaveConfigButton.IsEnabled = !message.MotorRunning;

                LoadConfigButton.IsEnabled = !message.MotorRunning;

                ApplyButton.IsEnabled = !message.MotorRunning;

                RestoreButton.IsEnabled = !message.MotorRunning;

                EngineeringPasswordControl.IsEnabled = !message.MotorRunning;

                ParameterEREnableControl.IsEnabled = !message.MotorRunning;

                ParameterOperationTypeControl.IsEnabled = !message.MotorRunning;

                ParameterERMotorSettingsControl.IsEnabled = !message.MotorRunning;


                ParameterERLimitSettingsControl.IsEnabled = !message.MotorRunning;


                ParameterEROperatingLimitsControl.IsEnabled = !message.MotorRunning;


                ParameterTempSettingsControl.IsEnabled = !message.MotorRunning;


                ParameterTerminalSettingsControl.IsEnabled = !message.MotorRunning;


                ParameterERPILoopSettingsControl.IsEnabled = !message.MotorRunning;


                ParameterERFullScaleSettingsControl.IsEnabled = !message.MotorRunning;
            }));
        }));

        private void MessageHandler (MessageToEngineeringRestrictedControl message)
        {
            // SetModBus returns an object that exposes UpdateData, so the view model holds the new
            // register data before the visibility checks below run.
            ViewModelER.SetModBus(message.ModBus)
                .UpdateData();

            // The limit and full-scale sections are shown or hidden together, according to
            // CheckCIMCompatibility for the drive's CIM major, minor and build against the
            // ERReg2Added constants.
            if (Compatibility.CheckCIMCompatibility(
                            message.ModBus.DeviceFWVersionCimMajor,
                            message.ModBus.DeviceFWVersionCimMinor,
                            Globals.ERReg2AddedCIMMajor,
                            Globals.ERReg2AddedCIMMinor,
                            message.ModBus.DeviceFWVersionCimBuild))
            {
                // Only LimitSettings is tested because this method always changes both sections
                // together. The guard skips the dispatcher call when nothing would change. The
                // XAML starts both sections visible, so the first message from a drive that fails
                // the check hides them.
                if (LimitSettings.Visibility == Visibility.Hidden)
                {
                    ShowLimitSettings();
                    ShowFullScaleSettings();
                }
            }
            else
            {
                if (LimitSettings.Visibility == Visibility.Visible)
                {
                    HideLimitSettings();
                    HideFullScaleSettings();
                }
            }

            // The operating-limits section follows its own check against the ModelSpeedAdded
            // constants. It is hidden with Collapsed, which frees its layout space.
            if (Compatibility.CheckCIMCompatibility(
                            message.ModBus.DeviceFWVersionCimMajor,
                            message.ModBus.DeviceFWVersionCimMinor,
                            Globals.ModelSpeedAddedCIMMajor,
                            Globals.ModelSpeedAddedCIMMinor,
                            message.ModBus.DeviceFWVersionCimBuild))
            {
                if (OperatingLimitSettings.Visibility == Visibility.Collapsed)
                {
                    ShowOperatingLimitSettings();
                }
            }
            else
            {
                if (OperatingLimitSettings.Visibility == Visibility.Visible)
                {
                    HideOperatingLimitSettings();
                }
            }
        }

        /// <summary>
        /// Returns the instance declared as the "ViewModelER" resource, the same object the XAML
        /// sets as DataContext. The result is null if that resource is not an
        /// EngineeringRestrictedViewModel.
        /// </summary>
        private EngineeringRestrictedViewModel ViewModelER
            => Resources["ViewModelER"] as EngineeringRestrictedViewModel;

        private delegate void UIDelegate();
    }
}

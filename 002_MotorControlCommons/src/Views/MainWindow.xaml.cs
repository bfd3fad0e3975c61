/*
 * Code-behind for the main window: it relays messenger messages to the view model declared in the
 * window's resources and drives the motor emulator checkbox. The constructor sets the title, shows
 * or hides the emulator controls, registers one handler per MessageToMainWindow type, wires the
 * window's lifecycle events to the view model, hands it the tabs control and calls KillEmulator.
 * Checking the emulator box points the view model at the loopback address and starts a hidden
 * emulator process. Unchecking kills that process if the view model reports it running and
 * switches back to a fixed drive address. UI changes go through Dispatcher.Invoke, so they run on
 * the window's thread whatever thread sends the message.
 */
using System;
using System.Diagnostics;
using System.Net.Http;
using System.Reflection;
using System.Windows;

using MotorControl.Commons.ViewModels;
using MotorControl.Core.Globals;
using MotorControl.Core.Models;
using MotorControl.Core.MvvmMessages.MainWindow;

namespace MotorControl.Commons.Views {
    public partial class MainWindow {
        private static readonly HttpClient client = new HttpClient();

        /// <summary>
        /// Assigned only in HandleEnableMotorEmulator, and killed in HandleDisableMotorEmulator
        /// only when the view model's running flag is set.
        /// </summary>
        private Process MotorEmulatorProcess;
        
        public MainWindow (TabsControl tabsControl) {
            // The title carries the entry assembly's version, read once at construction.
            Title = $"Pelsalio I-Con {Assembly.GetEntryAssembly().GetName().Version}";

            this.InitializeComponent();
            // The emulator checkbox and its label are collapsed when Internal_Use is set and shown
            // otherwise.
            if (Globals.Internal_Use) {
                HideMotorEmulator();
            } else {
                ShowMotorEmulator();
            }
            
            // Each registration uses this window as recipient, and each handler below only
            // forwards the message's payload to the view model method of the same purpose.
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<MessageToMainWindow_MotorDirectionChanged>(this, MotorDirectionChanged);
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<MessageToMainWindow_MotorRunCommandChanged>(this, MotorRunCommandChanged);
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<MessageToMainWindow_ModbusOverride>(this, ModbusOverride);
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<MessageToMainWindow_StorePermanentParameterSettings>(this, StorePermanentParameterSettings);
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<MessageToMainWindow_ApplyParameterSettings>(this, ApplyParameterSettings);
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<MessageToMainWindow_ApplyConnectionSettings>(this, ApplyConnectionSettings);
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<MessageToMainWindow_ApplyEngineeringRestricted>(this, ApplyEngineeringRestricted);
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<MessageToMainWindow_ConnectCommandChanged>(this, ConnectCommandChanged);
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<MessageToMainWindow_SetReading>(this, SetReading);
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<MessageToMainWindow_ChangeCheckedStatus>(this, ChangeCheckedStatus);
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<MessageToMainWindow_ChangeSaveStateCheckedStatus>(this, ChangeSaveStateCheckedStatus);
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<MessageToMainWindow_ChangeMotorSpeed>(this, ChangeMotorSpeed);
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<MessageToMainWindow_ClearFaultsAndWarnings>(this, ClearFaultsAndWarnings);
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<MessageToMainWindow_FirmwareConnectionStateChanged>(this, FirmwareConnectionStateChanged);
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<MessageToMainWindow_BackToApplication>(this, BackToApplication);
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<MessageToMainWindow_Alert>(this, Alert);
            // These three ignore the payload and only change the save-state checkbox or the log
            // controls' layout.
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<MessageToMainWindow_UncheckSaveState>(this, x => UncheckSaveState());
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<MessageToMainWindow_HideLogIncrement>(this, x => HideLogIncrement());
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<MessageToMainWindow_ShowLogIncrement>(this, x => ShowLogIncrement());

            // The view model receives the window's Loaded, Unloaded and Closing events directly
            // rather than through messages.
            Loaded += ViewModel.OnLoaded;
            Unloaded += ViewModel.OnUnloaded;
            Closing += ViewModel.OnClosing;

            // The tabs control passed to the constructor is handed to the view model, then
            // KillEmulator runs once at startup; it is the same call made when the emulator box is
            // unchecked.
            ViewModel.Control = tabsControl;
            ViewModel.KillEmulator();
        }

        private void Alert (MessageToMainWindow_Alert message) {
            ViewModel.Alert(message.Message);
        }

        private void ConnectCommandChanged (MessageToMainWindow_ConnectCommandChanged message) {
            ViewModel.ConnectCommandChanged(message._Protocol);
        }

        public void SetReading (MessageToMainWindow_SetReading message) {
            ViewModel.SetReading();
        }

        public void BackToApplication (MessageToMainWindow_BackToApplication message) {
            ViewModel.BackToAppCommandHandler();
        }

        public void ChangeCheckedStatus (MessageToMainWindow_ChangeCheckedStatus message) {
            ViewModel.ChangeCheckedStatus(message.CheckedStatus);
        }

        public void ChangeSaveStateCheckedStatus (MessageToMainWindow_ChangeSaveStateCheckedStatus message) {
            ViewModel.ChangeSaveStateCheckedStatus(message.SaveStateCheckedStatus);
        }

        private void ApplyConnectionSettings (MessageToMainWindow_ApplyConnectionSettings message) {
            ViewModel.ApplyConnectionSettings(message.Ip, message.ComPort, message.BaudRate, message.Parity, message.StopBits, message.UnitIdentifier);
        }

        private void ApplyParameterSettings (MessageToMainWindow_ApplyParameterSettings message) {
            ViewModel.ApplyParameterSettings(message.Model);
        }

        private void ApplyEngineeringRestricted (MessageToMainWindow_ApplyEngineeringRestricted message) {
            ViewModel.ApplyEngineeringRestricted(message.Model);
        }

        private void StorePermanentParameterSettings (MessageToMainWindow_StorePermanentParameterSettings message) {
            ViewModel.StorePermanentParameterSettings();
        }

        private void MotorRunCommandChanged (MessageToMainWindow_MotorRunCommandChanged message) {
            ViewModel.MotorRunCommandChanged(message.Command);
        }

        private void ModbusOverride (MessageToMainWindow_ModbusOverride message) {
            ViewModel.ModbusOverride();
        }

        private void MotorDirectionChanged (MessageToMainWindow_MotorDirectionChanged message) {
            ViewModel.ChangeMotorDirection(message.Direction);
        }

        private void ChangeMotorSpeed (MessageToMainWindow_ChangeMotorSpeed message) {
            ViewModel.ChangeMotorSpeed(message.Speed);
        }

        private void ClearFaultsAndWarnings (MessageToMainWindow_ClearFaultsAndWarnings message) {
            ViewModel.ClearFaultsAndWarnings();
        }
        
        private void FirmwareConnectionStateChanged(MessageToMainWindow_FirmwareConnectionStateChanged message) {
            ViewModel.FirmwareConnectionStateChanged(message.Connected);
        }

        /// <summary>
        /// Every forwarder depends on this lookup, which returns the instance created from the XAML
        /// resource keyed ViewModel.
        /// </summary>
        private MainWindowViewModel ViewModel => Resources["ViewModel"] as MainWindowViewModel;

        #region Disabling MotorEmulator 
        public void HideMotorEmulator () {
            Dispatcher.Invoke(new UIDelegate(() => {
                motorEmulator.Visibility = Visibility.Collapsed;
                motorEmulatorLabel.Visibility = Visibility.Collapsed;
            }));
        }

        public void ShowMotorEmulator () {
            Dispatcher.Invoke(new UIDelegate(() => {
                motorEmulator.Visibility = Visibility.Visible;
                motorEmulatorLabel.Visibility = Visibility.Visible;
            }));
        }
        #endregion

        /// <summary>
        /// Checkbox toggles reach the view model as a plain boolean. UncheckSaveState clears the
        /// box from code, and when it was checked this raises Unchecked and so also reports false
        /// here.
        /// </summary>
        public void HandleEnableSaveFaultState(object sender, RoutedEventArgs e) {
            ViewModel.UpdateSaveStateCheckedStatus(true);
        }
        public void HandleDisableSaveFaultState(object sender, RoutedEventArgs e) {
            ViewModel.UpdateSaveStateCheckedStatus(false);
        }

        /// <summary>
        /// Launches the bundled emulator executable with no shell and no window.
        /// </summary>
        public void HandleEnableMotorEmulator (object sender, RoutedEventArgs e) {
            const string filename = "MotorEmulator\\MotorEmulator-win-x86.exe";
            const string workingdirectory = "MotorEmulator";

            EmulatorSetup();

            MotorEmulatorProcess?.Dispose();
            MotorEmulatorProcess = new Process {
                StartInfo = new ProcessStartInfo {
                    FileName = filename,
                    UseShellExecute = false,
                    CreateNoWindow = true,
                    WorkingDirectory = workingdirectory
                }
            };
            MotorEmulatorProcess.Start();
            // This running flag is what HandleDisableMotorEmulator checks before killing the
            // process.
            ViewModel.SetMotorEmulatorRunning(true);
        }

        public void HandleDisableMotorEmulator (object sender, RoutedEventArgs e) {
            ViewModel.KillEmulator();
            // The flag is read after ViewModel.KillEmulator has run, so whatever that call does to
            // it decides whether Kill is called.
            if (ViewModel.MotorEmulatorRunning) {
                MotorEmulatorProcess.Kill();
            }
            // The box is already unchecked here, so MotorSetup raises no further event; it only
            // restores the fixed drive IP.
            MotorSetup();
        }

        /// <summary>
        /// Called from code while the box is unchecked, this raises Checked and so also runs
        /// HandleEnableMotorEmulator and starts the process.
        /// </summary>
        public void EmulatorSetup () {
            Dispatcher.Invoke(new UIDelegate(() => {
                motorEmulator.IsChecked = true;
                ViewModel.UpdateIP("127.0.0.1");
            }));
        }

        /// <summary>
        /// Called from code while the box is checked, this raises Unchecked and so also runs the
        /// disable path.
        /// </summary>
        public void MotorSetup () {
            Dispatcher.Invoke(new UIDelegate(() => {
                motorEmulator.IsChecked = false;
                ViewModel.UpdateIP("172.17.20.100");
            }));
        }

        /// <summary>
        /// Gives the lambdas passed to Dispatcher.Invoke a concrete delegate type. The later
        /// methods use the Action overload instead, with the same effect.
        /// </summary>
        private delegate void UIDelegate();

        public void UncheckSaveState () {
            Dispatcher.Invoke(() => {
                saveFaultState.IsChecked = false;
            });
        }

        /// <summary>
        /// Collapsing the increment box widens the log button into its place: 263 against 163 when
        /// the box is shown, a difference of 100.
        /// </summary>
        public void HideLogIncrement () {
            Dispatcher.Invoke(() => {
                logIncrement.Visibility = Visibility.Collapsed;
                logCommand.MinWidth = 263;
                logCommand.MaxWidth = 263;
            });
        }

        public void ShowLogIncrement () {
            Dispatcher.Invoke(() => {
                logIncrement.Visibility = Visibility.Visible;
                logCommand.MinWidth = 163;
                logCommand.MaxWidth = 163;
            });
        }
    }
}

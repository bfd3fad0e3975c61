/*
 * Code-behind for the motor control panel: it forwards messenger messages to its view model and
 * decides which inputs are enabled. The constructor registers handlers for app state, speed range
 * setup, Modbus data, direction, speed readback and run state. Each handler passes its payload to
 * the matching view model method. The control mode message is handled here instead. In mode 0,
 * each of speed, start/stop and direction is editable only when its source value is 0, and any
 * other mode enables all of them.
 */
using System.Windows.Controls;
using MotorControl.Commons.ViewModels._MotorControl;
using MotorControl.Core.Enums;
using MotorControl.Core.Models;
using MotorControl.Core.MvvmMessages.ManagementPanel;
using MotorControl.Core.Globals;

namespace MotorControl.Commons.Views._MotorControl {
    public partial class MotorControlControl : UserControl {
        public MotorControlControl () {
            InitializeComponent();

            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<AppState>(this, message => ViewModel.LoadState(message));
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<MessageToMotorControlControl_Setup>(this, message => ViewModel.Setup(message.SpeedMin, message.SpeedMax));
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<MessageToMotorControlControl>(this, message => ViewModel.UpdateData(message.ModBus));
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<MessageToMotorControlControl_ChangedDirectionAllowed>(this, message => ViewModel.ChangeDirectionAllowed(message.DirectionAllowed));
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<MessageToMotorControlControl_ChangedSpeedReadback>(this, message => ViewModel.ChangedSpeedReadback(message.Readback));
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<MessageToMotorControlControl_ChangedDirection>(this, message => ViewModel.ChangeDirection(message.Direction));
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<MessageToMotorControlControl_MotorRunStateChanged>(this, message => ViewModel.MotorRunStateChanged(message.IsMotorRunning));
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<MessageToMotorControlControl_ControlModeChanged>(this, ControlModeChanged);
        }

        private void ControlModeChanged(MessageToMotorControlControl_ControlModeChanged message) {
            if (message.ControlMode == ControlModes.Local) {
                Dispatcher.Invoke(new UIDelegate(() => {
                    // The numeric box and the slider share SpeedSource, so they are always enabled
                    // or disabled together. For example, mode 0 with SpeedSource 1,
                    // StartStopSource 0 and DirectionSource 2 leaves only the start/stop button
                    // usable.
                    NumericTag.IsEnabled = message.SpeedSource == ControlModes.Local;
                    SliderTag.IsEnabled = message.SpeedSource == ControlModes.Local;
                    startStopButton.IsEnabled = message.StartStopSource == ControlModes.Local;
                    directionBox.IsEnabled = message.DirectionSource == ControlModes.Local;
                }));
            } else {
                Dispatcher.Invoke(new UIDelegate(() => {
                    NumericTag.IsEnabled = true;
                    SliderTag.IsEnabled = true;
                    startStopButton.IsEnabled = true;
                    directionBox.IsEnabled = true;
                }));
            }
        }

        /// <summary>
        /// Returns the instance created from the XAML resource keyed ViewModel, which every
        /// registered handler above relies on.
        /// </summary>
        private MotorControlControlViewModel ViewModel => Resources["ViewModel"] as MotorControlControlViewModel;

        private delegate void UIDelegate();
    }
}

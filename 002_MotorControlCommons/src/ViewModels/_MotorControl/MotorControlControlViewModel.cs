/*
 * Keeps the motor control panel in step with the drive and turns user actions into messages for
 * the main window. Values read from the drive arrive through UpdateData and the *Changed methods
 * and are written through the UIOnly setters or plain properties, so the view refreshes without
 * echoing them back. User edits go through the Speed and MotorDirection setters, whose handlers
 * post ChangeMotorSpeed and ChangeDirection. The start/stop command advances MotorRunStatus, arms
 * a ten-second timeout that reverts a stalled start, and posts the matching run command, while a
 * direction forced by ChangeDirectionAllowed is re-posted on each UpdateData whenever the drive
 * reports another one.
 */
using System;
using System.Threading.Tasks;
using MotorControl.Commons.Shared;
using MotorControl.Commons.Popups;
using MotorControl.Core.Commanding.RelayCommand;
using MotorControl.Core.Enums;
using MotorControl.Core.Extensions;
using MotorControl.Core.Helpers;
using MotorControl.Core.Interfaces;
using MotorControl.Core.Interfaces.ModBus;
using MotorControl.Core.Interfaces.MotorControlSettings;
using MotorControl.Core.Mappers;
using MotorControl.Core.Models;
using MotorControl.Core.Globals;
using MotorControl.Infrastructure.MvvmMessenger;
using MotorControl.Infrastructure.MvvmMessenger.SendTo.MainWindow;
using MotorControl.Infrastructure.MvvmMessenger.SendTo.ParameterSettings;
using Microsoft.Extensions.DependencyInjection;
using Messages = MotorControl.Infrastructure.MvvmMessenger.Messages;

namespace MotorControl.Commons.ViewModels._MotorControl
{
    public class MotorControlControlViewModel : BaseViewModel, IMotorControlSettings, IAppStatePropertyChangedNotifier
    {
        public MotorControlControlViewModel()
        {
            _messages = new Messages();
            StartStopCommand = new RelayCommand(StartStopCommandHandler);
            ModbusOverrideCommand = new RelayCommandAsync(ModbusOverrideCommandHandler);
            // Resolved once here; because of the null-conditional call it stays null when
            // ServiceCollectionKeeper has no provider yet.
            SessionSaver = ServiceCollectionKeeper.ServiceProvider?.GetRequiredService<ISessionSaver>();

            MotorRunStatus = MotorRunStatus.Stopped;
        }

        public RelayCommand StartStopCommand { get; set; }
        public RelayCommandAsync ModbusOverrideCommand { get; }

        public ISessionSaver SessionSaver { get; set; }

        private int _readback;
        public int Readback
        {
            get => _readback;
            set => SetPropertyValue(ref _readback, value);
        }

        private int _speed;
        private int _speedMax;
        public int SpeedMax
        {
            get => _speedMax;
            set => SetPropertyValue(ref _speedMax, value);
        }

        private int _speedMin;
        public int SpeedMin
        {
            get => _speedMin;
            set => SetPropertyValue(ref _speedMin, value);
        }

        private bool _motorRunning;
        public bool MotorRunning
        {
            get => _motorRunning;
            set => SetPropertyValue(ref _motorRunning, value);
        }

        private int _controlMode;

        public int ControlMode
        {
            get => _controlMode;
            set => SetPropertyValue(ref _controlMode, value);
        } 

        private bool _isEnabledMotorDirection;
        private Rotation _motorDirection; 

        private Messages _messages;
        private MotorRunStatus _motorRunStatus;

        public Rotation MotorDirection
        {
            get => _motorDirection;
            set => SetPropertyValue(ref _motorDirection, value, MotorDirectionChanged, this.PropertyValueChanged);
        }

        /// <summary>
        /// Write-only twin of MotorDirection: it sets the same field and raises the notification
        /// under MotorDirection's name but passes no change handler, so a direction read from the
        /// drive updates the view without being posted back as a ChangeDirection message.
        /// </summary>
        public Rotation MotorDirectionUIOnly
        {
            set => SetPropertyValue(ref _motorDirection, value, nameof(MotorDirection));
        }

        /// <summary>
        /// Direction imposed by the last ChangeDirectionAllowed call, or null when none was
        /// imposed; KeepSyncedMotorDirection compares the drive's reported direction against it.
        /// </summary>
        private Rotation? MotorDirectionAllowedSubmitted { get; set; } = null;

        public int Speed
        {
            get => _speed;
            set => SetPropertyValue(ref _speed, value, SpeedChanged, this.PropertyValueChanged);
        }

        /// <summary>
        /// Same pattern as MotorDirectionUIOnly: updates Speed's field and notification without
        /// calling SpeedChanged.
        /// </summary>
        public int SpeedUIOnly
        {
            set => SetPropertyValue(ref _speed, value, nameof(Speed));
        }

        public bool IsEnabledMotorDirection
        {
            get => _isEnabledMotorDirection;
            set => SetPropertyValue(ref _isEnabledMotorDirection, value);
        }

        public MotorRunStatus MotorRunStatus
        {
            get => _motorRunStatus;
            set => SetPropertyValue(ref _motorRunStatus, value);
        }

        public void UpdateData(IModBusRegisters modBus)
        {
            Readback = modBus.MotorSpeedReadback;
            // Shows the drive's speed setting but never below the user minimum, e.g. minimum 300
            // and setting 0 display 300.
            SpeedUIOnly = Math.Max(modBus.LimitsSpeedUserMin, modBus.MotorSpeedSetting);
            MotorDirectionUIOnly = modBus.MotorDirection;
            // Runs after the drive's direction has been written, so the comparison uses the
            // current reading.
            KeepSyncedMotorDirection();
        }

        public void LoadState(AppState state)
        {
        }

        public void ChangeDirectionAllowed(RotationAllowed directionAllowed)
        {
            var directionAllowedChange = directionAllowed.GetFromRotationAllowed();
            MotorDirectionAllowedSubmitted = directionAllowedChange;
            // A non-null direction goes through the MotorDirection setter and so may be posted to
            // the drive; null keeps the current direction, and only then is the direction control
            // enabled.
            MotorDirection = directionAllowedChange ?? MotorDirection;
            IsEnabledMotorDirection = !directionAllowedChange.HasValue;
        }

        public void ChangeDirection(Rotation direction)
        {
            MotorDirection = direction;
        }

        public void ChangedSpeedReadback(int readback)
        {
            Readback = readback;
        }

        public void MotorRunStateChanged(bool isMotorRunning)
        {
            // MotorRunStatus feeds the start/stop state and the timeout check, while MotorRunning
            // gates MotorDirectionChanged.
            MotorRunStatus = isMotorRunning.Get();
            MotorRunning = isMotorRunning;
        }

        public void Setup(int speedMin, int speedMax)
        {
            SpeedMax = speedMax;
            SpeedMin = speedMin;
        }

        private void StartStopCommandHandler()
        {
            // When MoveNext yields no next status the command does nothing.
            if (MotorRunStatus.MoveNext(out MotorRunStatus motorRunStatus))
            {
                MotorRunStatus = motorRunStatus;
                // Armed on every transition, but it acts only if the status is still Starting ten
                // seconds later, reverting it to Stopped and raising an alert.
                TimeoutWatcher.Start(() =>
                                     {
                                         if (MotorRunStatus == MotorRunStatus.Starting)
                                         {
                                             MotorRunStatus = MotorRunStatus.Stopped;
                                             _messages.Alert("Failed to start the motor.");
                                         }
                                     },
                                     TimeSpan.FromSeconds(10).TotalMilliseconds);
                _messages.To.MainWindow.ChangeMotorRunState(MotorRunStatus.GetCommand());
            }
        }

        /// <summary>
        ///     Modbus Override - asks for confirmation, then hands motor control to Modbus
        ///     and refreshes the parameter settings.
        /// </summary>
        private async Task ModbusOverrideCommandHandler()
        {
            var result = MotorControlDialog.Show("Modbus Override:\n" +
                                                 "Do you want to Override Motor Control with Modbus Control?", false);

            if (result)
            {
                // The steps run one after another, so the parameter refresh comes roughly a second
                // after the override message.
                await Task.Run(() => _messages.To.MainWindow.ModbusOverride());
                await Task.Run(() => Task.Delay(1000));
                await Task.Run(() => _messages.To.ParameterSettingsControls.Refresh());
            }
        }

        private void SpeedChanged(int speed)
        {
            _messages.To.MainWindow.ChangeMotorSpeed(speed);
        }

        private void MotorDirectionChanged(Rotation direction)
        {
            // While the motor runs the change is posted only when Globals.Internal_Use is set;
            // otherwise only the local field changed, and the next UpdateData replaces it with the
            // drive's direction.
            if (!MotorRunning || Globals.Internal_Use)
            {
                _messages.To.MainWindow.ChangeDirection(direction);
            }
        }

        private void KeepSyncedMotorDirection()
        {
            // Re-posts the imposed direction without touching the local property;
            // MotorDirectionChanged still applies its running-motor rule.
            if (MotorDirectionAllowedSubmitted != null && MotorDirection != MotorDirectionAllowedSubmitted)
            {
                MotorDirectionChanged(MotorDirectionAllowedSubmitted.Value);
            }
        }
    }
}

/*
 * Builds and broadcasts the commands and notifications the main window reacts to, using one
 * message type per request, through the shared MVVM Light messenger. Each method fills the message
 * from its arguments, sends it at once and returns this, so calls can be chained, for example
 * StorePermanentSettings().ApplyParameterSettings(model). Methods without arguments send empty
 * messages whose type alone is the signal.
 */
using MotorControl.Core.Enums;
using MotorControl.Core.Models;
using MotorControl.Core.MvvmMessages;
using MotorControl.Core.MvvmMessages.MainWindow;
using GalaSoft.MvvmLight.Messaging;

// Types of messages that are sent to the main window

namespace MotorControl.Infrastructure.MvvmMessenger.SendTo.MainWindow
{
    public class MainWindowMessages : MessageTo
    {
        public MainWindowMessages StorePermanentSettings()
        {
            Messenger.Default.Send(new MessageToMainWindow_StorePermanentParameterSettings());

            return this;
        }

        public MainWindowMessages ApplyParameterSettings(MotorControl.Core.Models.ParameterSettings model)
        {
            Messenger.Default.Send(new MessageToMainWindow_ApplyParameterSettings()
            {
                Model = model
            });

            return this;
        }

        public MainWindowMessages ApplyEngineeringRestricted(MotorControl.Core.Models.EngineeringRestricted model)
        {
            Messenger.Default.Send(new MessageToMainWindow_ApplyEngineeringRestricted()
            {
                Model = model
            });

            return this;
        }

        public MainWindowMessages ChangeMotorRunState(MotorRunCommand command)
        {
            // The run command is passed through as given, and this class does not check it against
            // the current run state.
            Messenger.Default.Send(new MessageToMainWindow_MotorRunCommandChanged()
            {
                Command = command
            });
            return this;
        }

        public MainWindowMessages ModbusOverride()
        {
            Messenger.Default.Send(new MessageToMainWindow_ModbusOverride());
            return this;
        }

        public MainWindowMessages ChangeConnectState(Protocol protocol)
        {
            // Only the protocol goes into _Protocol. No address details travel with this message,
            // because ApplyConnectionSettings carries them separately.
            Messenger.Default.Send(new MessageToMainWindow_ConnectCommandChanged
            {
                _Protocol = protocol
            });
            return this;
        }

        public MainWindowMessages SetReading(bool reading)
        {
            Messenger.Default.Send(new MessageToMainWindow_SetReading
            {
                Reading = reading
            });
            return this;
        }

        public MainWindowMessages ReadRegisters()
        {
            // ReadRegisters sends a SetReading message with Reading left unset, so receivers see
            // the same type that SetReading sends and get Reading at its default.
            Messenger.Default.Send(new MessageToMainWindow_SetReading());
            return this;
        }

        public MainWindowMessages ChangeCheckedStatus(bool checkedStatus)
        {
            Messenger.Default.Send(new MessageToMainWindow_ChangeCheckedStatus
            {
                CheckedStatus = checkedStatus
            });
            return this;
        }

        public MainWindowMessages ChangeSaveStateCheckedStatus(bool saveStateCheckedStatus)
        {
            Messenger.Default.Send(new MessageToMainWindow_ChangeSaveStateCheckedStatus
            {
                SaveStateCheckedStatus = saveStateCheckedStatus
            });
            return this;
        }

        public MainWindowMessages ChangeDirection(Rotation direction)
        {
            Messenger.Default.Send(new MessageToMainWindow_MotorDirectionChanged
            {
                Direction = direction
            });
            return this;
        }

        public MainWindowMessages Alert(string message)
        {
            // The text is passed on unchanged, and null or empty strings are sent as they are.
            Messenger.Default.Send(new MessageToMainWindow_Alert
            {
                Message = message
            });
            return this;
        }

        public MainWindowMessages ApplyConnectionSettings(string ip, string comPort, string baudRate, string parity, string stopbits, string unitIdentifier)
        {
            // All six connection values stay strings and are forwarded without parsing or
            // validation, so any conversion of baud rate, parity, stop bits or unit identifier is
            // left to the receiver.
            Messenger.Default.Send(new MessageToMainWindow_ApplyConnectionSettings
            {
                Ip = ip,
                ComPort = comPort,
                BaudRate = baudRate,
                Parity = parity,
                StopBits = stopbits,
                UnitIdentifier = unitIdentifier
            });
            return this;
        }

        public MainWindowMessages ChangeMotorSpeed(int speed)
        {
            // The speed is sent as given, with no range check here.
            Messenger.Default.Send( new MessageToMainWindow_ChangeMotorSpeed
            {
                Speed = speed
            });
            return this;
        }

        // EngineeringRestrictedMessages

        public MainWindowMessages ClearFaultsAndWarnings()
        {
            // The clear and enable commands for faults, warnings and the AFE carry no data, so the
            // receiver decides what to clear or toggle.
            Messenger.Default.Send(new MessageToMainWindow_ClearFaultsAndWarnings());
            return this;
        }

        public MainWindowMessages ClearAFEFaults()
        {
            Messenger.Default.Send(new MessageToMainWindow_ClearAFEFaults());
            return this;
        }

        public MainWindowMessages ClearCIMFanWarnings()
        {
            Messenger.Default.Send(new MessageToMainWindow_ClearCIMFanWarnings());
            return this;
        }

        public MainWindowMessages AFEEnableDisable()
        {
            // AFEEnableDisable carries no target state, so the receiver has to choose between
            // enable and disable on its own.
            Messenger.Default.Send(new MessageToMainWindow_AFEEnableDisable());
            return this;
        }

        // MainWindow Firmware

        public MainWindowMessages FirmwareConnectionStateChanged(bool connected)
        {
            // Reports the firmware connection flag as given. Unlike
            // EngineeringRestrictedMessages.Update, it sends a message for both true and false.
            Messenger.Default.Send(new MessageToMainWindow_FirmwareConnectionStateChanged
            {
                Connected = connected
            });
            return this;
        }

        public MainWindowMessages BackToAppCommand()
        {
            Messenger.Default.Send(new MessageToMainWindow_BackToApplication());
            return this;
        }

        public MainWindowMessages UncheckSaveState()
        {
            // UncheckSaveState sends no flag, whereas ChangeSaveStateCheckedStatus lets the caller
            // choose true or false.
            Messenger.Default.Send(new MessageToMainWindow_UncheckSaveState());
            return this;
        }

        // Log

        public MainWindowMessages HideLogIncrement()
        {
            // Hiding and showing the log increment use two separate empty message types rather
            // than one message with a flag.
            Messenger.Default.Send(new MessageToMainWindow_HideLogIncrement());
            return this;
        }

        public MainWindowMessages ShowLogIncrement()
        {
            Messenger.Default.Send(new MessageToMainWindow_ShowLogIncrement());
            return this;
        }
    }
}

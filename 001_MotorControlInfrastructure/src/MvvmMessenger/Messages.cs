/*
 * Gives view models one entry point for sending MvvmLight messages. `Messages.To` leads to
 * `MessageTo`, whose properties each build a new sender for one recipient group. A caller picks a
 * group and calls a method that fills a message object and sends it through `Messenger.Default`.
 * The senders shown here inherit from `MessageTo` and return themselves, so one sentence can reach
 * several recipients, such as `To.Warnings.Update(...).MotorControl.Setup(...)`. No state is kept
 * between sends beyond the single `MessageTo` held by each `Messages` instance.
 */
using MotorControl.Infrastructure.MvvmMessenger.SendTo._MotorControl;
using MotorControl.Infrastructure.MvvmMessenger.SendTo.All;
using MotorControl.Infrastructure.MvvmMessenger.SendTo.EngineeringRestricted;
using MotorControl.Infrastructure.MvvmMessenger.SendTo.MainWindow;
using MotorControl.Infrastructure.MvvmMessenger.SendTo.MotorConnection;
using MotorControl.Infrastructure.MvvmMessenger.SendTo.MotorConnection.MotorConnectionPopupMessages;
using MotorControl.Infrastructure.MvvmMessenger.SendTo.MotorDigitalInfo;
using MotorControl.Infrastructure.MvvmMessenger.SendTo.ParameterSettings;
using MotorControl.Infrastructure.MvvmMessenger.SendTo.StatusBar;
using MotorControl.Infrastructure.MvvmMessenger.SendTo.Tabs;
using MotorControl.Infrastructure.MvvmMessenger.SendTo.Warnings;

namespace MotorControl.Infrastructure.MvvmMessenger
{
    /// <summary>
    /// Facade that view models hold. It adds `Alert` as a shortcut for the most common main-window
    /// message.
    /// </summary>
    public class Messages
    {
        /// <summary>
        /// Built once per `Messages` instance. Every recipient property on it still builds a new
        /// sender each time it is read.
        /// </summary>
        public MessageTo To { get; } = new MessageTo();

        /// <summary>
        /// Forwards to `MainWindowMessages.Alert`, so any delivery rules for alerts live there.
        /// </summary>
        public void Alert(string message)
        {
            To.MainWindow.Alert(message);
        }

    }

    /// <summary>
    /// Labelling Expectations
    ///     MessageHandlerName/MessageReceiverClassName (without the Messages).MessageName
    /// </summary>

    public class MessageTo
    {
        /// <summary>
        /// These are expression-bodied getters, not initialised fields. Several sender types derive
        /// from `MessageTo`, so eager fields would make each new sender build its own senders, and
        /// so on without end, overflowing the stack. Each read allocates a small, stateless object.
        /// </summary>
        public MotorControlMessages MotorControl => new MotorControlMessages();

        public GraphicalReadbacksMessages GraphicalReadbacks => new GraphicalReadbacksMessages();

        public MotorDigitalInfoMessages MotorDigitalInfo => new MotorDigitalInfoMessages();
        public DigitalReadbacksMessages DigitalReadbacks => new DigitalReadbacksMessages();
        public AFEReadbacksMessages AFEReadbacks => new AFEReadbacksMessages();
        public ERAFEReadbacksMessages ERAFEReadbacks => new ERAFEReadbacksMessages();

        public AnalogDigitalConfigMessages AnalogDigitalConfig => new AnalogDigitalConfigMessages();
        public TemperatureReadbacksMessages TemperatureReadbacks => new TemperatureReadbacksMessages();

        public ParameterMonitorMessages ParameterMonitor => new ParameterMonitorMessages();

        public EngineeringRestrictedMessages EngineeringRestricted => new EngineeringRestrictedMessages();
        public EngineeringRestrictedControlsMessages EngineeringRestrictedControls => new EngineeringRestrictedControlsMessages();

        public ERParameterMonitorMessages ERParameterMonitor => new ERParameterMonitorMessages();

        public ParameterSettingsMessages ParameterSettings => new ParameterSettingsMessages();
        public ParameterSettingsControlsMessages ParameterSettingsControls => new ParameterSettingsControlsMessages();

        public MotorInformationMessages MotorInformation => new MotorInformationMessages();
        public DebugInformationMessages DebugInformation => new DebugInformationMessages();

        public MainWindowMessages MainWindow => new MainWindowMessages();
        public MotorConnectionMessages MotorConnection => new MotorConnectionMessages();
        public StatusBarMessages StatusBar => new StatusBarMessages();
        public WarningsMessages Warnings => new WarningsMessages();
        public TabsMessages Tabs => new TabsMessages();
        public FirmwareUpdateMessages FirmwareUpdate => new FirmwareUpdateMessages();

        public MotorConnectionSerialMessages MotorConnectionSerial => new MotorConnectionSerialMessages();
        public MotorConnectionTCPMessages MotorConnectionTCP => new MotorConnectionTCPMessages();

        /// <summary>
        /// Meant for messages that every listener should receive, rather than one control.
        /// </summary>
        public ToAllMessages All => new ToAllMessages();

    }


}

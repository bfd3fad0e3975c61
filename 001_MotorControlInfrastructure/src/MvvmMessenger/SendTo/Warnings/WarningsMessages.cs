/*
 * Pushes device fault and warning state to the warnings control through the default MvvmLight
 * messenger. `Update` delivers a full snapshot: fault bit fields, warning flags, and firmware and
 * hardware identifiers for both the CIM and INV sides. `ControlModeChanged` reports only which
 * sources now start, stop and clear faults. Each method builds a new message object per call and
 * returns the sender for chaining.
 */
using GalaSoft.MvvmLight.Messaging;

using MotorControl.Core.MvvmMessages.Warnings;

namespace MotorControl.Infrastructure.MvvmMessenger.SendTo.Warnings
{
    public class WarningsMessages : MessageTo
    {
        /// <summary>
        /// Copies each argument one-to-one into the message. Two names change:
        /// `deviceCIMHardwareID` goes to `CIMHardwareID` and `deviceINVHardwareID` to
        /// `INVHardwareID`. Adding a field therefore means changing this signature, the initializer
        /// and the message class together. The `Has...` flags are passed in, not derived here from
        /// `faults` or `warnings`.
        /// </summary>
        public WarningsMessages Update(
            uint faults, 
            int parametersUpdate,
            uint gatedrivefaults, 
            uint overtempfaults, 
            uint commiofaults, 
            uint warnings,
            bool hasActiveFaults,
            bool hasActiveWarnings,
            int deviceFWCIMMajor,
            int deviceFWCIMMinor,
            int deviceFWCIMBuild,
            int deviceFWINVMajor,
            int deviceFWINVMinor,
            int deviceFWINVBuild,
            int deviceCIMHardwareID,
            int deviceINVHardwareID)
        {
            MessageToWarningsControl MessageToWarningsControl = new MessageToWarningsControl
            {
                Warnings = warnings,
                Faults = faults,
                ParametersUpdate = parametersUpdate,
                GateDriveFaults = gatedrivefaults,
                OverTempFaults = overtempfaults,
                CommIOFaults = commiofaults,
                HasActiveFaults = hasActiveFaults,
                HasActiveWarnings = hasActiveWarnings,
                DeviceFWCIMMajor = deviceFWCIMMajor,
                DeviceFWCIMMinor = deviceFWCIMMinor,
                DeviceFWCIMBuild = deviceFWCIMBuild,
                DeviceFWINVMajor = deviceFWINVMajor,
                DeviceFWINVMinor = deviceFWINVMinor,
                DeviceFWINVBuild = deviceFWINVBuild,
                CIMHardwareID = deviceCIMHardwareID,
                INVHardwareID = deviceINVHardwareID
            };
            // Delivery is synchronous in MvvmLight, so registered handlers have run by the time
            // this returns.
            Messenger.Default.Send(MessageToWarningsControl);
            return this;
        }


        /// <summary>
        /// The `clearFaultSource` argument is stored in the `ClearFaultsSource` property, with
        /// "Faults" plural.
        /// </summary>
        public WarningsMessages ControlModeChanged(int controlMode, int startStopSource, int clearFaultSource)
        {
            MessageToWarningsControl_ControlModeChanged messageToWarningsControl_ControlModeChanged = new MessageToWarningsControl_ControlModeChanged
            {
                ControlMode = controlMode,
                StartStopSource = startStopSource,
                ClearFaultsSource = clearFaultSource,
            };
            Messenger.Default.Send(messageToWarningsControl_ControlModeChanged);
            return this;
        }
    }
}

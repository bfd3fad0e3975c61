/*
 * Tells the motor control panel, via the shared messenger, that the rotation direction changed,
 * returning this for chaining.
 */
using MotorControl.Core.Enums;
using MotorControl.Core.MvvmMessages;
using MotorControl.Core.MvvmMessages.ManagementPanel;
using GalaSoft.MvvmLight.Messaging;

namespace MotorControl.Infrastructure.MvvmMessenger.SendTo.MotorDigitalInfo
{
    public class MotorDigitalInfoMessages : MessageTo
    {
        public MotorDigitalInfoMessages UpdateDirection(Rotation direction)
        {
            // Only the direction is sent, and no run state goes with it.
            Messenger.Default.Send(new MessageToMotorControlControl_ChangedDirection
            {
                Direction = direction
            });
            return this;
        }
    }
}

/*
 * Forwards register snapshots and motor run-state changes to the engineering-restricted control
 * through the shared messenger, and both methods return this for chaining.
 */
using MotorControl.Core.Interfaces.ModBus;
using MotorControl.Core.MvvmMessages;
using GalaSoft.MvvmLight.Messaging;
using MotorControl.Core.MvvmMessages.EngineeringRestricted;

namespace MotorControl.Infrastructure.MvvmMessenger.SendTo.EngineeringRestricted
{
    public class EngineeringRestrictedMessages : MessageTo
    {
        public EngineeringRestrictedMessages Update(IModBusRegisters modBus, bool connected)
        {
            // Registers are forwarded only while connected. With connected false nothing is sent,
            // and receivers keep whatever they last got.
            if (connected)
            {
                Messenger.Default.Send(new MessageToEngineeringRestrictedControl
                {
                    ModBus = modBus
                });
            }
            return this;
        }

        public EngineeringRestrictedMessages MotorRunStateChanged(bool motorRunning)
        {
            Messenger.Default.Send(new MessageToEngineeringRestrictedControl_RunStateChanged
            {
                MotorRunning = motorRunning
            });
            return this;
        }
    }
}

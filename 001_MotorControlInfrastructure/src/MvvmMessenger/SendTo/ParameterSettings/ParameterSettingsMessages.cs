/*
 * Pushes register data and the motor run state to the parameter settings control over the default
 * messenger, and each method returns this for chaining.
 */
using GalaSoft.MvvmLight.Messaging;
using MotorControl.Core.Interfaces.ModBus;
using MotorControl.Core.MvvmMessages;

namespace MotorControl.Infrastructure.MvvmMessenger.SendTo.ParameterSettings
{
    public class ParameterSettingsMessages : MessageTo
    {
        public ParameterSettingsMessages Update(IModBusRegisters modBus, bool connected)
        {
            // When connected is false, no message goes out at all and the modBus argument is
            // ignored.
            if (connected)
            {
                Messenger.Default.Send(new MessageToParameterSettingsControl()
                {
                    ModBus = modBus
                });
            }
            return this;
        }

        public ParameterSettingsMessages MotorRunStateChanged(bool motorRunning)
        {
            Messenger.Default.Send(new MessageToParameterSettingsControl_RunStateChanged
            { 
                MotorRunning = motorRunning
            });
            return this;
        }
    }
}

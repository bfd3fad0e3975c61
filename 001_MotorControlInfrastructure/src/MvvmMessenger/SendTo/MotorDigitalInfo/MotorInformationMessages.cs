/*
 * Hands the ModBus register set to the motor information control through the shared messenger,
 * returning this for chaining.
 */
using MotorControl.Core.Interfaces.ModBus;
using MotorControl.Core.MvvmMessages;
using GalaSoft.MvvmLight.Messaging;

namespace MotorControl.Infrastructure.MvvmMessenger.SendTo.MotorDigitalInfo
{
    public class MotorInformationMessages : MessageTo
    {
        public MotorInformationMessages Fill(IModBusRegisters modBus)
        {
            // A null modBus is sent as null.
            Messenger.Default.Send(new MessageToMotorInformationControl
            {
                ModBus = modBus
            });
            return this;
        }
    }
}

/*
 * Sends commands to the engineering-restricted controls over the shared MVVM Light messenger. Each
 * method builds one message, sends it at once and returns this, so calls can be chained. All
 * methods except Refresh send the same message type and differ only by Mode, so receivers
 * registered for that type get every command and must branch on Mode. Fields a mode does not use,
 * such as Model on Reset, keep their defaults.
 */
using System;
using MotorControl.Core.Enums;
using MotorControl.Core.Interfaces.ModBus;
using MotorControl.Core.MvvmMessages.EngineeringRestricted;
using GalaSoft.MvvmLight.Messaging;

namespace MotorControl.Infrastructure.MvvmMessenger.SendTo.EngineeringRestricted
{
    public class EngineeringRestrictedControlsMessages : MessageTo
    {
        public EngineeringRestrictedControlsMessages Get(object model)
        {
            Messenger.Default.Send(new MessageToEngineeringRestrictedControls
            {
                Mode = MessageParametersMode.Get,
                Model = model
            });
            return this;
        }

        public EngineeringRestrictedControlsMessages Set(object model, IModBusRegisters modBus = null)
        {
            // modBus is optional, so a Set called with only a model sends a null ModBus, and
            // receivers must handle that case.
            Messenger.Default.Send(new MessageToEngineeringRestrictedControls
            {
                Mode = MessageParametersMode.Set,
                Model = model,
                ModBus = modBus
            });
            return this;
        }

        public EngineeringRestrictedControlsMessages Reset()
        {
            Messenger.Default.Send(new MessageToEngineeringRestrictedControls
            {
                Mode = MessageParametersMode.Reset
            });
            return this;
        }

        public EngineeringRestrictedControlsMessages SetDefaults()
        {
            Messenger.Default.Send(new MessageToEngineeringRestrictedControls
            {
                Mode = MessageParametersMode.SetDefaults
            });
            return this;
        }

        public EngineeringRestrictedControlsMessages Validate(Action<bool> setValidState)
        {
            // The method returns this rather than a result, so any validity answer can only come
            // back through the setValidState delegate the message carries.
            Messenger.Default.Send(new MessageToEngineeringRestrictedControls
            {
                Mode = MessageParametersMode.Validate,
                SetValidState = setValidState
            });
            return this;
        }

        public EngineeringRestrictedControlsMessages RevalidateInputs()
        {
            Messenger.Default.Send(new MessageToEngineeringRestrictedControls
            {
                Mode = MessageParametersMode.RevalidateInputs
            });
            return this;
        }

        public EngineeringRestrictedControlsMessages Refresh()
        {
            // Refresh sends a separate message type with no Mode and no payload, unlike the other
            // methods here.
            Messenger.Default.Send(new MessageToEngineeringRestrictedControls_Refresh());
            return this;
        }
    }
}

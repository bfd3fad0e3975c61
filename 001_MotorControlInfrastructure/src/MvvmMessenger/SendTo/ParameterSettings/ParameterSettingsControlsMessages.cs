/*
 * Drives the parameter settings controls through the default messenger. Get, Set, Reset,
 * SetDefaults, Validate and RevalidateInputs all send the same message type and differ only in its
 * Mode, so one recipient branches on Mode. Refresh and SpeedUserBoundariesChanged use message
 * types of their own. Each method sends at once and returns this, so a chain such as
 * Set(...).Validate(...) delivers its messages in the order written.
 */
using GalaSoft.MvvmLight.Messaging;
using MotorControl.Core.Enums;
using MotorControl.Core.Interfaces.ModBus;
using MotorControl.Core.MvvmMessages.ParameterSettings;
using System;

namespace MotorControl.Infrastructure.MvvmMessenger.SendTo.ParameterSettings
{
    public class ParameterSettingsControlsMessages : MessageTo
    {
        public ParameterSettingsControlsMessages Get(object model)
        {
            Messenger.Default.Send(new MessageToParameterSettingsControls()
            {
                Mode = MessageParametersMode.Get,
                Model = model
            });
            return this;
        }

        /// <summary>
        /// modBus and additionalModel default to null, so a Set that passes only a model sends both
        /// as null and the recipient must cope with that.
        /// </summary>
        public ParameterSettingsControlsMessages Set(object model, IModBusRegisters modBus = null, object additionalModel = null)
        {
            Messenger.Default.Send(new MessageToParameterSettingsControls()
            {
                Mode = MessageParametersMode.Set,
                Model = model,
                AdditionalModel = additionalModel,
                ModBus = modBus
            });
            return this;
        }

        public ParameterSettingsControlsMessages Reset()
        {
            Messenger.Default.Send(new MessageToParameterSettingsControls()
            {
                Mode = MessageParametersMode.Reset
            });
            return this;
        }

        public ParameterSettingsControlsMessages Refresh()
        {
            // This is a separate message type, so recipients registered only for
            // MessageToParameterSettingsControls do not receive it.
            Messenger.Default.Send(new MessageToParameterSettingsControls_Refresh());
            return this;
        }

        public ParameterSettingsControlsMessages SetDefaults()
        {
            Messenger.Default.Send(new MessageToParameterSettingsControls()
            {
                Mode = MessageParametersMode.SetDefaults
            });
            return this;
        }

        public ParameterSettingsControlsMessages Validate(Action<bool> setValidState)
        {
            // Send returns nothing, so the validity result reaches the caller only if a recipient
            // invokes setValidState; with no recipient registered, the callback is never called.
            Messenger.Default.Send(new MessageToParameterSettingsControls()
            {
                Mode = MessageParametersMode.Validate,
                SetValidState = setValidState
            });
            return this;
        }

        public ParameterSettingsControlsMessages RevalidateInputs()
        {
            Messenger.Default.Send(new MessageToParameterSettingsControls()
            {
                Mode = MessageParametersMode.RevalidateInputs
            });
            return this;
        }

        public ParameterSettingsControlsMessages SpeedUserBoundariesChanged(SpeedUserBoundary boundary, decimal value)
        {
            Messenger.Default.Send(new MessageToParameterSettingsControls_SpeedUserBoundariesChanged()
            { 
                Boundary = boundary,
                Value = value
            });
            return this;
        }
    }
}

/*
 * Feeds the motor control panel through the default MvvmLight messenger. Each method wraps its
 * arguments in a message type for one kind of change: the full ModBus register set, the speed
 * readback, direction, allowed direction, run state, control-mode sources, or the speed range.
 * `Setup` carries the minimum and maximum speed. `Update` hands over the live `IModBusRegisters`
 * reference, not a copy of the values. The narrower messages let the panel refresh one value
 * without reading the registers again. Every method sends right away and returns this sender, so
 * calls can be chained or combined with other recipients inherited from `MessageTo`.
 */
using GalaSoft.MvvmLight.Messaging;

using System;

using MotorControl.Core.Enums;
using MotorControl.Core.Interfaces.ModBus;
using MotorControl.Core.MvvmMessages.ManagementPanel;

namespace MotorControl.Infrastructure.MvvmMessenger.SendTo._MotorControl
{
    public class MotorControlMessages : MessageTo
    {
        /// <summary>
        /// Receivers get the same register object the caller holds, so later changes to it are
        /// visible to them.
        /// </summary>
        public MotorControlMessages Update(IModBusRegisters modBus)
        {
            MessageToMotorControlControl messageToMotorControlControl = new MessageToMotorControlControl
            {
                ModBus = modBus
            };
            Messenger.Default.Send(messageToMotorControlControl);
            return this;
        }


        /// <summary>
        /// The readback is forwarded as a signed 32-bit value without scaling or range checks.
        /// </summary>
        public MotorControlMessages UpdateSpeedReadback(Int32 speedReadback)
        {
            MessageToMotorControlControl_ChangedSpeedReadback messageToMotorControlControl_ChangedSpeedReadback = new MessageToMotorControlControl_ChangedSpeedReadback
            {
                Readback = speedReadback
            };
            Messenger.Default.Send(messageToMotorControlControl_ChangedSpeedReadback);
            return this;
        }

        /// <summary>
        /// Sends the current rotation. `ChangeDirectionAllowed` sends the set of rotations
        /// permitted instead.
        /// </summary>
        public MotorControlMessages ChangeDirection(Rotation direciton)
        {
            MessageToMotorControlControl_ChangedDirection messageToMotorControlControl_ChangedDirection = new MessageToMotorControlControl_ChangedDirection
            {
                Direction = direciton
            };
            Messenger.Default.Send(messageToMotorControlControl_ChangedDirection);
            return this;
        }
        
        /// <summary>
        /// The `direction` parameter holds a `RotationAllowed` value, which is stored as
        /// `DirectionAllowed`.
        /// </summary>
        public MotorControlMessages ChangeDirectionAllowed(RotationAllowed direction)
        {
            MessageToMotorControlControl_ChangedDirectionAllowed messageToMotorControlControl_ChangedDirectionAllowed = new MessageToMotorControlControl_ChangedDirectionAllowed
            {
                DirectionAllowed = direction
            };
            Messenger.Default.Send(messageToMotorControlControl_ChangedDirectionAllowed);
            return this;
        }
        
        /// <summary>
        /// Lets the panel track running and stopped state without polling the registers.
        /// </summary>
        public MotorControlMessages MotorRunStateChanged(bool isMotorRunning)
        {
            MessageToMotorControlControl_MotorRunStateChanged messageToMotorControlControl_MotorRunStateChanged = new MessageToMotorControlControl_MotorRunStateChanged
            {
                IsMotorRunning = isMotorRunning
            };
            Messenger.Default.Send(messageToMotorControlControl_MotorRunStateChanged);
            return this;
        }

        /// <summary>
        /// The mode and source values are raw ints passed through unchanged. Interpreting them is
        /// up to the receiver.
        /// </summary>
        public MotorControlMessages ControlModeChanged(int controlMode, 
            int speedSource,
            int startStopSource,
            int directionSource)
        {
            MessageToMotorControlControl_ControlModeChanged messageToMotorControlControl_ControlModeChanged = new MessageToMotorControlControl_ControlModeChanged
            {
                ControlMode = controlMode,
                SpeedSource = speedSource,
                StartStopSource = startStopSource,
                DirectionSource = directionSource,
            };
            Messenger.Default.Send(messageToMotorControlControl_ControlModeChanged);
            return this;
        }

        /// <summary>
        /// No check that `speedMin &lt;= speedMax`. The values are passed as given.
        /// </summary>
        public MotorControlMessages Setup(int speedMin, int speedMax)
        {
            MessageToMotorControlControl_Setup messageToMotorControlControl_Setup = new MessageToMotorControlControl_Setup
            {
                SpeedMin = speedMin,
                SpeedMax = speedMax,
            };
            Messenger.Default.Send(messageToMotorControlControl_Setup);
            return this;
        }
    }
    
}

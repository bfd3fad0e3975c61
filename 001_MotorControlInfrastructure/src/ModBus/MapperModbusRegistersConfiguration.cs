/*
 * Sets up AgileMapper member pairs in both directions between the drive register interface
 * IModBusRegisters and the ParameterSettings model, and AgileMapper calls Configure when this
 * class is loaded into a mapper's configuration. The read direction builds the model that the
 * settings pages bind to. The write direction copies the edited model back onto an existing
 * register object. Only member pairs whose names differ are listed, and any model property without
 * a listed or same-named source is not filled.
 */
namespace MotorControl.Infrastructure.ModBus
{
    using AgileObjects.AgileMapper.Configuration;
    using MotorControl.Core.Interfaces.ModBus;
    using MotorControl.Core.Models;

    /// <summary>
    /// Pairs the register properties with the ParameterSettings members whose names differ
    /// (same-named members map by themselves): the registers to a new model for the settings pages,
    /// and the model back over the registers for MapOver.
    /// </summary>
    public class MapperModbusRegistersConfiguration : MapperConfiguration
    {
        /// <summary>
        /// Each Map(...).To(...) pair is one rule that applies only to the source and target types
        /// named in its WhenMapping clause, so each direction needs its own list. A register
        /// renamed on either side must be updated in both lists, or that value stops flowing in one
        /// direction.
        /// </summary>
        protected override void Configure()
        {
            // The SelectedIndex targets take the raw register number unchanged, so each register
            // value must equal the position of its choice in the page's list. For example, a
            // ControlOverride register of 2 selects the third entry of the control mode list.
            WhenMapping.From<IModBusRegisters>().To<ParameterSettings>()
                .Map(r => r.LimitsSpeedUserMin).To(p => p.SpeedUserMin)
                .Map(r => r.LimitsSpeedUserMax).To(p => p.SpeedUserMax)
                .Map(r => r.LimitsAccelRampDuration).To(p => p.AccelerationRamp)
                .Map(r => r.LimitsDecelRampDuration).To(p => p.DecelerationRamp)
                .Map(r => r.LimitsSkipSpeed1Min).To(p => p.SkipSpeed1Min)
                .Map(r => r.LimitsSkipSpeed1Max).To(p => p.SkipSpeed1Max)
                .Map(r => r.LimitsSkipSpeed2Min).To(p => p.SkipSpeed2Min)
                .Map(r => r.LimitsSkipSpeed2Max).To(p => p.SkipSpeed2Max)
                // The same four registers, as the page shows them on drives without the GEN4 layout.
                .Map(r => r.LimitsSkipSpeed1Min).To(p => p.SkipSpeed1)
                .Map(r => r.LimitsSkipSpeed1Max).To(p => p.SkipSpeed2)
                .Map(r => r.LimitsSkipSpeed2Min).To(p => p.SkipSpeed3)
                .Map(r => r.LimitsSkipSpeed2Max).To(p => p.SkipSpeedBandwidth)
                .Map(r => r.LimitsDirectionAllowed).To(p => p.SelectedIndexDirectionAllowed)
                .Map(r => r.LimitsLoadInertia).To(p => p.LoadInertia)
                .Map(r => r.ControlOverride).To(p => p.SelectedIndexControlMode)
                .Map(r => r.SpeedInputSource).To(p => p.SelectedIndexSpeedInputSource)
                .Map(r => r.StartStopInputSource).To(p => p.SelectedIndexStartStopInputSource)
                .Map(r => r.DirectionInputSource).To(p => p.SelectedIndexDirectionInputSource)
                .Map(r => r.ClearFaultInputSource).To(p => p.SelectedIndexClearFaultInputSource)
                .Map(r => r.InterlockInputSource).To(p => p.SelectedIndexInterlockInputSource)
                .Map(r => r.OverrideInputSource).To(p => p.SelectedIndexOverrideInputSource)
                .Map(r => r.FaultResetDelay).To(p => p.ResetDelay)
                .Map(r => r.FaultResetAttempts).To(p => p.SelectedIndexNumberAttempts)
                .Map(r => r.AI1Function).To(p => p.SelectedIndexAI1Function)
                .Map(r => r.AI1Type).To(p => p.SelectedIndexAI1Type)
                .Map(r => r.AO1Function).To(p => p.SelectedIndexAO1Function)
                .Map(r => r.AO1Type).To(p => p.SelectedIndexAO1Type)
                .Map(r => r.DO1Function).To(p => p.SelectedIndexDO1Function)
                .Map(r => r.DO2Function).To(p => p.SelectedIndexDO2Function)
                .Map(r => r.RTUBaudRate).To(p => p.SelectedIndexRTUBaudRate)
                .Map(r => r.RTUParity).To(p => p.SelectedIndexRTUParity)
                .Map(r => r.RTUStopBits).To(p => p.SelectedIndexRTUStopBits)
                .Map(r => r.MbMonEnable).To(p => p.SelectedIndexMbMonEnable)
                .Map(r => r.MbMonResume).To(p => p.SelectedIndexMbMonResume)
                .Map(r => r.MbMonStop).To(p => p.SelectedIndexMbMonStop)
                .Map(r => r.AI1OpenStop).To(p => p.SelectedIndexAI1OpenStop);

            // Back over the registers. SkipSpeed1/2/3 and SkipSpeedBandwidth are left to MapOver,
            // which writes the set that the page shows for the drive.
            WhenMapping.From<ParameterSettings>().To<IModBusRegisters>()
                .Map(p => p.SpeedUserMin).To(r => r.LimitsSpeedUserMin)
                .Map(p => p.SpeedUserMax).To(r => r.LimitsSpeedUserMax)
                .Map(p => p.AccelerationRamp).To(r => r.LimitsAccelRampDuration)
                .Map(p => p.DecelerationRamp).To(r => r.LimitsDecelRampDuration)
                .Map(p => p.SkipSpeed1Min).To(r => r.LimitsSkipSpeed1Min)
                .Map(p => p.SkipSpeed1Max).To(r => r.LimitsSkipSpeed1Max)
                .Map(p => p.SkipSpeed2Min).To(r => r.LimitsSkipSpeed2Min)
                .Map(p => p.SkipSpeed2Max).To(r => r.LimitsSkipSpeed2Max)
                .Map(p => p.SelectedIndexDirectionAllowed).To(r => r.LimitsDirectionAllowed)
                .Map(p => p.LoadInertia).To(r => r.LimitsLoadInertia)
                .Map(p => p.SelectedIndexControlMode).To(r => r.ControlOverride)
                .Map(p => p.SelectedIndexSpeedInputSource).To(r => r.SpeedInputSource)
                .Map(p => p.SelectedIndexStartStopInputSource).To(r => r.StartStopInputSource)
                .Map(p => p.SelectedIndexDirectionInputSource).To(r => r.DirectionInputSource)
                .Map(p => p.SelectedIndexClearFaultInputSource).To(r => r.ClearFaultInputSource)
                .Map(p => p.SelectedIndexInterlockInputSource).To(r => r.InterlockInputSource)
                .Map(p => p.SelectedIndexOverrideInputSource).To(r => r.OverrideInputSource)
                .Map(p => p.ResetDelay).To(r => r.FaultResetDelay)
                .Map(p => p.SelectedIndexNumberAttempts).To(r => r.FaultResetAttempts)
                .Map(p => p.SelectedIndexAI1Function).To(r => r.AI1Function)
                .Map(p => p.SelectedIndexAI1Type).To(r => r.AI1Type)
                .Map(p => p.SelectedIndexAO1Function).To(r => r.AO1Function)
                .Map(p => p.SelectedIndexAO1Type).To(r => r.AO1Type)
                .Map(p => p.SelectedIndexDO1Function).To(r => r.DO1Function)
                .Map(p => p.SelectedIndexDO2Function).To(r => r.DO2Function)
                .Map(p => p.SelectedIndexRTUBaudRate).To(r => r.RTUBaudRate)
                .Map(p => p.SelectedIndexRTUParity).To(r => r.RTUParity)
                .Map(p => p.SelectedIndexRTUStopBits).To(r => r.RTUStopBits)
                .Map(p => p.SelectedIndexMbMonEnable).To(r => r.MbMonEnable)
                .Map(p => p.SelectedIndexMbMonResume).To(r => r.MbMonResume)
                .Map(p => p.SelectedIndexMbMonStop).To(r => r.MbMonStop)
                .Map(p => p.SelectedIndexAI1OpenStop).To(r => r.AI1OpenStop);
        }
    }
}

namespace MotorControl.Infrastructure.ModBus
{
    using AgileObjects.AgileMapper.Configuration;
    using MotorControl.Core.Interfaces.ModBus;
    using MotorControl.Core.Models;

    /// <summary>
    /// Pairs the register properties with the EngineeringRestricted members whose names differ
    /// (same-named members map by themselves): the registers to a new model for the engineering
    /// pages, and the model back over the registers for MapEROver.
    /// </summary>
    public class MapperModbusRegistersConfigurationER : MapperConfiguration
    {
        protected override void Configure()
        {
            WhenMapping.From<IModBusRegisters>().To<EngineeringRestricted>()
                .Map(r => r.EnableFoldbackInputSource).To(e => e.SelectedIndexEnableFoldback)
                .Map(r => r.UseRTDTempSensor).To(e => e.SelectedIndexUseRTDTempSensor)
                .Map(r => r.EnableStatorResistanceRecalc).To(e => e.SelectedIndexEnableStatorResistanceRecalc)
                .Map(r => r.EnableOnlineStatorResistanceCalc).To(e => e.SelectedIndexEnableOnlineStatorResistanceCalc)
                .Map(r => r.EnableOffsetCal).To(e => e.SelectedIndexEnableOffsetCal)
                .Map(r => r.EnableForceAngle).To(e => e.SelectedIndexEnableForceAngle)
                .Map(r => r.EnableFlyingStart).To(e => e.SelectedIndexEnableFlyingStart)
                .Map(r => r.EnableDcBusComp).To(e => e.SelectedIndexEnableDcBusComp)
                .Map(r => r.EnableDataLog).To(e => e.SelectedIndexEnableDataLog)
                .Map(r => r.EnableFieldWeakening).To(e => e.SelectedIndexEnableFieldWeakening)
                .Map(r => r.TestMaskFaults).To(e => e.SelectedIndexTestMaskFaults)
                .Map(r => r.LimitsSpeedModelMin).To(e => e.SpeedModelMin)
                .Map(r => r.LimitsSpeedModelMax).To(e => e.SpeedModelMax)
                .Map(r => r.LimitsSpeedMotorTypeMin).To(e => e.SpeedMotorTypeMin)
                .Map(r => r.LimitsSpeedMotorTypeMax).To(e => e.SpeedMotorTypeMax)
                .Map(r => r.FanCIMFansEnable).To(e => e.SelectedIndexEnableCIMFans)
                .Map(r => r.FanCIMFanThresholdTempRising).To(e => e.CIMFanThresholdTempRising)
                .Map(r => r.FanCIMFanThresholdTempFalling).To(e => e.CIMFanThresholdTempFalling);

            // Back over the registers. The model limits are the drive's own and are not written, nor
            // are the CIM fan settings, which no engineering page edits; a reload request goes to
            // the flag that the caller tests after WriteAllERRegisters.
            WhenMapping.From<EngineeringRestricted>().To<IModBusRegisters>()
                .Map(e => e.SelectedIndexEnableFoldback).To(r => r.EnableFoldbackInputSource)
                .Map(e => e.SelectedIndexUseRTDTempSensor).To(r => r.UseRTDTempSensor)
                .Map(e => e.SelectedIndexEnableStatorResistanceRecalc).To(r => r.EnableStatorResistanceRecalc)
                .Map(e => e.SelectedIndexEnableOnlineStatorResistanceCalc).To(r => r.EnableOnlineStatorResistanceCalc)
                .Map(e => e.SelectedIndexEnableOffsetCal).To(r => r.EnableOffsetCal)
                .Map(e => e.SelectedIndexEnableForceAngle).To(r => r.EnableForceAngle)
                .Map(e => e.SelectedIndexEnableFlyingStart).To(r => r.EnableFlyingStart)
                .Map(e => e.SelectedIndexEnableDcBusComp).To(r => r.EnableDcBusComp)
                .Map(e => e.SelectedIndexEnableDataLog).To(r => r.EnableDataLog)
                .Map(e => e.SelectedIndexEnableFieldWeakening).To(r => r.EnableFieldWeakening)
                .Map(e => e.SelectedIndexTestMaskFaults).To(r => r.TestMaskFaults)
                .Map(e => e.SpeedMotorTypeMin).To(r => r.LimitsSpeedMotorTypeMin)
                .Map(e => e.SpeedMotorTypeMax).To(r => r.LimitsSpeedMotorTypeMax)
                .Map(e => e.ReloadFactoryDefaults).To(r => r.Original_ReloadFactoryDefaults);
        }
    }
}

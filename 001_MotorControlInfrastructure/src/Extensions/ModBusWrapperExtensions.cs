using AgileObjects.AgileMapper;
using MotorControl.Core.Compatibility;
using MotorControl.Core.Enums;
using MotorControl.Core.Globals;
using MotorControl.Core.Interfaces.ModBus;
using MotorControl.Core.Models;
using MotorControl.Infrastructure.MvvmMessenger;

namespace MotorControl.Infrastructure.Extensions
{
    public static class ModBusWrapperExtensions
    {
        /// <summary>
        /// Writing 1 to CTRL_Cmd_u16 asks the drive to store parameters in permanent memory;
        /// nothing is sent when the motor is not connected.
        /// </summary>
        public static IModBusWrapper StorePermanentParameterSettings(this IModBusWrapper modBus, bool isMotorConnected)
        {
            try
            {
                if (isMotorConnected)
                    modBus.WriteRegister(RegisterIndex.CTRL_Cmd_u16, 1);
            }
            catch (System.Exception ex)
            {
                // Failures are reported to the user and swallowed, so the caller always gets the
                // same wrapper back for chaining.
                Messages msg = new Messages();
                msg.Alert("Error Saving to Permanent Memory: " + ex.Message);
            }

            return modBus;
        }

        /// <summary>
        /// Stages the parameter-settings model in the wrapper's register properties for
        /// WriteAllRegisters, through the mapper and its configured pairs
        /// (MapperModbusRegistersConfiguration).
        /// </summary>
        public static IModBusWrapper MapOver(this IModBusWrapper modBus, ParameterSettings model)
        {
            Mapper.Map(model).Over(modBus);

            // Registers 1107-1110 stand behind two sets of model members. The operating-limits page
            // shows SkipSpeed1Min..SkipSpeed2Max (mapped above) on GEN4 CIM hardware with Gen41
            // firmware, and SkipSpeed1/2/3 and SkipSpeedBandwidth on other drives; the set shown is
            // the one written.
            if (!(modBus.HardwareIDCIM == Globals.GEN4CIMHardwareID && Compatibility.CheckCIMCompatibility(modBus.DeviceFWVersionCimMajor,
                modBus.DeviceFWVersionCimMinor, Globals.Gen41CIMMajor, Globals.Gen41CIMMinor, modBus.DeviceFWVersionCimBuild)))
            {
                modBus.LimitsSkipSpeed1Min = model.SkipSpeed1;
                modBus.LimitsSkipSpeed1Max = model.SkipSpeed2;
                modBus.LimitsSkipSpeed2Min = model.SkipSpeed3;
                modBus.LimitsSkipSpeed2Max = model.SkipSpeedBandwidth;
            }
            return modBus;
        }

        /// <summary>
        /// Stages the engineering model in the wrapper's register properties for
        /// WriteAllERRegisters, through the mapper and its configured pairs
        /// (MapperModbusRegistersConfigurationER). EngineeringPassword then holds the model's
        /// password, and Original_ReloadFactoryDefaults its reload request.
        /// </summary>
        public static IModBusWrapper MapEROver(this IModBusWrapper modBus, EngineeringRestricted model)
        {
            return Mapper.Map(model).Over(modBus);
        }
    }
}

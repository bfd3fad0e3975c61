using MotorControl.Core.Enums;
using MotorControl.Core.Interfaces.ModBus;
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
    }
}

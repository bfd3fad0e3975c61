/*
 * Extension method that maps a monitor parameter number from 1 to 10 to the register index held in
 * the matching slot of an IMonitorParameters object, e.g. 3 returns parameters.Parameter3.
 */
using MotorControl.Core.Interfaces.Tabs;

namespace MotorControl.Core.Mappers
{
    public static class EngineeringRestrictedParametersMapper
    {
        /// <summary>
        /// The switch has no default arm, so any number outside 1 to 10, including 0, throws
        /// SwitchExpressionException instead of returning a value.
        /// </summary>
        public static Enums.RegisterIndex GetERRegister(this IMonitorParameters parameters, int parameterNumber) =>
            parameterNumber switch
            {
                1 => parameters.Parameter1,
                2 => parameters.Parameter2,
                3 => parameters.Parameter3,
                4 => parameters.Parameter4,
                5 => parameters.Parameter5,
                6 => parameters.Parameter6,
                7 => parameters.Parameter7,
                8 => parameters.Parameter8,
                9 => parameters.Parameter9,
                10 => parameters.Parameter10,
            };
    }
}

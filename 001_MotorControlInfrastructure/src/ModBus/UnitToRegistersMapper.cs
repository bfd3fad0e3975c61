/*
 * Returns the display unit text for a Modbus register from a fixed static dictionary that is built
 * once and shared by all callers. Some keys are named RegisterIndex members and others are raw
 * numbers cast to RegisterIndex. Many keys map explicitly to null, and GetUnit returns null for
 * those as well as for registers not listed.
 */
using MotorControl.Core.Enums;
using System.Collections.Generic;

namespace MotorControl.Infrastructure.ModBus
{
    /// <summary>
    /// Returns a unit (engineering) based on a modbus <see cref="RegisterIndex"/>
    /// 
    /// If client DLL changes, then this will also need to change
    /// </summary>
    /// <remarks>
    /// Originally, was a simple switch statement.. but got a bit long so used a map instead
    /// But maintain the string constants here, in case unit changes in client DLL
    /// </remarks>
    public class UnitToRegistersMapper
    {
        #region UNITS

        /// <summary>
        /// Callers receive these strings verbatim, so any change to spelling or case shows up
        /// directly wherever the unit is displayed.
        /// </summary>
        private const string RPM = "RPM";

        /// <summary>
        /// S here and s below are separate constants that differ only in case.
        /// </summary>
        private const string S = "S";

        private const string RPM_S = "RPM/S";

        private const string Percentage = "%";

        private const string V = "V";

        private const string A = "A";

        private const string W = "W";

        /// <summary>
        /// Contains the non-ASCII degree sign, which is returned as is.
        /// </summary>
        private const string Celsius = "°C";

        private const string Nm = "Nm";

        private const string hr = "hr";

        private const string MWh = "MWh";

        private const string s = "s";

        private const string Ohm = "Ohm";

        private const string V_Hz = "V/Hz";

        #endregion

        // These need to be kept consistent with what's available in the client DLL
        private static IDictionary<RegisterIndex, string> _map = new Dictionary<RegisterIndex, string>
        {
            { (RegisterIndex)3501, Percentage },
            { (RegisterIndex)3601, Percentage },
            { RegisterIndex.HMI_AmbientTemp_f, Celsius },
            { RegisterIndex.HMI_HeatsinkTemp_f, Celsius },
            { RegisterIndex.HMI_ExternalTemp, Celsius },
            { RegisterIndex.HMI_IGBT5U_STempPowerBoard_f, Celsius },
            { RegisterIndex.HMI_IGBT5U_STempSignalBoard_f, Celsius },
            { RegisterIndex.HMI_MicroTempPowerBoard_f, Celsius },
            { RegisterIndex.HMI_MicroTempSignalBoard_f, Celsius },
            { RegisterIndex.HMI_STempPowerBoard_f, Celsius },
            { RegisterIndex.HMI_STempSignalBoard_f, Celsius },
            { RegisterIndex.HMI_BusbarIGBTV_f, Celsius },
            { RegisterIndex.HMI_BusbarIGBTW_f, Celsius },
            { (RegisterIndex)3115, null },
            { (RegisterIndex)3151, null },
            { (RegisterIndex)3152, null },
            { (RegisterIndex)3153, null },
            { (RegisterIndex)3154, null },
            { (RegisterIndex)3155, null },
            { (RegisterIndex)3156, null },
            { (RegisterIndex)3157, null },
            { (RegisterIndex)3158, null },
            { (RegisterIndex)3159, null },
            { (RegisterIndex)3160, null },
            { (RegisterIndex)3161, null },
            { (RegisterIndex)3162, null },
            { (RegisterIndex)3163, null },
            { (RegisterIndex)3164, null },
            { (RegisterIndex)3701, null },
            { (RegisterIndex)3702, null },
            { (RegisterIndex)3703, null },
            { (RegisterIndex)3704, null },
            { (RegisterIndex)3801, null },
            { (RegisterIndex)3802, null },
            { (RegisterIndex)3302, null },
            { (RegisterIndex)3002, A },
            { (RegisterIndex)3004, A },
            { (RegisterIndex)7002, A },
            { RegisterIndex.HMI_LifetimeHrs_f , hr},
            { RegisterIndex.HMI_OperationHrs_f , hr},
            { RegisterIndex.HMI_EnergyCounter_f, MWh},
            { RegisterIndex.HMI_ActualTorqueValue_f, Nm },
            { (RegisterIndex)3001, V },
            { (RegisterIndex)7003, V },
            { (RegisterIndex)3003, W },
            { (RegisterIndex)3202, W },
            { (RegisterIndex)3203, W },
            { (RegisterIndex)7004, null },
            { (RegisterIndex)7005, null },
            { (RegisterIndex)7006, null },
            { (RegisterIndex)7007, null },
            { (RegisterIndex)7008, null },
            { (RegisterIndex)7009, null },
            { (RegisterIndex)7010, null },
            { (RegisterIndex)7011, null },
            { (RegisterIndex)7012, null },
            { (RegisterIndex)7013, null },
            { (RegisterIndex)7014, null },
            { (RegisterIndex)7021, null },
            { (RegisterIndex)7031, null },
            { (RegisterIndex)7032, null },
            { (RegisterIndex)7033, null },
            { (RegisterIndex)7034, null }
        };

        /// <summary>
        /// For example, HMI_AmbientTemp_f yields "°C", (RegisterIndex)3002 yields "A", and
        /// (RegisterIndex)3115 yields null. Each key may appear only once in the dictionary
        /// initializer, because a duplicate would throw when the static field is first initialized,
        /// and every call to this method would then fail.
        /// </summary>
        public static string GetUnit(RegisterIndex register)
        {
            // TryGetValue leaves unit null when the key is absent, so a register mapped to null
            // and a register not in the map give the same result, and callers cannot tell the two
            // cases apart.
            if (_map.TryGetValue(register, out string unit))
                return unit;
            else return null;
        }
    }
}

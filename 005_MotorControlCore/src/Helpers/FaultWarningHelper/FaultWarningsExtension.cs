/*
 * Adds a GetFlags extension method to each v3 fault and warning enum. Each method forwards to
 * EnumExtension<T>.GetFlags and adds no logic of its own.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using MotorControl.Core.Enums;

namespace MotorControl.Core.Helpers.FaultWarningHelper
{
    /// <summary>
    /// Extended methods for extending the flags of a faults or warnings enumeration
    /// </summary>
    public static class FaultWarningsExtension
    {
        /// <summary>
        /// The result is a sequence of uint flag values of the kind FaultWarningDecoder uses as
        /// keys into its message maps. Writing faults.GetFlags() avoids naming the generic helper
        /// directly.
        /// </summary>
        public static IEnumerable<uint> GetFlags(this Faultsv3 faults)
        {
            return EnumExtension<Faultsv3>.GetFlags(faults);
        }

        /// <summary>
        /// This forwards the same way for gate-drive faults.
        /// </summary>
        public static IEnumerable<uint> GetFlags(this GateDriveFaultsv3 gatedrivefaults)
        {
            return EnumExtension<GateDriveFaultsv3>.GetFlags(gatedrivefaults);
        }

        /// <summary>
        /// This forwards the same way for over-temperature faults.
        /// </summary>
        public static IEnumerable<uint> GetFlags(this OverTempFaultsv3 overtempfaults)
        {
            return EnumExtension<OverTempFaultsv3>.GetFlags(overtempfaults);
        }

        /// <summary>
        /// This forwards the same way for comm/IO faults.
        /// </summary>
        public static IEnumerable<uint> GetFlags(this CommIOFaultsv3 commiofaults)
        {
            return EnumExtension<CommIOFaultsv3>.GetFlags(commiofaults);
        }

        /// <summary>
        /// This forwards the same way for warnings. No v4 or AFE overloads are declared in this
        /// class.
        /// </summary>
        public static IEnumerable<uint> GetFlags(this Warningsv3 warnings)
        {
            return EnumExtension<Warningsv3>.GetFlags(warnings);
        }
    }
}

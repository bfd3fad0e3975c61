using System;
using System.Collections.Generic;
using System.Linq;

namespace MotorControl.Core.Helpers.FaultWarningHelper
{
    /// <summary>
    /// Splits a flags value of T into the flags that T defines.
    /// </summary>
    public static class EnumExtension<T> where T : Enum
    {
        /// <summary>
        /// The defined non-zero flag values of T, in ascending order.
        /// </summary>
        private static readonly uint[] _flags = Enum.GetValues(typeof(T))
            .Cast<T>()
            .Select(x => unchecked((uint)Convert.ToInt64(x)))
            .Where(x => x != 0)
            .Distinct()
            .ToArray();

        /// <summary>
        /// Returns each defined non-zero flag set in value; zero members and undefined bits are
        /// skipped.
        /// </summary>
        public static IEnumerable<uint> GetFlags(T value)
        {
            var bits = unchecked((uint)Convert.ToInt64(value));
            return _flags.Where(flag => (bits & flag) == flag);
        }
    }
}

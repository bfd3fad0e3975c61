/*
 * Checks that DecodeFaults chooses its table of bit names from the CIM version passed, and that a
 * warning word with no bits set decodes to the single name "None".
 */
using System.Linq;
using MotorControl.Core.Globals;
using MotorControl.Core.Helpers.FaultWarningHelper;
using Xunit;

namespace MotorControl.Tests.Core
{
    public class FaultWarningDecoderTests
    {
        private readonly FaultWarningDecoder _decoder = new FaultWarningDecoder();

        [Fact]
        public void CIMBelow3UsesTheV3TableAndSkipsUndefinedBits()
        {
            // Bit 17 is defined in neither table.
            var faults = _decoder.DecodeFaults(1u | 1u << 15 | 1u << 17, true, Globals.GEN4CIMHardwareID, 2, 9, 0).ToList();

            // Bits 0 and 15 come out in bit order, and bit 17 is dropped.
            Assert.Equal(new[] { "Hardware Overcurrent", "CIM Fault" }, faults);
        }

        [Fact]
        public void CIM3AndAboveUsesTheV4Table()
        {
            var faults = _decoder.DecodeFaults(1u | 1u << 15, true, Globals.GEN4CIMHardwareID, 3, 0, 0).ToList();

            // The same two bits, with a CIM version of 3.0, give the other table's names.
            Assert.Equal(new[] { "Hardware", "Startup" }, faults);
        }

        [Fact]
        public void NoActiveBitsGiveOnlyNone()
        {
            Assert.Equal(new[] { "None" }, _decoder.DecodeWarnings(0, true, Globals.GEN4CIMHardwareID, 3, 0, 0).ToList());
        }
    }
}

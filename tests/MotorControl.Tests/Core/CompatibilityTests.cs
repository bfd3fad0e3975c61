using MotorControl.Core.Compatibility;
using MotorControl.Core.Globals;
using Xunit;

namespace MotorControl.Tests.Core
{
    public class CompatibilityTests
    {
        [Theory]
        [InlineData(2, 8, 1, 2, 9, true)]   // from 2.8 on a build counts as the next minor
        [InlineData(2, 8, 0, 2, 9, false)]
        [InlineData(2, 7, 1, 2, 8, false)]  // below 2.8 the build does not count
        [InlineData(3, 0, 0, 2, 9, true)]   // a higher major passes whatever the minor
        [InlineData(2, 9, 5, 3, 0, false)]  // the bumped minor never reaches the next major
        public void FiveArgumentFormComparesVersionWithBuildBump(int major, int minor, int build, int reqMajor, int reqMinor, bool expected)
        {
            Assert.Equal(expected, Compatibility.CheckCIMCompatibility(major, minor, reqMajor, reqMinor, build));
            Assert.Equal(expected, major.CheckCIMCompatibility(minor, reqMajor, reqMinor, build));
        }

        [Fact]
        public void EightArgumentFormChoosesTheRequirementByHardware()
        {
            // GEN4 hardware is held to the AE pair (3.1), AFE hardware to the AFE pair (4.2).
            Assert.True(Compatibility.CheckCIMCompatibility(Globals.GEN4CIMHardwareID, 3, 0, 1, 3, 1, 4, 2));
            Assert.False(Compatibility.CheckCIMCompatibility(Globals.GEN4CIMHardwareID, 3, 0, 0, 3, 1, 4, 2));
            Assert.True(Compatibility.CheckCIMCompatibility(Globals.AFECIMHardwareID, 4, 1, 1, 9, 9, 4, 2));
            Assert.False(Compatibility.CheckCIMCompatibility(Globals.AFECIMHardwareID, 4, 1, 0, 1, 0, 4, 2));
            // Unknown hardware is accepted.
            Assert.True(Compatibility.CheckCIMCompatibility(9, 0, 0, 0, 3, 1, 4, 2));
        }
    }
}

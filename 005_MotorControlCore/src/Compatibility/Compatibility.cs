/*
 * Decides whether a CIM's firmware version meets a required version. The hardware ID picks the
 * requirement: the GEN2 and both GEN4 IDs use the AE pair, the AFE ID uses the AFE pair, and any
 * other ID passes. Versions are compared by major first, then by minor. A non-zero build raises
 * the minor by one: always for the AFE ID, and for the other IDs only from the fail-over version
 * onward.
 */
using MotorControl.Core.Globals;

namespace MotorControl.Core.Compatibility
{
  public static class Compatibility
  {
    public static bool CheckCIMCompatibility(int CIMHardwareID, int CIMMajor, int CIMMinor, int CIMBuild, int CIMAEMajorComp, int CIMAEMinorComp, int CIMAFEMajorComp, int CIMAFEMinorComp)
    {
      if (CIMHardwareID == Globals.Globals.GEN2CIMHardwareID ||
        CIMHardwareID == Globals.Globals.GEN4CIM15HPHardwareID ||
        CIMHardwareID == Globals.Globals.GEN4CIMHardwareID)
      {
        // For example, version 3.4 build 2 that is at or past the fail-over version is compared as
        // 3.5, so a 3.5 requirement passes.
        if (CIMMajor > Globals.Globals.FailOverAddedCIMMajor ||
          CIMMajor == Globals.Globals.FailOverAddedCIMMajor && CIMMinor >= Globals.Globals.FailOverAddedCIMMinor)
        {
          if (CIMBuild > 0)
          {
            CIMMinor += 1;
          }
        }
        // When the Globals.AFE_project flag is set, any of these three hardware IDs passes
        // whatever its version.
        if (CIMMajor > CIMAEMajorComp ||
          CIMMajor == CIMAEMajorComp && CIMMinor >= CIMAEMinorComp ||
          CIMHardwareID == Globals.Globals.AFECIMHardwareID ||
          Globals.Globals.AFE_project)
        {
          return true;
        }
        else
        {
          return false;
        }
      }
      else if (CIMHardwareID == Globals.Globals.AFECIMHardwareID)
      {
        // This branch applies the build bump without checking the fail-over version.
        if (CIMBuild > 0)
        {
          CIMMinor += 1;
        }
        if (CIMMajor > CIMAFEMajorComp
          || CIMMajor == CIMAFEMajorComp && CIMMinor >= CIMAFEMinorComp)
        {
          return true;
        }
        else
        {
          return false;
        }
      }
      else
      {
        // Hardware IDs not listed above are treated as compatible.
        return true;
      }
    }

    /// <summary>
    /// The same version test without a hardware ID: a non-zero build counts as the next minor
    /// version from the fail-over version onward, then the version must reach the required one.
    /// </summary>
    public static bool CheckCIMCompatibility(this int CIMMajor, int CIMMinor, int majorComp, int minorComp, int build)
    {
      if (CIMMajor > Globals.Globals.FailOverAddedCIMMajor ||
        CIMMajor == Globals.Globals.FailOverAddedCIMMajor && CIMMinor >= Globals.Globals.FailOverAddedCIMMinor)
      {
        if (build > 0)
        {
          CIMMinor += 1;
        }
      }
      // The major version decides first, and the minor matters only when the majors are equal; for
      // example, 4.0 passes a 3.9 requirement.
      return CIMMajor > majorComp || CIMMajor == majorComp && CIMMinor >= minorComp;
    }
  }
}

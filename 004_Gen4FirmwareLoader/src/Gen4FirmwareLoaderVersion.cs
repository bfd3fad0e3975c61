/// <summary>
/// Holds the loader's own version as three static numbers and returns them separately or joined as
/// major.minor.build text, which gives "2.9.0" with the values set here.
/// </summary>
public class Gen4FirmwareLoaderVersion
{
    private static uint Major = 2;       // Major Revision
    private static uint Minor = 9;       // Minor Revision
    private static uint Build = 0;       // Build Revision

    public static string AsString()
    {
        return Major.ToString() + "." + Minor.ToString() + "." + Build.ToString();
    }

    public static uint GetMajor()
    {
        return Major;
    }

    public static uint GetMinor()
    {
        return Minor;
    }

    public static uint GetBuild()
    {
        return Build;
    }
}

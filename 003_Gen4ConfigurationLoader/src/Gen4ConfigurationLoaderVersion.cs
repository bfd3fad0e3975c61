/*
 * Holds the tool's version as three static numbers and joins them with dots. With the values here,
 * AsString returns "1.2.6".
 */
using System;

public class Gen4ConfigurationLoaderVersion
{
    private static UInt32 Major = 1;
    private static UInt32 Minor = 2;
    private static UInt32 Build = 6;

    public static string AsString()
    {
        string VersionString = Major.ToString() + "." + Minor.ToString() + "." + Build.ToString();
        return VersionString;
    }

    public static UInt32 GetMajor()
    {
        return Major;
    }

    public static UInt32 GetMinor()
    {
        return Minor;
    }

    public static UInt32 GetBuild()
    {
        return Build;
    }
}

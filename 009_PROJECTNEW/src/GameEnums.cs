/*
 * Holds an app variant enum with explicit values 1 and 2, and an app version string constant.
 */
#region Old Code Base

public enum AppVarient
{
    PS  = 1,
    CP  = 2,
}

public static class AppVersion
{
    public const string ElectronVersion = "2.6.0";
}

#endregion Old Code Base

namespace IXVEVO.Omen.Core.Common.Enums
{
    /// <summary>
    /// How (or whether) the background host starts the foreground app.
    /// </summary>
    public enum AutoLaunchEnum
    {
        None,
        NoLaunch,
        LaunchApp,
        LaunchSystemTray,
        Startup,
        DIRECT_CALL
    }
}

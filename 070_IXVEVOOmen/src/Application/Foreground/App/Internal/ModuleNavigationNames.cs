namespace IXVEVO.Omen.Application.Foreground.App.Internal
{
    /// <summary>
    /// Navigation names of module views that a toast's promoted page may name; callers use the
    /// member names (nameof), which are the view names the shell navigates to.
    /// </summary>
    internal enum ModuleNavigationNames
    {
        LaunchView,
        GameLauncherControl
    }
}

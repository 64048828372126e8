/*
 * Names four tweak groups, numbered zero to three in order.
 */
namespace SystemCleanerLib.TweaksOptimizer
{
    public enum SystemTweaks
    {
        DesktopMenu,
        DiskCache,
        FileSystem,
        WindowsServices,
    }
}

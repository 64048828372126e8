namespace SystemCleanerLib.TweaksOptimizer
{
    /// <summary>
    /// Implicit values run 0 to 2; inserting a member shifts later ones.
    /// </summary>
    public enum DiskCacheType
    {
        WaitToKillAppTimeout,
        Win32PrioritySeparation,
        IoPageLockLimit,
        // Names the optimizer screens (159 SystemOptimizerModule) use as item ids.
        AwaysResidentInMemory,
        EnableWriteBack,
        EnableWriteCaching,
    }
}

namespace SystemCleanerLib.TweaksOptimizer
{
    /// <summary>
    /// Members are numbered 0 to 5 by declaration order.
    /// </summary>
    public enum FileSystemType
    {
        NoDriveTypeAutoRun,
        NoLowDiskSpaceChecks,
        MaxCachedIcons,
        NtfsDisable8dot3NameCreation,
        DisablePagingExecutive,
        AutoChkTimeout,
    }
}

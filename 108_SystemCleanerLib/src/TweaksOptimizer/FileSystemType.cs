/*
 * Lists file-system tweaks as enum members; each member's number is its position from zero, so
 * inserting or reordering members shifts later numbers.
 */
namespace SystemCleanerLib.TweaksOptimizer
{
    public enum FileSystemType
    {
        NoDriveTypeAutoRun,
        NoLowDiskSpaceChecks,
        MaxCachedIcons,
        NtfsDisable8dot3NameCreation,
        DisablePagingExecutive,
        AutoChkTimeout,
        // Names the optimizer screens (159 SystemOptimizerModule) use as item ids.
        DisableCompression,
        DisableLastAccesse,
        DisableMangled,
        DisableSymLink,
        DisableWriteback,
        NtfsDisableEndOfFileZero,
    }
}

using System;
using System.Threading;
using Windows.Services.Store;

namespace IXVEVO.Omen.StoreUpdater
{
    public delegate void UpdaterProgressCallback(double n);

    public enum StoreCheckState
    {
        /// <summary>
        /// Zero is the default for an unassigned StoreCheckState.
        /// </summary>
        Unknown = 0,
        UpdateNeeded,
        NoUpdateNeeded,
        Error,
        Timeout,
        Exception,
        // Update in progress: the foreground shell leaves these alone, as it does Error.
        Downloading,
        Installing
    }




    public enum StoreUpdateState
    {
        /// <summary>
        /// Negative values stay clear of the StorePackageUpdateState members, which start at zero,
        /// so these locally produced states cannot collide with values mapped from the store.
        /// </summary>
        Unknown = -3,
        Exception = -2,
        InvalidState = -1,
        /// <summary>
        /// Members equal the store values, so a StorePackageUpdateState can be cast straight to
        /// this enum.
        /// </summary>
        Pending = StorePackageUpdateState.Pending,
        Downloading = StorePackageUpdateState.Downloading,
        Deploying = StorePackageUpdateState.Deploying,
        Completed = StorePackageUpdateState.Completed,
        Canceled = StorePackageUpdateState.Canceled,
        OtherError = StorePackageUpdateState.OtherError,
        ErrorLowBattery = StorePackageUpdateState.ErrorLowBattery,
        ErrorWiFiRecommended = StorePackageUpdateState.ErrorWiFiRecommended,
        ErrorWiFiRequired = StorePackageUpdateState.ErrorWiFiRequired
    }
}

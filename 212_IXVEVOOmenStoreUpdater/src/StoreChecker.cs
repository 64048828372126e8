/*
 * Defines a progress callback taking a double and two outcome enums for store update checks.
 * StoreUpdateState reuses the numbers of StorePackageUpdateState, so a cast between them keeps the
 * meaning, and it adds negative codes for local failures.
 */
using System;
using System.Threading;
using Windows.Services.Store;

namespace IXVEVO.Omen.StoreUpdater
{
    public delegate void UpdaterProgressCallback(double n);

    public enum StoreCheckState
    {
        /// <summary>
        /// Zero, so a default StoreCheckState value reads as Unknown.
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
        /// Negative codes stay clear of the Store's own non-negative values.
        /// </summary>
        Unknown = -3,
        Exception = -2,
        InvalidState = -1,
        Pending = (int)StorePackageUpdateState.Pending,
        Downloading = (int)StorePackageUpdateState.Downloading,
        Deploying = (int)StorePackageUpdateState.Deploying,
        Completed = (int)StorePackageUpdateState.Completed,
        Canceled = (int)StorePackageUpdateState.Canceled,
        OtherError = (int)StorePackageUpdateState.OtherError,
        ErrorLowBattery = (int)StorePackageUpdateState.ErrorLowBattery,
        ErrorWiFiRecommended = (int)StorePackageUpdateState.ErrorWiFiRecommended,
        ErrorWiFiRequired = (int)StorePackageUpdateState.ErrorWiFiRequired
    }
}

/*
 * Checks the Microsoft Store for mandatory updates to the running app, then downloads and installs
 * them either through Store dialogs or silently. IsMandatoryUpdateRequiredAsync must run first: it
 * rebuilds the StoreContext and keeps the update list in _storePackageUpdates only when at least
 * one pending update is mandatory. Every download or install method reads that list and returns
 * InvalidState when it is null or empty. The interactive path runs on the WPF dispatcher with a
 * blocking eight-minute wait, while the silent path calls the Store's silent APIs directly and, on
 * success, kills the background companion process.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Windows.Services.Store;
using System.Windows;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Windows.Foundation;

namespace IXVEVO.Omen.StoreUpdater
{
    /// <summary>
    /// Holds one StoreContext and the update list from the last successful mandatory check, so one
    /// instance should run the check and the later download or install calls.
    /// </summary>
    public class StoreUpdate
    {
        /// <summary>
        /// Bound to the process's main window by GetContext and replaced on each mandatory check.
        /// </summary>
        private StoreContext                        _storeContext;
        /// <summary>
        /// Null until a check finds a mandatory update, and reset to null at the start of every
        /// check, so a failed or non-mandatory check disables all later download and install calls.
        /// </summary>
        private IReadOnlyList<StorePackageUpdate>   _storePackageUpdates;
        private ILog                                _logger;

        /// <summary>
        /// Gets and window-binds a context right away, so CanSilentlyDownload works before any
        /// check has run.
        /// </summary>
        public StoreUpdate(ILog logger)
        {
            _logger = logger;
            _storeContext = GetContext();
        }

        /// <summary>
        /// Milliseconds, so 10 seconds for the Store product lookup in the mandatory check.
        /// </summary>
        private const int   TIMEOUT = 10000;
        /// <summary>
        /// Milliseconds, so 8 minutes that DownloadAsync and InstallAsync block while waiting for
        /// the dispatcher work to finish.
        /// </summary>
        private const int   DOWLOAD_INSTALL_TIMEOUT = 480000;
        /// <summary>
        /// Process.GetProcessesByName matches the name without the .exe extension.
        /// </summary>
        private const string BACKGROUND_APP_EXE_NAME = "OmenCommandCenterBackground";

        /// <summary>
        /// COM interface that the Store context exposes so a desktop process can give it an owner
        /// window for any dialog it shows.
        /// </summary>
        [Guid("3E68D4BD-7135-4D10-8018-9FB6D9F33FA1")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        [ComImport]
        internal interface IInitializeWithWindow
        {
            void Initialize(IntPtr hwnd);
        }

        /// <summary>
        /// Returns UpdateNeeded only when the Store lists at least one mandatory update. Error,
        /// Timeout and Exception separate a failed product lookup, a lookup slower than TIMEOUT,
        /// and any other thrown exception.
        /// </summary>
        public async Task<StoreCheckState> IsMandatoryUpdateRequiredAsync()
        {
            // A fresh context is bound to the current main window handle each time the check runs.
            _storeContext = GetContext();
            _logger.Info("IsMandatoryUpdateRequiredAsync: Start...");
            // Clearing first means any early return below leaves the download and install methods
            // in the InvalidState path.
            _storePackageUpdates = null;

            // The source cancels itself after TIMEOUT, so the token needs no explicit Cancel call.
            var ct = new CancellationTokenSource(TIMEOUT).Token;

            try
            {
                _logger.Info("IsMandatoryUpdateRequiredAsync: Getting Store Product");
                // The product lookup is wrapped in Task.Run so the synchronous Wait below can give
                // up on it when the token fires.
                var task = Task.Run(async () =>
                {
                    ct.ThrowIfCancellationRequested();
                    return await _storeContext.GetStoreProductForCurrentAppAsync();
                });

                // Blocks this thread until the lookup finishes or the token cancels. Cancellation
                // throws OperationCanceledException, which the first catch turns into Timeout.
                task.Wait(ct);

                // A null result or a set ExtendedError means the Store could not identify this
                // app, so update lookup is skipped.
                if (task.Result == null || task.Result.ExtendedError != null)
                {
                    //issue occured
                    _logger.Info("IsMandatoryUpdateRequiredAsync: Store product no detected");
                    return StoreCheckState.Error;
                }

                _logger.Info("IsMandatoryUpdateRequiredAsync: Store product retrieved, no errors");

                // This call has no timeout of its own, unlike the product lookup above.
                var updates = await _storeContext.GetAppAndOptionalStorePackageUpdatesAsync();

                if (updates == null || updates.Count == 0)
                {
                    _logger.Info("IsMandatoryUpdateRequiredAsync: No update needed");
                    return StoreCheckState.NoUpdateNeeded;
                }

                var retval = StoreCheckState.Unknown;
                // A single mandatory entry is enough. Optional updates in the same list are kept
                // too and are downloaded along with it.
                if (updates.Any(u => u.Mandatory))
                {
                    _logger.Info("IsMandatoryUpdateRequiredAsync: Mandatory updates detected.");
                    retval = StoreCheckState.UpdateNeeded;
                    _storePackageUpdates = updates;
                }
                else
                {
                    _logger.Info("IsMandatoryUpdateRequiredAsync: Mandatory updates not detected.");
                    retval = StoreCheckState.NoUpdateNeeded;
                }

                _logger.Info("IsMandatoryUpdateRequiredAsync: End");
                return retval;
            }
            catch (OperationCanceledException)
            {
                _logger.Error("IsMandatoryUpdateRequiredAsync Error timeout on getting store product for current app");
                return StoreCheckState.Timeout;
            }
            catch (Exception ex)
            {
                _logger.Info($"{nameof(IsMandatoryUpdateRequiredAsync)}: Exception: {ex}");
                return StoreCheckState.Exception;
            }
        }

        /// <summary>
        /// Reports false when no context exists, rather than throwing.
        /// </summary>
        public bool CanSilentlyDownload() => _storeContext?.CanSilentlyDownloadStorePackageUpdates ?? false;

        /// <summary>
        /// Runs the dialog-based download, and then the install only if the download came back
        /// Completed. Any other download result is returned as is.
        /// </summary>
        public async Task<StoreUpdateState> DownloadAndInstallAsync(UpdaterProgressCallback updaterProgress)
        {
            _logger.Info("DownloadAndInstallAsync: Start...");

            var status = StoreUpdateState.Unknown;
            if (!ArePackagesAvailable())
            {
                _logger.Info("DownloadAndInstallAsync: No packages are available.");
                status = StoreUpdateState.InvalidState;
            }
            else
            {
                _logger.Info("DownloadAndInstallAsync: downloading package");
                status = await DownloadAsync(updaterProgress);
                _logger.Info($"DownloadAndInstallAsync: downloading package results: {status.ToString()}");
                if (status == StoreUpdateState.Completed)
                {
                    _logger.Info("DownloadAndInstallAsync: install package");
                    status = await InstallAsync(updaterProgress);
                    _logger.Info($"DownloadAndInstallAsync: install package results: {status.ToString()}");
                }
            }

            // Called on every path, including InvalidState, so a progress display always reaches
            // its end value.
            updaterProgress(1); //completed
            _logger.Info("DownloadAndInstallAsync: End");
            return status;
        }

        /// <summary>
        /// Silent counterpart of DownloadAndInstallAsync. It downloads silently, then runs the
        /// silent download-and-install on the same list, and stops the background process only
        /// after a Completed install.
        /// </summary>
        public async Task<StoreUpdateState> DownloadAndInstallSilentlyAsync(UpdaterProgressCallback updaterProgress)
        {
            _logger.Info("DownloadAndInstallSilentlyAsync: Start...");

            var status = StoreUpdateState.Unknown;
            if (!ArePackagesAvailable())
            {
                status = StoreUpdateState.InvalidState;
            }
            else
            {
                _logger.Info("DownloadAndInstallSilentlyAsync: downloading package");
                status = await DownloadSilentlyAsync(updaterProgress);
                _logger.Info($"DownloadAndInstallSilentlyAsync: downloading package results: {status.ToString()}");
                if (status == StoreUpdateState.Completed)
                {
                    _logger.Info("DownloadAndInstallSilentlyAsync: install package");
                    // The install step is the combined silent download-and-install call, so
                    // packages downloaded by the previous step are requested again.
                    status = await TryDownloadAndInstallSilentlyAsync(updaterProgress);
                    _logger.Info($"DownloadAndInstallSilentlyAsync: install package results: {status.ToString()}");
                    if (status == StoreUpdateState.Completed)
                    {
                        // An exception from Process.Kill is not caught on this path, so it would
                        // leave this method before the final progress call.
                        CloseBackgroundTask();
                    }
                }
            }

            updaterProgress(1); //completed
            _logger.Info("DownloadAndInstallSilentlyAsync: End");
            return status;
        }

        /// <summary>
        /// Downloads without installing. Afterwards, InstallAsync can install the same list.
        /// </summary>
        public async Task<StoreUpdateState> DownloadAsync(UpdaterProgressCallback updaterProgress)
        {
            _logger.Info("DownloadAsync: Start...");

            if (!ArePackagesAvailable())
            {
                return StoreUpdateState.InvalidState;
            }

            var retval = StoreUpdateState.Unknown;
            var partialInstall = false;
            StorePackageUpdateResult result = null;

            // The Store request is made inside the application dispatcher. Awaiting InvokeAsync
            // yields the Task of the async lambda, not its result.
            var task = await Application.Current.Dispatcher.InvokeAsync(async () =>
            {
                try
                {
                    // A null operation is treated like a thrown failure and reported as Exception.
                    var downloadOperation = _storeContext.RequestDownloadStorePackageUpdatesAsync(_storePackageUpdates);
                    if (downloadOperation == null)
                    {
                        _logger.Info("DownloadAsync: RequestDownloadStorePackageUpdatesAsync return null operation.");
                        retval = StoreUpdateState.Exception;
                        return;
                    }

                    // Each progress value from the Store is logged and forwarded unchanged to the
                    // caller's callback.
                    downloadOperation.Progress = (asyncInfo, progressCallback) =>
                    {
                        _logger.Info($"{nameof(DownloadAsync)}: Progress --- {progressCallback.PackageDownloadProgress}");
                        updaterProgress(progressCallback.PackageDownloadProgress);
                    };

                    result = await downloadOperation.AsTask();

                    // For the listed final states the overall state is reported directly. Any
                    // other overall state is checked package by package, because some packages may
                    // have completed.
                    switch (result.OverallState)
                    {
                        case StorePackageUpdateState.Completed:
                        case StorePackageUpdateState.Canceled:
                        case StorePackageUpdateState.OtherError:
                        case StorePackageUpdateState.ErrorLowBattery:
                        case StorePackageUpdateState.ErrorWiFiRecommended:
                        case StorePackageUpdateState.ErrorWiFiRequired:
                            _logger.Info($"{nameof(DownloadAsync)}: {result.OverallState}");
                            break;

                        default:
                            partialInstall = WasMandatoryUpdateSuccessful(result);
                            _logger.Info($"{nameof(DownloadAsync)}: Partial Manadatory Update {partialInstall}:  Original results: {result.OverallState}");
                            break;
                    }

                    // Example: with an overall state outside the listed ones, if every mandatory
                    // package reports Completed, partialInstall is true and the result is
                    // Completed even though an optional package did not finish.
                    retval = partialInstall ? StoreUpdateState.Completed : ConvertStatus(result.OverallState);
                }
                catch (Exception ex)
                {
                    _logger.Error("DownloadAsync: failed with exception: " + ex.Message + ", stack: " + ex.StackTrace);
                    retval = StoreUpdateState.Exception;  //download failed
                }
            });

            // Blocks the calling thread for up to DOWLOAD_INSTALL_TIMEOUT. If the wait ends first,
            // retval holds whatever the lambda has set so far, which is Unknown when it has not
            // reached an assignment.
            var finished = task.Wait(DOWLOAD_INSTALL_TIMEOUT);
            if (finished && task.IsCompleted)
            {
                _logger.Info("DownloadAsync: download completed");
            }
            else if (!finished)
            {
                _logger.Info("DownloadAsync: download timeout");
            }

            _logger.Info($"{nameof(DownloadAsync)}: result: {retval}");

            _logger.Info("DownloadAsync: End");
            return retval;
        }

        /// <summary>
        /// Same dispatcher, timeout and result mapping as DownloadAsync. It calls the Store's
        /// download-and-install request, so a caller may use it on its own after a check.
        /// </summary>
        public async Task<StoreUpdateState> InstallAsync(UpdaterProgressCallback updaterProgress)
        {
            _logger.Info("InstallAsync: Start...");

            if (!ArePackagesAvailable())
            {
                return StoreUpdateState.InvalidState;
            }

            var retval = StoreUpdateState.Unknown;

            var task = await Application.Current.Dispatcher.InvokeAsync(async () =>
            {
                try
                {
                    // Expects the list from the last mandatory check. Packages already downloaded
                    // by DownloadAsync are named again here so they can be installed.
                    var downloadOperation = _storeContext.RequestDownloadAndInstallStorePackageUpdatesAsync(_storePackageUpdates);
                    if (downloadOperation == null)
                    {
                        _logger.Info("InstallAsync: RequestDownloadAndInstallStorePackageUpdatesAsync return null operation.");
                        retval = StoreUpdateState.Exception;
                        return;
                    }
                    downloadOperation.Progress = (asyncInfo, progressCallback) =>
                    {
                        _logger.Info($"{nameof(InstallAsync)}: Progress --- {progressCallback.PackageDownloadProgress}");
                        updaterProgress(progressCallback.PackageDownloadProgress);
                    };

                    var result = await downloadOperation.AsTask();

                    var partialInstall = false;
                    switch (result.OverallState)
                    {
                        case StorePackageUpdateState.Completed:
                        case StorePackageUpdateState.Canceled:
                        case StorePackageUpdateState.OtherError:
                        case StorePackageUpdateState.ErrorLowBattery:
                        case StorePackageUpdateState.ErrorWiFiRecommended:
                        case StorePackageUpdateState.ErrorWiFiRequired:
                            _logger.Info($"{nameof(InstallAsync)}: {result.OverallState}");
                            break;

                        default:
                            partialInstall = WasMandatoryUpdateSuccessful(result);
                            _logger.Info($"{nameof(InstallAsync)}: Partial Manadatory Update {partialInstall}:  Original results: {result.OverallState}");
                            break;
                    }

                    retval = partialInstall ? StoreUpdateState.Completed : ConvertStatus(result.OverallState);
                }
                catch (Exception ex)
                {
                    _logger.Error("InstallAsync: failed with exception: " + ex.Message);
                    retval = StoreUpdateState.Exception;  //download failed
                }
            });

            // Same bounded blocking wait as in DownloadAsync, with the same Unknown outcome if the
            // lambda has not finished.
            var finished = task.Wait(DOWLOAD_INSTALL_TIMEOUT);
            if (finished && task.IsCompleted)
            {
                _logger.Info("InstallAsync: install completed");
            }
            else if (!finished)
            {
                _logger.Info("InstallAsync: install timeout");
            }

            _logger.Info($"{nameof(InstallAsync)}: result: {retval}");

            _logger.Info("InstallAsync: End");
            return retval;
        }

        /// <summary>
        /// Runs on the caller's context with no dispatcher hop and no timeout, so it waits as long
        /// as the Store operation takes.
        /// </summary>
        public async Task<StoreUpdateState> DownloadSilentlyAsync(UpdaterProgressCallback updaterProgress)
        {
            _logger.Info("DownloadSilentlyAsync: Start...");

            if (!ArePackagesAvailable())
            {
                _logger.Info("DownloadSilentlyAsync: Invalid State");
                return StoreUpdateState.InvalidState;
            }

            _logger.Info($"{nameof(DownloadSilentlyAsync)}: Package Count:  {_storePackageUpdates.Count}");

            var retval = StoreUpdateState.Unknown;
            
            try
            {
                _logger.Info("DownloadSilentlyAsync: TrySilentDownloadStorePackageUpdatesAsync started");
                // The silent call is used without first checking CanSilentlyDownload. Its outcome
                // comes back only through the result states mapped below.
                var downloadOperation = _storeContext.TrySilentDownloadStorePackageUpdatesAsync(_storePackageUpdates);

                if (downloadOperation == null)
                {
                    _logger.Info("InstallAsync: TrySilentDownloadStorePackageUpdatesAsync return null operation.");
                    return StoreUpdateState.Exception; 
                }

                downloadOperation.Progress = (asyncInfo, progressCallback) =>
                {
                    _logger.Info($"{nameof(DownloadSilentlyAsync)}: Progress --- {progressCallback.PackageDownloadProgress}");
                    updaterProgress(progressCallback.PackageDownloadProgress);
                };

                _logger.Info("DownloadSilentlyAsync: downloadOperation.Progress setup");

                // Errors surfaced by AsTask land in the catch and become Exception. A result that
                // reports an error state is mapped by the switch instead.
                var result = await downloadOperation.AsTask();

                var partialInstall = false;
                switch (result.OverallState)
                {
                    case StorePackageUpdateState.Completed:
                    case StorePackageUpdateState.Canceled:
                    case StorePackageUpdateState.OtherError:
                    case StorePackageUpdateState.ErrorLowBattery:
                    case StorePackageUpdateState.ErrorWiFiRecommended:
                    case StorePackageUpdateState.ErrorWiFiRequired:
                        _logger.Info($"{nameof(DownloadSilentlyAsync)}: {result.OverallState}");
                        break;

                    default:
                        partialInstall = WasMandatoryUpdateSuccessful(result);
                        _logger.Info($"{nameof(DownloadSilentlyAsync)}: Partial Manadatory Update {partialInstall}:  Original results: {result.OverallState}");
                        break;
                }

                retval = partialInstall ? StoreUpdateState.Completed : ConvertStatus(result.OverallState);
            }
            catch (Exception ex)
            {
                _logger.Error("DownloadSilentlyAsync: failed with exception: " + ex.Message);
                retval = StoreUpdateState.Exception;  //download failed
            }

            _logger.Info("DownloadSilentlyAsync: End");
            return retval;
        }

        /// <summary>
        /// Silent download and install in one Store call. DownloadAndInstallSilentlyAsync uses it
        /// as its install step.
        /// </summary>
        public async Task<StoreUpdateState> TryDownloadAndInstallSilentlyAsync(UpdaterProgressCallback updaterProgress)
        {
            _logger.Info("TryDownloadAndInstallSilentlyAsync: Start...");

            if (!ArePackagesAvailable())
            {
                _logger.Info("TryDownloadAndInstallSilentlyAsync: No packages are available.");

                return StoreUpdateState.InvalidState;
            }

            var retval = StoreUpdateState.Unknown;

            try
            {
                // Uses the same package list the silent download used, so both steps act on the
                // same updates.
                var downloadOperation = _storeContext.TrySilentDownloadAndInstallStorePackageUpdatesAsync(_storePackageUpdates);

                if (downloadOperation == null)
                {
                    _logger.Info("InstallAsync: TrySilentDownloadAndInstallStorePackageUpdatesAsync return null operation.");
                    return StoreUpdateState.Exception;
                }

                downloadOperation.Progress = (asyncInfo, progressCallback) =>
                {
                    _logger.Info($"{nameof(TryDownloadAndInstallSilentlyAsync)}: Progress --- {progressCallback.PackageDownloadProgress}");
                    updaterProgress(progressCallback.PackageDownloadProgress);
                };

                var result = await downloadOperation.AsTask();

                var partialInstall = false;
                switch (result.OverallState)
                {
                    case StorePackageUpdateState.Completed:
                    case StorePackageUpdateState.Canceled:
                    case StorePackageUpdateState.OtherError:
                    case StorePackageUpdateState.ErrorLowBattery:
                    case StorePackageUpdateState.ErrorWiFiRecommended:
                    case StorePackageUpdateState.ErrorWiFiRequired:
                        _logger.Info($"{nameof(TryDownloadAndInstallSilentlyAsync)}: {result.OverallState}");
                        break;

                    default:
                        partialInstall = WasMandatoryUpdateSuccessful(result);
                        _logger.Info($"{nameof(TryDownloadAndInstallSilentlyAsync)}: Partial Manadatory Update {partialInstall}:  Original results: {result.OverallState}");
                        break;
                }

                // Completed here is what lets the caller go on to stop the background process.
                retval = partialInstall ? StoreUpdateState.Completed : ConvertStatus(result.OverallState);
            }
            catch (Exception ex)
            {
                _logger.Error("TryDownloadAndInstallSilentlyAsync: failed with exception: " + ex.Message);
                retval = StoreUpdateState.Exception;  //download failed
            }

            _logger.Info($"TryDownloadAndInstallSilentlyAsync end");

            return retval;
        }

        /// <summary>
        /// Uses the process's main window handle, so it depends on the window that exists when the
        /// context is created.
        /// </summary>
        private StoreContext GetContext()
        {
            var context = Windows.Services.Store.StoreContext.GetDefault();
            // The cast through object makes the runtime query the COM object for
            // IInitializeWithWindow.
            var initWindow = (IInitializeWithWindow)(object)context;
            initWindow.Initialize(Process.GetCurrentProcess().MainWindowHandle);
            return context;
        }

        /// <summary>
        /// Casts by numeric value, so every StoreUpdateState member must keep the same number as
        /// its StorePackageUpdateState counterpart.
        /// </summary>
        private StoreUpdateState ConvertStatus(StorePackageUpdateState apiResult)
        {
            // no need to do any conversions since the state is the same...
            return (StoreUpdateState)apiResult;
        }

        /// <summary>
        /// Example: with updates A (mandatory) and B (optional), statuses A=Completed and
        /// B=Canceled return true, while A=ErrorLowBattery returns false. Packages missing from the
        /// statuses do not count as failed.
        /// </summary>
        private bool WasMandatoryUpdateSuccessful(StorePackageUpdateResult result)
        {
            // The query is deferred, so the filter is applied again for each update checked below.
            var failedUpdates = result.StorePackageUpdateStatuses.Where(status => status.PackageUpdateState != StorePackageUpdateState.Completed);

            // Packages are matched by family name, which links the result statuses back to the
            // requested updates.
            if (_storePackageUpdates.Any(u => u.Mandatory && failedUpdates.Any(failed => failed.PackageFamilyName == u.Package.Id.FamilyName)))
            {
                _logger.Info($"{nameof(WasMandatoryUpdateSuccessful)}: Cannot download/install the new version now, please retry to install it later.");

                return false;
            }

            return true;
        }

        /// <summary>
        /// The null-conditional yields null when no list is stored, and null &gt; 0 is false, so a
        /// missing list and an empty one both count as unavailable.
        /// </summary>
        private bool ArePackagesAvailable() => _storePackageUpdates?.Count > 0;

        /// <summary>
        /// Ends every process with the configured background name, not just one.
        /// </summary>
        private void CloseBackgroundTask()
        {
            _logger.Info("CloseBackgroundTask: start...");
            // Returns an empty array when none are running, in which case the loop does nothing.
            Process[] backgrounds = Process.GetProcessesByName(BACKGROUND_APP_EXE_NAME);

            if (backgrounds != null)
            {
                foreach (Process bg in backgrounds)
                {
                    _logger.Info("CloseBackgroundTask: stopping process OmenCommandCenterBackground.");
                    bg.Kill();
                }
            }

            _logger.Info("CloseBackgroundTask: end.");
        }
    }
}

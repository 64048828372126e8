/*
 * Runs the mandatory store update and reports it over the event aggregator. CheckForUpdatesAsync
 * must run first, because UpdateAsync acts only when the stored state is UpdateNeeded and
 * otherwise publishes nothing. ExecuteTask and ExecuteRetryTask start the same run on the thread
 * pool and return at once; the retry flag only picks UpdateRetryFinishedEvent over
 * UpdateFinishedEvent. Progress is republished as UpdateProgressEvent, and each outcome also goes
 * to analytics.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using IXVEVO.Omen.StoreUpdater;
using IXVEVO.Omen.Core.Common.Extensions;
using Prism.Events;

namespace IXVEVO.Omen.Features.Services.Install.Updater.Module.Utilities;

public class UpdaterService : IUpdaterService
{
    private readonly IEventAggregator _eventAggregator;
    private readonly StoreUpdate _updater;
    public ManualResetEvent ForceUpdateWaiter { get; set; } = new(false);
    public StoreCheckState UpdateCheckState { get; set; }
    private readonly Log _log;

    private bool _canSilentlyUpdate;

    public UpdaterService(IEventAggregator eventAggregator)
    {
        _eventAggregator = eventAggregator;
        _canSilentlyUpdate = true;
        UpdateCheckState = StoreCheckState.Unknown;
        _log = new Log();
        _updater = new StoreUpdate(_log);
    }

    public async Task<StoreCheckState> CheckForUpdatesAsync()
    {
        _log.Info($"CheckForUpdatesAsync: Start...");
        try
        {
            UpdateCheckState = await _updater.IsMandatoryUpdateRequiredAsync();
            return UpdateCheckState;
        }
        catch (Exception ex)
        {
            // On failure the stored state keeps its old value; only the returned value is Error.
            this.LogException(ex);
            return StoreCheckState.Error;
        }
    }

    public void ExecuteTask()
    {
        _log.Info($"ExecuteTask: Start...");
        // The task is not awaited and UpdateAsync's bool result is dropped, so callers learn the
        // outcome only through the finished events.
        Task.Run(async () => await UpdateAsync(false));
    }

    public void ExecuteRetryTask()
    {
        _log.Info($"ExecuteRetryTask: Start...");
        Task.Run(async () => await UpdateAsync(true));
    }

    private async Task<bool> UpdateAsync(bool retry)
    {
        // Without an aggregator nothing could be published, so the run ends before doing any work.
        if (_eventAggregator == null)
        {
            return false;
        }
        var updateState = StoreUpdateState.Unknown;
        _canSilentlyUpdate = true;
        try
        {
            if (UpdateCheckState == StoreCheckState.UpdateNeeded)
            {
                _log.Info($"UpdateAsync: Mandatory Updates detected");
                // Picks the silent or the interactive download path, and each path first sends its
                // own analytics start event.
                _canSilentlyUpdate = _updater.CanSilentlyDownload();
                if (!_canSilentlyUpdate)
                {
                    await UpdaterAnalytics.DownloadInstallStarted();
                    updateState = await _updater.DownloadAndInstallAsync(UpdateProgress);
                    _log.Info($"UpdateAsync: Download and Install Manually");
                }
                else
                {
                    await UpdaterAnalytics.SilentDownloadInstallStarted();
                    updateState = await _updater.DownloadAndInstallSilentlyAsync(UpdateProgress);
                    _log.Info($"UpdateAsync: Download and Install Silently");
                }

                PublishFinished(retry, updateState);
                _log.Info($"UpdateAsync:  End");
                return updateState == StoreUpdateState.Completed;
            }
        }
        catch (Exception e)
        {
            _log.Info($"UpdateAsync: failed with exception: {e.Message}");

            await UpdaterAnalytics.UpdateStatus(UpdaterAnalytics.EventLabelNames.Error, $"Update failed: {e.Message}");
            // Publishing Exception here means a screen waiting for a finished event still hears
            // that the run ended.
            if (UpdateCheckState == StoreCheckState.UpdateNeeded)
            {
                PublishFinished(retry, StoreUpdateState.Exception);
            }
            else
            {
                PublishFinished(retry, updateState);
            }
        }

        return false;
    }

    private void UpdateProgress(double progress)
    {
        // Publishes on whatever thread the updater calls this callback from.
        _eventAggregator.GetEvent<UpdateProgressEvent>()
            .Publish(progress);
    }

    private void PublishFinished(bool retry, StoreUpdateState state)
    {
        var msg = $"{nameof(PublishFinished)}: Results:  {state}";
        _log.Info(msg);

        // Analytics runs fire-and-forget. Completed maps to Success and any other state to Error
        // plus the state name; for example, Exception sends "Error : Exception".
        Task.Run(async () =>
            await UpdaterAnalytics.UpdateStatus(
                state == StoreUpdateState.Completed
                    ? UpdaterAnalytics.EventLabelNames.Success
                    : UpdaterAnalytics.EventLabelNames.Error, state.ToString()));

        if (retry)
            _eventAggregator.GetEvent<UpdateRetryFinishedEvent>()
                .Publish(state);
        else
            _eventAggregator.GetEvent<UpdateFinishedEvent>()
                .Publish(state);
    }
}

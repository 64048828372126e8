/*
 * Downloads a file to a local path, either through a BITS job or through an HTTP helper, and
 * reports percentage progress through an optional callback. The BITS path runs a one-second timer
 * beside its polling loop, and their shared state lives in static fields. The loop resets the
 * timer's countdown whenever progress moves. After about sixty seconds with no change, the timer
 * sets a cancel flag and the loop cancels the job. Failures in either path are logged and not
 * rethrown, so the returned task completes normally.
 */
namespace IXVEVO.Omen.Core.Common.Utilities
{
    using IXVEVO.Omen.Logger;
    using SharpBits.Base;
    using System;
    using System.Threading.Tasks;
    using System.Timers;

    public static class SoftpaqDownloadHelper
    {
        /// <summary>
        /// Set by the timer's Elapsed handler, then read and cleared by the polling loop.
        /// </summary>
        private static bool _cancelBits = false;
        private static Timer _progressTimer;
        private const int COUNT_SECOND = 60;
        /// <summary>
        /// Seconds left before a stalled download is cancelled. It is reset to COUNT_SECOND on
        /// start and whenever the percentage changes.
        /// </summary>
        private static int _countSecond = COUNT_SECOND;
        /// <summary>
        /// Last percentage the loop saw. It is used both to detect progress and to decide when
        /// LogPercentage writes.
        /// </summary>
        private static double _lastPercentage = 0;


        /// <summary>
        /// Creates the timer only if none exists. It then resets the flag, countdown and last
        /// percentage, so each download starts with a full sixty-second window.
        /// </summary>
        private static void StartProgressTimer()
        {
            if (_progressTimer == null)
            {
                _progressTimer = new Timer();
                _progressTimer.Interval = 1000;
                _progressTimer.Elapsed += ProgressTimer_Elapsed;
                _progressTimer.AutoReset = true;
                _progressTimer.Enabled = true;
            }

            _cancelBits = false;
            _countSecond = COUNT_SECOND;
            _lastPercentage = 0;
            _progressTimer.Start();
        }

        /// <summary>
        /// Unhooks, disposes and clears the timer, so the next StartProgressTimer builds a fresh
        /// one.
        /// </summary>
        private static void StopProgressTimer()
        {
            if (_progressTimer != null)
            {
                _progressTimer.Stop();
                _progressTimer.Elapsed -= ProgressTimer_Elapsed;
                _progressTimer.Dispose();
                _progressTimer = null;
            }
        }

        private static void ProgressTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // The post-decrement logs the value before it drops. Starting at 60, the sixtieth tick
            // logs 1, leaves 0 and triggers the cancel below.
            OMENEventSource.Log.Info($"ProgressTimer_Elapsed() Count Second= {_countSecond--}");

            if (_countSecond <= 0)
            {
                OMENEventSource.Log.Info("ProgressTimer_Elapsed() CancelBits = true");
                _cancelBits = true;
                _progressTimer.Stop();
            }
        }

        /// <summary>
        /// Logs only when the percentage lands in a different tens bucket from the last one. For
        /// example, 18.5 to 21 logs (bucket 1 to 2), but 21 to 27 does not.
        /// </summary>
        private static void LogPercentage(double percentage)
        {
            try
            {
                if (Math.Floor(percentage / 10) - Math.Floor(_lastPercentage / 10) != 0)
                {
                    OMENEventSource.Log.Info($"LogPercentage: Download percentage = {percentage}");
                }
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Info($"LogPercentage: Exception = {e}");
            }
        }

        public static async Task DownloadByBits(DownloadRequestBuilder request, Action<double> progressCallback = null)
        {
            // Runs the blocking BITS polling on a thread-pool thread so the caller can await it.
            await Task.Run(() =>
            {
                try
                {
                    int num = 0;
                    OMENEventSource.Log.Info("DownloadByBits()");
                    StartProgressTimer();

                    var manager = new BitsManager();
                    manager.EnumJobs(JobOwner.CurrentUser);

                    BitsJob job = manager.CreateJob("SoftpaqDownloadJob", JobType.Download);
                    job.Priority = JobPriority.Foreground;
                    job.AddFile(request.RequestUri, request.FilePath);
                    job.NotificationFlags = NotificationFlags.JobTransferred;
                    job.NoProgressTimeout = 180;
                    job.MinimumRetryDelay = 60;
                    job.Resume();

                    // Polls every 100 ms while the job is connecting, transferring or retrying.
                    // progressCallback runs on this worker thread on every pass, even when the
                    // value has not changed.
                    while (job.State == JobState.Connecting || job.State == JobState.Transferring || job.State == JobState.TransientError)
                    {
                        // Stays at 0 until BITS reports a total size. For example, 25,000 of
                        // 100,000 bytes gives 25.
                        var percentage = (job.Progress.BytesTotal > 0) ? (double)job.Progress.BytesTransferred / (double)job.Progress.BytesTotal * 100 : 0;

                        progressCallback?.Invoke(percentage);
                        if (percentage != _lastPercentage)
                        {
                            LogPercentage(percentage);
                            _lastPercentage = percentage;
                            _countSecond = COUNT_SECOND;
                        }

                        // num counts from 0 to 10 before it is reset, so these lines are written
                        // every eleventh poll, roughly every 1.1 seconds.
                        if (num++ >= 10)
                        {
                            OMENEventSource.Log.Info($"Job {job.Progress.BytesTransferred} in {job.State.ToString()}");
                            OMENEventSource.Log.Info($"Transfered Progress : {job.Progress.BytesTransferred}/{job.Progress.BytesTotal}");
                            num = 0;
                        }

                        if (job.ErrorCount != 0)
                        {
                            OMENEventSource.Log.Error("\tError Code : " + job.Error.ErrorCode.ToString());
                            OMENEventSource.Log.Error("\tError Description : " + job.Error.Description);
                            OMENEventSource.Log.Error("\tError Context : " + job.Error.ErrorContext.ToString());
                            OMENEventSource.Log.Error("\tError Protocol : " + job.Error.Protocol);
                            OMENEventSource.Log.Error($"\tError Context Description : {job.Error.ContextDescription}");
                        }

                        // Cancelling moves the job out of the polled states, so the loop ends at
                        // its next check.
                        if (_cancelBits)
                        {
                            OMENEventSource.Log.Error("DownloadSoftpaqByBits job cancel");
                            _cancelBits = false;
                            job.Cancel();
                        }

                        System.Threading.Thread.Sleep(100);
                    }

                    switch (job.State)
                    {
                        case JobState.Error:
                            OMENEventSource.Log.Error("\t Job " + job.DisplayName.ToString() + " Error");
                            job.Cancel();
                            break;
                        // BITS makes the downloaded file available at its destination only once
                        // Complete is called.
                        case JobState.Transferred:
                            OMENEventSource.Log.Info("\t Job " + job.DisplayName.ToString() + " Transferred");
                            job.Complete();
                            break;
                        case JobState.Cancelled:
                            OMENEventSource.Log.Error("\t Job " + job.DisplayName.ToString() + " Canceled");
                            break;
                        // Any other end state is cancelled rather than left in the BITS queue.
                        default:
                            OMENEventSource.Log.Info($"\t Job {job.DisplayName.ToString()} in {job.State}");
                            job.Cancel();
                            break;
                    }
                }
                catch (Exception e)
                {
                    OMENEventSource.Log.Error($"DownloadSoftpaqByBits : {e}");
                }
                finally
                {
                    // Runs on every exit, including after an exception, so the timer is always
                    // torn down.
                    StopProgressTimer();
                }
            });
        }

        /// <summary>
        /// Delegates to HttpClientHelper and forwards its percentage, turning a missing value into
        /// 0. Only the exception message is logged.
        /// </summary>
        public static async Task DownloadByHttpClient(DownloadRequestBuilder request, Action<double> progressCallback = null)
        {
            try
            {
                OMENEventSource.Log.Info("DownloadByHttpClient()");
                using (var client = new HttpClientHelper(request.RequestUri, request.FilePath, true))
                {
                    client.ProgressChanged += (totalFileSize, totalBytesDownloaded, progressPercentage) =>
                    {
                        progressCallback?.Invoke(progressPercentage.GetValueOrDefault());
                    };
                    await client.StartDownload();
                }
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error($"DownloadSoftpaqByHttpClient : {e.Message}");
            }
        }
    }
}

/*
 * Uploads files through the analytics web service and, when asked, reports each outcome as an
 * analytics exception tagged with an event id. With no internet, the request is queued instead. A
 * one-shot two-minute timer, started when a request is queued while online or when the network
 * returns, drains the queue by calling UploadFileAsync again. Non-success responses and exceptions
 * are logged but never retried, and after any online attempt the file is deleted.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Utilities;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using Timer = System.Timers.Timer;

namespace IXVEVO.Omen.Features.Services.Games.Background.Utils
{
    internal class FileUploader : IFileUploader
    {
        /// <summary>
        /// The delay between going online, or queuing while online, and the retry pass.
        /// </summary>
        private static readonly TimeSpan REQUEUE_TIMER_INTERVAL = TimeSpan.FromMinutes(2);

        private readonly IFileService _fileService;
        private readonly IAnalyticsService _analyticsService;
        private readonly IOmenAnalyticsWebService _omenWebService;
        private readonly CancellationToken _stoppingToken;
        /// <summary>
        /// Uploads deferred while offline, drained in FIFO order by UploadRequeue.
        /// </summary>
        private readonly Queue<FileUploadInfo> _requeue;

        private Timer _timer;

        private const string DELETE_PERFORMANCE_DATA_REG_KEY = "DeletePerformanceData";

        public FileUploader(IFileService fileService, IAnalyticsService analyticsService, IOmenAnalyticsWebService omenWebService, CancellationToken stoppingToken)
        {
            _fileService = fileService;
            _omenWebService = omenWebService;
            _stoppingToken = stoppingToken;
            _analyticsService = analyticsService;
            _requeue = new Queue<FileUploadInfo>();
            // The handler starts the retry timer when connectivity returns and stops it when
            // connectivity drops.
            Networking.NetworkStateChanged += NetworkStateChange;
        }

        private void Requeue(string path, bool reportError, string eventId)
        {
            _requeue.Enqueue(new FileUploadInfo(path, reportError, eventId));

            if (Networking.IsInternetAvailable)
            {
                StartRequeueTimer();
            }
        }

        public async Task UploadFileAsync(string filePath, bool reportError, string eventId)
        {
            // This throws once stopping is requested, including for queued uploads being retried.
            _stoppingToken.ThrowIfCancellationRequested();

            if (!Networking.IsInternetAvailable)
            {
                OMENEventSource.Log.Info($"{nameof(FileUploader)}.{nameof(UploadFileAsync)}: No internet. Adding to queue...");
                LogAnalyticsException(GamesBgConstants.AI_DEBUG_FAIL_DATA_TAG, $"{nameof(FileUploader)}.{nameof(UploadFileAsync)}: No internet. Adding to queue.", reportError, eventId);
                Requeue(filePath, reportError, eventId);
                return;
            }

            try
            {
                var status = await _omenWebService.AnalyticsUploadConfigAsync(filePath, _stoppingToken);
                // Any 2xx status, such as 204, counts as success. Anything else, such as 404, is
                // reported and dropped.
                if (((int)status >= 200) && ((int)status <= 299))
                {
                    OMENEventSource.Log.Info($"{nameof(FileUploader)}.{nameof(UploadFileAsync)}: file uploaded");
                    LogAnalyticsException(GamesBgConstants.AI_DEBUG_TRACE_DATA_TAG, $"{nameof(FileUploader)}.{nameof(UploadFileAsync)}: File upload success", reportError, eventId);
                }
                else
                {
                    OMENEventSource.Log.Info($"{nameof(FileUploader)}.{nameof(UploadFileAsync)}: file upload failed: {status} response, No Retry");
                    LogAnalyticsException(GamesBgConstants.AI_DEBUG_FAIL_DATA_TAG, $"{nameof(FileUploader)}.{nameof(UploadFileAsync)}: {status} response, No Retry", reportError, eventId);
                }
            }
            catch (Exception e)
            {
                OMENEventSource.Log.LogException(e, $"{nameof(UploadFileAsync)}", $"{nameof(UploadFileAsync)}");
                LogAnalyticsException(GamesBgConstants.AI_DEBUG_FAIL_DATA_TAG, $"{nameof(FileUploader)}.{nameof(UploadFileAsync)}: an exception occurred during upload: " + e.GetType().Name + ": " + e.Message, reportError, eventId);
            }

            // This always returns true, so the file is deleted after every online attempt, even a
            // failed one. The offline path returned earlier, so queued files are kept.
            if (CheckDeletePerformanceData())
            {
                OMENEventSource.Log.Info($"Upload done. Removing '{filePath}'...");
                _fileService.Delete(filePath);
            }
            else
            {
                OMENEventSource.Log.Info($"Upload done. Keeping '{filePath}' for debugging");
            }
        }

        private void NetworkStateChange(object sender, EventArgs eventArgs)
        {
            if (Networking.IsInternetAvailable)
            {
                StartRequeueTimer();
            }
            else
            {
                _timer?.Stop();
            }
        }

        /// <summary>
        /// The old timer is stopped and replaced. Because AutoReset is false, each timer fires
        /// once, and later retries need another start.
        /// </summary>
        private void StartRequeueTimer()
        {
            if (_timer != null)
            {
                _timer.Stop();
                _timer = null;
            }

            _timer = new Timer(REQUEUE_TIMER_INTERVAL.TotalMilliseconds);
            _timer.Elapsed += UploadRequeue;
            _timer.AutoReset = false;
            _timer.Start();
        }

        /// <summary>
        /// The queue is copied and then cleared, so uploads re-queued during the drain, for example
        /// when the network drops, go into a fresh queue. An exception from any upload ends the
        /// drain, and the entries still in the copy are not put back.
        /// </summary>
        private async void UploadRequeue(object sender, ElapsedEventArgs e)
        {
            try
            {
                var currentQueue = new Queue<FileUploadInfo>(_requeue);
                _requeue.Clear();

                while (currentQueue.Count > 0)
                {
                    var fileInfo = currentQueue.Dequeue();
                    await UploadFileAsync(fileInfo.FilePath, fileInfo.ReportError, fileInfo.EventId);
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.LogException(ex, $"{nameof(FileUploader)}.{nameof(UploadRequeue)}: Upload failed", nameof(UploadRequeue));
            }
        }

        private bool CheckDeletePerformanceData()
        {
            return true;
        }

        private void LogAnalyticsException(string tag, string message, bool reportError, string eventId)
        {
            // Nothing is sent unless reportError is set. The message has the form "tag: event: id
            // : message".
            if (reportError)
            {
                _analyticsService.TrackException(tag + ": event: " + eventId + " : " + message, false);
            }
        }
    }

    /// <summary>
    /// Holds the arguments of a deferred upload until UploadRequeue passes them back to
    /// UploadFileAsync.
    /// </summary>
    internal class FileUploadInfo
    {
        public string FilePath { get; }

        public bool ReportError { get; }

        public string EventId { get; }

        public FileUploadInfo(string filePath, bool reportError, string eventId)
        {
            FilePath = filePath;
            ReportError = reportError;
            EventId = eventId;
        }
    }
}

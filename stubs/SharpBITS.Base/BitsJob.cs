// Stands in for SharpBITS.Base's BitsJob, JobProgress and BitsError (namespace SharpBits.Base).
// A job downloads its files with HttpClient into temporary files beside the targets. Network and
// server failures are transient errors retried every MinimumRetryDelay seconds until
// NoProgressTimeout seconds pass without progress; those and any other failure put the job in Error. Complete() moves the files to their targets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace SharpBits.Base
{
    public class BitsJob
    {
        private static readonly HttpClient Http = new HttpClient();

        private readonly List<(string Remote, string Local, string Temp)> _files = new List<(string, string, string)>();
        private CancellationTokenSource _cancel;
        private volatile JobState _state = JobState.Suspended;

        internal BitsJob(string displayName)
        {
            DisplayName = displayName;
        }

        public string DisplayName { get; }
        public JobPriority Priority { get; set; } = JobPriority.Normal;
        public NotificationFlags NotificationFlags { get; set; }
        public uint NoProgressTimeout { get; set; } = 1209600;
        public uint MinimumRetryDelay { get; set; } = 600;
        public JobState State => _state;
        public JobProgress Progress { get; } = new JobProgress();
        public uint ErrorCount { get; private set; }
        public BitsError Error { get; private set; }

        public void AddFile(string remoteName, string localName)
        {
            string temp = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(localName)), "BIT" + Guid.NewGuid().ToString("N") + ".tmp");
            _files.Add((remoteName, localName, temp));
        }

        public void Resume()
        {
            if (_state != JobState.Suspended)
            {
                return;
            }
            _cancel = new CancellationTokenSource();
            _state = JobState.Connecting;
            CancellationToken token = _cancel.Token;
            Task.Run(() => TransferAsync(token));
        }

        public void Cancel()
        {
            lock (_files)
            {
                _state = JobState.Cancelled;
            }
            _cancel?.Cancel();
            DeleteTempFiles();
        }

        /// <summary>Makes the transferred files available under their target names.</summary>
        public void Complete()
        {
            if (_state != JobState.Transferred)
            {
                return;
            }
            foreach (var file in _files)
            {
                File.Move(file.Temp, file.Local, true);
            }
            _state = JobState.Acknowledged;
        }

        private async Task TransferAsync(CancellationToken token)
        {
            DateTime lastProgress = DateTime.UtcNow;
            int index = 0;
            while (index < _files.Count && !token.IsCancellationRequested)
            {
                ulong before = Progress.BytesTransferred;
                try
                {
                    await DownloadAsync(_files[index], token, () => lastProgress = DateTime.UtcNow).ConfigureAwait(false);
                    index++;
                }
                catch (OperationCanceledException) when (token.IsCancellationRequested)
                {
                    return;
                }
                catch (Exception ex)
                {
                    ErrorCount++;
                    Error = new BitsError(ex.HResult, ex.Message, ex is IOException ? ErrorContext.LocalFile : ErrorContext.RemoteFile, _files[index].Remote);
                    Progress.BytesTransferred = before;
                    bool transient = (ex is HttpRequestException http && (http.StatusCode == null || (int)http.StatusCode >= 500))
                        || ex is IOException || ex is TaskCanceledException;
                    if (!transient || (DateTime.UtcNow - lastProgress).TotalSeconds >= NoProgressTimeout)
                    {
                        SetState(JobState.Error);
                        return;
                    }
                    SetState(JobState.TransientError);
                    try
                    {
                        await Task.Delay(TimeSpan.FromSeconds(MinimumRetryDelay), token).ConfigureAwait(false);
                    }
                    catch (OperationCanceledException)
                    {
                        return;
                    }
                    SetState(JobState.Connecting);
                }
            }
            SetState(JobState.Transferred);
        }

        /// <summary>A cancelled job stays cancelled whatever the transfer still reports.</summary>
        private void SetState(JobState state)
        {
            lock (_files)
            {
                if (_state != JobState.Cancelled)
                {
                    _state = state;
                }
            }
        }

        private async Task DownloadAsync((string Remote, string Local, string Temp) file, CancellationToken token, Action progressed)
        {
            using (var response = await Http.GetAsync(file.Remote, HttpCompletionOption.ResponseHeadersRead, token).ConfigureAwait(false))
            {
                response.EnsureSuccessStatusCode();
                ulong done = Progress.BytesTransferred;
                Progress.BytesTotal = done + (ulong)(response.Content.Headers.ContentLength ?? 0);
                SetState(JobState.Transferring);
                using (var source = await response.Content.ReadAsStreamAsync(token).ConfigureAwait(false))
                using (var target = new FileStream(file.Temp, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    var buffer = new byte[81920];
                    int read;
                    while ((read = await source.ReadAsync(buffer, 0, buffer.Length, token).ConfigureAwait(false)) > 0)
                    {
                        await target.WriteAsync(buffer, 0, read, token).ConfigureAwait(false);
                        Progress.BytesTransferred += (ulong)read;
                        progressed();
                    }
                }
            }
        }

        private void DeleteTempFiles()
        {
            foreach (var file in _files)
            {
                try
                {
                    File.Delete(file.Temp);
                }
                catch (IOException)
                {
                }
            }
        }
    }

    public class JobProgress
    {
        /// <summary>0 while the size is not known yet.</summary>
        public ulong BytesTotal { get; internal set; }
        public ulong BytesTransferred { get; internal set; }
    }

    public class BitsError
    {
        internal BitsError(int errorCode, string description, ErrorContext errorContext, string contextDescription)
        {
            ErrorCode = errorCode;
            Description = description;
            ErrorContext = errorContext;
            ContextDescription = contextDescription;
        }

        public int ErrorCode { get; }
        public string Description { get; }
        public ErrorContext ErrorContext { get; }
        public string Protocol => "HTTP";
        public string ContextDescription { get; }
    }
}

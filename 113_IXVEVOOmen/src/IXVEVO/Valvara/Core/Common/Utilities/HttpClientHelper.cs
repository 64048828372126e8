/*
 * Downloads a URL to a local file by streaming the response body in 8192-byte blocks, raising
 * ProgressChanged with byte counts and a percentage along the way. StartDownload creates the
 * HttpClient and asks for headers only. DownloadFileFromHttpResponseMessage then checks the status
 * and hands the body stream to ProcessContentStream, which runs the write loop. The constructor
 * subscribes to NetworkStatusChangedEvent on the shared Mediator aggregator. When that event fires
 * while Networking reports no internet, the shared response and client fields are disposed,
 * tearing down the transfer in progress.
 */
using IXVEVO.Omen.Core.Common.Events;
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Utilities;
using System.Runtime.CompilerServices;
using Prism.Events;

namespace IXVEVO.Omen.Core.Common.Utilities
{
    public class HttpClientHelper : IDisposable
    {
        /// <summary>
        /// totalFileSize and progressPercentage are null when the server sends no Content-Length.
        /// </summary>
        public delegate void ProgressChangedHandler(long? totalFileSize, long totalBytesDownloaded, double? progressPercentage);
        private readonly string _downloadSource;
        private readonly string _downloadDestination;
        private SubscriptionToken subTokenForNetWorkStatusChange;
        private NetworkStatusChangedEvent StatusChangedEvent = Mediator.EventAggregator.GetEvent<NetworkStatusChangedEvent>();

        public event ProgressChangedHandler ProgressChanged;
        private HttpClient _httpClient;
        private HttpResponseMessage response;

        public HttpClientHelper(string source, string destination, bool uiThread = true)
        {
            _downloadSource = source;
            _downloadDestination = destination;
            // uiThread chooses whether HandleNetworkStatusChanged runs on the UI thread or on a
            // background thread.
            subTokenForNetWorkStatusChange = StatusChangedEvent.Subscribe(HandleNetworkStatusChanged, uiThread ? ThreadOption.UIThread : ThreadOption.BackgroundThread);
        }

        private void HandleNetworkStatusChanged()
        {
            if (!Networking.IsInternetAvailable)
            {
                response?.Dispose();
                _httpClient?.Dispose();
            }
        }

        public async Task StartDownload()
        {
            _httpClient = new HttpClient
            {
                Timeout = TimeSpan.FromMinutes(10)
            };

            // ResponseHeadersRead returns as soon as headers arrive, so the body is streamed
            // instead of buffered in memory. Assigning to the field lets
            // HandleNetworkStatusChanged dispose this response.
            using (response = await _httpClient.GetAsync(_downloadSource, HttpCompletionOption.ResponseHeadersRead))
            {
                await DownloadFileFromHttpResponseMessage(response);
            }
        }

        private async Task DownloadFileFromHttpResponseMessage(HttpResponseMessage response)
        {
            // A non-success status throws here, before the destination file is opened, so an
            // existing file at that path is not truncated.
            response.EnsureSuccessStatusCode();

            var totalBytes = response.Content.Headers.ContentLength;

            using (var contentStream = await response.Content.ReadAsStreamAsync())
            {
                await ProcessContentStream(totalBytes, contentStream);
            }
        }

        private async Task ProcessContentStream(long? totalDownloadSize, Stream contentStream)
        {
            long totalBytesRead = 0;
            long readCount = 0;
            byte[] buffer = new byte[8192];
            bool isMoreToRead = true;

            // FileMode.Create creates or truncates the destination, FileShare.None keeps other
            // openers out during the write, and the final true opens the file for asynchronous
            // I/O.
            using (var fileStream = new FileStream(_downloadDestination, FileMode.Create, FileAccess.Write, FileShare.None, 8192, true))
            {
                do
                {
                    // Connectivity is checked before every read; disposing the client makes the
                    // download end in an exception rather than keep reading.
                    if (!Networking.IsInternetAvailable)
                    {
                        _httpClient.Dispose();
                    }

                    var bytesRead = await contentStream.ReadAsync(buffer, 0, buffer.Length);
                    // A zero-byte read marks the end of the stream. A final progress report is
                    // sent so listeners see the full total even when the block count is not a
                    // multiple of 100. The continue then ends the loop because isMoreToRead is now
                    // false.
                    if (bytesRead == 0)
                    {
                        isMoreToRead = false;
                        TriggerProgressChanged(totalDownloadSize, totalBytesRead);
                        continue;
                    }

                    await fileStream.WriteAsync(buffer, 0, bytesRead);

                    totalBytesRead += bytesRead;
                    readCount += 1;

                    // Progress is reported every 100 reads; with full blocks that is every 819,200
                    // bytes (100 × 8192).
                    if (readCount % 100 == 0)
                    {
                        TriggerProgressChanged(totalDownloadSize, totalBytesRead);
                    }
                } while (isMoreToRead);
            }
        }

        private void TriggerProgressChanged(long? totalDownloadSize, long totalBytesRead)
        {
            if (ProgressChanged == null)
                return;

            double? progressPercentage = null;
            if (totalDownloadSize.HasValue)
                progressPercentage = Math.Round((double)totalBytesRead / totalDownloadSize.Value * 100, 2);

            ProgressChanged(totalDownloadSize, totalBytesRead, progressPercentage);
        }

        #region IDisposable
        public void Dispose()
        {
            // Releases only the client created by StartDownload; if StartDownload never ran, there
            // is nothing to dispose.
            _httpClient?.Dispose();
        }
        #endregion
    }
}

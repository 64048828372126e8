using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Features.Services.Install.Installer.Module.Models
{
    /// <summary>
    /// Downloads a file over FTP on a worker thread and reports progress through a callback.
    /// </summary>
    public static class FtpRequestHelper
    {
        // check that request builder has a valid request, then start the download;
        // false when nothing was started
        public static bool SendDownloadRequest(FtpRequestBuilder requestBuilder, Action<FtpResponseObject> onProgress)
        {
            if (requestBuilder == null || string.IsNullOrEmpty(requestBuilder.RequestUri)
                || string.IsNullOrEmpty(requestBuilder.FilePath))
            {
                return false;
            }

            Task.Run(() => Download(requestBuilder, onProgress));
            return true;
        }

        private static void Download(FtpRequestBuilder requestBuilder, Action<FtpResponseObject> onProgress)
        {
            byte[] buffer = new byte[100 * 1024];
            FtpResponseObject responseObject = new FtpResponseObject();
            Stopwatch stopwatch = new Stopwatch();
            try
            {
                var request = (FtpWebRequest)WebRequest.Create(requestBuilder.RequestUri);
                request.Method = WebRequestMethods.Ftp.DownloadFile;
                request.Timeout = 15000;
                request.ReadWriteTimeout = 15000;

                using (var response = request.GetResponse())
                using (var stream = response.GetResponseStream())
                using (var targetStream = File.Create(requestBuilder.FilePath))
                {
                    long contentLength = response.ContentLength;
                    long bytesWrittenSoFar = 0;
                    int byteWrittenPerRequest;
                    stopwatch.Start();

                    while ((byteWrittenPerRequest = stream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        targetStream.Write(buffer, 0, byteWrittenPerRequest);
                        bytesWrittenSoFar += byteWrittenPerRequest;

                        // 100 is reported once, after the file is closed
                        responseObject.Progress = Math.Min(99, (int)((double)bytesWrittenSoFar / contentLength * 100));
                        double elapsedSeconds = stopwatch.Elapsed.TotalSeconds;
                        if (elapsedSeconds != 0)
                        {
                            double speed = bytesWrittenSoFar / elapsedSeconds;
                            responseObject.RemainingSeconds = (int)((contentLength - bytesWrittenSoFar) / speed);
                        }
                        onProgress?.Invoke(responseObject);
                    }
                    stopwatch.Stop();
                }

                responseObject.Progress = 100;
                responseObject.RemainingSeconds = 0;
            }
            catch (Exception)
            {
                stopwatch.Stop();
                responseObject.Progress = -1; // error
            }
            onProgress?.Invoke(responseObject);
        }
    }

    public class FtpRequestBuilder
    {
        public string RequestUri;
        public string FilePath;

        public FtpRequestBuilder(string requestUri = null, string filePath = null)
        {
            RequestUri = requestUri;
            FilePath = filePath;
        }
    }

    /// <summary>
    /// Progress state for ftp request methods
    /// </summary>
    public class FtpResponseObject
    {
        public int Progress; // 0 -> 100 && -1 for errors
        public int RemainingSeconds; // used for estimated remaining time
    }
}

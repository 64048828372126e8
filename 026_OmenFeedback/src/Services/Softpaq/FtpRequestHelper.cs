/*
 * Lists an FTP directory and downloads a single file from an FTP server to a local path.
 * SendDownloadRequest rejects a builder with a missing URI or file path, then hands it to
 * Download, which streams the remote file to disk in chunks while computing a percentage and a
 * remaining-time estimate. GetFilesInformation requests a detailed directory listing and turns
 * each line into a DirectoryItem that shares the listed address as its base. FtpRequestBuilder
 * carries the source and destination, and FtpResponseObject holds the progress figures.
 */
using OmenFeedback.Models;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;

namespace OmenFeedback.Services.Softpaq
{
    /// <summary>
    /// Ftp request methods for command type request 
    /// </summary>
    public class FtpRequestHelper : IFtpRequestHelper
    {
        // check that request builder has a valid request to have it sent
        public bool SendDownloadRequest(FtpRequestBuilder requestBuilder)
        {
            // A null builder, or an empty or null URI or file path, returns false here before any
            // network request is made.
            if (requestBuilder == null || string.IsNullOrEmpty(requestBuilder.RequestUri)
                || string.IsNullOrEmpty(requestBuilder.FilePath))
            {
                return false;
            }

            var response = Download(requestBuilder);
            return response;
        }

        public List<DirectoryItem> GetFilesInformation(string address)
        {
            List<DirectoryItem> directory = new List<DirectoryItem>();

            var request = (FtpWebRequest)WebRequest.Create(address);
            // ListDirectoryDetails returns one server-formatted text line per entry, and the whole
            // listing is read in a single response.
            request.Method = WebRequestMethods.Ftp.ListDirectoryDetails;
            request.UsePassive = true;
            request.UseBinary = true;
            request.KeepAlive = false;

            using (var response = (FtpWebResponse)request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                // Lines are split on CRLF and blank ones are dropped, so a trailing line break
                // does not produce an empty item.
                string[] splitResult = reader.ReadToEnd().Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);

                foreach (var entry in splitResult)
                {
                    // The name is the last space-separated token of the line; a line ending in
                    // "12:00 setup.exe" gives Name "setup.exe", and a name that itself contains
                    // spaces keeps only its final word.
                    var parts = entry.Split(' ');
                    var obj = new DirectoryItem()
                    {
                        BaseUri = new Uri(address),
                        Name = parts[parts.Length - 1],
                    };

                    directory.Add(obj);
                }
            }

            return directory;
        }

        private bool Download(FtpRequestBuilder requestBuilder)
        {
            // Reads go through a 100 KiB (102,400-byte) buffer, one chunk per pass of the loop.
            byte[] buffer = new byte[100 * 1024];
            FtpResponseObject responseObject = new FtpResponseObject();

            Stopwatch stopwatch = new Stopwatch();
            try
            {
                var request = (FtpWebRequest)WebRequest.Create(requestBuilder.RequestUri);
                request.Method = WebRequestMethods.Ftp.DownloadFile;
                // Both the request and each read or write on the stream give up after 15,000 ms,
                // and the resulting exception lands in the catch below.
                request.Timeout = 15000;
                request.ReadWriteTimeout = 15000;
                
                using (var response = request.GetResponse())
                using (var stream = response.GetResponseStream())
                using (var targetStream = File.Create(requestBuilder.FilePath))
                {
                    long contentLength = response.ContentLength;
                    long bytesWrittenSoFar = 0;
                    int byteWrittenPerRequest;

                    // progress report and estimated time tracking stuff
                    double progressPercentage;
                    double elapsedSeconds = 0;
                    double speed = 0;
                    stopwatch.Start();

                    // Read returns 0 only at the end of the stream, which ends the loop; each
                    // chunk is written to disk before the counters move.
                    while ((byteWrittenPerRequest = stream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        targetStream.Write(buffer, 0, byteWrittenPerRequest);

                        bytesWrittenSoFar += byteWrittenPerRequest;
                        // Example: 51,200 of 102,400 bytes gives 0.5, which is stored as Progress
                        // 50.
                        progressPercentage = (double)bytesWrittenSoFar / contentLength;
                        
                        // progress reporting
                        responseObject.Progress = (int)(progressPercentage * 100);

                        // download speed and remaining time estimation
                        elapsedSeconds = stopwatch.Elapsed.TotalSeconds;
                        // The guard avoids dividing by zero when a chunk arrives before the
                        // stopwatch has advanced. Example: 51,200 bytes after 2 s is 25,600 B/s,
                        // so the remaining 51,200 bytes give RemainingSeconds 2.
                        if (elapsedSeconds != 0)
                        {
                            speed = bytesWrittenSoFar / elapsedSeconds;
                            responseObject.RemainingSeconds = (int)((contentLength - bytesWrittenSoFar) / speed);
                        }
                    }

                    stopwatch.Stop();

                    targetStream.Flush();
                    targetStream.Close();
                    stream.Close();
                    response.Close();
                }

                // A run that did not end at exactly 100 percent is marked -1, and the method still
                // returns true.
                if (responseObject.Progress != 100)
                {
                    responseObject.Progress = -1;
                }

                return true;
            }
            catch (Exception)
            {
                // Any exception, including a timeout, is swallowed here and reported to the caller
                // as false.
                stopwatch.Stop();

                if (responseObject.Progress != 100)
                {
                    responseObject.Progress = -1; // error
                }
            }

            return false;
        }
    }

    /// <summary>
    /// Used to build ftp request
    /// </summary>
    public class FtpRequestBuilder
    {
        /// <summary>
        /// Source FTP URI and local destination path; SendDownloadRequest requires both to be
        /// non-empty.
        /// </summary>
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
        /// <summary>
        /// Bytes still to read divided by the average speed since the download started.
        /// </summary>
        public int RemainingSeconds; // used for estimated remaining time
    }
}

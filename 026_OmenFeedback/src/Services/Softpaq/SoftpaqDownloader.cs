/*
 * Finds the log collector installer in a fixed FTP directory, downloads it into a local folder and
 * returns its local path. GetLogCollectorPath lists the directory through the injected FTP helper
 * and picks the first entry whose name contains the setting's LogCollector text.
 * StartDownloadSoftpaq then skips the download when that file is already on disk. The path of the
 * last successful result is kept and returned again if a later call throws.
 */
using System;
using System.IO.Abstractions;
using System.Runtime.CompilerServices;
using OmenFeedback.Models;
using Path = System.IO.Path;

namespace OmenFeedback.Services.Softpaq
{
    public class SoftpaqDownloader : ISoftpaqDownloader
    {
        private readonly IFtpRequestHelper _ftpRequestHelper;
        private readonly IFileSystem _fileSystem;
        /// <summary>
        /// Shared between calls; the Synchronized attribute locks each StartDownloadSoftpaq call on
        /// the instance, so only one call reads or writes it at a time.
        /// </summary>
        private string _lastFilePath;

        public SoftpaqDownloader(IFtpRequestHelper requestHelper, IFileSystem fileSystem)
        {
            _ftpRequestHelper = requestHelper;
            _fileSystem = fileSystem;
        }

        /// <summary>
        /// Try to start downloading softpaq of the specified product code
        /// </summary>
        /// <returns>
        /// A file path pointing to the corresponding file that's been download, or an empty string if an error occurs. 
        /// </returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public string StartDownloadSoftpaq(SoftpaqSetting setting)
        {
            try
            {
                string url;
                url = GetLogCollectorPath(setting);
                if (string.IsNullOrEmpty(url))
                {
                    return string.Empty;
                }

                // The local file name is the last segment of the URL, placed under
                // InstallerDownloadFolderPath.
                var ftpRequestBuilder = new FtpRequestBuilder(url, _fileSystem.Path.Combine(setting.InstallerDownloadFolderPath, Path.GetFileName(url)));
                if (_fileSystem.File.Exists(ftpRequestBuilder.FilePath))
                {
                    // ignore if file already exists
                    return _lastFilePath = ftpRequestBuilder.FilePath;
                }

                if (!_ftpRequestHelper.SendDownloadRequest(ftpRequestBuilder))
                {
                    return string.Empty;
                }

                return _lastFilePath = ftpRequestBuilder.FilePath;
            }
            catch (Exception)
            {
                // Only a failure that throws, such as a listing error, falls back to the last
                // path; a download that returns false gives an empty string above.
                if (!string.IsNullOrEmpty(_lastFilePath))
                {
                    // fall back to the already downloaded file 
                    return _lastFilePath;
                }

                return string.Empty;
            }
        }
        
        private string GetLogCollectorPath(SoftpaqSetting setting)
        {
            var filesInformation = _ftpRequestHelper.GetFilesInformation(SoftpaqSetting.OmenFTPPath);

            string url = string.Empty;
            foreach (var fileInformation in filesInformation)
            {
                // Only the first matching entry is used, so the listing's order decides between
                // several matches; a null LogCollector makes Contains throw, which the caller's
                // catch handles.
                if (fileInformation.Name.Contains(setting.LogCollector))
                {
                    url = Path.Combine(SoftpaqSetting.OmenFTPPath, fileInformation.Name);
                    break;
                }
            }

            return url;
        }
    }
}

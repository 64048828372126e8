/*
 * Abstracts FTP listing and file download so SoftpaqDownloader can be given a different
 * implementation.
 */
using OmenFeedback.Models;
using System.Collections.Generic;

namespace OmenFeedback.Services.Softpaq
{
    public interface IFtpRequestHelper
    {
        bool SendDownloadRequest(FtpRequestBuilder requestBuilder);
        List<DirectoryItem> GetFilesInformation(string address);
    }
}

namespace IXVEVO.Omen.Core.Common.Utilities
{
    /// <summary>
    /// What to download (RequestUri), where to save it (FilePath) and, optionally, the expected
    /// hash of the file.
    /// </summary>
    public class DownloadRequestBuilder
    {
        public string RequestUri;
        public string FilePath;
        public string Hash;

        public DownloadRequestBuilder(string requestUri = null, string filePath = null, string hash = null)
        {
            RequestUri = requestUri;
            FilePath = filePath;
            Hash = hash;
        }
    }
}

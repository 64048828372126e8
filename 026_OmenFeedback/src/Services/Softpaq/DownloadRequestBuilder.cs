/*
 * Carries a request URI, a destination file path and a hash as public fields; each constructor
 * argument is optional and defaults to null.
 */
namespace OmenFeedback.Services.Softpaq
{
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

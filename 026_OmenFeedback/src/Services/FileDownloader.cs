namespace OmenFeedback.Services
{
    /// <summary>
    /// Downloader handed to the feedback service by the host; the send flow downloads nothing.
    /// </summary>
    public class FileDownloader
    {
    }
}

/*
 * Downloads a softpaq described by a setting and returns its local path.
 */
namespace OmenFeedback.Services.Softpaq
{
    public interface ISoftpaqDownloader
    {
        string StartDownloadSoftpaq(SoftpaqSetting setting);
    }
}

/*
 * Holds per-call options for the softpaq download, such as the text to match in the log
 * collector's file name and the local download folder, plus two fixed FTP base addresses.
 */
namespace OmenFeedback.Services.Softpaq
{
    public class SoftpaqSetting
    {
        public string LogCollector;

        public string InstallerDownloadFolderPath = string.Empty;
        public string FileName = string.Empty;
        public string FolderName = string.Empty;
        public bool UseOmenFTP = true;


        public static readonly string SoftpaqPath = "ftp://ftp.vendor.example/pub/softpaq";
        public static readonly string OmenFTPPath = "ftp://ftp.vendor.example/pub/caps-softpaq/Omen";
    }
}

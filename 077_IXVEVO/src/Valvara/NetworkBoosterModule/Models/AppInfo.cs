/*
 * Plain data record for one application's network entry: name, icon path, download and upload
 * speeds, priority, block flag, bandwidth usage, display order and an integer mode, with no logic.
 */
namespace IXVEVO.Omen.NetworkBoosterModule.Models
{
    public class AppInfo
        {
            public string AppName { get; set; }
            public string AppIcon { get; set; }
            public uint DownloadSpeed { get; set; }
            public uint UploadSpeed { get; set; }
            public NetworkBoosterEnums.Priority AppPriority { get; set; }
            public bool AppBlock { get; set; }
            public uint AppBandwidthUsage { get; set; }
            public long AppOrder { get; set; }
            public int Mode { get; set; }
        }
}

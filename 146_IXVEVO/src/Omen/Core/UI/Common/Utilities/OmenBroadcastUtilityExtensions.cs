using System;
using System.IO;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.DataStructure;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;

namespace IXVEVO.Omen.Core.UI.Common.Utilities
{
    /// <summary>
    /// The OMEN Broadcast download configuration on OmenBroadcastUtility (Core.Common). Its type,
    /// SoftpaqDownloadSetting, lives in this assembly, so these static members are added to the
    /// Core.Common class as extension members: callers write OmenBroadcastUtility.setting,
    /// OmenBroadcastUtility.DownloadOmenBroadcastConfig() and OmenBroadcastUtility.GetDefaultConfig().
    /// The broadcast entries (Camera, Audio, Common, Device) are part of the OMEN SDK softpaq config.
    /// </summary>
    public static class OmenBroadcastUtilityExtensions
    {
        private const string SettingFileName = "OmenSdkSoftpaqConfig.json";

        private static SoftpaqDownloadSetting _setting;

        extension(OmenBroadcastUtility)
        {
            /// <summary>
            /// The downloaded configuration; null until a download succeeds.
            /// </summary>
            public static SoftpaqDownloadSetting setting
            {
                get => _setting;
                set => _setting = value;
            }

            /// <summary>
            /// Downloads the configuration into setting. True only if it downloaded without throwing
            /// and gave a configuration.
            /// </summary>
            public static async Task<bool> DownloadOmenBroadcastConfig()
            {
                var downloadResult = false;
                var folder = Path.Combine(Path.GetTempPath(), "HpOmen");
                try
                {
                    if (!Directory.Exists(folder))
                    {
                        Directory.CreateDirectory(folder);
                    }
                    var request = new DownloadRequestBuilder(SoftpaqDownloadSetting.OmenS3Path + SettingFileName,
                                                             Path.Combine(folder, SettingFileName), null);
                    _setting = await CommonUIHelpers.HttpClientHelperDownload(request);
                    downloadResult = _setting != null;
                }
                catch (Exception e)
                {
                    OMENEventSource.Log.Error($"OmenBroadcastUtility (DownloadOmenBroadcastConfig) : {e.Message}");
                }
                return downloadResult;
            }

            /// <summary>
            /// The configuration shipped with the program, used when the download fails.
            /// </summary>
            public static SoftpaqDownloadSetting GetDefaultConfig()
            {
                using (Stream stream = CommonDataStructureHelper.GetAJsonStreamFromCommonDataStructure(StartupSanityCheckControlViewModel.OMEN_SDK_SOFTPAQ_JSON))
                {
                    return SoftpaqDownloadSetting.Convert(new StreamReader(stream).ReadToEnd());
                }
            }
        }
    }
}

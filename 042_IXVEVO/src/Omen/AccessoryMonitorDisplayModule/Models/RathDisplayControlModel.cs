/*
 * Display page model for Rath, built on the Cirrus model. It adds brightness, contrast and
 * adaptive sync writes on top of the base configuration apply. It resets through a fixed write
 * sequence before saving Rath's defaults, and reads the stored profile with those defaults as the
 * fallback. Each adaptive sync write waits AccessoryMonitorDisplayConst.AdaptiveSyncDelayTime
 * afterwards.
 */
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Features.Services.Profiles.Common.Storage.Monitor;
using System.Threading.Tasks;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.Models
{
    public class RathDisplayControlModel : CirrusDisplayControlModel
    {
        public RathDisplayControlModel(DisplayProductEnum displayProduct) : base(displayProduct) 
        { 
            _delayTime = 50;
        }

        public override async Task SetDisplayConfiguration(DisplayDataInfo dataInfo, nint? handle = null)
        {
            // The base apply finishes first. Adaptive sync goes last, after a _delayTime pause,
            // and its own override then waits again.
            await base.SetDisplayConfiguration(dataInfo, handle);
            await SetDisplayBrightness(dataInfo.DisplayBrightness, handle);
            await SetDisplayContrast(dataInfo.DisplayContrast, handle);
            await Task.Delay(_delayTime);
            await SetAdaptiveSyncStatus(dataInfo.AdaptiveSyncStatus, handle);
        }

        public override async Task ResetMonitorConfiguration()
        {
            // adaptive sync is reverted first, and then brightness and contrast.
            await SetVCPValueAsync(0xF4, 0x03);
            await SetResponseTime(ResponseTime.Standard);

            // A second write to code 0xF4 follows the response time reset. The default
            // configuration is then fetched from the helper once for each value used.
            await SetVCPValueAsync(0xF4, 0x0A05);
            await SetDisplayBrightness(AccessoryMonitorDefaultConfigHelper.DisplayDefaultConfiguration(DisplayProductEnum.Rath).DisplayBrightness);
            await SetDisplayContrast(AccessoryMonitorDefaultConfigHelper.DisplayDefaultConfiguration(DisplayProductEnum.Rath).DisplayContrast);
            await Task.Delay(_delayTime);
            await SetAdaptiveSyncStatus(AccessoryMonitorDefaultConfigHelper.DisplayDefaultConfiguration(DisplayProductEnum.Rath).AdaptiveSyncStatus);

            // Saving comes after every write, so a failed write leaves the stored profile
            // unchanged.
            SaveProfileData("Display",
                            "DisplayInfo",
                            AccessoryMonitorDefaultConfigHelper.DisplayDefaultConfiguration(DisplayProductEnum.Rath));
        }

        /// <summary>
        /// The apply and reset paths both call this, so both pay the adaptive sync delay after the
        /// write.
        /// </summary>
        public override async Task SetAdaptiveSyncStatus(OnOffSwitch status, nint? handle = null)
        {
            await SetVCPValueAsync(0xEC, (uint)status, handle);
            await Task.Delay(AccessoryMonitorDisplayConst.AdaptiveSyncDelayTime);
        }

        /// <summary>
        /// Brightness and contrast go to separate VCP codes, and each value is cast from int to
        /// uint before the write.
        /// </summary>
        public override async Task SetDisplayBrightness(int brightness, nint? handle = null)
        {
            await SetVCPValueAsync(0x10, (uint)brightness, handle);
        }

        public override async Task SetDisplayContrast(int contrast, nint? handle = null)
        {
            await SetVCPValueAsync(0x12, (uint)contrast, handle);
        }

        public override Task<DisplayDataInfo> GetDisplayConfiguration()
        {
            var config = MonitorStorageHelper.GetProfileValue<DisplayDataInfo>("Display",
                                                      "DisplayInfo",
                                                      GetProfileRootName(_displayProduct));

            // The fallback is always Rath's defaults.
            return config == null ? Task.FromResult(AccessoryMonitorDefaultConfigHelper.DisplayDefaultConfiguration(DisplayProductEnum.Rath)) : Task.FromResult(config);
        }
    }
}

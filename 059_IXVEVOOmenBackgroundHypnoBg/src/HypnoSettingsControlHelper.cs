/*
 * Writes stored picture settings (response time, shadow boosting, edge enhancement, MPRT,
 * brightness, contrast) to a Hypno monitor by window handle. The awaited calls run in a fixed
 * order, with pauses between them.
 */
using IXVEVO.Omen.Core.Common.Monitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Background.HypnoBg
{
    public class HypnoSettingsControlHelper
    {
        /// <summary>
        /// Pause inserted between groups of commands, in milliseconds.
        /// </summary>
        private static readonly int _commandDelayTime = 100;
        /// <summary>
        /// Passed to every setter call; how it is used happens inside MonitorVCPConfiguration.
        /// </summary>
        private static readonly int _normalDelayTime = 80;
        public static async Task SetSettingsDataInfo(SettingDataInfo dataInfo,System.IntPtr handle)
        {
            await MonitorVCPConfiguration.SetResponseTime(dataInfo.ResponseTime, handle, _normalDelayTime);
            await Task.Delay(_commandDelayTime);
            await MonitorVCPConfiguration.SetShadowBoosting(dataInfo.ShadowBoostingStatus, handle, _normalDelayTime);
            await MonitorVCPConfiguration.SetEdgeEnhancement(dataInfo.EdgeEnhancementStatus, handle, _normalDelayTime);
            await Task.Delay(_commandDelayTime);
            // MPRT is written twice: first as the enum's default (zero) value, then at the end,
            // after brightness and contrast, as the stored MPRTValue.
            await MonitorVCPConfiguration.SetMPRT(default(MPRTLevel), handle, _normalDelayTime);
            await Task.Delay(_commandDelayTime);
            await MonitorVCPConfiguration.SetDisplayBrightness(dataInfo.DisplayBrightness, handle, _normalDelayTime);
            await MonitorVCPConfiguration.SetDisplayContrast(dataInfo.DisplayContrast, handle, _normalDelayTime);
            await Task.Delay(_commandDelayTime);
            await MonitorVCPConfiguration.SetMPRT(dataInfo.MPRTValue, handle, _normalDelayTime);
        }
    }
}

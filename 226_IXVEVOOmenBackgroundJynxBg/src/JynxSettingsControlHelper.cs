/*
 * Writes a display settings profile to a monitor as a fixed sequence of VCP commands, each with
 * its own delay, and returns early when no data is given.
 */
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Common.Monitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;

namespace IXVEVO.Omen.Background.JynxBg
{
    public class JynxSettingsControlHelper
    {
        /// <summary>
        /// Response time and shadow boosting writes wait 350 ms and every other command waits 80
        /// ms. These fields are public and mutable, so any change affects all later calls.
        /// </summary>
        public static int _responseTimeDelayTime = 350;
        public static int _shadowVisionDelayTime = 350;
        public static int _commandDelayTime = 80;

        public static async Task SetSettingsDataInfo(SettingDataInfo dataInfo, System.IntPtr handle)
        {
            if (dataInfo == null)
            {
                return;
            }

            await MonitorVCPConfiguration.SetResponseTime(dataInfo.ResponseTime, handle, _responseTimeDelayTime);
            await MonitorVCPConfiguration.SetEdgeEnhancement(dataInfo.EdgeEnhancementStatus, handle, _commandDelayTime);
            await MonitorVCPConfiguration.SetShadowBoosting(dataInfo.ShadowBoostingStatus, handle, _shadowVisionDelayTime);
            // MPRT is forced off while brightness and contrast are written, and is set to the
            // stored value at the end.
            await MonitorVCPConfiguration.SetMPRT(MPRTLevel.Off, handle, _commandDelayTime);
            await Task.Delay(_commandDelayTime);

            await MonitorVCPConfiguration.SetDisplayBrightness(dataInfo.DisplayBrightness, handle, _commandDelayTime);
            await MonitorVCPConfiguration.SetDisplayContrast(dataInfo.DisplayContrast, handle, _commandDelayTime);
            await Task.Delay(_commandDelayTime);

            await MonitorVCPConfiguration.SetMPRT(dataInfo.MPRTValue, handle, _commandDelayTime);
        }
    }
}

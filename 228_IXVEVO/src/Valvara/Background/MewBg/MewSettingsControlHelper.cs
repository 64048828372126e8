/*
 * Applies a saved set of monitor settings to the display behind a native handle by awaiting each
 * setting write in a fixed order, with short pauses between groups.
 */
using System;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Common.Monitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;

namespace IXVEVO.Omen.Background.MewBg
{
    public static class MewSettingsControlHelper
    {
        public static async Task SetSettingsDataInfo(SettingDataInfo dataInfo,nint handle)
        {
            // A null settings object returns before any setting is sent to the monitor.
            if (dataInfo == null)
                return;
            
            await MonitorVCPConfiguration.SetResponseTime(dataInfo.ResponseTime,handle,350);
            await MonitorVCPConfiguration.SetEdgeEnhancement(dataInfo.EdgeEnhancementStatus,handle,80);
            await MonitorVCPConfiguration.SetShadowBoosting(dataInfo.ShadowBoostingStatus,handle,350);
            // MPRT is forced off before brightness and contrast are written, and the saved MPRT
            // value is applied only in the final step.
            await MonitorVCPConfiguration.SetMPRT(MPRTLevel.Off,handle,80);
            // Waits 80 ms between groups of writes.
            await Task.Delay(80);
            await MonitorVCPConfiguration.SetDisplayBrightness(dataInfo.DisplayBrightness,handle,80);
            await MonitorVCPConfiguration.SetDisplayContrast(dataInfo.DisplayContrast,handle,80);
            await Task.Delay(80);
            // Restores MPRT from the saved settings last, after brightness and contrast are set.
            await MonitorVCPConfiguration.SetMPRT(dataInfo.MPRTValue,handle,80);
        }
    }
}

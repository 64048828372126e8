/*
 * Applies stored display settings to a monitor through VCP commands, each passing 100 as its last
 * argument. MPRT is forced off before the response time, brightness and contrast are written.
 */
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Common.Monitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;

namespace IXVEVO.Omen.Background.AllStarsBg;

public static class AllStarsSettingsControlHelper
{
    public static async Task SetSettingsDataInfo(SettingDataInfo dataInfo, nint handle)
    {
        await MonitorVCPConfiguration.SetResponseTime(dataInfo.ResponseTime, handle, 100);
        await MonitorVCPConfiguration.SetMPRT(MPRTLevel.Off, handle, 100);
        await MonitorVCPConfiguration.SetDisplayBrightness(dataInfo.DisplayBrightness, handle, 100);
        await MonitorVCPConfiguration.SetDisplayContrast(dataInfo.DisplayContrast, handle, 100);
        // MPRT is set again only when the stored level is something other than Off.
        if (dataInfo.MPRTValue != MPRTLevel.Off)
        {
            await MonitorVCPConfiguration.SetMPRT(dataInfo.MPRTValue, handle, 100);
        }
    }
}

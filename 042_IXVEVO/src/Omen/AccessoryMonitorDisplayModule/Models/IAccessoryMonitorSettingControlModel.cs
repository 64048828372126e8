/*
 * Contract for the monitor setting page model: async setters for adaptive sync, response time,
 * brightness, contrast, shadow boosting, edge enhancement and MPRT level. It also covers applying,
 * reading and resetting the whole configuration, and asking whether MPRT is disabled.
 */
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.UI.Common.Models;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.Models
{
    public interface IAccessoryMonitorSettingControlModel : IAccessoryMonitorBaseModel
    {
        //monitor setting page
        public Task SetAdaptiveSyncStatus(OnOffSwitch status, nint? handle = null);

        public Task SetResponseTime(ResponseTime responseTime, nint? handle = null);

        public Task SetDisplayBrightness(int brightness, nint? handle = null);

        public Task SetDisplayContrast(int contrast, nint? handle = null);

        public Task SetShadowBoosting(OnOffSwitch status, nint? handle = null);

        public Task SetEdgeEnhancement(OnOffSwitch status, nint? handle = null);

        public Task SetMPRT(MPRTLevel level, nint? handle = null);

        public Task SetDisplayConfiguration(SettingDataInfo dataInfo, nint? handle = null);

        public Task<SettingDataInfo> GetDisplayConfiguration();

        public Task ResetMonitorConfiguration();

        /// <summary>
        /// This query takes a handle, while GetDisplayConfiguration does not.
        /// </summary>
        public Task<bool> GetMPRTDisabled(nint? handle = null);
    }
}

using IXVEVO.Omen.Core.UI.Common.Models;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using static IXVEVO.Omen.NetworkBoosterModule.Models.NetworkBoosterEnums;

namespace IXVEVO.Omen.NetworkBoosterModule.Models
{
    /// <summary>
    /// Contract for the service behind the booster screens.
    /// </summary>
    public interface INetworkBoosterModel
    {

        /// <summary>
        /// Checked when the screen is navigated to, to decide whether that visit's navigation
        /// handling is skipped.
        /// </summary>
        bool SkipGAOnNavigatedTo { get; set; }
        ///========================================================================================
        ///TotalBandwidthUsageView Related Functions
        ///========================================================================================
        /// <summary>
        /// Real-time Update of App List 
        /// </summary>
        void KeepAppListUpdate(AppInfoCategory category, int value);

        ObservableCollection<TotalBandwidthUsageMenuItem> TotalBandwidthUsageCollection { get; }
        ObservableCollection<TotalBandwidthLegendMenuItem> TotalBandwidthLegendCollection { get; }

        TotalBandwidthUsageMenuItem GetTotalBandWidthMenuItem();

        /// <summary>
        /// Get Apps for listing
        /// </summary>
        List<AppInfo> GetAppList();

        ///========================================================================================
        ///Settings View Related Functions
        ///========================================================================================
        /// <summary>
        /// Set Dual Force On/Off
        /// </summary>
        Task SetDualForce(DualForceState state);
        /// <summary>
        /// Set Priority on some special usage patterns
        /// </summary>
        void SetDualForceConfig(int[] config);

        /// <summary>
        /// Get the dual force info list
        /// </summary>
        List<NetworkDualForceInfo> GetDualForceInfoList();

        /// <summary>
        /// Save the dual force configuration
        /// </summary>
        void SaveDualForceOnConfig(NetworkDualForceInfo config);
        
        uint GetTotalBandwidthUsage();
        /// <summary>
        /// Unsigned result, so usage is never negative.
        /// </summary>
        uint CalculateBandwidthUsage(AppInfo app);

        ObservableCollection<SettingsDualForceMenuItem> GetSettingsDualForceCollection();
        ObservableCollection<SettingsDualForceConfigMenuItem> GetSettingsDualForceConfigCollection();
        ObservableCollection<SettingsStatusMenuItem> SettingsStatusCollection { get; }
        /// <summary>
        /// StopMonitor and StartMonitor bracket the live app-list updates that feed the bandwidth
        /// screens.
        /// </summary>
        void StopMonitor();
        void StartMonitor();
        SettingsStatusMenuItem GetSettingsStatusMenuItem();
        Task<BoosterMode> GetCurrentMode();
        /// <summary>
        /// Takes the mode as a string, while GetCurrentMode returns a BoosterMode, so callers must
        /// agree on the text form.
        /// </summary>
        Task SwitchBoosterMode(string mode);
    }
}

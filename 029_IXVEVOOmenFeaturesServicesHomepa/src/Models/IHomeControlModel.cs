/*
 * Contract for the homepage's data source. It covers header menu items and the background image,
 * temperature-unit registry access, per-system performance readings (percentages, temperatures,
 * RAM, disk, network speed), process grouping, network booster and auto-overclocking state, and
 * factory methods that build overview and shortcut menu items bound to a command the caller
 * supplies. Disk, network booster and per-application network queries return Tasks, so callers
 * must await them.
 */
using IXVEVO.Omen.Core.Common.Enums;
using static IXVEVO.Omen.Core.Common.OmenHsaConsts;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Models.Homepage;
using IXVEVO.Omen.NetworkBoosterModule.Models;
using Prism.Regions;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Features.Services.Homepage.Module.Models
{
    public interface IHomeControlModel
    {
        IMenuItem ModuleHeaderItem { get; }

        string BackgroundImage { get; }

        IMenuItem SystemPerformanceHeaderItem { get; }

        void WriteTemperatureUnitReg(TemperatureUnit value);

        TemperatureUnit ReadTemperatureUnitReg();

        Dictionary<Process, List<Process>> GetParentPID();

        string GetMenuDataString(int _tempDegrees, double _gpuPercentage);

        /// <summary>
        /// Both this save and GetPerfMonitorData below are keyed by SystemType.
        /// </summary>
        bool SavePerfMonitorData(SystemType systemType, PerformanceMonitorData_Simple inputData);

        TemperatureUsageData GetPerfMonitorData(SystemType systemType);

        /// <summary>
        /// Callers that omit the flag pass false.
        /// </summary>
        RamData GetRamData(bool roundToWholeNumber = false);

        TemperatureState GetCpuTemperatureState(string vendorName, int degrees);

        TemperatureState GetGpuTemperatureState(string platform, int degrees);

        Task<double> GetPercentage(SystemType systemType);

        string GetMemoryUsage(double memoryPercentage);

        string GetTotalMemory();

        Task<DriveInfo[]> GetDiskPercentageAsync();

        float OptimizeProgressBarValue(float originalValue);

        Dictionary<String, double> GetNetworkSpeed();

        Task<string> GetNetworkBoosterMode();

        Task<long> GetNetworkBoosterModeValue();

        Task<List<AppInfo>> GetNetworkUsageListPerApplication();

        /// <summary>
        /// Besides the bool result, a view name comes back through the ref parameter, so callers
        /// must pass an already assigned string variable.
        /// </summary>
        bool IsFeatureSupported(IViewsCollection views, List<string> featureList, ref string supportView);

        ProfileItem GetAutoOCProfile(int index);

        string PerformanceControl_Get_Mode();

        DataMenuItem GetShortcut(string iD, string button, string dataDescription, string data, Prism.Commands.DelegateCommand<string> cmd);

        DataMenuItem GetOverviewPerformanceItem_Performance(Prism.Commands.DelegateCommand<string> cmd, bool? isPerformanceControl);

        /// <summary>
        /// The overclocking and undervolting builders share the mode argument but take different
        /// string values, the multiplier and the voltage offset.
        /// </summary>
        DataMenuItem GetOverviewPerformanceItem_Overclocking(Prism.Commands.DelegateCommand<string> cmd, bool? isOverclockingControl, int overclockingMode, string overclockingCoreMultiplier);

        DataMenuItem GetOverviewPerformanceItem_Undervolting(Prism.Commands.DelegateCommand<string> cmd, bool? isUndervoltingControl, int overclockingMode, string overclockingCoreVoltageOffset);
    }
}

/*
 * Carries the inputs for an analytics recommendation as one settable object: the app list and each
 * app's config read results, booster and performance settings, computer and power data, and
 * hardware lists whose element types match those HardwareInfoHelper builds. Nothing is validated,
 * so any property may be null.
 */
using System.Collections.Generic;
using IXVEVO.Omen.Features.Services.Games.Common.GameList;
using IXVEVO.Omen.Features.Services.Games.Background.Models;

namespace IXVEVO.Omen.Features.Services.Games.Background.Utils;

public class OmenAnalyticsRecommendInput
{
    public IReadOnlyList<App> Apps { get; set; }
    public IReadOnlyList<IReadOnlyList<AppConfigFileReadResult>> AppConfigFileReadResults { get; set; }
    public BoosterSettingsData BoosterSettingsData { get; set; }
    public PerformanceControlData PerformanceControlData { get; set; }
    public ComputerInfo ComputerInfo { get; set; }
    public PowerInfo PowerInfo { get; set; }
    public ICollection<CpuInfo> CpuInfos { get; set; }
    public ICollection<GpuInfo> GpuInfos { get; set; }
    public RamInfo RamInfo { get; set; }
    public ICollection<DisplayInfo> DisplayInfos { get; set; }
    public ICollection<StorageInfo> StorageInfos { get; set; }
}

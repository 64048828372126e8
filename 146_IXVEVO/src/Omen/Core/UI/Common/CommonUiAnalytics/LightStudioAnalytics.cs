using IXVEVO.Omen.Core.Analytics.Infrastructure;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.UI.Common.CommonUiAnalytics;

public sealed class LightStudioAnalytics : ModuleAnalyticsBase
{
    private static string LightStudioEventCategory => "LightStudio";

    public static Task TrackProceedWithBasicLightingEvent(string lightingType)
    {
        return GetOrCreateBuilder(LightStudioEventCategory, "ProceedWithBasicLightingClicked", lightingType).SendAsync();
    }

    public static Task TrackOpenLightStudioEvent(string lightingType, string options)
    {
        return GetOrCreateBuilder(LightStudioEventCategory, "OpenLightStudioClicked", $"{lightingType} - {options}").SendAsync();
    }
}

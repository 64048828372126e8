/*
 * Contract for reading application configuration. It exposes string collections for feature,
 * country, device, language and process lists, JSON sections for individual features, and a
 * generic TryGetValue for other keys.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using System;
using IXVEVO.Omen.Core.Utilities.Models;

namespace IXVEVO.Omen.Core.Utilities
{
	public interface IConfigAccess
    {
        ICollection<string> DisabledFeatures { get; }
        ICollection<string> UnsupportedGraphicsCards { get; }
        ICollection<string> GFNSupportedCountries { get; }
        ICollection<string> GooglePlayGamesSupportedCountries { get; }
        /// <summary>
        /// XBoxPromotionFeatureToggle treats null here as no supported countries and looks up
        /// lowercased country codes.
        /// </summary>
        ICollection<string> XboxSupportedCountries { get; }
        ICollection<string> GFNPromoCountries { get; }
        ICollection<Dictionary<string, string>> NonGFNPromoRegions { get; }
        ICollection<string> UploadsSupportedCountries { get; }

        ICollection<string> AutoLaunchSupportedDevices { get; }

        ICollection<string> AutoLaunchEnabledLanguages { get; }

        ICollection<string> AutoLaunchEnabledCountries { get; }

        ICollection<string> AutoLaunchEnabledDeviceModels { get; }

        JToken GameStoreConfig { get; }
        JToken DealsConfig { get; }
        JToken MultipleImagesUploadConfig { get; }
        JToken DealsDiscountConfig { get; }
        JToken DealsNewLayoutConfig { get; }

        JToken DealsNewLayout4Config { get; }
        JToken RamUpgradeConfig { get; }
        JToken GalleryAnonymousLikeConfig { get;  }

        /// <summary>
        /// ToastNotifcationStackFeatureToggle passes this section to
        /// FeatureConfigModel.CheckEnabledDeviceAndCountry.
        /// </summary>
        JToken NotificationStackConfig { get;  }

        PromoBannerEligibilityInfo[] PromoBannerEligibilityInfos { get;  }

        JToken AiDataCollectionConfig { get; }
        String OmenAiLearnMoreLink { get; }

        /// <summary>
        /// Follows the Try pattern: value is meaningful only when the call returns true.
        /// </summary>
        bool TryGetValue<T>(string key, out T value);
        bool IsLightStudioSupport { get; }
        ICollection<string> IgnoreMonitorProcesses { get; }
    }
}

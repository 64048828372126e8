/*
 * Adapts the GA4 SDK provider to the integer-indexed dimension calls used elsewhere and adds
 * device and locale data to certain events. Integer indexes are turned into GA4 parameter names
 * and scopes through DimensionLookup; unknown indexes are dropped and custom metrics are ignored.
 * TrackEvent picks one of three paths. AudienceCount events first resolve a country from the IP,
 * Launch/DeviceInfo events attach the OS culture, the OS country code and any stored privacy
 * record, and all other events flag labels that are too long. The privacy record is read from the
 * current user's settings registry key.
 */
using IXVEVO.Omen.AnalyticsTracking.Providers;
using IXVEVO.Omen.AnalyticsTracking.Providers.WinSDK_GA4;
using IXVEVO.Omen.Core.Analytics.Components.GA4.ProviderAdapter;
using IXVEVO.Omen.Core.Analytics.Components.GA4.ProviderAdapter.Enums;
using IXVEVO.Omen.Core.Common.Privacy;
using IXVEVO.Omen.Core.Utilities.RegistryProvider;
using IXVEVO.Omen.Features.Services.Homepage.Menu.Module.Utils;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Analytics.Components.GA4
{
    public class GA4ProviderAdapter : GoogleAnalyticsSdkProvider
    {
        private const string MYGAMES = "MyGames";
        private const int MAX_PARAM_LENGTH = 100; // Max value of a parameter in GA4
        private const string LAUNCH = "Launch";
        private const string DEVICEINFO = "DeviceInfo";

        /// <summary>
        /// Built once per adapter; maps each AllDimensions number to its parameter name and scope.
        /// </summary>
        private readonly DimensionLookup _dimensionInfo;
        private readonly IRegistryService _registryService;

        private readonly string _cidLock = "cid_lock_" + Environment.UserName;

        /// <summary>
        /// PlatformName and OSCountryName are filled only once, here, so an OS region change after
        /// construction is not seen. OSCountryName later overrides the country_from_os dimension.
        /// </summary>
        public GA4ProviderAdapter(IRegistryService registryService, bool isValidationServerEnabled) : base(isValidationServerEnabled)
        {
            _dimensionInfo = new DimensionLookup();
            _registryService = registryService;
            PlatformName = SharedAnalyticsUtil.GetPlatformName();
            OSCountryName = SharedAnalyticsUtil.GetCountryNameFromOS();
        }

        private const string AUDIENCE_COUNT = "AudienceCount";

        public override Task TrackEvent(string eventId, string category, string action, string label, long value)
        {
            bool checkMaxLength = false;
            if (category == AUDIENCE_COUNT)
            {
                // Runs through Task.Run because the IP lookup is asynchronous. The dimension is
                // set with the user flag true before the base event is sent.
                return Task.Run(async () =>
                {
                    string countryfromIP = await SharedAnalyticsUtil.GetCountryNameFromIPAsync().ConfigureAwait(false);
                    SetCustomDimension(eventId, AllDimensions.country_from_ip.ToString(), countryfromIP, true);
                    return base.TrackEvent(eventId, category, action, label, value);
                });
            }
            // Launch/DeviceInfo events carry the OS culture and ISO country code as user-flagged
            // dimensions. This path never sets the max-length flag, whatever the label length.
            if (category == LAUNCH && action == DEVICEINFO)
            {
                SetCustomDimension(eventId, AllDimensions.os_culture_info.ToString(), SharedAnalyticsUtil.GetOSCultureInfo(), true);
                SetCustomDimension(eventId, AllDimensions.country_from_os_iso_code.ToString(), SharedAnalyticsUtil.GetISOCountryCodeFromOS(), true);
                // try to see if we still have a set privacy event
                if (!string.IsNullOrEmpty(GetPrivacyEventDataFromStore()))
                {
                    // A stored record is parsed as PrivacyEventData JSON. Its date, formatted as
                    // yyyy-MM-dd, is reported with its category, action and label as a non-fatal
                    // exception tagged consentdebug, ahead of the launch event.
                    PrivacyEventData consentData = JsonConvert.DeserializeObject<PrivacyEventData>(GetPrivacyEventDataFromStore());
                    if (consentData.LastTimeStamp < DateTime.UtcNow.AddMonths(1))
                    {
                        TrackException(Guid.NewGuid().ToString(), $"exception_class : consentdebug, Consent: {consentData.LastTimeStamp.ToString("yyyy-MM-dd")}, Category: {consentData.Category}, Action: {consentData.Action}, Label:{consentData.Label}", false);
                    }
                }

                return base.TrackEvent(eventId, category, action, label, value);
            }
            else if (!string.IsNullOrEmpty(label) && label.Length > MAX_PARAM_LENGTH)
            {
                // Labels longer than MAX_PARAM_LENGTH set the flag passed to the base. For
                // example, a 150-character label sends true, while a 100-character label, an empty
                // label or a null label sends false.
                checkMaxLength = true;
            }
            return base.TrackEvent(eventId, category, action, label, value, checkMaxLength);
        }

        /// <summary>
        /// Adds the same two locale dimensions as TrackEvent for Launch/DeviceInfo, but skips the
        /// IP country lookup, the privacy record and the label-length flag.
        /// </summary>
        public override Task ForceTrackEvent(string eventId, string category, string action, string label, long value)
        {
            if (category == LAUNCH && action == DEVICEINFO)
            {
                SetCustomDimension(eventId, AllDimensions.os_culture_info.ToString(), SharedAnalyticsUtil.GetOSCultureInfo(), true);
                SetCustomDimension(eventId, AllDimensions.country_from_os_iso_code.ToString(), SharedAnalyticsUtil.GetISOCountryCodeFromOS(), true);
                return base.ForceTrackEvent(eventId, category, action, label, value);
            }
            else return base.ForceTrackEvent(eventId, category, action, label, value);
        }

        /// <summary>
        /// Index 17 maps to country_from_ip with User scope and is set with the user flag. Index 90
        /// maps to accessories_connected with Item scope and goes through SetLargeCustomDimension.
        /// Index 20 is not in AllDimensions and is dropped without error.
        /// </summary>
        public override void SetCustomDimension(string eventId, int index, string value)
        {
            GA4DimensionInfo dimensionInfo;
            if (_dimensionInfo.IsGA4Dimension(index, out dimensionInfo))
            {
                // For country_from_os (18), the caller's value is replaced by the OS country name
                // whenever that name is not blank; a blank name lets the caller's value through.
                if (index == (int)AllDimensions.country_from_os && !string.IsNullOrWhiteSpace(OSCountryName))
                {
                    value = OSCountryName;
                }
                if (dimensionInfo.Scope == DimensionScope.Item)
                {
                    SetLargeCustomDimension(eventId, dimensionInfo.Name, value);
                }
                else
                {
                    SetCustomDimension(eventId, dimensionInfo.Name, value, dimensionInfo.Scope == DimensionScope.User);
                }
            }
        }

        public override void SetCustomMetric(string eventId, int index, long metricValue)
        {
            // intentional no-op
        }        

        private const string PRIVACY_EVENT_DATA = "PrivacyEventData";
        /// <summary>
        /// Opens the current user's settings key, reads the PrivacyEventData value and disposes the
        /// key before returning. The caller treats null or empty as no stored record.
        /// </summary>
        private string GetPrivacyEventDataFromStore()
        {
            string lastPrivacyEventstr = null;
            using (IRegistryKey key = _registryService.GetOrCreateRegistryKey(OmenRegistryPaths.SettingsSubKey, RegistryHive.CurrentUser, false))
            {
                key.TryGetValue(PRIVACY_EVENT_DATA, out lastPrivacyEventstr);
            }
            return lastPrivacyEventstr;
        }
    }
}

/*
 * Decides whether marketplace items from a downloaded JSON config apply to this system and builds
 * menu entries for the ones that do. An item passes only if it matches the language, country and
 * SKU lists it declares, is within its active time window, and meets its minimum version. For each
 * accepted item, SetUpFields fills Title, MenuImage, MenuData and MarketPlaceUrl and appends the
 * item's name to a comma-separated list. WriteMarketPlacesToRegistry saves that list and then
 * clears it. CheckMarketPlaceEligibilityInRegistry reads the list back. The config itself is
 * downloaded lazily, at most once per instance.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Core.Utilities.Enums;
using IXVEVO.Omen.Core.Utilities.RegistryProvider;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using System;
using System.Globalization;
using System.Linq;

namespace IXVEVO.Omen.Core.UI.Common.Utilities
{
    public class MarketPlaceRegistrationHelper
    {
        private string _marketPlaceName = string.Empty;
        /// <summary>
        /// Comma-separated upper-cased names collected by SetUpFields until
        /// WriteMarketPlacesToRegistry saves and clears them. Calling SetUpFields twice for the
        /// same item adds its name twice.
        /// </summary>
        private string _eligibleMarketPlaces = string.Empty;

        private readonly string _eligibleMarketPlacesRegistryKey = "EligibleMarketPlaces";

        private readonly string _marketPlaceSupportedlanguages = "MARKETPLACE_SUPPORTED_LANGUAGES";
        private readonly string _marketPlaceSupportedCountries = "MARKETPLACE_SUPPORTED_COUNTRIES";
        private readonly string _marketPlaceSupportedSystemSKU = "MARKETPLACE_SUPPORTED_SYSTEM_SKU";
        private readonly string _marketPlaceActiveFrom = "ACTIVE_FROM";
        private readonly string _marketPlaceActiveTo = "ACTIVE_TO";
        private readonly string _minimumSupportedVersion = "MINIMUM_SUPPORTED_VERSION";
        private readonly string _httpsConfigURL = "https://cdn.example/config/";
        private readonly string _configFileName = "omengh-marketplaces-config";
        private readonly string _subDomain = "";
        private readonly CultureInfo _currentCulture;
        private readonly string _chineseLanguageCode = "ZH";
        private readonly string _defaultLanguageCode = "EN";

        public Lazy<JToken> MarketPlaceConfigLazy { get; }

        public MarketPlaceRegistrationHelper(IRegistryService registryService)
        {
            RegistryService = registryService;
            _currentCulture = CultureInfo.CurrentUICulture;
            // The config is downloaded only on the first read of MarketPlaceConfigLazy.Value.
            // InitializeMarketPlaceConfig catches its own exceptions, so the Lazy always ends up
            // holding a token.
            MarketPlaceConfigLazy = new Lazy<JToken>(() => { return InitializeMarketPlaceConfig(); });
        }

        private string GetURL(string url, string urlParam)
        {
            // Example: url "u" with params "a=1" gives "u?a=1". A null or empty params value
            // leaves the url unchanged.
            return string.IsNullOrEmpty(urlParam) ? url : url + "?" + urlParam;
        }

        /// <summary>
        /// Checks eligibility of an item for marketplace by language, country, device SKU,
        /// active time window (active from before now, active to after now) and minimum supported version.
        /// </summary>
        public bool IsMarketPlaceItemEligibleForAdding(JObject marketPlaceItem, string countryCode, string deviceSKU)
        {
            CoreUtilitiesLogger.LogInfo("Checking eligibility for MarketPlace item: " + marketPlaceItem.ToString());

            var isEligible = true;
            // A list missing from the item skips that check rather than failing it. The language
            // check compares the upper-cased two-letter code, e.g. "FR", with the list entries.
            var supportedLanguagesArray = marketPlaceItem.SelectToken(_marketPlaceSupportedlanguages);
            if (supportedLanguagesArray != null)
            {
                isEligible = isEligible && supportedLanguagesArray.ToArray().Contains(_currentCulture.TwoLetterISOLanguageName.ToUpper());
            }

            var supportedCountriesArray = marketPlaceItem.SelectToken(_marketPlaceSupportedCountries);
            if (supportedCountriesArray != null)
            {
                isEligible = isEligible && supportedCountriesArray.ToArray().Contains(countryCode);
            }

            var supportedSystemSKUArray = marketPlaceItem.SelectToken(_marketPlaceSupportedSystemSKU);
            if (supportedSystemSKUArray != null)
            {
                isEligible = isEligible && supportedSystemSKUArray.ToArray().Contains(deviceSKU);
            }

            var activeFromTimeStamp = marketPlaceItem.Value<long>(_marketPlaceActiveFrom);
            var activeToTimeStamp = marketPlaceItem.Value<long>(_marketPlaceActiveTo);

            // Both bounds are exclusive and are compared in Unix seconds against the current time.
            isEligible = isEligible && activeFromTimeStamp < DateTimeOffset.Now.ToUnixTimeSeconds() && activeToTimeStamp > DateTimeOffset.Now.ToUnixTimeSeconds();

            var minimumSupportedVersion = marketPlaceItem.SelectToken(_minimumSupportedVersion);
            if (minimumSupportedVersion != null)
            {
                isEligible = isEligible && AssemblyHelper.IsReleaseVersionGreaterThanOrEqualTo(minimumSupportedVersion.ToString());
            }

            CoreUtilitiesLogger.LogInfo($"Market Place eligibility: {isEligible}");
            return isEligible;
        }

        /// <summary>
        /// Sets up Fields for using future operations
        /// </summary>
        public void SetUpFields(JObject marketPlaceItem, string iconUrl)
        {
            // The name has to be set before GetLocalizedTitle runs, because that method falls back
            // to it.
            _marketPlaceName = marketPlaceItem.Value<string>("TITLE").ToUpper();
            Title = GetLocalizedTitle(marketPlaceItem);
            // The light-theme icon is used only for the DefaultLight theme. Every other theme uses
            // the default icon.
            MenuImage = iconUrl + (ThemeSelector.GetCurrentTheme() == ThemesEnum.DefaultLight ? marketPlaceItem.Value<string>("ICON_LIGHT") : marketPlaceItem.Value<string>("ICON"));
            MenuData = "MarketPlaceView" + CommonUIConsts.MarketplaceSeparator + _marketPlaceName;
            MarketPlaceUrl = GetURL(marketPlaceItem.Value<string>("URL"), marketPlaceItem.Value<string>("URL_PARAMETERS"));
            // The first name is added as is; later names are prefixed with a comma, e.g. "A,B".
            _eligibleMarketPlaces += _eligibleMarketPlaces == string.Empty ? _marketPlaceName : "," + _marketPlaceName;
        }

        private string GetLocalizedTitle(JToken jToken)
        {
            var localizedTitleToken = jToken.SelectToken("LOCALIZED_TITLE");
            if (localizedTitleToken != null)
            {
                // Chinese titles are looked up by the full IETF tag, e.g. "ZH-CN", so that
                // regional variants can differ. Other languages use only the two-letter code.
                var possibleCurrentCulture = _currentCulture.TwoLetterISOLanguageName.ToUpper();
                if (possibleCurrentCulture == _chineseLanguageCode)
                {
                    possibleCurrentCulture = _currentCulture.IetfLanguageTag.ToUpper();
                }

                // Lookup order: the current language, then "EN", then the upper-cased item name.
                if (localizedTitleToken.Value<string>(possibleCurrentCulture) != null)
                {
                    return localizedTitleToken.Value<string>(possibleCurrentCulture).ToString();
                }
                else if (localizedTitleToken.Value<string>(_defaultLanguageCode) != null)
                {
                    return localizedTitleToken.Value<string>(_defaultLanguageCode).ToString();
                }

                return _marketPlaceName;
            }

            return _marketPlaceName;
        }

        public void WriteMarketPlacesToRegistry()
        {
            using (var dataKey = RegistryService.GetOrCreateRegistryKey(OmenRegistryPaths.SettingsSubKey, RegistryHive.CurrentUser))
            {
                // This overwrites the stored list with the names collected since the last write.
                // Clearing it afterwards means the next round of SetUpFields starts a fresh list.
                dataKey.SetValue(_eligibleMarketPlacesRegistryKey, _eligibleMarketPlaces);
                this.LogInfo("Market places written to registry: " + _eligibleMarketPlaces);
                _eligibleMarketPlaces = string.Empty;
            }
        }

        public bool CheckMarketPlaceEligibilityInRegistry(string marketPlaceName)
        {
            bool ret = false;
            using (var dataKey = RegistryService.GetOrCreateRegistryKey(OmenRegistryPaths.SettingsSubKey, RegistryHive.CurrentUser, false))
            {
                var marketPlaceNames = dataKey.GetValue<string>(_eligibleMarketPlacesRegistryKey, string.Empty).Split(',');
                // The match ignores case, so "store" matches the stored "STORE".
                ret = marketPlaceNames.Contains(marketPlaceName, StringComparer.OrdinalIgnoreCase);
            }

            return ret;
        }

        private IRegistryService RegistryService { get; }

        public string Title { get; private set; }

        public string MenuData { get; private set; }

        public string MenuImage { get; private set; }

        public string MarketPlaceUrl { get; private set; }

        private JToken InitializeMarketPlaceConfig()
        {
            try
            {
                var result = HttpRequestHelper.DownloadType<JToken>(new HttpRequestBuilder
                {
                    Endpoint = $"{_httpsConfigURL}{_configFileName}{_subDomain}"
                });

                // A null download result and a failed download both become an empty object.
                // Callers therefore always get a token to query.
                return result ?? new JObject();
            }
            catch (Exception e)
            {
                this.LogException(e, "Getting market place config failed");
                return new JObject();
            }
        }
    }
}

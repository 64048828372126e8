/*
 * Decides whether the foreground Chrome or Edge window is showing a GeForce NOW page by matching a
 * title keyword and a URL keyword against UI Automation data. The constructor reads both keywords
 * once from a JSON settings value and falls back to built-in defaults if an entry is missing,
 * empty or cannot be parsed. IsForegroundBrowserBoostable then filters by browser type, gets the
 * process's root automation element, and checks that element's name for the title keyword. If the
 * name does not match, it tests a child found by that keyword against the URL keyword. Exceptions
 * and a null root element are logged and reported as false.
 */
using Newtonsoft.Json.Linq;
using IXVEVO.Omen.Core.Common.AutomationMonitoring;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Utilities.Settings;
using System;
using System.Windows.Automation;
using System.Windows.Interop;

namespace IXVEVO.Omen.Features.Services.Games.Common.Booster
{
    /// <summary>
    /// Monitor class to check if foreground browser displays GFN webpage.
    /// </summary>
    public class GFNBrowserMonitor
    {
        /// <summary>
        /// Names of the JSON properties read from the settings value; both must be present and
        /// non-empty for the configured keywords to replace the defaults.
        /// </summary>
        private static string ConfigBoostingTitle => "GFN_CLOUD_BOOSTING_TITLE";
        private static string ConfigBoostingUrl => "GFN_CLOUD_BOOSTING_URL";
        private static string RegistryConfigKey => "GetConfigEvent";

        private static string DefaultTitle => "GeForce NOW";
        private static string DefaultUrl => "https://play.geforcenow.com/";

        public GFNBrowserMonitor()
        {
            IsGFNBrowsing = false;

            SetConfigSearchTerms();
        }

        public bool IsGFNBrowsing { get; set; }
        public string GFNBrowserTitleKeyword { get; set; }
        public string GFNBrowserUrlKeyword { get; set; }

        /// <summary>
        /// When the setting is missing, an empty string is parsed; that is not valid JSON, so Parse
        /// throws and SetConfigSearchTerms falls back to the defaults. Parse also throws on text
        /// that is JSON but not an object.
        /// </summary>
        private JObject GetConfigEventFromRegistry
        {
            get
            {
                var success = OmenCommandCenterSettingsProvider.TryGetValueFromSettings<string>(RegistryConfigKey, out var value);
                string configString = success ? value : string.Empty;
                return JObject.Parse(configString);
            }
        }

        private void SetConfigSearchTerms()
        {
            try
            {
                JObject configEvent = GetConfigEventFromRegistry;
                if (configEvent is not null && configEvent.ContainsKey(ConfigBoostingTitle) && configEvent.ContainsKey(ConfigBoostingUrl))
                {
                    var configTitle = configEvent[ConfigBoostingTitle].ToString();
                    var configUrl = configEvent[ConfigBoostingUrl].ToString();

                    // Title and URL are accepted or rejected together: if either is empty, both
                    // defaults are used, so a configured title is never paired with the default
                    // URL.
                    if (!string.IsNullOrEmpty(configTitle) && !string.IsNullOrEmpty(configUrl))
                    {
                        SetSearchTerms(configTitle, configUrl);
                    }
                    else
                    {
                        SetSearchTerms(DefaultTitle, DefaultUrl);
                    }
                }
                else
                {
                    SetSearchTerms(DefaultTitle, DefaultUrl);
                }
            }
            catch (Exception ex)
            {
                this.LogException(ex);
                SetSearchTerms(DefaultTitle, DefaultUrl);
            }
        }

        private void SetSearchTerms(string title, string url)
        {
            GFNBrowserTitleKeyword = title;
            GFNBrowserUrlKeyword = url;
        }

        public bool IsForegroundBrowserBoostable(string foregroundAppPath)
        {
            try
            {
                var browserType = SupportedBrowsers.GetBrowserType(foregroundAppPath);
                // Only chrome and msedge go on; none returns false before any automation call is
                // made.
                if (browserType is not SupportedBrowsers.Types.chrome and not SupportedBrowsers.Types.msedge)
                {
                    return false;
                }

                // The enum name, such as "msedge", is passed as the process name.
                var rootElement = AutomationMonitoring.GetProcessRootElement($"{browserType}");
                if (rootElement == null)
                {
                    this.LogError($"Error root element is null");
                    return false;
                }

                return IsForegroundOnGFNUrl(rootElement, browserType); ;
            }
            catch (Exception ex)
            {
                this.LogException(ex);
            }

            return false;
        }

        private bool IsForegroundOnGFNUrl(AutomationElement rootElement, SupportedBrowsers.Types browserType)
        {
            // The string match is case-sensitive and short-circuits. If the window name contains
            // the title keyword, the child search is skipped; otherwise the first child found by
            // that keyword decides the result.
            return rootElement.Current.Name.Contains(GFNBrowserTitleKeyword) || IsFirstChildOnGFNUrl(rootElement, browserType);
        }

        public bool IsFirstChildOnGFNUrl(AutomationElement rootElement, SupportedBrowsers.Types browserType)
        {
            var view = AutomationMonitoring.FindFirstChildByName(rootElement, GFNBrowserTitleKeyword, TreeScope.Children);

            return IsGFNUrl(view);
        }

        /// <summary>
        /// Case-sensitive substring test. A null url throws, and when called through
        /// IsForegroundBrowserBoostable that exception is caught, logged and turned into false.
        /// </summary>
        internal bool IsGFNUrl(string url)
        {
            return url.Contains(GFNBrowserUrlKeyword);
        }
    }
}

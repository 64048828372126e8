/*
 * Reads a feature-config JSON object into device entries, allowed countries, disabled countries
 * and a minimum app version, then decides whether the feature is enabled on this machine.
 * CheckEnabledDeviceAndCountry runs the checks in order: device, allowed countries, disabled
 * countries, then version. Each check runs only if the earlier ones passed. An empty list means no
 * restriction, while a null config means disabled.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace IXVEVO.Omen.Core.Utilities
{
    public class FeatureConfigModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FeatureConfigModel"/> class.
        /// </summary>
        public FeatureConfigModel()
        {
            // The lists start empty so Parse and the checks can call Count and Contains without
            // null tests when a JSON key is absent.
            Devices = new List<Device>();
            Contries = new List<string>();
            DisabledCountries = new List<string>();
        }

        /// <summary>
        /// Gets or sets the devices.
        /// </summary>
        /// <value>
        /// The devices.
        /// </value>
        public List<Device> Devices { get; set; }

        /// <summary>
        /// Gets or sets the contries.
        /// </summary>
        /// <value>
        /// The contries.
        /// </value>
        public List<string> Contries { get; set; }

        public List<string> DisabledCountries { get; set; }

        /// <summary>
        /// Gets or sets the VERSION.
        /// </summary>
        /// <value>
        /// The VERSION.
        /// </value>
        public string Version { get; set; }

        /// <summary>
        /// Parses the specified json.
        /// </summary>
        /// <param name="json">The json.</param>
        /// <returns></returns>
        public static FeatureConfigModel Parse(JToken json)
        {
            var item = new FeatureConfigModel();

            // parse devices
            var devices = json["DEVICES"];
            if (devices != null)
            {
                foreach (var device in devices)
                {
                    item.Devices.Add(Device.Parse(device));
                }
            }

            // parse country
            var countries = json["COUNTRIES"];
            if (countries != null)
            {
                // This replaces the default empty list. An empty JSON array leaves it empty, which
                // the checks treat as "any country allowed".
                item.Contries = countries.Values<string>().ToList();
            }

            var disabledCountries = json["DISABLED_COUNTRIES"];
            if (disabledCountries != null)
            {
                item.DisabledCountries = disabledCountries.Values<string>().ToList();
            }

            // parse VERSION
            var version = json["VERSION"];
            if (version != null)
            {
                item.Version = version.Value<string>();
            }

            return item;
        }

        public static bool CheckIsEnabledForVersion(FeatureConfigModel model)
        {
            if (string.IsNullOrEmpty(model.Version) || Application.ResourceAssembly.GetName().Version >= new Version(model.Version))
            {
                return true;
            }

            return false;
        }

        public static async Task<bool> CheckIsEnabledForDisabledCountries(JToken config, IPolicyAccess policyAccess)
        {
            if (config == null)
            {
                return false;
            }

            var model = Parse(config);
            // With no disabled countries, the country lookup is skipped. Otherwise the feature is
            // enabled unless the current code exactly matches a list entry.
            if (model.DisabledCountries.Count > 0)
            {
                var currentCountry = await policyAccess.GetCountryCodeAsync();

                return !model.DisabledCountries.Contains(currentCountry);
            }

            return true;
        }

        public static async Task<bool> CheckEnabledDeviceAndCountry(JToken config, ISystemInfoUtil systemInfoUtil, IPolicyAccess policyAccess)
        {
            bool result = true;
            if (config == null)
            {
                return false;
            }

            var model = Parse(config);
            if (model.Devices.Count > 0)
            {
                // When DEVICES is non-empty, the device passes only if some entry's SSID array
                // contains this system id.
                if (model.Devices.FirstOrDefault(a => a.DevicesSSID.Contains(systemInfoUtil.ThisSystemId)) == null)
                {
                    result = false;
                }
            }

            // if device is ok, check country
            if (result && model.Contries.Count > 0)
            {
                string countryCode = await policyAccess.GetCountryCodeAsync();
                if (!model.Contries.Contains(countryCode))
                {
                    result = false;
                }
            }

            if (result)
            {
                // The config is parsed again here, and the country code may be fetched a second
                // time.
                result = await CheckIsEnabledForDisabledCountries(config, policyAccess);
            }

            if (result)
            {
                result = CheckIsEnabledForVersion(model);
            }

            return result;
        }
    }
}

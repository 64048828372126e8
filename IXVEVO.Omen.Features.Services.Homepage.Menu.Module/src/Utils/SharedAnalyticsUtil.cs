using IXVEVO.Omen.Core.Common.CloudService;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.Utilities.Settings;
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Features.Services.Homepage.Menu.Module.Utils
{
    /// <summary>
    /// Platform, device and region values shared by the analytics senders (GA4 adapter, games
    /// data collection). A value that cannot be read is returned as "N/A".
    /// </summary>
    public static class SharedAnalyticsUtil
    {
        private const string NOT_AVAILABLE = "N/A";
        private const string HARDWARE_CONFIG_KEY = @"SYSTEM\HardwareConfig\Current";
        private const string SYSTEM_PRODUCT_NAME = "SystemProductName";

        /// <summary>
        /// Model name of the machine as the firmware reports it (SystemProductName).
        /// </summary>
        public static string GetPlatformModel()
        {
            try
            {
                if (OmenCommandCenterSettingsProvider.TryGetValueFromHKLM(HARDWARE_CONFIG_KEY, SYSTEM_PRODUCT_NAME, out string model) && !string.IsNullOrWhiteSpace(model))
                {
                    return model.Trim();
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("SharedAnalyticsUtil.GetPlatformModel: " + ex.Message);
            }
            return NOT_AVAILABLE;
        }

        /// <summary>
        /// Display name of the platform record from the device list.
        /// </summary>
        public static string GetPlatformName()
        {
            try
            {
                return Value(DeviceModel.ThisDisplayname);
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("SharedAnalyticsUtil.GetPlatformName: " + ex.Message);
                return NOT_AVAILABLE;
            }
        }

        /// <summary>
        /// Code name of the platform (the device type of the device list).
        /// </summary>
        public static string GetPlatformCode()
        {
            try
            {
                return DeviceModel.DeviceType.ToString();
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("SharedAnalyticsUtil.GetPlatformCode: " + ex.Message);
                return NOT_AVAILABLE;
            }
        }

        /// <summary>
        /// System ID (SSID) of the board.
        /// </summary>
        public static string GetSystemId()
        {
            try
            {
                return Value(DeviceModel.ThisSystemID);
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("SharedAnalyticsUtil.GetSystemId: " + ex.Message);
                return NOT_AVAILABLE;
            }
        }

        /// <summary>
        /// Attached third-party accessories ("Type_VID_PID"), comma separated, from the last
        /// DeviceModel scan; "N/A" when there are none.
        /// </summary>
        public static string GetAttached3rdPartyDevices()
        {
            var devices = DeviceModel.AttachedThirdPartyDevices.ToArray();
            return devices.Length > 0 ? string.Join(", ", devices) : NOT_AVAILABLE;
        }

        /// <summary>
        /// English name of the country set in the OS region settings.
        /// </summary>
        public static string GetCountryNameFromOS()
        {
            try
            {
                return Value(RegionInfo.CurrentRegion.EnglishName);
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("SharedAnalyticsUtil.GetCountryNameFromOS: " + ex.Message);
                return NOT_AVAILABLE;
            }
        }

        /// <summary>
        /// Country name the geo-IP service gives for this machine's address.
        /// </summary>
        public static async Task<string> GetCountryNameFromIPAsync()
        {
            try
            {
                var result = await PolicyService.GetCountryAndStateCheckAsync().ConfigureAwait(false);
                return Value(result.Country);
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("SharedAnalyticsUtil.GetCountryNameFromIPAsync: " + ex.Message);
                return NOT_AVAILABLE;
            }
        }

        /// <summary>
        /// Name of the OS culture, e.g. "en-US".
        /// </summary>
        public static string GetOSCultureInfo()
        {
            return Value(CultureInfo.CurrentCulture.Name);
        }

        /// <summary>
        /// Two-letter ISO code of the country set in the OS region settings, e.g. "US".
        /// </summary>
        public static string GetISOCountryCodeFromOS()
        {
            try
            {
                return Value(RegionInfo.CurrentRegion.TwoLetterISORegionName);
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("SharedAnalyticsUtil.GetISOCountryCodeFromOS: " + ex.Message);
                return NOT_AVAILABLE;
            }
        }

        private static string Value(string value)
        {
            return string.IsNullOrWhiteSpace(value) ? NOT_AVAILABLE : value;
        }
    }
}

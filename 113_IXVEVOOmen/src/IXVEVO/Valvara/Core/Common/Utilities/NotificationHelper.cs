using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Core.Utilities.Notification;
using IXVEVO.Omen.Core.Utilities.Settings;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Common.Utilities
{
    public class NotificationHelper
    {
        /// <summary>
        /// These are the notifications that has been BLOCKED across the system.
        /// Whenever subsystem wants to push new notification, this method will be called to get the list of subsystems which are blacklisted.
        /// </summary>
        /// <returns>Returns the list of all Blacklisted subsystems.</returns>
        public virtual List<string> GetBlockedNotificationCategories()
        {
            // The setting holds a JSON array of category names, e.g. ["hp_driver_engine_update"].
            // An empty stored value deserializes to null.
            if (!OmenCommandCenterSettingsProvider.TryGetValueFromSettings(OmenNotificationConstants.BLACK_LISTED_NOTIFICATIONS, out string blackListedSubsystems, string.Empty))
            {
                blackListedSubsystems = string.Empty;
            }
            return JsonConvert.DeserializeObject<List<string>>(blackListedSubsystems);
        }

        /// <summary>
        /// This method will read the blacklisted subsystems based on the country code.
        /// </summary>
        /// <param name="configFile">Config File object</param>
        /// <returns></returns>
        public static async Task<bool> UpdateBlackListedCategoriesAsync(JObject configFile, bool isTestMode = false)
        {
            // Returns true only when a matching country entry is found and its categories are
            // saved. Otherwise, outside test mode, the stored list is cleared and the result of
            // that write is returned.
            if (configFile != null && configFile.ContainsKey(OmenNotificationConstants.USER_NOTIFICATION))
            {
                // Read the Blacklisted Countries from config file. Every Subsystem would have below object.
                JToken blackListedCountries = configFile[OmenNotificationConstants.USER_NOTIFICATION][OmenNotificationConstants.BLACK_LISTED_COUNTRIES];
                // With no country list the loop is skipped and the stored list is cleared below.
                if (blackListedCountries != null)
                {
                    // Read the current Country Code in which customer has purchased the system.
                    string currentCountryCode = await GetCountryCodeAsync(isTestMode).ConfigureAwait(false);

                    // CountryCode is available, we can identify if subsystem is blacklisted.
                    foreach (JToken blackedListedCountry in blackListedCountries)
                    {
                        // The first matching country wins. Later entries with the same code are
                        // not read.
                        if (ParseBlacklistedCountries(blackedListedCountry, currentCountryCode, isTestMode))
                        {
                            return true;
                        }
                    }
                }
                
                // This is reached when no entry matched. Clearing means categories saved for an
                // earlier match stop being blocked.
                if (!isTestMode)
                {
                    return OmenCommandCenterSettingsProvider.TrySetValueToSettings(OmenNotificationConstants.BLACK_LISTED_NOTIFICATIONS, string.Empty);
                }
            }
            return false;
        }

        /// <summary>
        /// This method will parse the Blacklisted Countries object.
        /// Blacklisted Country Object has its object who has BlackListed/Consented SubSystems and Country Code to which it should be applicable.
        /// Below is the sample Json object(Array element specific with its json object)
        /// {"BlacklistedCategories":[{"CountryCode":"SG","Notification_BlackList":["hp_driver_engine_update"]}]}
        /// </summary>
        /// <param name="blackedListedCountryObj">Black listed country object from config file</param>
        /// <param name="currentCountryCode">Current country code</param>
        /// <returns>Returns true, if operation is Success. stores BLACKLISTED categories in the settings</returns>
        private static bool ParseBlacklistedCountries(JToken blackedListedCountryObj, string currentCountryCode, bool isTestMode)
        {
            // Reparsing the token's text gives a standalone JObject. An element that is not an
            // object makes JObject.Parse throw, and the exception reaches the caller.
            JObject blackedListedCountry = JObject.Parse(blackedListedCountryObj.ToString());

            JToken countryCode = blackedListedCountry[OmenNotificationConstants.COUNTRY_CODE]; // This will return the Country Code in which subsystem has been blacklisted.
            // The comparison is exact and case-sensitive, so "sg" does not match "SG".
            if (countryCode != null && currentCountryCode != null && currentCountryCode.Equals(countryCode.ToString()))
            {
                JToken blackListedCategories = blackedListedCountry[OmenNotificationConstants.BLACK_LISTED_CATEGORIES];
                // In test mode a match still returns false, because nothing is saved.
                if (blackListedCategories != null && !isTestMode)
                {
                    return OmenCommandCenterSettingsProvider.TrySetValueToSettings(OmenNotificationConstants.BLACK_LISTED_NOTIFICATIONS, blackListedCategories.ToString());
                }
            }
            return false;
        }
        /// <summary>
        /// GetCountryCodeAsync - Method to Get the installed Country code.
        /// </summary>
        /// <returns>Country code in string</returns>
        public static async Task<string> GetCountryCodeAsync(bool isTestMode)
        {
            if (isTestMode)
            {
                // Test mode skips the feature toggle lookup and uses a fixed code.
                return "IN"; // For Dev Purpose.
            }
            return await FeatureToggle.Instance.GetCountryCodeAsync();
        }
    }
}

/*
 * Picks the age-gate settings for one country out of a JSON configuration and writes that
 * country's minimum age and time-out hours through an age-gate file manager. SaveAsync lower-cases
 * the country code and asks GetAgeData for the matching record, which falls back to built-in
 * defaults. It returns the string from the write, or an empty string when the write throws.
 */
using IXVEVO.Omen.Core.Common.Models;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Onboarding.AgeGate;
using Newtonsoft.Json.Linq;
using System;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Common
{
    public static class AgeConfig
    {
        /// <summary>
        /// Logger callback
        /// </summary>
        private static void LogCallback(string msg)
        {
            OMENEventSource.Log.Info($"AgeConfig: {msg}");
        }

        public static async Task<string> SaveAsync(string config, string appName, string appVersion, string countryCode)
        {
            string retVal = string.Empty;
            // Runs outside the try, as does creating the file manager, so their exceptions reach
            // the caller; only the write itself is caught.
            AgeData userRecordedAgeData = GetAgeData(config, countryCode.ToLower());
            AgeGateFileManager fileManager = await AgeUtil.GetFileManager(LogCallback, appName, appVersion);

            try
            {
                   retVal =  await fileManager.WriteMinDataToAgeGateFileAsync(userRecordedAgeData.MinimumAge, userRecordedAgeData.TimeOutHours.ToString());                
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("AgeConfig: SaveAsync: " + ex.ToString());
            }
            return retVal;
        }

        private static readonly int DEFAULT_MINIMUM_AGE = 16;
        private static readonly int DEFAULT_TIME_OUT = 48;
        private static readonly string AGE_CONFIG_KEY = "MINIMUM_AGE_BY_COUNTRY";

        internal static AgeData GetAgeData(string config, string currentCountry)
        {
            try
            {
                // Matching uses case-sensitive string.Equals, so entries must hold lower-case
                // codes: "US" is passed as "us" and will not match an entry "US", giving 16 and
                // 48. A missing key, invalid JSON or an entry with no country throws, is logged,
                // and falls to the defaults, even when a later entry would match.
                JArray dataArray = (JObject.Parse(config)[AGE_CONFIG_KEY]) as JArray;
                foreach (JToken token in dataArray)
                {
                    AgeData data = token.ToObject<AgeData>();
                    if (data.Country.Equals(currentCountry))
                    {
                        return data;
                    }
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"GetAgeData {ex.ToString()}");
            }
            return new AgeData()
            {
                Country = currentCountry.ToLower(),
                MinimumAge = DEFAULT_MINIMUM_AGE,
                TimeOutHours = DEFAULT_TIME_OUT
            };
        }
    }
}

/*
 * Coordinates Rewards background work around shared SemaphoreSlim locks and maps the user's
 * preferred language to one the SDK is given. The SDK lock in RewardsBgArgs guards both status
 * notification and the language update. The language update writes the new preference into the
 * shared RewardsSdkStatus and then calls SetLanguage while still inside that locked action.
 * SetLanguage lowercases the stored code and collapses it to "zh-cn", "zh-tw" or "en" using the
 * two Chinese code sets, then passes it to the SDK together with the app default.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using IXVEVO.Omen.Background.RewardsBg.Utilities.UtilityArgs;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.RewardsCommonLib.PipeUtility;

namespace IXVEVO.Omen.Background.RewardsBg.Utilities
{
    /// <summary>
    /// Utility methods of Rewards Background
    /// </summary>
    public static class RewardsBgUtilites
    {
        /// <summary>
        /// Returns default, without running func, when semaphore is null. Any exception from the
        /// wait or from func is logged and swallowed, also yielding default. The entered flag makes
        /// Release happen only after WaitAsync has succeeded, so a failed wait never releases a
        /// slot it did not take.
        /// </summary>
        internal static async Task<TResult> RunWithLock<TResult>(SemaphoreSlim semaphore, Func<Task<TResult>> func)
        {
            if (semaphore == null)
            {
                return default;
            }
            bool entered = false;
            try
            {
                await semaphore.WaitAsync().ConfigureAwait(true);
                entered = true;
                return await func.Invoke();
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error($"RewardsBg: Exception {e}");
                return default;
            }
            finally
            {
                if (entered)
                {
                    semaphore.Release();
                }
            }
        }
        internal static Task<TResult> RunWithLock<TResult>(this RewardsBgArgs rewardsBgArgs, Func<Task<TResult>> func)
        {
            return rewardsBgArgs.rewardsSdkLock.RunFuncWithLockAsync<TResult>(func);
        }
        internal static Task<TResult> RunWithLock<TResult>(RewardsBgNotifyArgs rewardsBgNotifyArgs, Func<Task<TResult>> func)
        {
            return rewardsBgNotifyArgs.rewardsNotifyClientLock.RunFuncWithLockAsync<TResult>(func);
        }

        #region SDK Status
        /// <summary>
        /// Goes through rewardsSdkLock, the same lock HandleSetLanguage passes, so the two calls
        /// run one at a time on that lock.
        /// </summary>
        internal static void HandleGetSdkStatus(RewardsBgArgs rewardsBgArgs, RewardsBgNotifyArgs rewardsBgNotifyArgs)
        {
            SemaphoreSlimExtensions.RunWithLock(rewardsBgArgs.rewardsSdkLock, () =>
            {
                RewardsBgNotifyUtility.NotifyUpdateSdkStatus(rewardsBgArgs, rewardsBgNotifyArgs);
            });
        }

        #region Language
        // Language, get from Frontend App, (set from Rewards Bg)
        internal static void HandleSetLanguage(string userPreferredLanguage, RewardsBgArgs rewardsBgArgs)
        {
            SemaphoreSlimExtensions.RunWithLock(rewardsBgArgs.rewardsSdkLock, () =>
            {
                if (rewardsBgArgs.rewardsSdkStatus == null)
                {
                    return;
                }
                // A null or empty language leaves the stored preference as it was and makes no SDK
                // call.
                if (!string.IsNullOrEmpty(userPreferredLanguage))
                {
                    rewardsBgArgs.rewardsSdkStatus.LanguageStatus.UserPreferredLanguage = userPreferredLanguage;
                    SetLanguage(rewardsBgArgs);
                }
            });
        }

        /// <summary>
        /// Takes no lock itself. It relies on its caller, for example HandleSetLanguage's locked
        /// action, for exclusion.
        /// </summary>
        internal static void SetLanguage(RewardsBgArgs rewardsBgArgs)
        {
            if (rewardsBgArgs.rewardsSdkStatus == null)
            {
                return;
            }
            string userPreferredLanguageStatus = rewardsBgArgs.rewardsSdkStatus.LanguageStatus.UserPreferredLanguage;

            if (!string.IsNullOrEmpty(userPreferredLanguageStatus))
            {
                // Lowercasing is required because the HashSet lookups below are case-sensitive.
                // For example, "ZH-HK" becomes "zh-hk", is found in TraditionalChinese, and maps
                // to "zh-tw". "zh-SG" maps to "zh-cn", and "fr-FR" maps to "en".
                userPreferredLanguageStatus = userPreferredLanguageStatus.ToLowerInvariant();

                if (SimplifiedChinese.LanguageCodes.Contains(userPreferredLanguageStatus))
                {
                    userPreferredLanguageStatus = "zh-cn";
                }
                else if (TraditionalChinese.LanguageCodes.Contains(userPreferredLanguageStatus))
                {
                    userPreferredLanguageStatus = "zh-tw";
                }
                else
                {
                    userPreferredLanguageStatus = "en";
                }
            }
            // A null or empty stored value skips the mapping and is logged and passed on
            // unchanged.
            OMENEventSource.Log.Info($"RewardsBgUtilites::SetLanguage - User's preferred language set to: {userPreferredLanguageStatus}");
            // The app default language is forwarded as stored. If rewardsSdk is null, the call is
            // skipped, but the log line above has still been written.
            rewardsBgArgs.rewardsSdk?.SetLanguage(rewardsBgArgs.rewardsSdkStatus.LanguageStatus.AppDefaultLanguage, userPreferredLanguageStatus);
        }

        #endregion

        #endregion
    }
    internal static class SimplifiedChinese
    {
        private const string DEFAULT = "zh";
        private const string DEFAULT_HANS = "zh-hans";
        private const string PEOPLES_REPUBLIC_OF_CHINA = "zh-cn";
        private const string SINGAPORE = "zh-sg";

        /// <summary>
        /// The entries must stay lowercase to match the lowered input. "zh-cn" is included, so it
        /// maps to itself.
        /// </summary>
        internal static System.Collections.Generic.HashSet<string> LanguageCodes { get; } = new System.Collections.Generic.HashSet<string>
        {
            DEFAULT,
            DEFAULT_HANS,
            PEOPLES_REPUBLIC_OF_CHINA,
            SINGAPORE
        };
    }
    internal static class TraditionalChinese
    {
        private const string DEFAULT = "zh-hant";
        private const string HONG_KONG = "zh-hk";
        private const string MACAO = "zh-mo";
        private const string TAIWAN = "zh-tw";

        /// <summary>
        /// "zh-tw" is included, so it maps to itself. Any code in neither set falls back to "en".
        /// </summary>
        internal static System.Collections.Generic.HashSet<string> LanguageCodes { get; } = new System.Collections.Generic.HashSet<string>
        {
            DEFAULT,
            HONG_KONG,
            MACAO,
            TAIWAN
        };
    }
}

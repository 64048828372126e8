/*
 * Holds the downloaded rewards config as a JSON object and hands out typed values from it by
 * top-level key. GetConfigAsync downloads through the injected source under a static one-slot
 * semaphore, so only one download runs at a time across all instances. It skips the download when
 * a config is already held, unless reset is asked for. Every getter goes through
 * GetValueFromConfig, which loads the config if needed, converts the value under its key, and
 * returns a default instead of throwing.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.RewardsCommonLib.Config;
using Newtonsoft.Json.Linq;

namespace IXVEVO.Omen.RewardsCommonLib
{
    internal sealed class RewardsConfigAccess
    {
        private readonly IRewardsConfigSource _rewardsConfigSource;

        /// <summary>
        /// Null until the first successful download. A failed download leaves it as it was, so a
        /// failed first download is tried again on the next read, while a failed refresh keeps the
        /// older config.
        /// </summary>
        private JObject _rewardsConfig;

        private static readonly SemaphoreSlim semaphore = new SemaphoreSlim(1);

        internal RewardsConfigAccess(IRewardsConfigSource rewardsConfigSource)
        {
            _rewardsConfigSource = rewardsConfigSource;
        }

        internal async Task GetConfigAsync(bool reset = false)
        {
            try
            {
                await semaphore.RunFuncWithLockAsync(() =>
                {
                    if (_rewardsConfig == null || reset)
                    {
                        try
                        {
                            this.LogInfo("RewardConfig download started");
                            // Waits on the source's task while holding the lock, which is what
                            // stops concurrent callers from starting a second download.
                            _rewardsConfig = _rewardsConfigSource.GetConfigAsync().ConfigureAwait(false).GetAwaiter().GetResult();
                        }
                        catch (Exception innerError)
                        {
                            this.LogError("Failed to get rewards config. Exception: $" + innerError.Message);
                        }
                    }

                    return Task.FromResult(true);
                }).ConfigureAwait(false);
            }
            catch (Exception error)
            {
                // Catches anything the lock helper itself throws. Besides logging it, this sends
                // an RpcCallEvent through VSAppCenterLogger.
                string msg = $"GetConfigAsync: Failed to get rewards config file. Exception: {error.Message}";
                this.LogError(msg);
                Core.Common.VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", msg);
            }
        }

        /// <summary>
        /// None of these getters resets the config: they read whatever config is cached, or start
        /// the first download.
        /// </summary>
        internal Task<TResult> GetDisableEvents<TResult>() =>
            GetValueFromConfig<TResult>(RewardsConstants.REWARDS_DISABLE_EVENT);

        internal Task<TResult> GetEnabledEvents<TResult>() =>
            GetValueFromConfig<TResult>(RewardsConstants.REWARDS_ENABLED_EVENTS_CONFIG_SECTION);

        internal Task<TResult> GetGameConfigForRewardsCommon<TResult>() =>
            GetValueFromConfig<TResult>(RewardsConstants.REWARDS_OUT_OF_APP_EVENTS);

        internal Task<TResult> GetGameConfigForRewardsOmen<TResult>() =>
            GetValueFromConfig<TResult>(RewardsConstants.REWARDS_OUT_OF_APP_EVENTS_OMEN);

        internal Task<TResult> GetGameConfigForRewardsOther<TResult>() =>
            GetValueFromConfig<TResult>(RewardsConstants.REWARDS_OUT_OF_APP_EVENTS_OTHER);

        internal Task<TResult> GetGameConfigForRewardsPavilionGaming<TResult>() =>
            GetValueFromConfig<TResult>(RewardsConstants.REWARDS_OUT_OF_APP_EVENTS_PAVILION_GAMING);

        internal Task<string> GetInitRewards() => GetValueFromConfig(RewardsConstants.REWARDS_INIT, false, string.Empty);

        internal Task<int> GetMinAge() =>
            GetValueFromConfig(RewardsConstants.REWARDS_MIN_AGE, false, RewardsConstants.DEFAULT_MIN_AGE);

        internal Task<string> GetRewardsPart() =>
            GetValueFromConfig(RewardsConstants.REWARDS_PART, false, string.Empty);

        /// <summary>
        /// Returns defaultValue when the config is still null, when the key is absent, or when
        /// ToObject&lt;T&gt; fails. For example, GetMinAge yields DEFAULT_MIN_AGE, 18, when
        /// REWARDS_MIN_AGE is missing.
        /// </summary>
        private async Task<T> GetValueFromConfig<T>(string key, bool reset = false, T defaultValue = default(T))
        {
            var value = defaultValue;
            try
            {

                await GetConfigAsync(reset).ConfigureAwait(false);

                // Use get value instead of getvaluefromconfig because if key does not exist don't reset which leads to repeated resets.
                if (_rewardsConfig != null && _rewardsConfig.TryGetValue(key, out JToken jValue))
                {
                    value = jValue.ToObject<T>();
                }
            }
            catch (Exception error)
            {
                this.LogError($@"GetValueFromConfig Failed to retrieve rewards config value `{key}`. Exception: ${error.Message}");
            }
            return value;
        }
    }
}

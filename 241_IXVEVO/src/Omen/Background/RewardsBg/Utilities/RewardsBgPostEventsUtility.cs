/*
 * Posts rewards events to the SDK, or stores them in a DbCache while the SDK reports no internet.
 * PostEvent and PostTimedEvent check their input, then, under RewardsBgUtilites.RunWithLock,
 * require a ready SDK and an event name in RewardsConfig.CurrentlySupportedEvents. An offline
 * event is cached under rewardsBgArgs.cacheId. ProcessCachedItems later reads every cached item,
 * deletes them, and feeds each one back through the postEvent or postTimedEvent delegate on the
 * args. Cache helpers swallow their own exceptions, so a cache error drops the event silently.
 */
using IXVEVO.Omen.GamesCommonLib;
using IXVEVO.Omen.Background.RewardsBg.Utilities.UtilityArgs;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.DataRepository.Cache;
using IXVEVO.Omen.RewardsCommonLib;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Background.RewardsBg.Utilities
{
    [SuppressMessage("Microsoft.StyleCop.CSharp.OrderingRules", "SA1204", Justification = "Utility Class")]
    public static class RewardsBgPostEventsUtility
    {
        /// <summary>
        /// Drops events that are null or have an empty name before taking the lock.
        /// </summary>
        internal static async void PostEvent(RewardsPostEvent postEvent, RewardsBgArgs rewardsBgArgs)
        {
            try
            {
                if (postEvent == null || string.IsNullOrEmpty(postEvent.Name))
                {
                    return;
                }

                // Non-positive values are raised to 1, so a Value of 0 or -5 posts as 1; positive
                // values pass unchanged.
                if (postEvent.Value <= 0)
                {
                    postEvent.Value = 1;
                }

                await RewardsBgUtilites.RunWithLock(rewardsBgArgs, async () =>
                {
                    // Readiness is checked without internet so that offline events can still be
                    // cached; IsInternetAvailable then chooses between the cache and the SDK.
                    if (RewardsBgSdkReadyUtility.IsSdkReadyNoInternetCheck(rewardsBgArgs) &&
                        IsEventStringSupported(postEvent.Name, rewardsBgArgs.rewardsConfig))
                    {
                        if (!rewardsBgArgs.rewardsSdkStatus.IsInternetAvailable)
                        {
                            AddItemToCache(postEvent, rewardsBgArgs.cache, rewardsBgArgs.cacheId);
                        }
                        else
                        {
                            await (rewardsBgArgs.rewardsSdk?.PostEvent(postEvent.Name, postEvent.Value));
                        }
                    }

                    return await Task.FromResult(true);
                }).ConfigureAwait(false);
            }
            catch
            {
                OMENEventSource.Log.Error("RewardsBg: Exception in PostEvent");
            }
        }

        /// <summary>
        /// Needs at least one of StartTime and EndTime; the name is not checked here, but
        /// IsEventStringSupported rejects an empty one under the lock.
        /// </summary>
        internal static async void PostTimedEvent(RewardsPostTimedEvent postEvent, RewardsBgArgs rewardsBgArgs)
        {
            try
            {
                if (postEvent == null || (!postEvent.StartTime.HasValue && !postEvent.EndTime.HasValue))
                {
                    return;
                }

                await RewardsBgUtilites.RunWithLock(rewardsBgArgs, async () =>
                {
                    if (RewardsBgSdkReadyUtility.IsSdkReadyNoInternetCheck(rewardsBgArgs) &&
                        IsEventStringSupported(postEvent.Name, rewardsBgArgs.rewardsConfig))
                    {
                        if (!rewardsBgArgs.rewardsSdkStatus.IsInternetAvailable)
                        {
                            AddItemToCache(postEvent, rewardsBgArgs.cache, rewardsBgArgs.cacheId);
                        }
                        else
                        {
                            // Both times post one completed span; only StartTime opens a timed
                            // event and only EndTime closes one, so start and end may arrive as
                            // separate calls.
                            if (postEvent.StartTime.HasValue && postEvent.EndTime.HasValue)
                            {
                                await (rewardsBgArgs.rewardsSdk?.PostEvent(postEvent.Name, postEvent.StartTime.Value, postEvent.EndTime.Value));
                            }
                            else if (postEvent.StartTime.HasValue)
                            {
                                await (rewardsBgArgs.rewardsSdk?.PostTimedEventStart(postEvent.Name, postEvent.StartTime.Value));
                            }
                            else if (postEvent.EndTime.HasValue)
                            {
                                await (rewardsBgArgs.rewardsSdk?.PostTimedEventEnd(postEvent.Name, postEvent.EndTime.Value));
                            }
                        }
                    }

                    return await Task.FromResult(true);
                }).ConfigureAwait(false);
            }
            catch
            {
                OMENEventSource.Log.Error("RewardsBg: Exception in PostTimedEvent");
            }
        }

        /// <summary>
        /// Called after a confirmed location update. Items are replayed through delegates on the
        /// args rather than through this class's methods, so the delegates decide whether a
        /// replayed item is posted or cached again.
        /// </summary>
        internal static void ProcessCachedItems(RewardsBgArgs rewardsBgArgs)
        {
            try
            {
                var cached = GetCacheItems(rewardsBgArgs.cache, rewardsBgArgs.cacheId);
                // The cache id is cleared before replay, so an item the delegates add back to the
                // cache during replay is not removed by this delete.
                DeleteCacheItems(rewardsBgArgs);
                if (cached.Count > 0)
                {
                    foreach (var item in cached)
                    {
                        // Cached items of any other type are deleted without being replayed.
                        if (item is RewardsPostEvent rewardsPostEvent)
                        {
                            rewardsBgArgs.postEvent.Invoke(rewardsPostEvent);
                        }
                        else if (item is RewardsPostTimedEvent rewardsTimePostEvent)
                        {
                            rewardsBgArgs.postTimedEvent.Invoke(rewardsTimePostEvent);
                        }
                    }
                }
            }
            catch
            {
                OMENEventSource.Log.Error("RewardsBg: Exception in ProcessCachedItems");
            }
        }

        internal static void DeleteCacheItems(RewardsBgArgs rewardsBgArgs)
        {
            DeleteCacheItems(rewardsBgArgs.cache, rewardsBgArgs.cacheId);
        }

        private static void DeleteCacheItems(DbCache cache, string cacheId)
        {
            try
            {
                cache?.DeleteCacheItems(cacheId);
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Starts from an empty list, so a cache call that throws still returns an empty list.
        /// </summary>
        private static List<object> GetCacheItems(DbCache cache, string cacheId)
        {
            var responseList = new List<object>();
            try
            {
                responseList = cache?.GetCacheItems(cacheId);
            }
            catch (System.Exception)
            {
            }

            return responseList;
        }

        /// <summary>
        /// Match is exact and uses Contains on the configured list; a null or empty name, config or
        /// list means unsupported, so the event is neither posted nor cached.
        /// </summary>
        private static bool IsEventStringSupported(string eventName, RewardsConfig rewardsConfig)
        {
            if (string.IsNullOrEmpty(eventName))
            {
                return false;
            }

            var supportedList = rewardsConfig?.CurrentlySupportedEvents;

            if (supportedList == null)
            {
                return false;
            }

            if (supportedList.Contains(eventName))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// A separate overload exists for each event type; both store the object under the same
        /// cache id, and ProcessCachedItems later tells them apart by type.
        /// </summary>
        private static void AddItemToCache(RewardsPostEvent postEvent, DbCache cache, string cacheId)
        {
            try
            {
                cache?.AddItemToCache(cacheId, postEvent);
            }
            catch
            {
            }
        }

        private static void AddItemToCache(RewardsPostTimedEvent postEvent, DbCache cache, string cacheId)
        {
            try
            {
                cache?.AddItemToCache(cacheId, postEvent);
            }
            catch
            {
            }
        }
    }
}

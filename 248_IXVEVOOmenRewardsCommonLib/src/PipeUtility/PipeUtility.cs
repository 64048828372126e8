/*
 * Shared Json.NET configuration for the rewards wrapper types, plus a helper that runs an async
 * function under a semaphore. Each read of Serializer builds a new JsonSerializer that registers
 * one AbstractConverter per wrapper/interface pair and uses a SkipPropertyContractResolver built
 * from ExcludeProperties. Setting copies that serializer's converters and resolver into
 * JsonSerializerSettings, and adds indented output and the Ignore options for nulls and default
 * values. The wrapper classes pass Serializer back in when a JToken is assigned to their
 * VsChallenge or VsPrize property.
 */
using System.Collections.Generic;
using System.IO.Pipes;
using System.Threading.Tasks;

using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Versus;

using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.PipeUtility.Customization;
using IXVEVO.Omen.RewardsCommonLib.Wrapper;
using IXVEVO.Omen.RewardsCommonLib.Interfaces;
using System;
using System.Threading;
using System.Security.Permissions;

namespace IXVEVO.Omen.RewardsCommonLib.PipeUtility
{
	public static class PipeUtility
	{
		/// <summary>
		/// A single-slot semaphore, so at most one caller at a time holds it; it is public and
		/// static, so every caller that passes it to RunWithLock shares the same lock.
		/// </summary>
		public static SemaphoreSlim _pipeSemephore = new SemaphoreSlim(1);

		/// <summary>
		/// Awaits the semaphore, awaits func, and returns its result. A null semaphore returns
		/// default(R) without running func, and any exception from the wait or from func is
		/// swallowed and also yields default(R). For example, RunWithLock&lt;bool&gt; returns false
		/// both when func fails and when func returns false.
		/// </summary>
		public static async Task<R> RunWithLock<R>(System.Threading.SemaphoreSlim semaphore, Func<Task<R>> func)
		{
			if (semaphore == null)
			{
				return default;
			}

			// Tracks whether WaitAsync completed, so that finally releases only a slot this call
			// actually took.
			var entered = false;
			try
			{
				await semaphore.WaitAsync();
				entered = true;

				return await func();
			}
			catch (Exception)
			{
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

		/// <summary>
		/// Property names passed to the contract resolver for exclusion. nameof on VsChallenge and
		/// VsPrize members gives plain names, so any property with one of these names matches,
		/// whatever type declares it.
		/// </summary>
		private static readonly ISet<string> ExcludeProperties = new HashSet<string>()
		                                                         {
			                                                         nameof(VsChallenge.StartedAt),
			                                                         nameof(VsChallenge.ExpiresAt),
			                                                         nameof(VsChallenge.IsInstance),
			                                                         nameof(VsChallenge.IsExpired),
			                                                         "ExpiresAt",
			                                                         nameof(VsChallenge.CreatedAt),
			                                                         nameof(VsChallenge.CompletedAt),
			                                                         nameof(VsChallenge.TimeRemaining),
			                                                         nameof(VsPrize.PrizeTokenFormat),
			                                                         nameof(VsPrize.PrizeType),
			                                                         nameof(VsPrize.IsSweepstakeTicket)
		                                                         };

		public static JsonSerializer Serializer
		{
			get
			{
				// A new serializer and a new converter list are built on every read, so a caller's
				// changes to one instance never affect the next read.
				var serializer = new JsonSerializer();
				serializer.Converters.Add(new AbstractConverter<PrizeChallengeWrapper, IPrizeChallenge>());
                serializer.Converters.Add(new AbstractConverter<RewardsChallengeWrapper, IRewardsChallenge>());
                serializer.Converters.Add(new AbstractConverter<RewardsChallengesWithPrizesWrapper, IRewardsChallengesWithPrizes>());
                serializer.Converters.Add(new AbstractConverter<RewardsDrawingWrapper, IRewardsDrawing>());
                serializer.Converters.Add(new AbstractConverter<RewardsJsonPrizeTypeWrapper, IRewardsJsonPrizeType>());
                serializer.Converters.Add(new AbstractConverter<RewardsJsonWinConditionWrapper, IRewardsJsonWinCondition>());
                serializer.Converters.Add(new AbstractConverter<RewardsPrizeWrapper, IRewardsPrize>());
                serializer.Converters.Add(new AbstractConverter<RewardsPrizesWithChallengesWrapper, IRewardsPrizesWithChallenges>());

                // The second argument to SkipPropertyContractResolver is passed as null.
                serializer.ContractResolver = new SkipPropertyContractResolver(ExcludeProperties, null);
				return serializer;
			}
		}

		public static JsonSerializerSettings Setting
		{
			get
			{
				// Serializer is read twice here, so Converters and ContractResolver come from two
				// separate serializer instances that are configured the same way.
				return new JsonSerializerSettings()
				       {
					       Converters = Serializer.Converters,
					       ContractResolver = Serializer.ContractResolver,
					       Formatting = Formatting.Indented,
					       NullValueHandling = NullValueHandling.Ignore,
						   DefaultValueHandling = DefaultValueHandling.Ignore
				       };
			}
		}
	}
}

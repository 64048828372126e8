/*
 * Adapts a VsPrize to IRewardsPrize. Most string members use null-conditional access with a
 * string.Empty fallback, so a wrapper around a null prize still returns empty values. Nested
 * drawing and prize-type wrappers are built fresh on every read. A JToken assigned to VsPrize is
 * converted back through PipeUtility.Serializer.
 */
using System;

using Versus;

using IXVEVO.Omen.RewardsCommonLib.Interfaces;

namespace IXVEVO.Omen.RewardsCommonLib.Wrapper
{
	[Serializable]
	public sealed class RewardsPrizeWrapper : IRewardsPrize
	{
		public RewardsPrizeWrapper(VsPrize prize) => _prize = prize;

		#region IRewardsPrize

		public string CampaignId => _prize?.campaignId ?? string.Empty;

		public string ChallengeInstanceId => _prize?.challengeInstanceId ?? string.Empty;

		public string DisplayDescription => _prize?.displayDescription ?? string.Empty;

		public string DisplayName => _prize?.displayName ?? string.Empty;

		public string DisplayRedemptionProcedure => _prize?.displayRedemptionProcedure ?? string.Empty;

		/// <summary>
		/// A new wrapper is created on every read, so two reads are never the same instance.
		/// </summary>
		public IRewardsDrawing Drawing => _prize?.drawing != null ? new RewardsDrawingWrapper(_prize.drawing) : null;

		public string FulfilledAt => _prize?.fulfilledAt ?? string.Empty;

		public string FulfillmentMethod => _prize?.fulfillmentMethod ?? string.Empty;

		public string ImageUrl => _prize?.imageUrl ?? string.Empty;

		public bool IsSweepstakeTicket => _prize?.IsSweepstakeTicket ?? false;

		public string LogoUrl => _prize?.logoUrl ?? string.Empty;

		/// <summary>
		/// Falls back to an empty array, not null.
		/// </summary>
		public string[] PictureUrls => _prize?.pictureUrls ?? Array.Empty<string>();

		public string Pin => _prize?.formattedToken.pin ?? string.Empty;

		public string PrizeId => _prize?.prizeId ?? string.Empty;

		public string PrizeProvider => _prize?.prizeProvider ?? string.Empty;

		public string PrizeProviderId => _prize?.prizeProviderId ?? string.Empty;

		/// <summary>
		/// Wraps prizeType whenever a prize exists, even if prizeType itself is null.
		/// </summary>
		public IRewardsJsonPrizeType PrizeType => _prize != null ? new RewardsJsonPrizeTypeWrapper(_prize.prizeType) : null;

		public string RedeemedAt => _prize?.redeemedAt ?? string.Empty;

		public string RedemptionUrl => _prize?.formattedToken.url ?? string.Empty;

		/// <summary>
		/// With no prize the result is Honor. With a prize, the VsPrizeType is mapped one to one.
		/// </summary>
		public RewardsPrizeType RewardsPrizeType => _prize != null ? GetPrizeTypeFromVsPrizeType(_prize.PrizeType) : RewardsPrizeType.Honor;

		private static RewardsPrizeType GetPrizeTypeFromVsPrizeType(VsPrizeType prizeType)
		{
			switch (prizeType)
			{
				case VsPrizeType.Honor:
					return RewardsPrizeType.Honor;
				case VsPrizeType.VirtualCurrency:
					return RewardsPrizeType.VirtualCurrency;
				case VsPrizeType.DigitalGood:
					return RewardsPrizeType.DigitalGood;
				case VsPrizeType.PhysicalGood:
					return RewardsPrizeType.PhysicalGood;
				case VsPrizeType.SweepstakeTicket:
					return RewardsPrizeType.SweepstakeTicket;
				// Any VsPrizeType value not listed above maps to Error.
				default:
					return RewardsPrizeType.Error;
			}
		}

		public string State => _prize?.state ?? string.Empty;

		/// <summary>
		/// With a null prize the null-conditional call assigns null over the empty default. If
		/// GetStatusString throws, the exception is swallowed and string.Empty is returned.
		/// </summary>
		public string StatusString
		{
			get
			{
				var result = string.Empty;
				try
				{
					result = _prize?.GetStatusString();
				}
				catch { }
				return result;
			}
		}

		public string Token => _prize?.token ?? string.Empty;

		/// <summary>
		/// Reads _prize without a null check, so it requires a non-null prize.
		/// </summary>
		public int Value => _prize.value;

		/// <summary>
		/// Defaults to true when there is no prize, so callers treat verification as required.
		/// </summary>
		public bool IsPhoneVerificationRequired => _prize?.phoneVerificationRequired ?? true;

		/// <summary>
		/// The same JToken-or-cast handling as RewardsChallengeWrapper.VsChallenge.
		/// </summary>
		public object VsPrize
		{
			get => _prize;
			set
			{
				if (value is Newtonsoft.Json.Linq.JToken tok)
				{
					_prize = Core.Common.PipeUtility.CommonStr.ConvertToObject<VsPrize>(tok, PipeUtility.PipeUtility.Serializer);
				}
				else
				{
					_prize = (VsPrize)value;
				}
			}
		}

		public string WonAt => _prize?.wonAt ?? string.Empty;

		#endregion

		#region private properties

		private VsPrize _prize;

		#endregion
	}
}

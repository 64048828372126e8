/*
 * Serializable IRewardsPrize whose constructor fills display description, name, image, logo and
 * won-at. Drawing, the sweepstake flag, pin, redemption URL, the phone-verification flag and
 * won-at can be changed later. Every other member is a getter-only auto-property with no
 * initializer, so it always reads null, zero, false, or Honor for the enum.
 */
using System;
using IXVEVO.Omen.RewardsCommonLib.Interfaces;

#pragma warning disable 1591
namespace IXVEVO.Omen.RewardsCommonLib.Mocks
{
    [Serializable]
    public sealed class RewardsPrizeMock : IRewardsPrize
    {
        /// <summary>
        /// Leaves all members at their defaults; the four get-only display fields can then never be
        /// filled, and of the constructor values only WonAt can be set later.
        /// </summary>
        public RewardsPrizeMock()
        {
            //default constructor for serializing
        }

        public RewardsPrizeMock( string displayDescription, string displayName, string imageUrl,
            string logoUrl, string wonAt )
        {
            DisplayDescription = displayDescription;
            DisplayName = displayName;
            ImageUrl = imageUrl;
            LogoUrl = logoUrl;
            WonAt = wonAt;
        }

        public string CampaignId { get; }
        public string ChallengeInstanceId { get; }
        public string DisplayDescription { get; }

        public string DisplayName { get; }

        public string DisplayRedemptionProcedure { get; }

        public IRewardsDrawing Drawing { get; set; }

        public string FulfilledAt { get; }

        public string FulfillmentMethod { get; }

        public string ImageUrl { get; }

        /// <summary>
        /// Set independently of RewardsPrizeType, which stays Honor; RewardsChallengeMock reads
        /// this flag for IsSweepstakesChallenge.
        /// </summary>
        public bool IsSweepstakeTicket { get; set; }

        public string LogoUrl { get; }

        public string[] PictureUrls { get; }

        public string Pin { get; set; }
        public string PrizeId { get; }
        public string PrizeProvider { get; }
        public string PrizeProviderId { get; }
        public IRewardsJsonPrizeType PrizeType { get; }
        public string RedeemedAt { get; }

        public string RedemptionUrl { get; set; }

        public RewardsPrizeType RewardsPrizeType { get; }

        public string State { get; }

        public string StatusString { get; }

        public string Token { get; }

        public int Value { get; }

        public bool IsPhoneVerificationRequired { get; set; }

        public object VsPrize { get; }

        public string WonAt { get; set; }
    }
}

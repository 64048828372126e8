/*
 * Describes a rewards prize as read-only data: identifiers, provider, images, redemption and
 * fulfilment details, drawing, value and state. Timestamps such as FulfilledAt, RedeemedAt and
 * WonAt are strings, not DateTime, so callers parse them.
 */
namespace IXVEVO.Omen.RewardsCommonLib.Interfaces
{
    public interface IRewardsPrize
    {
        string CampaignId { get; }
        
        string ChallengeInstanceId { get; }

        string DisplayRedemptionProcedure { get; }

        IRewardsDrawing Drawing { get; }
        
        string FulfilledAt { get; }
        
        string FulfillmentMethod { get; }
        
        string ImageUrl { get; }
        
        bool IsSweepstakeTicket { get; }
        
        string LogoUrl { get; }

        string[] PictureUrls { get; }

        string Pin { get; }
        
        string PrizeId { get; }
        
        string PrizeProvider { get; }
        
        string PrizeProviderId { get; }
        
        IRewardsJsonPrizeType PrizeType { get; }
        
        string RedeemedAt { get; }

        string RedemptionUrl { get; }

        /// <summary>
        /// This enum is separate from the PrizeType object; nothing here keeps the two in
        /// agreement.
        /// </summary>
        RewardsPrizeType RewardsPrizeType { get; }

        string State { get; }

        string StatusString { get; }

        string Token { get; }
        
        int Value { get; }

        bool IsPhoneVerificationRequired { get; }
        string DisplayDescription { get; }

        string DisplayName { get; }

        object VsPrize { get; }

        string WonAt { get; }
    }
}

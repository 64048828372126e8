using System;
using System.Threading;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Model.DataRepository.Cache;
using IXVEVO.Omen.RewardsCommonLib;
using IXVEVO.Omen.RewardsCommonLib.PipeUtility;

namespace IXVEVO.Omen.Background.RewardsBg.Utilities.UtilityArgs
{
    /// <summary>
    /// General arguments using by all Rewards Background
    /// </summary>
    public class RewardsBgArgs
    {
        /// <summary>
        /// Lock for Rewards Background to use Rewards SDK
        /// </summary>
        public readonly SemaphoreSlim rewardsSdkLock;
        /// <summary>
        /// Informations that can be provided from Rewards SDK
        /// </summary>
        public readonly RewardsSdkStatus rewardsSdkStatus;
        /// <summary>
        /// Configurations for Rewards
        /// </summary>
        public readonly RewardsConfig rewardsConfig;
        /// <summary>
        /// An <see cref="IRewardsSdk"/> object provides Rewards SDK APIs
        /// </summary>
        internal RewardsSdk.IRewardsSdk rewardsSdk;
        /// <summary>
        /// The <see cref="DbCache"/> object
        /// </summary>
        public readonly DbCache cache;
        /// <summary>
        /// ID to location settings
        /// </summary>
        public readonly string cacheId;
        /// <summary>
        /// The APIs for Rewards Bg executing command from Rewards Client
        /// </summary>
        public readonly Action<RewardsRevMsg> rewardsCommand;
        /// <summary>
        /// The APIs for Rewards Bg posting event to Omen Client
        /// </summary>
        public readonly Action<RewardsPostEvent> postEvent;
        /// <summary>
        /// The APIs for Rewards Bg posting timed event to Omen Client
        /// </summary>
        public readonly Action<RewardsPostTimedEvent> postTimedEvent;
        /// <summary>
        /// Arguments to dispose <see cref="DisposeRewardsBg"/>.
        /// </summary>
        public RewardsBgDisposedArgs rewardsBgDisposedArgs;

        /// <summary>
        /// Constructor to initilize the attributes
        /// </summary>
        /// <param name="rewardsSdkStatus"></param>
        /// <param name="rewardsConfig"></param>
        /// <param name="cache"></param>
        /// <param name="cacheId"></param>
        /// <param name="rewardsCommand"></param>
        /// <param name="postEvent"></param>
        /// <param name="postTimedEvent"></param>
        /// <param name="rewardsBgDisposedArgs"></param>
        public RewardsBgArgs(RewardsSdkStatus rewardsSdkStatus, RewardsConfig rewardsConfig, DbCache cache, string cacheId, Action<RewardsRevMsg> rewardsCommand, Action<RewardsPostEvent> postEvent, Action<RewardsPostTimedEvent> postTimedEvent, RewardsBgDisposedArgs rewardsBgDisposedArgs)
        {
            // A count of 1 makes this a mutex, so only one caller at a time uses the rewards SDK.
            this.rewardsSdkLock = new SemaphoreSlim(1);
            // The lock and these references are readonly and fixed here. rewardsSdk is not
            // readonly and can be assigned after construction, so code that reads it should allow
            // for null.
            this.rewardsSdkStatus = rewardsSdkStatus;
            this.rewardsConfig = rewardsConfig;
            this.cache = cache;
            this.cacheId = cacheId;
            this.rewardsCommand = rewardsCommand;
            this.postEvent = postEvent;
            this.postTimedEvent = postTimedEvent;
            // The disposal state object is passed in rather than made here, so it can be shared
            // with other holders of the same instance.
            this.rewardsBgDisposedArgs = rewardsBgDisposedArgs;
        }
    }
}

using System.Threading;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.RewardsCommonLib.PipeUtility;

namespace IXVEVO.Omen.Background.RewardsBg.Utilities.UtilityArgs
{
    /// <summary>
    /// Arguments using by Rewards Background notify Rewards Client
    /// </summary>
    public class RewardsBgNotifyArgs
    {
        /// <summary>
        /// Lock for Rewards Background to notify Rewards Client
        /// </summary>
        public readonly SemaphoreSlim rewardsNotifyClientLock;
        /// <summary>
        /// The <see cref="PipeClient"/> object using by Rewards Background to notify Rewards Client
        /// </summary>
        public PipeClient pipeNotifyClient;

        /// <summary>
        /// Constructor to initilize the attributes
        /// </summary>
        public RewardsBgNotifyArgs()
        {
            // A count of 1 lets only one notification at a time use the pipe client.
            this.rewardsNotifyClientLock = new SemaphoreSlim(1);
            // Builds the first pipe client, so pipeNotifyClient is never null after construction.
            ResetPipeClient();
        }

        /// <summary>
        /// Reset The <see cref="PipeClient"/> object
        /// </summary>
        public void ResetPipeClient()
        {
            // Replaces the pipe client with a new one on the fixed Notify pipe name, using JSON
            // serialisation. The old instance is dropped here without being disposed.
            this.pipeNotifyClient = new SecurePipeClient("IXVEVO.Omen.Background.RewardsBg.Notify", true, new SerializerJson(PipeUtility.Setting));
        }
    }
}

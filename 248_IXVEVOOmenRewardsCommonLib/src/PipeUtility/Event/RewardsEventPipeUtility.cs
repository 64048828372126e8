/*
 * Posts named events to the background rewards process over a pipe client of its own and returns
 * whether the send succeeded. Both overloads run under the same semaphore as
 * RewardsCommandPipeUtility. Unlike commands, these sends are awaited, so callers receive the send
 * result.
 */
#nullable enable
using System;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.RewardsCommonLib.Interfaces;
using IXVEVO.Omen.Core.Common;
using System.Diagnostics.CodeAnalysis;

namespace IXVEVO.Omen.RewardsCommonLib.PipeUtility.Event
{
    public static class RewardsEventPipeUtility
    {
        private static readonly PipeClient _pipeClientEvent = new SecurePipeClient("IXVEVO.Omen.Background.RewardsBg", true, new SerializerJson(PipeUtility.Setting));
        
        /// <summary>
        /// Counter-style event; value defaults to 1 when the caller gives none.
        /// </summary>
        public static async Task<bool> SendEvent(string name, int value = 1)
        {
            return await PipeUtility.RunWithLock(PipeUtility._pipeSemephore, async () =>
            {
                RewardsPostEvent postEvent = new RewardsPostEvent { Name = name, Value = value };
                return await Task.FromResult(await _pipeClientEvent.SendMsgAsync(postEvent).ConfigureAwait(false));
            });
        }

        /// <summary>
        /// Timed event; either bound may be null and is then sent as null.
        /// </summary>
        public static async Task<bool> SendEvent(string name, DateTime? startTime, DateTime? endTime)
        {
            return await PipeUtility.RunWithLock(PipeUtility._pipeSemephore, async () =>
            {
                RewardsPostTimedEvent postTimedEvent = new RewardsPostTimedEvent { Name = name, StartTime = startTime, EndTime = endTime };
                return await Task.FromResult(await _pipeClientEvent.SendMsgAsync(postTimedEvent).ConfigureAwait(false));
            });
        }
    }
}

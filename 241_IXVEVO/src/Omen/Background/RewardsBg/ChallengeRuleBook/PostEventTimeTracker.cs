/*
 * Holds a context string and the time its tracking started.
 */
using System;

namespace IXVEVO.Omen.Background.RewardsBg.ChallengeRuleBook
{
    public class PostEventTimeTracker
    {
        public string Context { get; set; }

        public DateTime StartTime { get; set; }
    }
}

/*
 * Immutable, serializable carrier for an application launch count set by its constructor.
 */
using System;

namespace IXVEVO.Omen.Core.Common.Events
{
    [Serializable]
    public class AppLaunchData
    {
        public long AppLaunchCount { get; }

        public AppLaunchData(long appLaunchCount)
        {
            AppLaunchCount = appLaunchCount;
        }
    }
}

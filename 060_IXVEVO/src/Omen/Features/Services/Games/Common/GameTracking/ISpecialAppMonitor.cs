/*
 * Contract for resolving a tracking id from a process id and a map of keys to app sets.
 */
using IXVEVO.Omen.Features.Services.Games.Common.GameList;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace IXVEVO.Omen.Features.Services.Games.Common.GameTracking
{
    internal interface ISpecialAppMonitor
    {
        string GetTrackingID(int processID, ConcurrentDictionary<string, HashSet<App>> processMonitior);
    }
}

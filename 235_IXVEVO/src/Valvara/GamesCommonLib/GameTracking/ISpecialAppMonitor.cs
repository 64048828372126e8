/*
 * Contract for getting a tracking ID for a process ID, given a concurrent map from string keys to
 * sets of apps.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using IXVEVO.Omen.GamesCommonLib.GameList;

namespace IXVEVO.Omen.GamesCommonLib.GameTracking
{
    internal interface ISpecialAppMonitor
    {
        string GetTrackingID(int processID, ConcurrentDictionary<string, HashSet<App>> processMonitior);
    }
}

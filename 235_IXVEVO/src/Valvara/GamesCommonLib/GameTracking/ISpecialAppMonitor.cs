using System.Collections.Concurrent;
using System.Collections.Generic;
using IXVEVO.Valvara.GamesCommonLib.GameList;

namespace IXVEVO.Valvara.GamesCommonLib.GameTracking
{
    internal interface ISpecialAppMonitor
    {
        string GetTrackingID(int processID, ConcurrentDictionary<string, HashSet<App>> processMonitior);
    }
}

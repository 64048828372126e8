/*
 * Tracks one game by a fixed name: GetTrackingID ignores the process id and returns that name only
 * when the monitor dictionary has it as a key, else an empty string; a null name is rejected at
 * construction.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using IXVEVO.Omen.Features.Services.Games.Common.GameList;

namespace IXVEVO.Omen.Features.Services.Games.Common.GameTracking
{
    public class SpecialGameMonitor : ISpecialAppMonitor
    {
        private readonly string _gameName;

        public SpecialGameMonitor(string gameName)
        {
            _gameName = gameName ?? throw new ArgumentNullException(nameof(gameName));
        }

        public string GetTrackingID(int processID, ConcurrentDictionary<string, HashSet<App>> processMonitior)
        {
            return processMonitior.ContainsKey(_gameName) ? _gameName : string.Empty;
        }
    }
}

using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Text.RegularExpressions;
using IXVEVO.Omen.Features.Services.Games.Common.GameList;

namespace IXVEVO.Omen.Features.Services.Games.Common.GameTracking
{
    /// <summary>
    /// Resolves an app hosted by a shared executable (e.g. javaw) from the command line of its
    /// process: the text the pattern matches, trimmed and lower-cased, is the tracking id when it is
    /// monitored.
    /// </summary>
    internal class AppMonitorUsingCmdAgs : ISpecialAppMonitor
    {
        private readonly string _pattern;

        public AppMonitorUsingCmdAgs(string pattern)
        {
            _pattern = pattern;
        }

        public virtual string GetTrackingID(int processId, ConcurrentDictionary<string, HashSet<App>> processMonitor)
        {
            var match = new Regex(_pattern).Match(GetCommandLine(processId));

            if (!match.Success)
            {
                return string.Empty;
            }

            var trackingId = match.Value.Trim().ToLower();
            return processMonitor.ContainsKey(trackingId) ? trackingId : string.Empty;
        }

        /// <summary>
        /// The command line as WMI reports it; empty when the process is gone.
        /// </summary>
        protected string GetCommandLine(int processId)
        {
            using (var searcher = new ManagementObjectSearcher("SELECT CommandLine FROM Win32_Process WHERE ProcessId = " + processId))
            using (var results = searcher.Get())
            {
                return results.Cast<ManagementBaseObject>().Select(o => o["CommandLine"] as string).FirstOrDefault() ?? string.Empty;
            }
        }
    }
}

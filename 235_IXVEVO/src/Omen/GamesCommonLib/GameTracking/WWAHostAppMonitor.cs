/*
 * Resolves a tracking id for a process running under the WWAHost web-app host. It tries the UWP
 * package id first, then looks for one of the listed application names in the host's command line
 * after a ServerName: argument. ProcessMonitor registers this class for the wwahost process name
 * and passes in its map of monitored names.
 */
#region WWAHostAppMonitor
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.GamesCommonLib.GameList;
using IXVEVO.Omen.Core.Utilities;

namespace IXVEVO.Omen.GamesCommonLib.GameTracking
{
    internal class WWAHostAppMonitor : AppMonitorUsingCmdAgs
    {
        private static readonly IList<string> applications = new List<string> { "Hulu", "Netflix" };

        /// <summary>
        /// The lookbehind requires "ServerName:" followed by text containing ".wwa", with listed
        /// names allowed in front. The match itself is zero-width, so only the captured groups
        /// carry text.
        /// </summary>
        private static readonly string pattern = @"(?<=ServerName:(("+ string.Join("|",applications) + @")*.*\.wwa.*))";

        public WWAHostAppMonitor():base(pattern)
        {

        }

        public override string GetTrackingID(int processId, ConcurrentDictionary<string, HashSet<App>> processMonitor)
        {
            // appid won't work here
            try
            {
                // The package id is returned in its original case, though the lookup used its
                // lowercased form. Any exception, such as from a process that has exited, is
                // logged and yields an empty id.
                string packageId = UwpPackageUtilities.GetUwpPackageId(Process.GetProcessById(processId).Handle);

                if (processMonitor.ContainsKey(packageId.ToLower()))
                {
                    return packageId;
                }

                var cmdArgs = this.GetCommandLine(processId);

                var regex = new Regex(pattern);
                var match = regex.Match(cmdArgs);
               
                if(!match.Success)
                {
                    OMENEventSource.Log.Info("failed to find a match in string " + cmdArgs);
                    return string.Empty;
                }

                // Group 1 holds the whole server string; the first listed app name found in it is
                // the tracking id.
                var appname = Regex.Match(match.Groups[1].Value, string.Join("|", applications), RegexOptions.IgnoreCase).Value.Trim().ToLower();
                
                // The extracted name is lowercased and returned only if it is also registered in
                // the map; otherwise control falls through to the empty return.
                if (processMonitor.ContainsKey(appname))
                {
                    return appname;
                }

               
            }
            catch(Exception e)
            {
                OMENEventSource.Log.Error($"Exception while trying to get TrackingId for WWAHost: {e}");
            }
            return string.Empty;
        }
    }
}
#endregion

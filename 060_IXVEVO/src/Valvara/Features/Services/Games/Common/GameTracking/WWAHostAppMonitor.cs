/*
 * Finds the tracking id for a process that hosts a web-based app such as the listed streaming
 * apps. GetTrackingID first tries the process's UWP package id. It then matches the process
 * command line against a pattern built from the application names. A name is returned only if it
 * is a key in the monitor dictionary, and any failure is logged and yields an empty string.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text.RegularExpressions;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Features.Services.Games.Common.GameList;

namespace IXVEVO.Omen.Features.Services.Games.Common.GameTracking
{
    internal class WWAHostAppMonitor : AppMonitorUsingCmdAgs
    {
        /// <summary>
        /// Adding a name here changes both the pattern below and the name search in GetTrackingID.
        /// </summary>
        private static readonly IList<string> _applications = new List<string>
        {
            "Hulu",
            "Netflix",
        };
        
        // regex to extract the service name on which streaming application is hosted
        // e.g. ServerName:Application.HuluLLC.HuluApp_1.15.6.0_x86__sh7ztav6959sw!App.wwa;
        private static readonly string _pattern = @"(?<=ServerName:((" + string.Join("|", _applications) + @")*.*\.wwa.*))";

        public WWAHostAppMonitor() : base(_pattern)
        {
        }

        public override string GetTrackingID(int processId, ConcurrentDictionary<string, HashSet<App>> processMonitor)
        {
            try
            {
                // Process.GetProcessById throws if no process has this id; that and any failure
                // reading the handle end in the catch below.
                var packageId = UwpPackageUtilities.GetUwpPackageId(Process.GetProcessById(processId).Handle);

                // The lookup uses the lower-cased id, but the id is returned in its original case.
                if (processMonitor.ContainsKey(packageId.ToLower()))
                {
                    return packageId;
                }

                string s = GetCommandLine(processId);
                Regex regex = new Regex(_pattern);
                Match match = regex.Match(s);
                if (!match.Success)
                {
                    this.LogError("failed to find a match in string " + s);
                    return string.Empty;
                }

                // Group 1 holds the whole server string; the first listed app name found in it is
                // the tracking id. It is lower-cased so it matches the keys.
                Match appName = Regex.Match(match.Groups[1].Value, string.Join("|", _applications), RegexOptions.IgnoreCase);
                // If no listed name appears, the value is empty and the lookup below is for an
                // empty key.
                string trackingId = appName.Value.Trim().ToLower();
                if (processMonitor.ContainsKey(trackingId))
                {
                    return trackingId;
                }
            }
            catch (Exception ex)
            {
                this.LogException(ex);
            }

            return string.Empty;
        }
    }
}

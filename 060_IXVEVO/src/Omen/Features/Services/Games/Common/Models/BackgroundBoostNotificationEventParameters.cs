/*
 * Event payload that pairs an App with a process name; both values are required, and the
 * constructor throws ArgumentNullException if either is null.
 */
using System;
using IXVEVO.Omen.Features.Services.Games.Common.GameList;

namespace IXVEVO.Omen.Features.Services.Games.Common.Models
{
    public class BackgroundBoostNotificationEventParameters
    {
        public App App { get; }
        public string ProcessName { get; }

        public BackgroundBoostNotificationEventParameters(App app, string processName)
        {
            App = app ?? throw new ArgumentNullException(nameof(app));
            ProcessName = processName ?? throw new ArgumentNullException(nameof(processName));
        }
    }
}

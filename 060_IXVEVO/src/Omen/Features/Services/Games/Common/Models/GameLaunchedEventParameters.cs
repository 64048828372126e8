/*
 * Event payload for a game launch that carries the App, an event id and a process name. The
 * constructor rejects a null in any of the three with ArgumentNullException.
 */
using System;
using IXVEVO.Omen.Features.Services.Games.Common.GameList;

namespace IXVEVO.Omen.Features.Services.Games.Common.Models
{
    public class GameLaunchedEventParameters
    {
        public App App { get; }
        public string EventId { get; }
        public string ProcessName { get; }

        public GameLaunchedEventParameters(App app, string eventId, string processName)
        {
            App = app ?? throw new ArgumentNullException(nameof(app));
            EventId = eventId ?? throw new ArgumentNullException(nameof(eventId));
            ProcessName = processName ?? throw new ArgumentNullException(nameof(processName));
        }
    }
}

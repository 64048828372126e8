/*
 * Declares Prism pub/sub event types for game, platform-linking and Omen AI notifications; each
 * class only fixes the payload type that subscribers receive.
 */
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Features.Services.Games.Common.GameList;
using IXVEVO.Omen.Features.Services.Games.Common.Models;
using Prism.Events;
using System;

namespace IXVEVO.Omen.Features.Services.Games.Common.Events
{

    /// <summary>
    /// These two derive from OmenPubSubEventBase, with the event type itself as the first generic
    /// argument and the payload type second.
    /// </summary>
    public class GameClosedEvent : OmenPubSubEventBase<GameClosedEvent, App> { }

    public class GameLaunchedEvent : OmenPubSubEventBase<GameLaunchedEvent, GameLaunchedEventParameters> { }

    public class GetSteamGamesEvent : PubSubEvent<string> { }

    public class BoostNotificationEvent : PubSubEvent<App> { }

    public class BackgroundBoostNotificationEvent : PubSubEvent<BackgroundBoostNotificationEventParameters> { }

    /// <summary>
    /// The payload is a native handle-sized value (IntPtr) rather than a managed object.
    /// </summary>
    public class TabChangedEvent : PubSubEvent<IntPtr> { }

    public class OmenAIIndividualToggleEvent : PubSubEvent<bool> {}

    public class OmenAIGlobalToggleEvent : PubSubEvent<bool> {}

    /// <summary>
    /// Has no payload, so subscribers receive only the fact that it fired; SortKeyChangedEvent is
    /// the same.
    /// </summary>
    public class OmenAiSettingsEvent : PubSubEvent {}

    /// <summary>
    /// The platform events below all carry a single string payload.
    /// </summary>
    public class LinkedGamePlatformEvent : PubSubEvent<string> { }

    public class ResyncedGamePlatformEvent : PubSubEvent<string> { }


    public class UnlinkedGamePlatformEvent : PubSubEvent<string> { }

    public class ResyncGamePlatformStartedEvent : PubSubEvent<string> { }

    public class ResyncGamePlatformCompletedEvent : PubSubEvent<string> { }

    public class AutoLinkedGamePlatformAfterLoginEvent : PubSubEvent<string> { }

    public class DeleteSteamGamesEvent : PubSubEvent<string> { }

    public class SortKeyChangedEvent : PubSubEvent { }
}

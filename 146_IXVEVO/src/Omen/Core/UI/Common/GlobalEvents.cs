/*
 * Declares the application's pub/sub event types, mostly deriving from OmenPubSubEventBase with
 * the event's own type and, where one exists, its payload type. HeroCardClickedEvent instead
 * derives straight from Prism's PubSubEvent with a string array payload.
 * InitializeModuleAndNavigateEventData is a plain holder for a view name, a region name and Prism
 * navigation parameters.
 */
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Models;
using Prism.Events;
using Prism.Regions;

namespace IXVEVO.Omen.Core.UI.Common;

public class AllEntireRegionModuleDoneEvent : OmenPubSubEventBase<AllEntireRegionModuleDoneEvent>
{
}

public class AvatarImageChanged : OmenPubSubEventBase<AvatarImageChanged, string>
{
}

public class CloseAvatarModal : OmenPubSubEventBase<CloseAvatarModal>
{
}

/// <summary>
/// Each TPayload closes this into a distinct event type.
/// </summary>
public class CommonColorPickerEvents<TPayload> : OmenPubSubEventBase<CommonColorPickerEvents<TPayload>, TPayload>
{
}

/// <summary>
/// Payload is a DragState; the drag behaviour publishes Begin before each drag and End after it.
/// </summary>
public class DragEvent : OmenPubSubEventBase<DragEvent, DragState>
{
}

public class FeatureSeenEvent : OmenPubSubEventBase<FeatureSeenEvent, string>
{
}

public class FeedbackClickEvent : OmenPubSubEventBase<FeedbackClickEvent>
{
}

public class FeedbackSentEvent : OmenPubSubEventBase<FeedbackSentEvent>
{
}

public class HeroCardClickedEvent : PubSubEvent<string[]>
{
}

public sealed class InitializeModuleAndNavigateEventData
{
    public string View { get; set; }
    public string Region { get; set; }
    /// <summary>
    /// Fully qualified to the Prism.Regions type.
    /// </summary>
    public Prism.Regions.NavigationParameters NavigationParams { get; set; }
}

public class NetworkBoosterEvent : OmenPubSubEventBase<NetworkBoosterEvent, bool>
{
}

public class OmenBroadcastConfigPreparedEvent : OmenPubSubEventBase<OmenBroadcastConfigPreparedEvent>
{
}

public class PerformEmbargoCheckEvent : OmenPubSubEventBase<PerformEmbargoCheckEvent>
{
}

public sealed class PrivacySelectedEvent : OmenPubSubEventBase<PrivacySelectedEvent>
{
}

public class ShowFeatureRegionEvent : OmenPubSubEventBase<ShowFeatureRegionEvent>
{
}

public sealed class ShowPrivacyEvent : OmenPubSubEventBase<ShowPrivacyEvent>
{
}

public class ShowProfileManagerEvent : OmenPubSubEventBase<ShowProfileManagerEvent>
{
}

public class ToggleMiniShellMaskEvent : OmenPubSubEventBase<ToggleMiniShellMaskEvent, bool>
{
}

public class TogglePrimeBarEvent : OmenPubSubEventBase<TogglePrimeBarEvent, System.Collections.Generic.List<bool>>
{
}

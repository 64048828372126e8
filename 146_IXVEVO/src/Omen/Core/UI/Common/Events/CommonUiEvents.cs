using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Models;
using Prism.Events;

namespace IXVEVO.Omen.Core.UI.Common.Events
{
    /// <summary>
    /// Published when a condition for asking the user to rate the app is met.
    /// </summary>
    public class AppRatingConditionMetEvent : OmenPubSubEventBase<AppRatingConditionMetEvent, AppRatingConditionType>
    {
        /// <summary>
        /// Dialog parameter key under which the met condition type is passed to the rating dialog.
        /// </summary>
        public const string CONDITION_TYPE_STRING = "ConditionType";
    }

    /// <summary>
    /// Published when an announcement dialog navigates; the payload tells which dialog and where to.
    /// </summary>
    public class AnnouncementDialogNavigationEvent : PubSubEvent<AnnouncementDialogNavigationPayload>
    {
    }

    /// <summary>
    /// Published with the main window's new scale.
    /// </summary>
    public class AnnouncementDialogScaleEvent : PubSubEvent<double>
    {
    }

    /// <summary>
    /// Asks the announcement dialog to place itself again.
    /// </summary>
    public class ResetAnnouncementDialogPositionEvent : PubSubEvent
    {
    }

    /// <summary>
    /// Published with the key of the announcement dialog to hide.
    /// </summary>
    public class HideAnnouncementDialogEvent : PubSubEvent<string>
    {
    }

    /// <summary>
    /// Published when an announcement dialog fails to show its content.
    /// </summary>
    public class ShowAnnouncementDialogErrorEvent : PubSubEvent
    {
    }

    /// <summary>
    /// Published with the group that was expanded.
    /// </summary>
    public class ExpandableListGroupExpandedEvent : PubSubEvent<ExpandableListGroup>
    {
    }

    /// <summary>
    /// Carries analytics data of the sign-in and sign-out flows.
    /// </summary>
    public class LoginAnalyticsEvent : PubSubEvent<string>
    {
    }
}

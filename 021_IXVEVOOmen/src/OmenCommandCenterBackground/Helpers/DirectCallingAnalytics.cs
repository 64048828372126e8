/*
 * Reports screen views and user events for the Oasis call invite and install flows to the shared
 * analytics service. Screen views go under the module name with one of the fixed view paths, and
 * events are built from three enums whose member names are sent as text, so renaming a member
 * changes the reported value. Every public method starts the send without waiting for it, and when
 * AnalyticsLocator has no service or no AnaLibTrackEvent the screen-view path sends nothing.
 */
using IXVEVO.Omen.Core.Analytics;
using static IXVEVO.Omen.Core.Analytics.Analytics;
using System;
using System.Threading.Tasks;

namespace IXVEVO.Omen.OmenCommandCenterBackground.Helpers
{
    internal static class DirectCallingAnalytics
    {
        private const string MODULE_NAME = "Oasis";
        private const string INVITE_VIEW = @"/oasisinvite";
        private const string HOST_VIEW = @"/OasisInviteHost";
        private const string SPECTATOR_VIEW = @"/OasisInviteViewer";
        private const string INSTALLATION_VIEW = @"/oasisinstallation";
        private const string INSTALLING_VIEW = @"/oasisinstalling";
        private const string INSTALL_CANCEL_VIEW = @"/oasisinstallcancel";
        private const string INSTALL_ERROR_VIEW = @"/oasisinstallerror";

        internal static void SendAcceptDeclineCallScreenViewHit()
        {
            SendScreenViewHit(INVITE_VIEW);
        }

        internal static void SendSpectatorCallScreenViewHit()
        {
            SendScreenViewHit(SPECTATOR_VIEW);
        }

        internal static void SendHostCallScreenViewHit()
        {
            SendScreenViewHit(HOST_VIEW);
        }

        internal static void SendInstallScreenViewHit()
        {
            SendScreenViewHit(INSTALLATION_VIEW);
        }

        /// <summary>
        /// Reports the installing view, while SendInstallScreenViewHit reports the installation
        /// view.
        /// </summary>
        internal static void SendInstallationScreenViewHit()
        {
            SendScreenViewHit(INSTALLING_VIEW);
        }

        internal static void SendCancelInstallScreenViewHit()
        {
            SendScreenViewHit(INSTALL_CANCEL_VIEW);
        }

        internal static void SendErrorScreenViewHit()
        {
            SendScreenViewHit(INSTALL_ERROR_VIEW);
        }

        internal static void SendAcceptCallEvent()
        {
            // The returned task is discarded, so the method returns before the event is sent and
            // the task's outcome is not seen here.
            SendEventHit(
                EventCategory.DirectCallReceived,
                EventAction.OasisCallInvite,
                EventLabel.Accepted).ConfigureAwait(false);
        }

        internal static void SendDeclinedCallEvent()
        {
            SendEventHit(
                EventCategory.DirectCallReceived,
                EventAction.OasisCallInvite,
                EventLabel.Declined).ConfigureAwait(false);
        }

        internal static void SendMissedCallEvent()
        {
            SendEventHit(
                EventCategory.DirectCallReceived,
                EventAction.OasisCallInvite,
                EventLabel.Missed).ConfigureAwait(false);
        }

        /// <summary>
        /// The caller supplies the category, telling whether the call was initiated or received;
        /// the action and label are fixed.
        /// </summary>
        internal static void SendInstallScreenYesClickEvent(
            EventCategory category)
        {
            SendEventHit(
                category,
                EventAction.OasisInstallPrompt,
                EventLabel.Yes).ConfigureAwait(false);
        }

        internal static void SendInstallScreenNoClickEvent(
            EventCategory category)
        {
            SendEventHit(
                category,
                EventAction.OasisInstallPrompt,
                EventLabel.No).ConfigureAwait(false);
        }

        /// <summary>
        /// Uses the Install_Oasis_from_MS_Store action, the same one that carries error messages in
        /// SendInstallErrorEvent.
        /// </summary>
        internal static void SendInstallScreenCloseClickEvent(
            EventCategory category)
        {
            SendEventHit(
                category,
                EventAction.Install_Oasis_from_MS_Store,
                EventLabel.Close).ConfigureAwait(false);
        }

        internal static void SendInstallationCancelledEvent(
            EventCategory category)
        {
            SendEventHit(
                category,
                EventAction.OasisInstalling,
                EventLabel.Cancelled).ConfigureAwait(false);
        }

        internal static void SendInstallationCompletedEvent(
            EventCategory category)
        {
            SendEventHit(
                category,
                EventAction.OasisInstalling,
                EventLabel.Completed).ConfigureAwait(false);
        }

        internal static void SendCancellationContinueInstallEvent(
            EventCategory category)
        {
            SendEventHit(
                category,
                EventAction.OasisInstallConfirmation,
                EventLabel.Continue).ConfigureAwait(false);
        }

        internal static void SendCancellationCancelEvent(
            EventCategory category)
        {
            SendEventHit(
                category,
                EventAction.OasisInstallConfirmation,
                EventLabel.Cancel).ConfigureAwait(false);
        }

        internal static void SendInstallErrorEvent(
         EventCategory category,
         string errorMessage)
        {
            // Null or empty messages send nothing; otherwise the raw message text becomes the
            // label instead of an EventLabel name.
            if (!string.IsNullOrEmpty(errorMessage))
            {
                SendEventHit(
                category,
                EventAction.Install_Oasis_from_MS_Store,
                errorMessage).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Converts the enum label to its member name, such as Accepted, and hands off to the
        /// string overload.
        /// </summary>
        private static async Task SendEventHit(
            EventCategory category,
            EventAction action,
            EventLabel label)
        {
            await SendEventHit(category, action, label.ToString());
        }

        private static async Task SendEventHit(
            EventCategory category,
            EventAction action,
            string label)
        {
            // The null check on label sits inside the argument list, so it runs only when the
            // service chain is present, and its exception surfaces through the returned task
            // rather than at the public caller.
            await AnalyticsLocator.AnalyticsService?.AnaLibTrackEvent?
                .SetEventAnalytics(
                category.ToString(),
                action.ToString(),
                label ?? throw new ArgumentNullException(nameof(label)))
                .SendAsync();
        }

        private static void SendScreenViewHit(string view)
        {
            // When the service or AnaLibTrackEvent is null, the whole call, including the null
            // check on view, is skipped.
            AnalyticsLocator.AnalyticsService?.AnaLibTrackEvent?.SetCurrentViewAndTrackView(
                MODULE_NAME,
                view ?? throw new ArgumentNullException(nameof(view))).ConfigureAwait(false);
        }

        /// <summary>
        /// The only enum reachable by callers, used as the category argument of the install events.
        /// </summary>
        internal enum EventCategory
        {
            DirectCallInitiated,
            DirectCallReceived
        }

        /// <summary>
        /// Member names are sent verbatim, underscores included.
        /// </summary>
        private enum EventAction
        {
            OasisCallInvite,
            OasisInstallPrompt,
            OasisInstalling,
            OasisInstallConfirmation,
            Install_Oasis_from_MS_Store
        }

        /// <summary>
        /// Shared by invite and install events; the ToString name is the label sent.
        /// </summary>
        private enum EventLabel
        {
            Yes,
            No,
            Close,
            Cancelled,
            Completed,
            Continue,
            Cancel,
            Accepted,
            Declined,
            Missed
        }
    }
}

/*
 * Turns sign-in, account, friend, notification, view and HTTP-error occurrences into analytics
 * events and sends them through the tracker held in one static CommonStore. Each typed overload
 * converts its enum arguments to their member names with ToString and funnels into the string
 * GetOrCreateBuilder, which asks the tracker for a builder; callers add custom dimensions and then
 * call SendAsync. Every static sender has an internal virtual instance wrapper that only forwards
 * to it, so callers holding an AnalyticsBridge instance can have the call replaced by a subclass.
 * View tracking and exception tracking call the tracker directly instead of building an event.
 */
using Prism.Ioc;
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Ixvevo.Omen.AnalyticsLibrary.APIs.Builder;
using IXVEVO.Omen.Onboarding;
using IXVEVO.UnifiedLogin.Utilities;
using static IXVEVO.UnifiedLogin.Utilities.AnalyticsLibraryEnums;

namespace IXVEVO.UnifiedLogin.Utilities
{
    public class AnalyticsBridge
    {
        /// <summary>
        /// Shared by every method and every instance; the tracker it exposes decides whether events
        /// are built at all.
        /// </summary>
        private static CommonStore store = new CommonStore();
        /// <summary>
        /// Sentinel event value meaning no value was supplied; AccountSignInAttemptReturningOrNew
        /// also uses it to choose between the sign-up and sign-in actions.
        /// </summary>
        internal const long UNKNOWN = 0;

        /// <summary>
        /// Converts the enum label to its member name and sends the UNKNOWN value, so for example
        /// EventLabelNames.NA becomes the label "NA" rather than "3".
        /// </summary>
        protected static IEventAnalyticsBuilder GetOrCreateBuilder(AnalyticsLibraryEnums.EventCategoryNames category, AnalyticsLibraryEnums.EventActionNames action, AnalyticsLibraryEnums.EventLabelNames label)
        {
            return GetOrCreateBuilder(category, action, label.ToString(), UNKNOWN);
        }

        /// <summary>
        /// Category and action are sent as member names, so CategoryNames.Account reaches the
        /// tracker as "Account", not 10.
        /// </summary>
        protected static IEventAnalyticsBuilder GetOrCreateBuilder(AnalyticsLibraryEnums.EventCategoryNames category, AnalyticsLibraryEnums.EventActionNames action, string label, long value = UNKNOWN)
        {
            return GetOrCreateBuilder(category.ToString(), action.ToString(), label, value);
        }

        protected static IEventAnalyticsBuilder GetOrCreateBuilder(string category, string action, string label, long value = UNKNOWN)
        {
            // Returns null when no tracker is set; only SetEventAnalytics checks for null, while
            // the other senders dereference the result directly and would throw.
            return store.AnalyticsTrackEvent?.SetEventAnalytics(category, action, label, value);
        }

        /// <summary>
        /// The module argument is fixed to "NA"; callers choose only the view name. This reads
        /// store.AnalyticsTrackEvent without a null check, so a tracker must already be set.
        /// </summary>
        protected static async Task SetCurrentViewAndTrack(string currentView)
        {
            await store.AnalyticsTrackEvent.SetCurrentViewAndTrackView("NA", currentView);
        }

        /// <summary>
        /// The third argument to TrackView is passed as true on every call made through here.
        /// </summary>
        protected static async Task TrackViewOnly(string moduleName, string viewName = "")
        {
            await store.AnalyticsTrackEvent.TrackView(moduleName, viewName, true);
        }

        internal virtual async Task SetEventAnalyticsWrapper(AnalyticsLibraryEnums.EventCategoryNames category, AnalyticsLibraryEnums.EventActionNames action, AnalyticsLibraryEnums.EventLabelNames label)
        {
            await SetEventAnalytics(category.ToString(), action.ToString(), label.ToString()).ConfigureAwait(false);
        }

        public static async Task SetEventAnalytics(AnalyticsLibraryEnums.EventCategoryNames category, AnalyticsLibraryEnums.EventActionNames action, AnalyticsLibraryEnums.EventLabelNames label)
        {
            await SetEventAnalytics(category.ToString(), action.ToString(), label.ToString()).ConfigureAwait(false);
        }

        internal virtual async Task SetEventAnalyticsWrapper(AnalyticsLibraryEnums.EventCategoryNames category, AnalyticsLibraryEnums.EventActionNames action, string label = "NA")
        {
            await SetEventAnalytics(category.ToString(), action.ToString(), label).ConfigureAwait(false);
        }

        public static async Task SetEventAnalytics(AnalyticsLibraryEnums.EventCategoryNames category, AnalyticsLibraryEnums.EventActionNames action, string label = "NA")
        {
            await SetEventAnalytics(category.ToString(), action.ToString(), label).ConfigureAwait(false);
        }

        public static async Task SetEventAnalytics(string category, string action, string label = "NA")
        {
            // A null builder (no tracker set) is skipped rather than awaited.
            IEventAnalyticsBuilder builder = GetOrCreateBuilder(category, action, label);
            if (builder != null)
            {
                await builder.SendAsync();
            }
        }

        internal virtual async Task SetAccountInfoUpdateWrapper(string error = "")
        {
            await AccountInfoUpdate(error).ConfigureAwait(false);
        }

        internal static async Task AccountInfoUpdate(string error = "")
        {
            // An empty or null error gives "success"; an error of "timeout" gives "error:
            // timeout".
            string label = string.IsNullOrEmpty(error) ? AnalyticsLibraryEnums.EventLabelNames.success.ToString() : $"{AnalyticsLibraryEnums.EventLabelNames.error}: {error}";
            await GetOrCreateBuilder(EventCategoryNames.Account, EventActionNames.Save, label).SendAsync();
        }

        internal virtual async Task AccountSignUpOrInWrapper(AnalyticsLibraryEnums.EventActionNames action = AnalyticsLibraryEnums.EventActionNames.SignInResponse, AnalyticsLibraryEnums.EventLabelNames label = AnalyticsLibraryEnums.EventLabelNames.success, bool autoSignIn = false, string errorMessage = "", int signInEventValue = 0)
        {
            await AccountSignUpOrIn(action, label, autoSignIn, errorMessage, signInEventValue).ConfigureAwait(false);
        }

        internal static async Task AccountSignUpOrIn(EventActionNames action = EventActionNames.SignInResponse, EventLabelNames label = EventLabelNames.success, bool autoSignIn = false, string errorMessage = "", int signInEventValue = 0)
        {
            // errorMessage is dereferenced here, so it must not be null; with label error and
            // message "bad password" this yields "error : bad password".
            string labelAsString = errorMessage.Equals("") ? label.ToString() : label + " : " + errorMessage;
            // A success label drops any error message, so success with "x" still reports just
            // "success".
            string displayMessage = (label == EventLabelNames.success) ? label.ToString() : labelAsString;
            const AnalyticsLibraryEnums.EventCategoryNames category = AnalyticsLibraryEnums.EventCategoryNames.Account;
            // Only the two response actions carry the outcome text; attempts and all other actions
            // are labelled "NA".
            string labelFinal = (action == AnalyticsLibraryEnums.EventActionNames.SignInResponse
                                || action == AnalyticsLibraryEnums.EventActionNames.SignUpResponse) ? displayMessage : "NA";

            IEventAnalyticsBuilder builder = AnalyticsBridge.GetOrCreateBuilder(category, action, labelFinal, signInEventValue);
            // The enum value 61 is cast to int and used as the dimension index; the Yes/No value
            // is attached only to sign-in attempts.
            if (action == AnalyticsLibraryEnums.EventActionNames.SignInAttempt)
            {
                builder.SetCustomDimension((int)AnalyticsLibraryEnums.CustomDimensionNames.AutoSignIn, autoSignIn ? "Yes" : "No");
            }
            // IsLoggedIn is set to "True" only for a successful sign-in or sign-up response, never
            // for attempts or failures.
            if (label == AnalyticsLibraryEnums.EventLabelNames.success)
            {
                if (action == AnalyticsLibraryEnums.EventActionNames.SignInResponse
                    || action == AnalyticsLibraryEnums.EventActionNames.SignUpResponse)
                {
                    builder.SetCustomDimension((int)AnalyticsLibraryEnums.CustomDimensionNames.IsLoggedIn, "True");
                }
            }
            await builder.SendAsync().ConfigureAwait(false);
        }

        internal virtual async Task AccountSignInAttemptReturningOrNewWrapper(long isSignInAttemptEventValue = UNKNOWN)
        {
            await AccountSignInAttemptReturningOrNew(isSignInAttemptEventValue).ConfigureAwait(false);
        }

        internal static async Task AccountSignInAttemptReturningOrNew(long isSignInAttemptEventValue = UNKNOWN)
        {
            // A value of 0 (UNKNOWN) sends SignUpAttempt and any other value sends SignInAttempt;
            // the value itself is forwarded as the event value either way.
            await GetOrCreateBuilder(AnalyticsLibraryEnums.EventCategoryNames.Account, isSignInAttemptEventValue == UNKNOWN ? AnalyticsLibraryEnums.EventActionNames.SignUpAttempt : AnalyticsLibraryEnums.EventActionNames.SignInAttempt, "NA", isSignInAttemptEventValue).SendAsync();
        }

        internal virtual async Task AccountUpdateAnalyticsWrapper(AnalyticsLibraryEnums.EventLabelNames label)
        {
            await AccountUpdateAnalytics(label).ConfigureAwait(false);
        }

        internal static async Task AccountUpdateAnalytics(EventLabelNames label)
        {
            await GetOrCreateBuilder(EventCategoryNames.Account, EventActionNames.Save, label).SendAsync();
        }

        internal virtual async Task EditAvatarClickedWrapper()
        {
            await EditAvatarClicked().ConfigureAwait(false);
        }

        internal static async Task EditAvatarClicked()
        {
            // The view is recorded before the event is sent because each step is awaited in turn.
            await SetCurrentViewAndTrack("/editavatar");
            await GetOrCreateBuilder(EventCategoryNames.Account, EventActionNames.EditAvatar, "NA")
                .SetCustomDimension((int)CustomDimensionNames.ModuleName, "NA")
                .SendAsync().ConfigureAwait(false);
        }

        internal virtual async Task FriendEventWrapper(AnalyticsLibraryEnums.EventActionNames actionName, AnalyticsLibraryEnums.EventLabelNames labelName = AnalyticsLibraryEnums.EventLabelNames.NA)
        {
            await FriendEvent(actionName, labelName).ConfigureAwait(false);
        }

        internal static async Task FriendEvent(EventActionNames actionName, EventLabelNames labelName = EventLabelNames.NA)
        {
            await GetOrCreateBuilder(EventCategoryNames.Friends, actionName, labelName).SendAsync();
        }

        internal virtual async Task FriendEventSearchWrapper(string searchText, int searchCount)
        {
            await FriendEventSearch(searchText, searchCount).ConfigureAwait(false);
        }

        internal static async Task FriendEventSearch(string searchText, int searchCount)
        {
            // The raw search text becomes the label and the result count the event value, so a
            // search for "sam" with 4 hits sends label "sam", value 4.
            await GetOrCreateBuilder(EventCategoryNames.Friends, EventActionNames.FriendSearched, searchText, searchCount).SendAsync();
        }

        internal virtual async Task GamerTagUpdateWrapper(bool isSocialCall)
        {
            await GamerTagUpdate(isSocialCall).ConfigureAwait(false);
        }

        internal static async Task GamerTagUpdate(bool isSocialCall)
        {
            // The label is "Social" for a social-originated call, otherwise "NA".
            await GetOrCreateBuilder(EventCategoryNames.Account, EventActionNames.SetGamerHandle, (isSocialCall) ? "Social" : "NA").SendAsync();
        }

        internal virtual async Task SetCurrentViewAndTrackViewWrapper(string currentView)
        {
            await SetCurrentViewAndTrackView(currentView).ConfigureAwait(false);
        }

        public static async Task SetCurrentViewAndTrackView(string currentView)
        {
            await SetCurrentViewAndTrack(currentView);
        }

        internal static async Task SignOut(string analyticsData)
        {
            // analyticsData is used both as the label and for the check below, so it must not be
            // null.
            IEventAnalyticsBuilder builder = AnalyticsBridge.GetOrCreateBuilder(EventCategoryNames.Account, EventActionNames.SignOut, analyticsData);
            // The match is a case-sensitive substring search for "success", so "success: signed
            // out" clears the logged-in dimension while "Success" does not.
            if (analyticsData.Contains(AnalyticsLibraryEnums.EventLabelNames.success.ToString()))
            {
                builder.SetCustomDimension((int)CustomDimensionNames.IsLoggedIn, "False");
            }
            await builder.SendAsync().ConfigureAwait(false);
        }

        internal virtual async Task TrackHttpExceptionWrapper(AnalyticsLibraryEnums.AnalyticsExceptions exception, int errorCode, string message)
        {
            await TrackHttpException(exception, errorCode, message).ConfigureAwait(false);
        }

        public static async Task TrackHttpException(AnalyticsExceptions exception, int errorCode, string message)
        {
            // Unlike the event senders, this path checks for a missing tracker and returns
            // silently.
            if (store.AnalyticsTrackEvent != null)
            {
                // The exception enum is written by name, e.g. "GetTokenException (401):
                // Unauthorized | ".
                StringBuilder analyticsMessage = new StringBuilder($"{exception} ({errorCode}): {message} | ");

                // Outside production the machine name and user id are appended; the user id is
                // left blank when no account info is returned.
                if (store.CurrentServerStack != ServerStack.Production)
                {
                    analyticsMessage.Append($"Machine Name: {Environment.MachineName} | UserId: {new AppSettingsHelper().GetAccountInfo()?.UserId} | ");
                }

                // The UTC timestamp is formatted with the current culture's default DateTime
                // format.
                analyticsMessage.Append($"[{DateTime.UtcNow}]");
                await store.AnalyticsTrackEvent.TrackException(analyticsMessage.ToString(), false);
            }
        }

        internal virtual async Task TrackNotificationEventWrapper(AnalyticsLibraryEnums.EventActionNames actionName, string label)
        {
            await TrackNotificationEvent(actionName, label).ConfigureAwait(false);
        }

        public static async Task TrackNotificationEvent(EventActionNames actionName, string label)
        {
            await GetOrCreateBuilder(EventCategoryNames.Notifications, actionName, label).SendAsync();
        }

        internal virtual async Task TrackViewWrapper(string moduleName, string viewName = "")
        {
            await TrackView(moduleName, viewName).ConfigureAwait(false);
        }

        public static async Task TrackView(string moduleName, string viewName = "")
        {
            await TrackViewOnly(moduleName, viewName);
        }
    }
}

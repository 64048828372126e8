/*
 * Routes DIRECT_CALLING notifications by subcategory. Invites and cease or cancel messages become
 * Prism events on the aggregator passed in. Missed calls become a toast-and-in-app user
 * notification built from the base notification. A notification with any other category or
 * subcategory is only logged as an error and then dropped.
 */
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Mqtt.Background.DirectCallingEvents;
using Newtonsoft.Json;
using Prism.Events;
using IXVEVO.Omen.Features.Services.Notifications.Common.Models;
using IXVEVO.Omen.Features.Services.Notifications.Common.Utilities;
using IXVEVO.Omen.Mqtt;
using IXVEVO.Omen.Core.Common.Extensions;

namespace IXVEVO.Omen.Core.Mqtt.Background.Notifications
{
    public class DirectCallingNotifications : UserNotificationBase
    {
        /// <summary>
        /// Page and sub-page that a missed-call notification points the user to.
        /// </summary>
        private const string PROMOTED_PAGE = "FRIENDS";
        private const string PROMOTE_PAGE_SECOND_LEVEL = "FRIENDS_FRIENDS";

        public override void ProcessNotification(BaseNotification baseNotification, Utilities.IFeatureToggle featureToggle, IEventAggregator eventAggregator)
        {
            Notification userNotification;

            // Category names are compared by exact, case-sensitive string equality, so a
            // differently cased category falls to the error branch.
            if (baseNotification.Category == "DIRECT_CALLING")
            {
                switch (baseNotification.SubCategory)
                {
                    case "INVITE":
                        // The args constructor throws if the notification is not an
                        // InviteNotification or has no requester user id or action URL, so a
                        // malformed invite is never published. PartyId comes from the action URL.
                        IncomingCallEventArgs incomingCallEventArgs = new IncomingCallEventArgs(baseNotification as InviteNotification);
                        eventAggregator.GetEvent<IncomingCallEvent>().Publish(incomingCallEventArgs);
                        break;

                    case "CEASE":
                    // CEASE and CANCEL fall through to the same payload-less event, so subscribers
                    // cannot tell them apart.
                    case "CANCEL":
                        eventAggregator.GetEvent<CeaseCallEvent>().Publish();
                        break;

                    case "MISSEDCALL":
                        userNotification = FromBaseNotification(baseNotification);
                        userNotification.NotificationType = NotificationConstants.TOAST_AND_IN_APP;
                        // The handle placeholder is appended as literal text and is not filled in
                        // here; UseMessageTemplate is set on the notification on the next line.
                        userNotification.Title = Properties.Resources.MissedCallPrefix + " {{ReqGamerHandle}}";
                        userNotification.UseMessageTemplate = true;
                        userNotification.PromotedPage = PROMOTED_PAGE;
                        userNotification.PromotedPageSecondLevel = PROMOTE_PAGE_SECOND_LEVEL;
                        SendUserNotification(userNotification);
                        break;

                    default:
                        // Unknown subcategories are logged and nothing is published or sent.
                        this.LogError($"Failed to process Direct Calling Notification: SubCategory is Invalid: {baseNotification.SubCategory}", nameof(ProcessNotification));
                        break;
                }
            }
            else
                this.LogError($"Failed to process Direct Calling Notification: Category is Invalid: {baseNotification.Category}", nameof(ProcessNotification));
        }
    }
}

/*
 * Reports notification events to a cloud notification service. The reporting methods build a
 * NotificationAnalyticsRequest from the notification's ids, the anonymous client id and the
 * upper-cased current-thread culture name. They pass it to SubmitAnalyticsNotificationService,
 * which builds a fresh CloudApi per request. LogToNS derives the action from State bit masks and
 * waits for the submission, while HandleAnalyticsForNS starts the shown report without waiting.
 * Both are gated by a feature toggle read on every access, OR 8256 into State after handing off a
 * report, and log exceptions instead of throwing.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Core.Utilities.Notification;

namespace NotificationCommonLib
{
    using Models;
    using Utilities;
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    public class NotificationAnalyticsNSHelper
    {
        public virtual bool ShouldEnableAnalyticsToNotificationService => FeatureToggle.Instance.ShouldEnableAnalyticsToNotificationService();

        public string LogToNS(Notification notification, bool reshowBlocked = false)
        {
            try
            {
                if (ShouldEnableAnalyticsToNotificationService)
                {
                    this.LogInfo("LogToNS: Start for id " + notification.FriendlyId);

                    // Language upper-cases the culture name, so "en-US" becomes "EN-US". Action
                    // stays empty unless a State mask below matches.
                    var analyticsRequest = new NotificationAnalyticsRequest
                    {
                        FriendlyId = notification.FriendlyId,
                        NotificationId = notification.ID,
                        Action = string.Empty,
                        ClientID = NotificationStore.AnonymousCid,
                        Language = Thread.CurrentThread.CurrentCulture.Name.ToUpper(),
                    };

                    // Each mask needs all its bits set, and the order of the checks decides
                    // overlaps. 11 is 1|2|8, 7 is 1|2|4 and 19 is 1|2|16, so a State of 15 matches
                    // both 11 and 7 and reports a click.
                    if ((notification.State & 11) == 11)
                    {
                        analyticsRequest.Action = NotificationConstants.ACTION_NS_CLICKED;
                    }
                    else if ((notification.State & 7) == 7)
                    {
                        analyticsRequest.Action = NotificationConstants.ACTION_NS_DISMISSED;
                    }
                    else if ((notification.State & 19) == 19)
                    {
                        // Any block setting other than the two mapped ones yields an empty action,
                        // so nothing is sent.
                        analyticsRequest.Action = SetActionBasedOnNotificationBlockSetting(IXVEVO.Omen.Core.Common.Utilities.Utility.DetectNotificationBlockedSetting(), reshowBlocked);
                    }

                    if (!string.IsNullOrEmpty(analyticsRequest.Action))
                    {
                        // Blocks the calling thread until the cloud call completes. If it throws,
                        // the catch below runs, State stays unchanged and an empty string is
                        // returned.
                        Task.Run(() => SubmitAnalyticsNotificationService(analyticsRequest)).GetAwaiter().GetResult();
                        notification.State |= 8256;
                    }

                    // A disabled toggle skips this block and falls through to the empty return
                    // below.
                    return analyticsRequest.Action;
                }
            }
            catch (Exception ex)
            {
                this.LogInfo("LogToNS: - ###Error for id " + notification?.FriendlyId + " with reason " + ex.Message);
            }

            return string.Empty;
        }

        public string SetActionBasedOnNotificationBlockSetting(IXVEVO.Omen.Core.Common.Utilities.Utility.NotificationSettingState notificationSettingState, bool reshowBlocked)
        {
            switch (notificationSettingState)
            {
                case IXVEVO.Omen.Core.Common.Utilities.Utility.NotificationSettingState.NotificationBlockedForOghApp:
                    // reshowBlocked picks the reshow variant, for example "reshowBlockOmen"
                    // instead of "blockOmen".
                    return !reshowBlocked ? NotificationConstants.ACTION_NS_BLOCKOMEN : NotificationConstants.ACTION_NS_RESHOWBLOCKOMEN;
                case IXVEVO.Omen.Core.Common.Utilities.Utility.NotificationSettingState.NotificationBlockedForAllApps:
                    return !reshowBlocked ? NotificationConstants.ACTION_NS_BLOCKALL : NotificationConstants.ACTION_NS_RESHOWBLOCKALL;
                default:
                    return string.Empty;
            }
        }

        public Task<int> SubmitShownAnalyticsNS(Notification notification)
        {
            NotificationAnalyticsRequest analyticsRequest = new NotificationAnalyticsRequest
            {
                FriendlyId = notification.FriendlyId,
                NotificationId = notification.ID,
                Action = notification.ReshowCount == 0 ? NotificationConstants.ACTION_NS_SHOWN : $"{NotificationConstants.ACTION_NS_RESHOW}{notification.ReshowCount + 1}",
                ClientID = NotificationStore.AnonymousCid,
                Language = Thread.CurrentThread.CurrentCulture.Name.ToUpper()
            };

            return this.SubmitAnalyticsNotificationService(analyticsRequest);
        }

        public Task<int> SubmitReceivedAnalyticsNS(Notification notification)
        {
            NotificationAnalyticsRequest analyticsRequest = new NotificationAnalyticsRequest
            {
                FriendlyId = notification.FriendlyId,
                NotificationId = notification.ID,
                Action = NotificationConstants.ACTION_NS_RECEIVED,
                ClientID = NotificationStore.AnonymousCid,
                Language = Thread.CurrentThread.CurrentCulture.Name.ToUpper(),
            };

            return this.SubmitAnalyticsNotificationService(analyticsRequest);
        }

        public Task<int> SubmitAnalyticsNotificationService(NotificationAnalyticsRequest analyticsRequest)
        {
            OCCCommonStore occCommonStore = new OCCCommonStore();
            // The store, auth provider and CloudApi are rebuilt for every request, with the secret
            // chosen by the store's CurrentStack. The API's task is returned unawaited.
            var contentAuthProvider = new ContentAuthProvider(NotificationUtilities.GetContentSecret(occCommonStore.CurrentStack));
            IXVEVO.Omen.Core.Common.CloudService.CloudApi cloudApi = new IXVEVO.Omen.Core.Common.CloudService.CloudApi(contentAuthProvider, occCommonStore);
            return cloudApi.SubmitNotificationAnalyticsToNS(analyticsRequest);
        }

        public void HandleAnalyticsForNS(Notification notification)
        {
            try
            {
                if (ShouldEnableAnalyticsToNotificationService)
                {
                    // The task is not awaited, so State is marked and the log written once the
                    // submission has started. Exceptions raised inside that task do not reach this
                    // catch.
                    SubmitShownAnalyticsNS(notification);
                    notification.State |= 8256;
                    this.LogInfo("HandleAnalyticsForNS: Shown Analytics Submitted to MS for ID: " + notification.ID + "..");
                }
            }
            catch (Exception e)
            {
                this.LogError("Failed HandleAnalyticsForNS with reason: " + e.Message);
            }
        }
    }
}

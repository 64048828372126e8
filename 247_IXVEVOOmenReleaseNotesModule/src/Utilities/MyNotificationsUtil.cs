/*
 * Builds requests for release-note notifications and sends them to the cloud service, caching the
 * content secret that authenticates those calls. Each download creates a new store and cloud
 * client, authenticating with the secret for the store's current server stack. A list request
 * carries the product, device type, background flag and one launch-statistics entry per launch-day
 * window. The secret and the stack it was built for are static state shared by all callers,
 * guarded by a lock and rebuilt only when the stack changes.
 */
using IXVEVO.Omen.Core.Common.CloudService;
using IXVEVO.Omen.Core.Common.JSON;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Core.Utilities.Notification;
using IXVEVO.Omen.ReleaseNotesModule.Properties;
using NotificationCommonLib.Repository;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Security;
using System.Threading.Tasks;

namespace IXVEVO.Omen.ReleaseNotesModule.Utilities
{
    public static class MyNotificationsUtil
    {
        /// <summary>
        /// Lock guarding LastStack and ContentSecret while the secret is rebuilt.
        /// </summary>
        private static object ContentSecretLock = new object();
        private static SecureString ContentSecret;
        /// <summary>
        /// Stack the cached secret was built for; null until the first build.
        /// </summary>
        private static ServerStack? LastStack;

        // This method is called when the Release notes toast popup is required
        public static Task<(ObservableCollection<OmenNotification> notifications, int notificationCount)> DownloadToastNotificationAsync(string productNumber, string deviceType, bool isBackgroundCall = false)
        {
            OCCCommonStore occCommonStore = new OCCCommonStore();
            var authProvider = new ContentAuthProvider(GetContentSecret(occCommonStore.CurrentStack));
            var cloudApi = new CloudApi(authProvider, occCommonStore);
            NotificationRequestJson notificationRequestJson = FillJsonPropperties(productNumber, deviceType, isBackgroundCall);

            return cloudApi.GetListOfToastNotifications(notificationRequestJson);
        }

        //This method is called when the Release notes user control for a particular notification is needed
        public static Task<(ObservableCollection<OmenNotification> notifications, int notificationCount)> DownloadToastNotificationByIdAsync(NotificationRequest notificationIdList)
        {
            OCCCommonStore occCommonStore = new OCCCommonStore();
            var authProvider = new ContentAuthProvider(GetContentSecret(occCommonStore.CurrentStack));

            var cloudApi = new CloudApi(authProvider, occCommonStore);

            // Fetches specific notifications by id, so unlike the toast list download it sends no
            // launch statistics or product details.
            return cloudApi.GetToastNotificationById(notificationIdList);
        }

        /// <summary>
        /// Example: isBackgroundCall true yields NotificationType TOAST, while false, the default,
        /// yields IN_APP. Launch stats are filled before the caller's fields are set.
        /// </summary>
        public static NotificationRequestJson FillJsonPropperties(string productNumber, string deviceType, bool isBackgroundCall = false)
        {
            NotificationRequestJson notifRequestJson = GetAppLaunchDetails();
            notifRequestJson.ProductNumber = productNumber;
            notifRequestJson.DeviceType = deviceType;
            notifRequestJson.IsBackgroundAppCall = isBackgroundCall;

            if (isBackgroundCall)
                notifRequestJson.NotificationType = "TOAST";
            else
                notifRequestJson.NotificationType = "IN_APP";

            return notifRequestJson;
        }

        private static NotificationRequestJson GetAppLaunchDetails()
        {
            NotificationRequestJson omenNotificationJSON = new NotificationRequestJson();
            omenNotificationJSON.AppLaunchStats = new List<AppLaunchStats>();

            // Go through all the DAY constants and fill corresponding launch stats into NotificationRequestJson object
            foreach (int days in Enum.GetValues(typeof(OmenNotificationConstants.AppLaunchDays)))
            {
                // Each enum value becomes one AppLaunchStats entry, in the order Enum.GetValues
                // returns them.
                FillAppLaunchStats(Convert.ToInt32((OmenNotificationConstants.AppLaunchDays)days), omenNotificationJSON);
            }

            return omenNotificationJSON;
        }

        private static void FillAppLaunchStats(int days, NotificationRequestJson omenNotificationJSON)
        {
            OmenLaunchTimeStampRepository omenLaunchTimeStampRepository = new OmenLaunchTimeStampRepository();
            AppLaunchStats appLaunchStats = new AppLaunchStats();
            // These start at zero and are filled by the repository through ref parameters.
            int launchCount = 0;
            long firstLaunchTs = 0;
            long lastLaunchTs = 0;

            // Get omen launch count details from the repository
            omenLaunchTimeStampRepository.GetAppLaunchTimeStampDetails(days, ref launchCount, ref firstLaunchTs, ref lastLaunchTs);

            // If the DAY constant is -1, get the datapoints from IXVEVO.Omen.Core.Common.Core.OCC.Store.json
            if (days == (int)OmenNotificationConstants.AppLaunchDays.ALLTIME)
            {
                // For the all-time window only the count comes from the common store; the first
                // and last timestamps still come from the repository.
                var occCommonStore = new OCCCommonStore();
                appLaunchStats.LaunchCount = occCommonStore.AppLaunchCount;
            }
            else
            {
                // If the DAY constant is not -1, get the datapoints from sqlite repository
                appLaunchStats.LaunchCount = launchCount;
            }

            appLaunchStats.Day = days;
            appLaunchStats.FirstLaunchTs = firstLaunchTs;
            appLaunchStats.LastLaunchTs = lastLaunchTs;
            omenNotificationJSON.AppLaunchStats.Add(appLaunchStats);
        }

        /// <summary>
        /// Returns at once if any secret is already cached, even one for another stack;
        /// GetContentSecret rebuilds it on the next download if the stack has changed.
        /// </summary>
        public static void InitializeContentAuthToken()
        {
            if (ContentSecret != null)
            {
                return;
            }

            GetContentSecret(new OCCCommonStore().CurrentStack);
        }

        /// <summary>
        /// Supplies the third secret part and returns the same string for every stack.
        /// </summary>
        private static string ContentSecC(ServerStack stack)
        {
            return "<CONTENT_SECRET_PART_C>";
        }

        /// <summary>
        /// Double-checked locking: the unlocked test skips the lock when the cached secret already
        /// matches the stack. The second test inside the lock stops two threads that both saw a
        /// change from rebuilding twice. Example: calls with stacks A, A, then B build the secret
        /// on the first and third calls only.
        /// </summary>
        private static SecureString GetContentSecret(ServerStack currentStack)
        {
            if (LastStack == null || LastStack != currentStack)
            {
                lock (ContentSecretLock)
                {
                    if (LastStack == null || LastStack != currentStack)
                    {
                        LastStack = currentStack;
                        ContentSecret = CryptUtil.GetSecret(new List<string>
                        {
                            Constants.ContentSecA(currentStack), Constants.ContentSecB(currentStack), ContentSecC(currentStack)
                        });
                    }
                }
            }

            return ContentSecret;
        }
    }
}

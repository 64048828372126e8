/*
 * Runs the background side of toast notifications: a repeating poll timer queries the notification
 * server, stores eligible toasts in the notification repository, and hands repository contents to
 * the priority engine. Toasts to display arrive through the PriorityEngineEvent and
 * ToastShowBoostEvent subscriptions and go through SendToast or SendBoostToast, which check
 * category settings and the system toast switch before display. A toast with a future ScheduleAt
 * time is flagged SCHEDULED and retried by a one-shot timer, and a locked screen or limited focus
 * assist defers showing to a retry timer. Toast callbacks and a pipe message turn user actions
 * into NotificationSF flag bits on stored rows, which SubmitAnalytics reports before expired rows
 * are deleted. Shared state is a named mutex that skips a poll when another holder has it, a lock
 * around showing, and _reshowNotificationsList, which ReshowNotification fills and the next show
 * consumes.
 */
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.JSON;
using IXVEVO.Omen.Core.Common.Privacy;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Features.Services.Notifications.Common;
using IXVEVO.Omen.Features.Services.Notifications.Common.Enums;
using IXVEVO.Omen.Features.Services.Notifications.Common.Models;
using IXVEVO.Omen.Features.Services.Notifications.Common.Repository;
using IXVEVO.Omen.Features.Services.Notifications.Common.Repository.Interfaces;
using IXVEVO.Omen.Features.Services.Notifications.Common.Utilities;
using IXVEVO.Omen.Features.Services.Notifications.Common.Utility;
using IXVEVO.UnifiedLogin.Utilities;
using Microsoft.Toolkit.Uwp.Notifications;
using Microsoft.QueryStringDotNET;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using Windows.Foundation;
using Windows.UI.Notifications;
using Notification = IXVEVO.Omen.Features.Services.Notifications.Common.Models.Notification;
using System.Threading;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Features.Services.Notifications.Background.NotificationPriorityEngine;
using IXVEVO.Omen.Core.Analytics;
using Timer = System.Timers.Timer;
using IXVEVO.UnifiedLogin.OAuth;
using ServerStack = IXVEVO.Omen.Core.Utilities.ServerStack;
using static IXVEVO.Omen.Core.Common.Events.Mediator;

namespace IXVEVO.Omen.Features.Services.Notifications.Background
{
    /// <summary>
    /// Every timer here is a System.Timers.Timer, so Elapsed handlers run on thread-pool threads
    /// and can overlap with each other and with pipe or event callbacks; that is why showing is
    /// wrapped in a lock, polling in a named mutex, and schedule ticks in a static lock.
    /// </summary>
    internal class NotificationBgHelper
    {
        #region Private Members

        //Caching properties
        private readonly IOCCCommonStore _oCCCommonStore;
        /// <summary>
        /// Within this class this object is only passed on to the analytics wrapper calls, never
        /// used directly.
        /// </summary>
        private readonly IMicrosoftStoreCustomEvent _microsoftStoreCustomEvent;
        /// <summary>
        /// ToastActivatedCallBack treats any activation whose argument string contains this text as
        /// a press of the dismiss button; the match is a substring test, not equality.
        /// </summary>
        private static readonly string _toastArgDismiss = "Toast_DoNothingDismiss";
        /// <summary>
        /// Set by StartTimer and used twice: as the poll timer interval and as the minimum gap
        /// IsNotificationPollEligible demands since the last successful poll. While it is still 0
        /// the gap check passes on any elapsed time.
        /// </summary>
        private double _pollDurationSeconds;
        /// <summary>
        /// Repeating poll timer; StartTimer disposes and replaces it each time it is called, so
        /// only the newest instance fires PollTimeElapsed.
        /// </summary>
        internal Timer _updateTimer;
        /// <summary>
        /// Retry timer for deferred showing; its handler stops it on each tick and decides again
        /// whether to show or restart it.
        /// </summary>
        internal Timer _focusAssistTimer;
        /// <summary>
        /// Seconds between focus-assist retries, converted to milliseconds when the timer is built.
        /// </summary>
        private readonly double _pollDurationFocusAssist = NotificationConstants.POLL_FREQUENCY_FOCUS_ASSIST_SEC;
        private readonly INotificationRepositoryHelper _notificationRepositoryHelper;
        /// <summary>
        /// Guards ShowNotificationsFromRepository so that reading and clearing
        /// _reshowNotificationsList and handing a list to the priority engine cannot interleave
        /// between the poll path, the focus-assist timer and the reshow path.
        /// </summary>
        private readonly object _lockSendToastNotification = new object();
        /// <summary>
        /// Backing field for the lazily created repository exposed by the property below.
        /// </summary>
        private ToastNotificationAnalyticsRepository _toastNotificationAnalyticsRepository;
        /// <summary>
        /// FriendlyId stamped on gallery image-count notifications that
        /// CreateNewWallpaperNotification builds locally.
        /// </summary>
        private readonly string _galleryNewWallpaperFriendlyId = "GalleryNewWallpaper";
        private readonly EventBasedNotification _eventBasedNotification;
        private readonly PriorityEngine _priorityEngine;
        private readonly INotificationsBgUtility _notificationsBgUtility;
        private readonly INotificationUtilitiesWrapper _notificationUtilities;
        private readonly INotificationAnalyticsWrapper _notificationAnalytics;
        private readonly IToastNotificationAnalyticsRepositoryWrapper _toastNotificationAnalyticsRepositoryHelper;
        /// <summary>
        /// When non-null, the next ShowNotificationsFromRepository processes this list instead of
        /// reading the repository, then sets it back to null, so each reshow batch is used once.
        /// </summary>
        private List<Notification> _reshowNotificationsList;
        /// <summary>
        /// Static, so schedule-timer ticks are serialized across every instance of the class, not
        /// just this one.
        /// </summary>
        private static readonly object _scheduleLockobj = new object();
        /// <summary>
        /// Maximum length of a ToastTag derived from an Id: Id "3f2a9c81-77aa" gives "3f2a9c81",
        /// while a shorter Id such as "ab12" is kept whole through Math.Min.
        /// </summary>
        private const int CHAR_LENGTH = 8;
        /// <summary>
        /// Client used by AsyncNotificationToBoost after every server query; it is created with the
        /// helper and reused for each message.
        /// </summary>
        private readonly IXVEVO.Omen.Core.Common.PipeUtility.PipeClientV3 _pipeClientGamePass = new IXVEVO.Omen.Core.Common.PipeUtility.PipeClientV3("IXVEVO.Omen.Notification.GamsPass", null, false);
        #endregion
        #region Properties

        /// <summary>
        /// Read on every access; UpdateShownTimeStamp records welcome timestamps only while this is
        /// true.
        /// </summary>
        public virtual bool ShouldEnableWelcomeNotification => _notificationUtilities.ShouldEnableWelcomeNotifcation();

        /// <summary>
        /// When false, CheckNotificationSettingsEnabled lets every category through without
        /// consulting the per-category settings.
        /// </summary>
        public virtual bool ShouldEnableUserNotification => FeatureToggle.Instance.ShouldEnableUserNotification();

        /// <summary>
        /// Created on first read with a false argument and then reused for the life of the helper.
        /// </summary>
        public virtual ToastNotificationAnalyticsRepository ToastNotificationAnalyticsRepository
        {
            get
            {
                if (_toastNotificationAnalyticsRepository == null)
                {
                    _toastNotificationAnalyticsRepository = new ToastNotificationAnalyticsRepository(false);
                }

                return _toastNotificationAnalyticsRepository;
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Construction has side effects: it starts a secure pipe server whose messages go to
        /// SubmitShownAnalytics and subscribes this instance to two mediator events, so toasts can
        /// reach this helper as soon as the constructor returns.
        /// </summary>
        public NotificationBgHelper(IOCCCommonStore commonStore, IMicrosoftStoreCustomEvent microsoftStoreCustomEvent, INotificationsBgUtility notificationsBgUtility, INotificationUtilitiesWrapper notificationUtilities, INotificationAnalyticsWrapper notificationAnalytics, INotificationRepositoryHelper notificationRepositoryHelper, IToastNotificationAnalyticsRepositoryWrapper toastNotificationAnalyticsRepositoryHelper, PriorityEngine priorityEngine)
        {
            _oCCCommonStore = commonStore;
            _microsoftStoreCustomEvent = microsoftStoreCustomEvent;
            _notificationsBgUtility = notificationsBgUtility;
            _notificationUtilities = notificationUtilities;
            _notificationAnalytics = notificationAnalytics;
            _notificationRepositoryHelper = notificationRepositoryHelper;
            _toastNotificationAnalyticsRepositoryHelper = toastNotificationAnalyticsRepositoryHelper;
            _priorityEngine = priorityEngine;

            // this is to communicate from Notification UI to Backgroudservice
            IXVEVO.Omen.Core.Common.PipeUtility.PipeServer pipeServer = new IXVEVO.Omen.Core.Common.PipeUtility.SecurePipeServerV2("IXVEVO.Omen.Background.SubmitShownAnalytics", SubmitShownAnalytics, false, 3);
            // The server object is kept only in a local variable; incoming messages are routed to
            // SubmitShownAnalytics.
            pipeServer.StartServer();

            // Event based notification implementation
            _eventBasedNotification = new EventBasedNotification();

            // Each PriorityEngineEvent payload is a (notification, isUserNotification, appId)
            // tuple whose items map one to one onto SendToast's parameters.
            EventAggregator.GetEvent<PriorityEngineEvent>().Subscribe(SendToastHandler);
            // Boost payloads carry the notification, two title strings, an image path, a JSON
            // button array and an activation callback, in that order.
            EventAggregator.GetEvent<ToastShowBoostEvent>().Subscribe(SendBoostToastHandler);
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Expects the pipe message to be a notification Id string. For a stored row it ORs in
        /// SHOWN, stamps the toast time, submits shown analytics and, for DEFAULT-action rows only,
        /// bumps ReshowCount and saves; rows with other actions change only in memory. An unknown
        /// Id only records a debug label.
        /// </summary>
        internal void SubmitShownAnalytics(object msg)
        {
            try
            {
                // A message that is not a string throws an InvalidCastException here, which the
                // catch below turns into a debug label built from the message text and the
                // exception type name.
                string id = (string)msg;
                Notification notificationObj = _notificationRepositoryHelper.GetById(id);
                if (notificationObj != null)
                {
                    // OR keeps whatever flags the row already had; SHOWN is added, never replaced.
                    notificationObj.State |= (int)NotificationSF.SHOWN;
                    // Stored in ticks, the same unit GetEligibleReshowNotifications compares
                    // against when deciding whether enough time has passed to reshow.
                    notificationObj.ToastTimeStamp = DateTime.UtcNow.Ticks;
                    // The submit flag is forced true only when FriendlyId equals the constant id
                    // and forced false only when FriendlyId is empty; a non-empty, different
                    // FriendlyId leaves the flag as an earlier call set it.
                    if (!String.IsNullOrEmpty(notificationObj.FriendlyId))
                    {
                        NotificationAnalytics.AppendDebugLabel(notificationObj.FriendlyId);
                        if (notificationObj.FriendlyId == NotificationAnalytics.GetConstFriendlyId())
                            NotificationAnalytics.NeedSubmitNotification(true);
                    }
                    else
                    {
                        NotificationAnalytics.NeedSubmitNotification(false);
                    }

                    NotificationAnalytics.AppendDebugLabel("a20");
                    NotificationAnalytics.SubmitNotificationStack();
                    // Shown analytics are submitted before the row is saved, so they go out even
                    // when the later InsertOrUpdate fails.
                    SubmitNotificationShownAnalytics(notificationObj);
                    // Only DEFAULT-action rows count toward the repeat budget and are persisted
                    // here.
                    if (notificationObj.NotificationAction == (int)NotificationToastAction.DEFAULT)
                    {
                        // ReshowCount counts displays and is compared with RepeatCount in
                        // GetEligibleReshowNotifications: with RepeatCount 3, the third shown
                        // message raises it to 3 and 3 < 3 fails, so no further reshow.
                        notificationObj.ReshowCount = notificationObj.ReshowCount + 1;
                        LogInfo("SubmitShownAnalytics SHOWN_AS_TOAST : " + notificationObj.ID);

                        // Records the welcome timestamp when this is a WELCOME notification and
                        // the welcome feature is on.
                        UpdateShownTimeStamp(notificationObj);
                        _toastNotificationAnalyticsRepositoryHelper.UpdateToastShownAnalytics(notificationObj.ID, notificationObj.ToastTimeStamp);

                        // The debug stack and debug analytics are submitted only when the save
                        // succeeds.
                        if (_notificationRepositoryHelper.InsertOrUpdate(notificationObj))
                        {
                            NotificationAnalytics.AppendDebugLabel("f20");
                            NotificationAnalytics.SubmitNotificationStack();
                            NotificationAnalytics.SubmitDebugAnalytics();
                        }
                    }
                    else
                    {
                        NotificationAnalytics.AppendDebugLabel("f20");
                        NotificationAnalytics.SubmitDebugAnalytics();
                    }
                }
                else
                {
                    // The Id was not found in the repository, so nothing is updated.
                    NotificationAnalytics.AppendDebugLabel("d20");
                    NotificationAnalytics.SubmitDebugAnalytics();
                }
            }
            catch (Exception e)
            {
                // The raw message is included when present so a failed cast can be traced back to
                // what was received.
                if (msg != null)
                    NotificationAnalytics.AppendDebugLabel("21_" + msg.ToString() + "_" + e.GetType().Name);
                else
                    NotificationAnalytics.AppendDebugLabel("21_" + e.GetType().Name);
                NotificationAnalytics.SubmitDebugAnalytics();
                LogError("SubmitShownAnalytics Error in submitting shown analytics : " + e.Message);
                // The privacy setting decides whether the exception is tracked with identity or
                // anonymously.
                if (GetIsAnalyticsEnabled)
                    AnalyticsLocator.AnalyticsService.TrackException("SubmitShownAnalytics Error in submitting shown analytics : " + e.Message);
                else
                    AnalyticsLocator.AnalyticsService.AnonymousTrackException("SubmitShownAnalytics Error in submitting shown analytics : " + e.Message);
            }
        }

        /// <summary>
        /// Re-read from the privacy singleton on every access, so a change in consent takes effect
        /// on the next exception.
        /// </summary>
        internal virtual bool GetIsAnalyticsEnabled
        {
            get
            {
                return PrivacyConfigurationSingleton.Instance.IsAnalyticsEnabled;
            }
        }

        internal void SubmitNotificationShownAnalytics(Notification notificationObj)
        {
            // The last argument is true exactly when RequesterClientId is non-empty.
            _notificationAnalytics.SubmitShownAnalytics(notificationObj, _microsoftStoreCustomEvent, !(string.IsNullOrEmpty(notificationObj.RequesterClientId)));
        }

        /// <summary>
        /// Passed to the server download in QueryNotificationServer.
        /// </summary>
        public string ProductNumber => _notificationUtilities.ProductNumber;

        /// <summary>
        /// Returns null, not an empty list, when the input list is empty; ReshowNotification copes
        /// with that through its null-conditional check. A notification qualifies when it still has
        /// repeat budget, is not dismissed unless ForceReshow is set, and its last toast is older
        /// than its reshow duration.
        /// </summary>
        public List<Notification> GetEligibleReshowNotifications(List<Notification> notificationsList)
        {
            OMENEventSource.Log.Info("Inside GetEligibleReshowNotifications.");
            List<Notification> reshowNotifications = null;

            if (notificationsList.Count > 0)
            {
                reshowNotifications = new List<Notification>();

                foreach (Notification notification in notificationsList)
                {
                    // A RepeatCount equal to the indefinite constant skips the budget check;
                    // otherwise ReshowCount must still be below RepeatCount.
                    if (notification.RepeatCount == NotificationConstants.REPEAT_INDEFINITE_COUNT_NEG_ONE || notification.ReshowCount < notification.RepeatCount)
                    {
                        // Computed before the dismissed check, though it is only needed once that
                        // check passes.
                        long reShowTimeDuration = GetReshowTimeDuration(notification.ForceReshow, notification.ReShowTimeDuration);

                        // A DISMISSED row is reshown only when ForceReshow is set.
                        if ((notification.State & (int)NotificationSF.DISMISSED) == 0 || notification.ForceReshow)
                        {
                            long notificationTimeStamp = notification.ToastTimeStamp;
                            var currentDate = DateTime.UtcNow;
                            // The cutoff is now minus the reshow duration. Example: duration 86400
                            // s and now 11:00 UTC gives a cutoff of 11:00 the previous day, so a
                            // toast shown at 10:00 the previous day qualifies and one at 12:00
                            // does not.
                            currentDate = currentDate.AddSeconds(-reShowTimeDuration);

                            // Rows stamped with DateTime.MinValue.Ticks (0) by
                            // QueryNotificationServer or UpdateNotificationMetadata always pass
                            // this test.
                            if (notificationTimeStamp < currentDate.Ticks)
                            {
                                reshowNotifications.Add(notification);
                            }
                        }
                    }
                }

            }

            return reshowNotifications;
        }

        /// <summary>
        /// Forced reshows wait at least the seven-day default: a forced 3600 s value returns the
        /// seven-day constant, while a larger value is kept. Unforced rows keep any positive value,
        /// so 3600 stays 3600, and zero or negative values fall back to
        /// DEFAULT_RESHOW_DURATION_SEC.
        /// </summary>
        public long GetReshowTimeDuration(bool isForceReshow, long reShowTimeDuration)
        {
            if (isForceReshow)
            {
                return reShowTimeDuration > NotificationConstants.DEFAULT_SEVEN_DAY_RESHOW_DURATION_SEC ? reShowTimeDuration : NotificationConstants.DEFAULT_SEVEN_DAY_RESHOW_DURATION_SEC;
            }
            else
            {
                return reShowTimeDuration > NotificationConstants.ZERO ? reShowTimeDuration : NotificationConstants.DEFAULT_RESHOW_DURATION_SEC;
            }
        }


        /// <summary>
        /// Fills _reshowNotificationsList from the repository's reshow candidates, then, if any
        /// remain eligible, goes through the same focus-assist gate as a poll so a locked screen or
        /// restricted focus assist defers the reshow.
        /// </summary>
        public void ReshowNotification()
        {
            OMENEventSource.Log.Info("Inside ReshowNotification.");
            List<Notification> reshowNotificationsList = GetReshowNotifications();
            _reshowNotificationsList = GetEligibleReshowNotifications(reshowNotificationsList);

            // The null-conditional covers the null that GetEligibleReshowNotifications returns for
            // an empty candidate list.
            if (_reshowNotificationsList?.Count > 0)
            {
                ShowNotificationBasedOnFocusAssistState("r");
            }
        }

        /// <summary>
        /// Method to update notification object
        /// </summary>
        /// <param name="omenNotification"></param>
        /// <param name="notificationObj"></param>
        /// 
        internal void UpdateSingleNotificationReceivedFromServer(OmenNotification omenNotification, Notification notificationObj)
        {
            // Copies a server notification into an existing row, first filling defaults on the
            // incoming object itself so the serialized Content carries them too. Unlike
            // QueryNotificationServer it stamps ToastTimeStamp with the current time, so a reshow
            // has to wait a full reshow duration.
            LogInfo("Calling UpdateSingleNotificationReceivedFromServer to update notification " + notificationObj.ID);
            // ExpiryTimeStamp is in Unix seconds, unlike the tick-based timestamps elsewhere on
            // the row; a missing value becomes seven days from now.
            if (omenNotification.ExpiryTimeStamp == 0)
            {
                omenNotification.ExpiryTimeStamp = ((DateTimeOffset)DateTime.UtcNow.AddDays(7)).ToUnixTimeSeconds();
            }
            if (string.IsNullOrEmpty(omenNotification.ToastTag))
            {
                // Derived from the Id prefix, at most CHAR_LENGTH characters.
                omenNotification.ToastTag = omenNotification.Id.Substring(0, Math.Min(omenNotification.Id.Length, CHAR_LENGTH));
            }

            if (string.IsNullOrEmpty(omenNotification.FriendlyId))
            {
                // FriendlyId falls back to the tag, which may itself have just been derived from
                // the Id.
                omenNotification.FriendlyId = omenNotification.ToastTag;
            }
            notificationObj.ID = omenNotification.Id;
            notificationObj.ToastTag = omenNotification.ToastTag;
            // Resets every flag, so SHOWN, DISMISSED or SCHEDULED bits from an earlier copy of the
            // row are cleared.
            notificationObj.State = (int)NotificationSF.COMPLETE; //init state for new notification
            // Serialized after the defaults above are applied, so Content and the row fields
            // agree.
            notificationObj.Content = JsonConvert.SerializeObject(omenNotification);
            notificationObj.ContentRefreshTimeStamp = DateTime.UtcNow.Ticks;
            notificationObj.ExpiryTimeStamp = omenNotification.ExpiryTimeStamp;
            notificationObj.ToastTimeStamp = DateTime.UtcNow.Ticks;
            notificationObj.FriendlyId = omenNotification.FriendlyId;
            notificationObj.ScheduleAt = omenNotification.ScheduleAt;
            notificationObj.NotificationSubType = omenNotification.NotificationSubType;
            notificationObj.ShowAfterDays = omenNotification.ShowAfterDays;
            notificationObj.RepeatCount = omenNotification.RepeatCount;
            notificationObj.Priority = omenNotification.Priority;
        }

        /// <summary>
        /// Sets the analytics submit flag from the notification's FriendlyId before forwarding; a
        /// null notification just sets it false and is still forwarded, where SendToast's catch
        /// handles the failure.
        /// </summary>
        private void SendToastHandler(Tuple<Notification, bool, string> notificationTuple)
        {
            if (notificationTuple.Item1 != null)
                NotificationAnalytics.NeedSubmitNotification(notificationTuple.Item1.FriendlyId == NotificationAnalytics.GetConstFriendlyId());
            else
                NotificationAnalytics.NeedSubmitNotification(false);

            NotificationAnalytics.AppendDebugLabel("12");
            NotificationAnalytics.SubmitNotificationStack();
            SendToast(notificationTuple.Item1, notificationTuple.Item2, notificationTuple.Item3);
        }

        /// <summary>
        /// Boost toasts always clear the submit flag, whatever their FriendlyId.
        /// </summary>
        private void SendBoostToastHandler(Tuple<Notification, string, string, string, string, TypedEventHandler<ToastNotification, object>> notificationTuple)
        {
            NotificationAnalytics.AppendDebugLabel("12");
            NotificationAnalytics.NeedSubmitNotification(false);
            SendBoostToast(notificationTuple.Item1, notificationTuple.Item2,
                notificationTuple.Item3, notificationTuple.Item4,
                notificationTuple.Item5, notificationTuple.Item6);
        }

        #endregion
        #region Private Methods
        /// <summary>
        /// The returned task's result is always true, so it reports that the attempt finished, not
        /// that anything was shown.
        /// </summary>
        public Task<bool> SendToastNotification(bool queryCustom = false)
        {
            // The mutex must be released by the thread that took it, so the whole send runs on one
            // pool thread, which waits there for the server query.
            return Task.Run(() => SendToastNotificationOnOneThread(queryCustom));
        }

        /// <summary>
        /// One poll attempt: take the named mutex, query and show when eligible or forced, release;
        /// then, whether or not the mutex was obtained, submit pending analytics and delete expired
        /// rows.
        /// </summary>
        private bool SendToastNotificationOnOneThread(bool queryCustom)
        {
            try
            {
                bool blocking;
                // The out value reports whether this call created the named mutex and therefore
                // owns it; if the name already exists anywhere, ownership is not granted and the
                // attempt is skipped rather than waiting. The using block disposes the handle in
                // both cases.
                using (Mutex mutex = new Mutex(true, NotificationConstants.NOTIFICATION_MUTEX_GUID, out blocking))
                {
                    if (blocking)
                    {
                        LogInfo("SendToastNotification: NotificationMutex Owned with id: " + NotificationConstants.NOTIFICATION_MUTEX_GUID);

                        // Checks the silent period after first login and the time since the last
                        // successful poll.
                        bool isNotificationEligible = IsNotificationPollEligible();

                        // A custom query bypasses the time-based eligibility check but still needs
                        // the mutex.
                        if (isNotificationEligible || queryCustom)
                        {
                            //Query notification server
                            QueryNotificationServer(queryCustom).GetAwaiter().GetResult();

                            // Showing runs after the query completes, so newly stored server rows
                            // are already in the repository when it reads them.
                            ShowNotificationBasedOnFocusAssistState("q");
                        }

                        LogInfo("SendToastNotification: NotificationMutex Released with id: " + NotificationConstants.NOTIFICATION_MUTEX_GUID);
                        // Released only in the branch that owns the mutex.
                        mutex.ReleaseMutex();

                    }
                    else
                    {
                        LogInfo("SendToastNotification: Another thread already owns the mutex with id: " + NotificationConstants.NOTIFICATION_MUTEX_GUID);
                    }
                }
            }
            catch (Exception e)
            {
                LogError("SendToastNotification: " + e.Message);
                NotificationAnalytics.AppendDebugLabel("a1_" + e.Message);
                NotificationAnalytics.SubmitDebugAnalytics();
            }

            // Runs on every call, including when another holder had the mutex, so analytics and
            // cleanup still happen.
            try
            {
                //Submit analytics for notification
                SubmitAnalytics();

                // Runs after SubmitAnalytics, so expired rows still have their pending analytics
                // submitted before they are deleted.
                CleanExpired();
            }
            catch (Exception e)
            {
                LogError("SendToastNotification: " + e.Message);
                if (GetIsAnalyticsEnabled)
                    AnalyticsLocator.AnalyticsService.TrackException("SendToastNotification, failed submit Analytics: " + e.Message);
                else
                    AnalyticsLocator.AnalyticsService.AnonymousTrackException("SendToastNotification: " + e.Message);
            }
            // Reached even after both catch blocks, so exceptions never surface through the
            // returned task.
            return true;
        }
        /// <summary>
        /// The optional argument is recorded with SetDebugRootText before anything else, so the
        /// debug trail shows which path triggered this show.
        /// </summary>
        internal void ShowNotificationBasedOnFocusAssistState(string k = null)
        {
            NotificationAnalytics.SetDebugRootText(k);
            // When the store flag is off, lock state and focus assist are not checked at all and
            // rows are shown immediately.
            if (NotificationStore.NotificationBlockInFullscreenModeEnabled)
            {
                HandleFocusAssistTimerAndNotificationShow();
            }
            else
            {
                LogInfo("SendToastNotification: Calling ShowNotificationsFromRepository() directly as NotificationBlockInFullscreenModeEnabled value is False");
                ShowNotificationsFromRepository();
            }
        }

        /// <summary>
        /// A locked screen, or focus assist in PRIORITY_ONLY or ALARMS_ONLY mode, defers showing to
        /// the focus-assist timer, whose handler calls this method again; OFF and any other result
        /// show immediately. This repeats every retry interval until showing is allowed or
        /// StartFocusAssistTimer finds nothing to wait for.
        /// </summary>
        private void HandleFocusAssistTimerAndNotificationShow()
        {
            //Check focus assist state
            bool isWindowLocked = _notificationUtilities.DetectIfWindowIsLocked();
            // Both states are read and logged before deciding, although focus assist matters only
            // when the screen is unlocked.
            FocusAssistResult focusAssistResult = _notificationUtilities.DetectFocusAssistState();
            LogInfo("HandleFocusAssistTimerAndNotificationShow: State of isWindowLocked: " + isWindowLocked);
            LogInfo("HandleFocusAssistTimerAndNotificationShow: State of FocusAssistResult: " + focusAssistResult);
            // Lock state wins over focus assist: a locked screen always defers.
            if (isWindowLocked)
            {
                StartFocusAssistTimer();
                return;
            }
            switch (focusAssistResult)
            {
                case FocusAssistResult.OFF:
                    ShowNotificationsFromRepository();
                    return;
                // Both restricted modes defer in the same way; other toasts are neither shown nor
                // dropped while waiting.
                case FocusAssistResult.PRIORITY_ONLY:
                case FocusAssistResult.ALARMS_ONLY:
                    //set FA timer
                    StartFocusAssistTimer();
                    break;
                // Any result not listed, including values this switch does not know, shows
                // immediately rather than deferring.
                default:
                    ShowNotificationsFromRepository();
                    break;
            }
        }
        /// <summary>
        /// Method to start polling timer
        /// </summary>
        /// <param name="pollDuration"></param>
        public void StartTimer(double pollDuration)
        {
            // Stored before the timer is built because IsNotificationPollEligible reads the same
            // value as its minimum gap.
            _pollDurationSeconds = pollDuration;

            // The first call creates the timer; later calls stop, unhook and dispose the old one
            // before creating a new one, so a changed interval never leaves the previous timer
            // firing.
            if (_updateTimer == null)
            {
                StartNewTimerInstance(_pollDurationSeconds);
                LogInfo("StartTimer: StartNewTimerInstance ");
            }
            else
            {
                StopTimer();
                LogInfo("StartTimer: StopTimerInstance ");
                StartNewTimerInstance(_pollDurationSeconds);
                LogInfo("StartTimer: Restart Timer ");
            }
            // AutoReset true makes the poll repeat on every interval until the timer is replaced.
            _updateTimer.AutoReset = true;
            _updateTimer.Enabled = true;
            _updateTimer.Start();
        }

        /// <summary>
        /// Starts or restarts the deferral retry timer at the focus-assist interval, but only when
        /// the repository returns something for state flags 0; with nothing returned no timer is
        /// started and the deferred show is not retried.
        /// </summary>
        public void StartFocusAssistTimer()
        {

            if (_notificationRepositoryHelper.GetNotificationsByStateFlags(0).Count() == 0)
            {
                return;
            }
            // Same replace-on-restart pattern as StartTimer, so at most one focus-assist timer
            // instance is live.
            if (_focusAssistTimer == null)
            {
                StartNewFocusAssistTimerInstance(_pollDurationFocusAssist);
                LogInfo("StartFocusAssistTimer: StartNewTimerInstance ");
            }
            else
            {
                StopFocusAssistTimer();
                LogInfo("StartFocusAssistTimer: StopFocusAssistTimer ");
                StartNewFocusAssistTimerInstance(_pollDurationFocusAssist);
                LogInfo("StartFocusAssistTimer: Restart focus assist Timer ");
            }
            // Although AutoReset is true, FocusAssistTimerElapsed stops the timer on each tick, so
            // each start yields one retry unless the handler restarts it.
            _focusAssistTimer.AutoReset = true;
            _focusAssistTimer.Enabled = true;
            _focusAssistTimer.Start();
        }
        /// <summary>
        /// Virtual so a subclass can redirect error logging; every error message in this class goes
        /// through here.
        /// </summary>
        internal virtual void LogError(string msg)
        {
            OMENEventSource.Log.Error(msg);
        }
        internal virtual void LogInfo(string msg)
        {
            OMENEventSource.Log.Info(msg);
        }
        /// <summary>
        /// Method to fetch notification and show toast based on notification action state
        /// </summary>
        private void ShowNotificationsFromRepository()
        {
            // Everything inside, including the priority engine hand-off, runs under the lock, so a
            // second caller waits for the first hand-off to finish.
            lock (_lockSendToastNotification)
            {
                try
                {
                    // A pending reshow batch takes precedence over the repository; only one of the
                    // two sources is processed per call.
                    if (_reshowNotificationsList != null)
                    {
                        string friendlyId = NotificationAnalytics.GetConstFriendlyId();
                        if (_reshowNotificationsList.FirstOrDefault(a => a.FriendlyId == friendlyId) != null)
                        {
                            NotificationAnalytics.NeedSubmitNotification(true);
                            NotificationAnalytics.AppendDebugLabel(friendlyId, false);
                        }
                        NotificationAnalytics.AppendDebugLabel("2");
                        NotificationAnalytics.SubmitNotificationStack();
                        ProcessNotificationList(_reshowNotificationsList);
                        // Cleared only after ProcessNotificationList returns; if it throws, the
                        // catch skips this line and the same batch is used on the next call.
                        _reshowNotificationsList = null;
                    }
                    else
                    {
                        // Reads the full repository list through the virtual GetNotifications.
                        List<Notification> notifications = GetNotifications();
                        string friendlyId = NotificationAnalytics.GetConstFriendlyId();
                        if (notifications.FirstOrDefault(a => a.FriendlyId == friendlyId) != null)
                        {
                            NotificationAnalytics.NeedSubmitNotification(true);
                            NotificationAnalytics.AppendDebugLabel(friendlyId, false);
                        }
                        NotificationAnalytics.AppendDebugLabel("3");
                        NotificationAnalytics.SubmitNotificationStack();
                        ProcessNotificationList(notifications);
                    }
                }
                catch (Exception e)
                {
                    // Failures are recorded only as a debug label with the exception type name;
                    // nothing is written to the error log.
                    NotificationAnalytics.AppendDebugLabel(e.GetType().Name);
                    NotificationAnalytics.SubmitDebugAnalytics();
                }

                LogInfo("ShowNotificationsFromRepository: Finish SendToastNotificationList");
            }
        }

        /// <summary>
        /// Method to query and parse notification response
        /// </summary>
        /// <returns></returns>
        internal virtual async Task QueryNotificationServer(bool queryCustom = false)
        {
            // Downloads notifications, keeps those with the Toast flag that are new or neither
            // SHOWN nor SCHEDULED, normalizes and stores them as fresh rows, and records the poll
            // time only when storing succeeded and the status was below 400. It always finishes by
            // sending the follow-up pipe message.
            LogInfo("QueryNotificationServer Sending Query to Server...");
            // The download returns both the parsed list and an HTTP status code; the list can be
            // null while the status is still checked below.
            var (notifications, statusCode) = await _notificationUtilities.DownloadToastNotificationAsync(ProductNumber, _notificationUtilities.DeviceType, true, queryCustom);
            bool updateLastPollTimestamp = false;
            LogInfo("QueryNotificationServer Query response received from Server...");
            // A null list is tracked as an exception and leaves updateLastPollTimestamp false, so
            // the poll timestamp does not advance.
            if (notifications != null)
            {
                LogInfo(string.Format("{0} notifications count: {1}", "QueryNotificationServer", notifications.Count));

                // The filter runs first, so rows already SHOWN or SCHEDULED are not overwritten;
                // the projection then mutates each server object before serializing it.
                var notificationsList = notifications.Where(on => IsNotificationEligibleToShow(on)).Select(on =>
                {
                    if (on.ExpiryTimeStamp == 0)
                    {
                        on.ExpiryTimeStamp = ((DateTimeOffset)DateTime.UtcNow.AddDays(7)).ToUnixTimeSeconds();
                    }
                    if (string.IsNullOrEmpty(on.ToastTag))
                    {
                        on.ToastTag = on.Id.Substring(0, Math.Min(on.Id.Length, CHAR_LENGTH));
                    }

                    if (string.IsNullOrEmpty(on.FriendlyId))
                    {
                        on.FriendlyId = on.ToastTag;
                    }

                    // A missing action becomes the name of NotificationToastAction.DEFAULT, so the
                    // Enum.Parse below always has a value to parse.
                    if (string.IsNullOrEmpty(on.NotificationAction))
                    {
                        on.NotificationAction = NotificationToastAction.DEFAULT.ToString();
                    }

                    // GetNotificationObject maps the server fields; the assignments after it
                    // override the state, timestamps, reshow fields, category and action on the
                    // result.
                    Notification notificationObj = _notificationUtilities.GetNotificationObject(on);
                    notificationObj.State = (int)NotificationSF.COMPLETE; //init state for new notification
                    notificationObj.Content = JsonConvert.SerializeObject(on);
                    notificationObj.ContentRefreshTimeStamp = DateTime.UtcNow.Ticks;
                    // DateTime.MinValue.Ticks is 0, so a new row already passes the reshow time
                    // test in GetEligibleReshowNotifications.
                    notificationObj.ToastTimeStamp = DateTime.MinValue.Ticks;
                    // A fresh row starts with its full repeat budget.
                    notificationObj.ReshowCount = NotificationConstants.ZERO;
                    notificationObj.ReShowTimeDuration = on.ReShowTimeDuration;
                    notificationObj.MainCategory = 0;
                    // The action name is parsed into NotificationToastAction and its numeric value
                    // cast to NotificationActionType, so the two enums must share numbering. A
                    // name that is not a member makes Enum.Parse throw, ending the query before
                    // anything is saved.
                    notificationObj.NotificationAction = (NotificationActionType)(int)Enum.Parse(typeof(NotificationToastAction), on.NotificationAction);
                    return notificationObj;
                }).ToList();

                //Update notifications in notification repository
                if (_notificationRepositoryHelper.InsertOrUpdate(notificationsList))
                {
                    foreach (var notificationObj in notificationsList)
                    {
                        // Submit Notification Received Analytics
                        _notificationAnalytics.SubmitReceiveAnalytics(notificationObj);
                    }
                    // When the list contains the constant FriendlyId, the debug stack is submitted
                    // once with the flag raised and the flag is lowered again so later labels are
                    // not affected.
                    if (notificationsList.FirstOrDefault(a => a.FriendlyId == NotificationAnalytics.GetConstFriendlyId()) != null)
                    {
                        NotificationAnalytics.AppendDebugLabel("1");
                        NotificationAnalytics.NeedSubmitNotification(true);
                        NotificationAnalytics.SubmitNotificationStack();
                        NotificationAnalytics.NeedSubmitNotification(false);
                    }
                    updateLastPollTimestamp = true;
                }
                else
                {
                    LogError("QueryNotificationServer Updating or Inserting in Notification Repository Failed.");
                }
            }
            else
            {
                if (GetIsAnalyticsEnabled)
                    AnalyticsLocator.AnalyticsService.TrackException("Null notifications receieved after querying Notification Server");
                else
                    AnalyticsLocator.AnalyticsService.AnonymousTrackException("Null notifications receieved after querying Notification Server");
            }

            LogInfo(string.Format("{0} Status code: {1}, updateTimeStamp: {2} ", "QueryNotificationServer", statusCode, updateLastPollTimestamp));
            //Update last poll timestamp
            if (statusCode < Constants.HTTPSTATUSCODE_400 && updateLastPollTimestamp)
            {
                UpdateLastNotificationPollTimeStamp();
            }

            // Runs whether or not the query succeeded, and does not wait for the pipe send.
            AsyncNotificationToBoost();
        }

        /// <summary>
        /// Fire-and-forget: the send runs on a pool task, this method returns at once, and the
        /// task's outcome is not observed by any caller.
        /// </summary>
        private void AsyncNotificationToBoost()
        {
            Task.Run(async () =>
            {
                IXVEVO.Omen.Core.Common.PipeUtility.PerseusRevMsg repMsg = new IXVEVO.Omen.Core.Common.PipeUtility.PerseusRevMsg();
                repMsg.SendParameter = "";
                // The message carries an empty parameter and FuncType 1 on the shared client.
                repMsg.FuncType = 1;
                await _pipeClientGamePass.SendMsgAsync(repMsg);
            });
        }

        /// <summary>
        /// Reflects the system-level toast setting; SendToast and SendBoostToast route a false
        /// result to HandleBlockState.
        /// </summary>
        internal bool CheckNotificationsEnabled()
        { 
            return _notificationUtilities.IsToastNotificationEnabled();
        }

        /// <summary>
        /// Virtual hook over the analytics wrapper; reshowBlocked is true only when called from
        /// HandleReshowBlock.
        /// </summary>
        internal virtual void SubmitMSAnalytics(Notification notificationObj, bool reshowBlocked = false)
        {
            _notificationAnalytics.SubmitAnalytics(notificationObj, _microsoftStoreCustomEvent, reshowBlocked);
        }

        internal virtual List<Notification> GetReshowNotifications()
        {
            return _notificationRepositoryHelper.GetReshowToastNotifications();
        }

        /// <summary>
        /// Declared async void, so callers cannot await it or observe its failures. It either
        /// creates a new gallery image-count row or refreshes the latest existing one, retitles and
        /// saves it, and sends a badge update only for a new row.
        /// </summary>
        internal async void CreateNewlyAddedImageCountNotification(int newCount)
        {
            var isNewNotification = false;
            // The count is capped by GetCountValue, so 150 new images give "99+ images have been
            // added…".
            string notificationContent = "{{notificationCount}} images have been added to the OMEN Gallery. Go see what's new!".Replace("{{notificationCount}}", GetCountValue(newCount));
            string category = "GALLERY";
            string subCategory = "GALLERY_NEW_IMAGE_COUNT";
            LogInfo("Request to fetch: notification and notification template for category: " + category + " and subcategory: " + subCategory + ".");

            // Looks up the newest existing row for this subcategory so repeated calls update one
            // notification instead of adding more.
            var notification = _notificationRepositoryHelper.GetLatestNotificationBySubCategory(subCategory, category);
            // May fetch templates from the server when the repository has none; the result can
            // still be null, which both later steps handle.
            NotificationTemplate notificationTemplate = await GetNotificationsTemplate(category, subCategory);
            if (notification == null)
            {
                isNewNotification = true;
                var uniqueId = Guid.NewGuid().ToString();
                notification = new Notification
                {
                    ID = uniqueId
                };
                CreateNewWallpaperNotification(notification, notificationTemplate, notificationContent, newCount);
            }
            else
            {
                // The active time is refreshed only while the stored wallpaper timestamp is
                // nonzero and less than 24 hours old: a stamp from 2 hours ago moves
                // ActiveFromTimestamp to now, one from 30 hours ago leaves it unchanged.
                if (!CheckNewlyAddedWallpaperTimestampKeyValid())
                {
                    notification.ActiveFromTimestamp = DateTimeOffset.Now.ToUnixTimeSeconds();
                }
            }

            // Runs for both new and existing rows, so every call rewrites the title with the
            // latest count and saves.
            UpdateNotificationWithTemplateAndInsert(notification, notificationTemplate, notificationContent, newCount);
            // Existing rows never trigger a badge update here.
            SendEventToUpdateBadgeCount(isNewNotification, notification);
            LogInfo("CreateNewlyAddedImageCountNotification: unseenNotificationCount complete ");
        }

        /// <summary>
        /// Rewrites the title on both the row and its serialized Content so the two stay in step,
        /// then saves. The template title is used only when a template exists and
        /// UseMessageTemplate is set; otherwise the plain content text is used. Content must
        /// already be valid JSON for this to work.
        /// </summary>
        internal void UpdateNotificationWithTemplateAndInsert(Notification notification, NotificationTemplate notificationTemplate, string notificationContent, int newCount)
        {
            if (notification != null)
            {
                OmenNotification opOmenNotification = JsonConvert.DeserializeObject<OmenNotification>(notification.Content);
                // Example: a template title "{{notificationCount}} new wallpapers" with newCount
                // 120 becomes "99+ new wallpapers".
                if (notificationTemplate != null && notification.UseMessageTemplate)
                {
                    notification.Title = notificationTemplate.Title.Replace("{{notificationCount}}", GetCountValue(newCount));
                    opOmenNotification.Title = notificationTemplate.Title.Replace("{{notificationCount}}", GetCountValue(newCount));
                }
                else
                {
                    notification.Title = notificationContent;
                    opOmenNotification.Title = notificationContent;
                }
                notification.Content = JsonConvert.SerializeObject(opOmenNotification);
                _notificationRepositoryHelper.InsertOrUpdate(notification);
            }
        }

        /// <summary>
        /// Stored in Unix seconds; IsNotificationPollEligible converts it back with
        /// ConvertSecondsToDateTime before measuring the gap.
        /// </summary>
        private void UpdateLastNotificationPollTimeStamp()
        {
            _oCCCommonStore.LastToastNotificationSeenTimestamp = ((DateTimeOffset)DateTime.UtcNow).ToUnixTimeSeconds();
        }

        /// <summary>
        /// Sends the single new notification over a freshly created secure pipe client; for
        /// existing notifications it does nothing.
        /// </summary>
        internal void SendEventToUpdateBadgeCount(bool isNewNotification, Notification notification)
        {
            if (isNewNotification)
            {
                List<Notification> notifications = new List<Notification> { notification };
                IXVEVO.Omen.Core.Common.PipeUtility.PipeClient pipeClientNotificationBadgeUpdate = new IXVEVO.Omen.Core.Common.PipeUtility.SecurePipeClient("IXVEVO.Omen.Background.NotificationBadgeUpdate", false, null);
                // The send is not awaited, so this method returns before delivery finishes and any
                // failure is not seen here.
                pipeClientNotificationBadgeUpdate.SendMsgAsync(notifications, 300000);
            }
        }

        /// <summary>
        /// Caps the displayed count: 5 gives "5", 99 gives "99", 100 gives "99+"; negative values
        /// pass through unchanged, such as "-3".
        /// </summary>
        internal string GetCountValue(int newCount)
        {
            return newCount <= 99 ? newCount.ToString() : "99+";
        }

        /// <summary>
        /// Builds a gallery notification with a three-day expiry and a title from the template or
        /// the fallback text, copies it into the row, then sets row-only fields. UseMessageTemplate
        /// is set true, which later lets UpdateNotificationWithTemplateAndInsert choose the
        /// template title.
        /// </summary>
        internal void CreateNewWallpaperNotification(Notification notification, NotificationTemplate notificationTemplate, string notificationContent, int newCount)
        {
            // Starts the 24-hour window that CheckNewlyAddedWallpaperTimestampKeyValid measures.
            // DateTimeOffset.Now and UtcNow give the same Unix seconds, so local time here does
            // not shift the value.
            NotificationConfigAccess.NewlyAddedWallpaperTimestampKey = DateTimeOffset.Now.ToUnixTimeSeconds();
            OmenNotification opOmenNotification = new OmenNotification
            {
                ActiveFromTimestamp = DateTimeOffset.Now.ToUnixTimeSeconds(),
                Category = "GALLERY",
                SubCategory = "GALLERY_NEW_IMAGE_COUNT",
                ExpiryTimeStamp = DateTimeOffset.Now.AddDays(3).ToUnixTimeSeconds(),
                Id = notification.ID,
                NotificationType = IXVEVO.Omen.Core.Common.Enums.NotificationType.ToastInApp,
                Message = null,
                Title = notificationTemplate == null ? notificationContent : notificationTemplate.Title.Replace("{{notificationCount}}", GetCountValue(newCount)),
                FriendlyId = _galleryNewWallpaperFriendlyId,
                AppLogoImageUrl = GetAppLogoUrl(),
                PromotedPage = "GALLERY",
                PromotedPageSecondLevel = "GALLERY_HOME",
            };
            // Conversion fills Url from AppLogoImageUrl and serializes Content; the assignments
            // after it override Url with "Logo" but do not change Content.
            ConvertOmenNotificationToNotification(opOmenNotification, notification);
            notification.Level = "INFO";
            notification.ClientVisibility = true;
            notification.CreatedAt = DateTimeOffset.Now.ToUnixTimeSeconds();
            notification.Url = "Logo";
            notification.UseMessageTemplate = true;
        }

        /// <summary>
        /// Production gets one logo address and every other stack gets the other.
        /// </summary>
        internal string GetAppLogoUrl()
        {
            return _oCCCommonStore.CurrentStack == ServerStack.Production ? "https://content.example/homepageContent/notification/App_Logo.png" : "https://staging-content.example/homepageContent/notification/App_Logo.png";
        }

        /// <summary>
        /// True when the stored timestamp is still zero or at least 24 hours old;
        /// CreateNewlyAddedImageCountNotification refreshes ActiveFromTimestamp only when this is
        /// false.
        /// </summary>
        internal bool CheckNewlyAddedWallpaperTimestampKeyValid()
        {
            return NotificationConfigAccess.NewlyAddedWallpaperTimestampKey == 0 || _notificationUtilities.IsTwentyFourHoursPassed(NotificationConfigAccess.NewlyAddedWallpaperTimestampKey);
        }

        /// <summary>
        /// Fills missing expiry, tag and friendly id on the incoming object, then copies it into
        /// the row with state reset to COMPLETE and Content serialized from the completed object.
        /// </summary>
        internal void ConvertOmenNotificationToNotification(OmenNotification omenNotification, Notification notificationObj)
        {
            LogInfo("Calling UpdateSingleNotificationReceivedFromServer to update notification " + notificationObj.ID);
            if (omenNotification.ExpiryTimeStamp == 0)
            {
                // Unlike UpdateSingleNotificationReceivedFromServer, the fallback expiry here is
                // three days.
                omenNotification.ExpiryTimeStamp = ((DateTimeOffset)DateTime.UtcNow.AddDays(3)).ToUnixTimeSeconds();
            }
            if (string.IsNullOrEmpty(omenNotification.ToastTag))
            {
                // For a GUID Id such as "1b4e28ba-2fa1-11d2-883f" the derived tag is "1b4e28ba".
                omenNotification.ToastTag = omenNotification.Id.Substring(0, Math.Min(omenNotification.Id.Length, CHAR_LENGTH));
            }

            if (string.IsNullOrEmpty(omenNotification.FriendlyId))
            {
                omenNotification.FriendlyId = omenNotification.ToastTag;
            }
            notificationObj.ActiveFromTimestamp = omenNotification.ActiveFromTimestamp;
            notificationObj.Category = omenNotification.Category;
            notificationObj.SubCategory = omenNotification.SubCategory;
            // Stored as the enum member name text, not its number.
            notificationObj.NotificationType = omenNotification.NotificationType.ToString();
            notificationObj.Message = omenNotification.Message;
            notificationObj.Title = omenNotification.Title;
            notificationObj.Url = omenNotification.AppLogoImageUrl;
            notificationObj.PromotedPage = omenNotification.PromotedPage;
            notificationObj.PromotedPageSecondLevel = omenNotification.PromotedPageSecondLevel;
            notificationObj.ID = omenNotification.Id;
            notificationObj.ToastTag = omenNotification.ToastTag;
            notificationObj.State = (int)NotificationSF.COMPLETE; //init state for new notification
            // Content captures the title as it is now; UpdateNotificationWithTemplateAndInsert
            // later deserializes and rewrites it.
            notificationObj.Content = JsonConvert.SerializeObject(omenNotification);
            notificationObj.ContentRefreshTimeStamp = DateTime.UtcNow.Ticks;
            notificationObj.ExpiryTimeStamp = omenNotification.ExpiryTimeStamp;
            notificationObj.ToastTimeStamp = DateTime.UtcNow.Ticks;
            notificationObj.FriendlyId = omenNotification.FriendlyId;
            notificationObj.RepeatCount = omenNotification.RepeatCount;
            notificationObj.Priority = omenNotification.Priority;
        }

        /// <summary>
        /// Reads the template from the repository and, on a miss with a non-empty category,
        /// refreshes templates from the server and reads once more; it still returns null if the
        /// server had none.
        /// </summary>
        internal async Task<NotificationTemplate> GetNotificationsTemplate(string category, string subCategory)
        {
            NotificationTemplate template = _notificationRepositoryHelper.GetNotificationTemplateFromRepo(category, subCategory);
            // An empty category skips the server refresh, so the first null result is returned
            // directly.
            if (template == null && !String.IsNullOrEmpty(category))
            {
                await _notificationUtilities.GetNotificationTemplateFromServer();
                template = _notificationRepositoryHelper.GetNotificationTemplateFromRepo(category, subCategory);
            }
            return template;
        }

        /// <summary>
        /// Starts a server template refresh and returns without waiting for it to finish.
        /// </summary>
        internal void GetNotificationTemplate()
        {
            _notificationUtilities.GetNotificationTemplateFromServer();
        }

        /// <summary>
        /// Only exact Toast and ToastInApp values get their own constants; every other value,
        /// including other flag combinations, maps to IN_APP.
        /// </summary>
        internal string GetNotificationType(IXVEVO.Omen.Core.Common.Enums.NotificationType notificationType)
        {
            switch (notificationType)
            {
                case IXVEVO.Omen.Core.Common.Enums.NotificationType.Toast:
                    return NotificationConstants.TOAST;
                case IXVEVO.Omen.Core.Common.Enums.NotificationType.ToastInApp:
                    return NotificationConstants.TOAST_AND_IN_APP;
                default:
                    return NotificationConstants.IN_APP;
            }
        }

        /// <summary>
        /// Virtual access to the full repository list, used when no reshow batch is pending.
        /// </summary>
        internal virtual List<Notification> GetNotifications()
        {
            return _notificationRepositoryHelper.GetNotificationsFromRepo();
        }

        /// <summary>
        /// Hands the whole list, possibly empty, to the priority engine, which decides what to
        /// show; without an engine only a debug label is submitted and nothing is shown.
        /// </summary>
        private void ProcessNotificationList(List<Notification> notifications)
        {
            LogInfo("Inside ProcessNotificationList");
            NotificationAnalytics.SubmitToastNotificationStackAnalyticsForFile();

            // The engine is injected through the constructor and may be null.
            if (_priorityEngine != null)
            {
                NotificationAnalytics.AppendDebugLabel("4");
                NotificationAnalytics.SubmitNotificationStack();
                if (notifications.Count > 0)
                {
                    NotificationAnalytics.AppendDebugLabel(NotificationAnalytics.GetDebugRootText());
                }

                // The second argument is passed as null on every call from this class.
                _priorityEngine.SendPriorityNotification(notifications, null);
                return;
            }
            NotificationAnalytics.AppendDebugLabel("s4");
            NotificationAnalytics.SubmitDebugAnalytics();
        }

        /// <summary>
        /// Gate for a single toast: user notifications are first rebuilt into a fresh row; then
        /// category settings and the system toast switch are checked. A settings block only submits
        /// debug analytics, while a system block goes through HandleBlockState, which updates flags
        /// and records block analytics.
        /// </summary>
        public void SendToast(Notification notificationObj, bool isUserNotification = false, string appId = null)
        {
            try
            {
                if (isUserNotification)
                {
                    // The replacement object's Content is the serialized incoming Notification,
                    // which SendEligibleToastNotification later reads back as an OmenNotification.
                    notificationObj = UpdateNotificationMetadata(notificationObj);
                }

                NotificationAnalytics.AppendDebugLabel("13");
                NotificationAnalytics.SubmitNotificationStack();
                if (CheckNotificationSettingsEnabled(notificationObj))
                {
                    // Checked only after the category settings pass.
                    if (CheckNotificationsEnabled())
                    {
                        NotificationAnalytics.AppendDebugLabel("14");
                        NotificationAnalytics.SubmitNotificationStack();
                        SendEligibleToastNotification(notificationObj, isUserNotification, appId);
                    }
                    else
                    {
                        // A system-level block marks the row and records which kind of block
                        // applied.
                        HandleBlockState(notificationObj);
                    }
                }
                else
                {
                    // A category block leaves the row's state untouched.
                    NotificationAnalytics.SubmitDebugAnalytics();
                }
            }
            catch (Exception e)
            {
                NotificationAnalytics.AppendDebugLabel(e.GetType().Name);
                NotificationAnalytics.SubmitDebugAnalytics();

                LogError("SendToast error in Send Toast: " + e.Message);
            }
        }

        /// <summary>
        /// Same gate as SendToast but without the user-notification rebuild or the notification
        /// stack submissions; the FriendlyId label is appended first, so a null notification fails
        /// at once and lands in the catch.
        /// </summary>
        public void SendBoostToast(Notification notificationObj, string title1, string title2, string imagepath = null, string toastButtons = null, TypedEventHandler<ToastNotification, object> toastActivatedCallback = null)
        {
            try
            {

                // Appended before any check, so the debug trail always names the notification.
                NotificationAnalytics.AppendDebugLabel(notificationObj.FriendlyId, false);
                NotificationAnalytics.AppendDebugLabel("13");
                if (CheckNotificationSettingsEnabled(notificationObj))
                {
                    if (CheckNotificationsEnabled())
                    {
                        NotificationAnalytics.AppendDebugLabel("14");
                        SendEligibleToastBoostNotification(notificationObj, title1, title2, imagepath, toastButtons, toastActivatedCallback);
                    }
                    else
                    {
                        HandleBlockState(notificationObj);
                    }
                }
                else
                {
                    NotificationAnalytics.SubmitDebugAnalytics();
                }
            }
            catch (Exception e)
            {
                NotificationAnalytics.AppendDebugLabel(e.GetType().Name);
                NotificationAnalytics.SubmitDebugAnalytics();

                LogError("SendToast error in Send Toast: " + e.Message);
            }
        }

        /// <summary>
        /// Marks a blocked notification once and records which block applies. HandleReshowBlock
        /// runs first; when it sets the three flags, the check below sees them already set and
        /// skips, so analytics are not submitted twice for the same block.
        /// </summary>
        internal void HandleBlockState(Notification notificationObj)
        {
            try
            {
                HandleReshowBlock(notificationObj);
                // All three bits must be present to skip: a row with only SHOWN set gets DISMISSED
                // and BLOCKED added and analytics submitted, while a row with all three is left
                // alone, so repeated blocked sends report once.
                if ((notificationObj.State & (int)(NotificationSF.SHOWN | NotificationSF.DISMISSED | NotificationSF.BLOCKED)) != (int)(NotificationSF.SHOWN | NotificationSF.DISMISSED | NotificationSF.BLOCKED))
                {
                    notificationObj.State |= (int)(NotificationSF.SHOWN | NotificationSF.DISMISSED | NotificationSF.BLOCKED);
                    notificationObj.ToastTimeStamp = DateTime.UtcNow.Ticks;
                    SubmitMSAnalytics(notificationObj);
                    NotificationAnalytics.AppendDebugLabel("a16");
                    LogInfo("HandleBlockState Submitting Blocked Analytics : " + notificationObj.ID);
                    if (notificationObj.NotificationAction == (int)NotificationToastAction.DEFAULT)
                    {
                        _notificationRepositoryHelper.InsertOrUpdate(notificationObj);
                    }
                }

                // Classified again after marking so the analytics repository records whether the
                // app alone or all apps were blocked; other results only leave a debug label.
                Utility.NotificationSettingState blockState = NotificationBlockedSetting();
                if (blockState == Utility.NotificationSettingState.NotificationBlockedForOghApp)
                {
                    NotificationAnalytics.AppendDebugLabel("b16");
                    _toastNotificationAnalyticsRepositoryHelper.UpdateToastBlockForOGHAnalytics(notificationObj.ID, DateTime.UtcNow.Ticks);
                    NotificationAnalytics.SubmitDebugAnalytics();
                }
                else if (blockState == Utility.NotificationSettingState.NotificationBlockedForAllApps)
                {
                    NotificationAnalytics.AppendDebugLabel("c16");
                    _toastNotificationAnalyticsRepositoryHelper.UpdateToastBlockForAllAnalytics(notificationObj.ID, DateTime.UtcNow.Ticks);
                    NotificationAnalytics.SubmitDebugAnalytics();
                }
                else
                {
                    NotificationAnalytics.AppendDebugLabel("d16");
                    NotificationAnalytics.SubmitDebugAnalytics();
                }
            }
            catch (Exception e)
            {
                NotificationAnalytics.AppendDebugLabel("e16");
                NotificationAnalytics.AppendDebugLabel(e.GetType().Name);
                NotificationAnalytics.SubmitDebugAnalytics();
                LogError("HandleBlockState: " + e.Message);
            }
        }


        /// <summary>
        /// Virtual wrapper so the block classification can be replaced.
        /// </summary>
        internal virtual Utility.NotificationSettingState NotificationBlockedSetting()
        {
            return _notificationUtilities.DetectNotificationBlockedSetting();
        }

        /// <summary>
        /// Shows a toast now or schedules it. Empty Content submits and clears the debug trail and
        /// returns. A positive schedule duration marks the row SCHEDULED with the target UTC time,
        /// saves it whatever its action type, and starts a one-shot timer; otherwise the toast is
        /// built and shown.
        /// </summary>
        internal void SendEligibleToastNotification(Notification notificationObj, bool isUserNotification, string appId)
        {
            // Blank Content means there is no payload to deserialize, so nothing is shown and no
            // state changes.
            if (string.IsNullOrWhiteSpace(notificationObj.Content))
            {
                NotificationAnalytics.SubmitDebugAnalytics();
                NotificationAnalytics.ClearDebugLabel();
                return;
            }
            OmenNotification notification = JsonConvert.DeserializeObject<OmenNotification>(notificationObj.Content);
            DateTime toastTime;
            // toastTime comes back as the scheduled UTC time, or now in UTC when the duration is
            // zero.
            double scheduleDuration = GetScheduleDuration(notification.ScheduleAt, out toastTime);

            LogInfo(string.Format("{0} scheduleDuration in sec: {1}", "SendEligibleToastNotification", scheduleDuration));

            NotificationAnalytics.AppendDebugLabel("15");
            NotificationAnalytics.SubmitNotificationStack();

            // Zero covers no schedule, an invalid schedule, a time already passed today and less
            // than one second ahead.
            if (scheduleDuration <= 0)
            {
                ToastTag toastTag = GetToastTag(notificationObj, isUserNotification);
                string imagePath = GetImagePath(notificationObj, isUserNotification, notification);
                PromotedPageMapper promotedPageMapper = new PromotedPageMapper();
                // User notifications take the pages and URL from the row; others take them from
                // the deserialized payload and use its DownloadUrl.
                string launchString = isUserNotification ? GetLaunchString("appLaunch", notification.Id, promotedPageMapper.GetClientSidePromotedPage(notificationObj.PromotedPage), promotedPageMapper.GetClientSidePromotedPageSecondLevel(notificationObj.PromotedPageSecondLevel), appId, notificationObj.Url) :
                GetLaunchString("appLaunch", notification.Id, promotedPageMapper.GetClientSidePromotedPage(notification.PromotedPage), promotedPageMapper.GetClientSidePromotedPageSecondLevel(notification.PromotedPageSecondLevel), appId, notification.DownloadUrl);
                LogInfo("SendEligibleToastNotification Selected ToastTag: toastTag imagePath: " + imagePath);
                // Buttons whose action is "appLaunch" reuse this launch string.
                ToastButton[] toastButtons = GetToastButtons(notification, launchString, appId);
                ToastScenario toastScenario = GetToastScenario(notificationObj);

                NotificationAnalytics.AppendDebugLabel("16");
                NotificationAnalytics.SubmitNotificationStack();
                // Two tags are passed: the ToastTag enum selects the image style and the row's
                // ToastTag string identifies the toast.
                ShowToast(notification, imagePath, toastTag, toastButtons, notificationObj.ToastTag, launchString, toastScenario);
            }
            else
            {
                NotificationAnalytics.AppendDebugLabel("d16");
                NotificationAnalytics.SubmitDebugAnalytics();
                // Once SCHEDULED is set, IsNotificationEligibleToShow rejects later server copies
                // of this Id, so a repeat download cannot reset the schedule.
                notificationObj.State |= (int)NotificationSF.SCHEDULED;
                notificationObj.ToastTimeStamp = toastTime.Ticks;
                _notificationRepositoryHelper.InsertOrUpdate(notificationObj);

                // A separate timer is started for each scheduled toast.
                StartScheduleTimer(scheduleDuration);

                LogInfo("SendEligibleToastNotification SCHEDULED_AS_TOAST : " + notificationObj.ID);
            }

        }

        /// <summary>
        /// Boost toasts skip scheduling: they always use the Logo style, download the hero image,
        /// launch with an empty app id, and show immediately with the caller's title lines, buttons
        /// and activation callback.
        /// </summary>
        internal void SendEligibleToastBoostNotification(Notification notificationObj, string title1, string title2, string imagepath, string buttons, TypedEventHandler<ToastNotification, object> toastActivatedCallback)
        {
            if (string.IsNullOrWhiteSpace(notificationObj.Content))
            {
                NotificationAnalytics.SubmitDebugAnalytics();
                NotificationAnalytics.ClearDebugLabel();
                return;
            }
            OmenNotification notification = JsonConvert.DeserializeObject<OmenNotification>(notificationObj.Content);

            NotificationAnalytics.AppendDebugLabel("15");
            ToastTag toastTag = ToastTag.Logo;
            // The image comes from the payload's HeroImageUrl through the static download helper,
            // not from the imagepath argument.
            string imagePath = NotificationUtilities.DownLoadNotificationImage(notification.HeroImageUrl);
            PromotedPageMapper promotedPageMapper = new PromotedPageMapper();
            string launchString = GetLaunchString("appLaunch", notification.Id, promotedPageMapper.GetClientSidePromotedPage(notification.PromotedPage), promotedPageMapper.GetClientSidePromotedPageSecondLevel(notification.PromotedPageSecondLevel), "", notification.DownloadUrl);
            LogInfo("SendEligibleToastBoostNotification Selected ToastTag: toastTag imagePath: " + imagePath);
            ToastButton[] toastButtons = new ToastButton[0];
            // Buttons arrive as a JSON array; an empty or null string leaves the empty array.
            if (!string.IsNullOrEmpty(buttons))
            {
                toastButtons = JsonConvert.DeserializeObject<ToastButton[]>(buttons);
            }
            ToastScenario toastScenario = GetToastScenario(notificationObj);

            NotificationAnalytics.AppendDebugLabel("16");
            // The group is fixed to "Optimizer" for every boost toast.
            ShowBoostToast(title1, title2, notification, imagePath, toastTag, toastButtons, "Optimizer", notificationObj.ToastTag, launchString, toastScenario, toastActivatedCallback);
        }

        /// <summary>
        /// Virtual so display can be replaced; the three callbacks wired here are what later update
        /// stored flags and analytics for this toast.
        /// </summary>
        internal virtual void ShowToast(OmenNotification notification, string imagePath, ToastTag tag, ToastButton[] toastButtons,
            string toastTag, string launchString, ToastScenario toastScenario)
        {
            LogInfo("About to call SendToast");
            _notificationUtilities.SendToast(notification.Title, notification.Message, imagePath, tag, toastButtons, ToastActivatedCallBack,
                ToastDismissedCallBack, ToastFailedCallBack, notification.HeroImageUrl,
                toastTag, notification.Id, launchString, toastScenario);
        }

        /// <summary>
        /// The caller's activation callback replaces ToastActivatedCallBack, so the dismiss-button
        /// handling in this class does not run for boost toasts; dismissal and failure still use
        /// this class's callbacks.
        /// </summary>
        public void ShowBoostToast(string title1, string title2, OmenNotification notification, string imagePath, ToastTag tag,
            ToastButton[] toastButtons, string toastGroup, string toastTag, string launchString, ToastScenario toastScenario, TypedEventHandler<ToastNotification, object> ToastActivatedCallback)
        {
            LogInfo("About to call SendToast");
            _notificationUtilities.SendNewToast(title1, title2, notification.Title, notification.Message, imagePath, tag, toastButtons, ToastActivatedCallback,
                ToastDismissedCallBack, ToastFailedCallBack,
                toastTag, toastGroup, notification.Id, launchString, toastScenario);
        }

        /// <summary>
        /// Blocks only when the user-notification toggle is on and the category's toast setting is
        /// off; with the toggle off every category passes.
        /// </summary>
        internal bool CheckNotificationSettingsEnabled(Notification notificationObj)
        {
            if (ShouldEnableUserNotification && !IsNotificationSettingsEligible(notificationObj))
            {
                LogInfo("CheckNotificationSettingsEnabled Blocked by Notification Settings for category: " + notificationObj.Category);
                return false;
            }
            return true;
        }

        /// <summary>
        /// A new settings utility is created on each call and queried for the "toast" channel of
        /// the notification's category.
        /// </summary>
        internal virtual bool IsNotificationSettingsEligible(Notification notificationObj)
        {
            return new NotificationSettingsUtility().IsNotificationSettingsEnabled(notificationObj.Category, "toast");
        }

        /// <summary>
        /// Returns ToastScenario.Default for every notification; the argument is not read.
        /// </summary>
        internal ToastScenario GetToastScenario(Notification notificationObj)
        {
            return ToastScenario.Default;
        }

        /// <summary>
        /// Builds one ToastButton per payload button, ordered by ToastButtonOrder from highest to
        /// lowest: orders 1, 3, 2 become 3, 2, 1. A null or empty payload array yields an empty
        /// array.
        /// </summary>
        internal ToastButton[] GetToastButtons(OmenNotification notification, string launchString, string appId)
        {
            ToastButton[] ToastButtons = new ToastButton[0];
            if (notification.ToastButtons != null && notification.ToastButtons.Length > 0)
            {
                ToastButtons = new ToastButton[notification.ToastButtons.Length];
                // The ordered sequence is lazy, so Count and ElementAt inside the loop re-run the
                // sort on each access.
                var sortedToastButtonsArray = notification.ToastButtons.ToList<OmenToastButton>().OrderByDescending(tb => tb.ToastButtonOrder); // array sorted by ToastButtonOrder field.
                for (int i = 0; i < sortedToastButtonsArray.Count(); i++)
                {
                    OmenToastButton toastButton = sortedToastButtonsArray.ElementAt(i);
                    // Only "appLaunch" buttons reuse the toast launch string; any other action
                    // gets its own launch string with that action, null pages and an empty URL.
                    string buttonLaunchString = toastButton.ToastButtonAction.Equals("appLaunch") ? launchString : GetLaunchString(toastButton.ToastButtonAction, notification.Id, null, null, appId, "");
                    ToastButtons[i] = new ToastButton(toastButton.ToastButtonText, buttonLaunchString);
                    ToastButtons[i].ImageUri = toastButton.ToastButtonIconUrl;
                }
            }

            return ToastButtons;
        }

        /// <summary>
        /// Records the welcome shown time in ticks, only when the welcome feature is on and the
        /// category is exactly "WELCOME".
        /// </summary>
        internal void UpdateShownTimeStamp(Notification notificationObj)
        {
            if (ShouldEnableWelcomeNotification)
            {
                if (notificationObj.Category == "WELCOME")
                {
                    //Update shown timestamp to cachingstore for welcome
                    NotificationStore.WelcomeShownTimestamp = DateTime.UtcNow.Ticks;
                }
            }
        }

        /// <summary>
        /// Picks the toast image in order: gallery user notifications get the stack logo; templated
        /// user notifications get a built-in or custom avatar; untemplated user notifications use
        /// RequesterAvatarName as the path itself; everything else uses the payload's
        /// AppLogoImageUrl.
        /// </summary>
        internal string GetImagePath(Notification notificationObj, bool isUserNotification, OmenNotification notification)
        {
            if (notificationObj.Category == "GALLERY" && isUserNotification)
            {
                // Same choice of address as GetAppLogoUrl, keyed on the current server stack.
                return _oCCCommonStore.CurrentStack == ServerStack.Production ? "https://content.example/homepageContent/notification/App_Logo.png" : "https://staging-content.example/homepageContent/notification/App_Logo.png";
            }
            if (isUserNotification && notificationObj.UseMessageTemplate)
            {
                var _fileUtils = new FileUtils();
                // The avatar counts as built in when a resource with that name exists in the named
                // assembly.
                if (_fileUtils.ResourceExists("images/avatar/" + notificationObj.RequesterAvatarName, "IXVEVO.UnifiedLogin"))// check whether the avatar is a built-in one.
                {
                    var clientConfig = new WELVAVELClientConfig(LoginUtilities.LoginSecC(), true);
                    clientConfig.GetAvatarImageMetadata();
                    // If the metadata singleton is null, concatenation with null gives just the
                    // avatar name.
                    return AvatarImageMetadataList.Instance?.HostUrl + notificationObj.RequesterAvatarName;
                }
                else
                {
                    return _notificationUtilities.GetAvatarPath(notificationObj.RequesterAvatarName);
                }
            }
            else if (isUserNotification && !notificationObj.UseMessageTemplate)
            {
                // For untemplated user notifications the avatar field is used directly as the
                // image path.
                return notificationObj.RequesterAvatarName;
            }
            // Non-user notifications always use the payload logo, whatever their category.
            return notification.AppLogoImageUrl;
        }

        /// <summary>
        /// Mirrors GetImagePath: only templated, non-gallery user notifications use
        /// AppLogoOverride; every other case uses Logo.
        /// </summary>
        internal ToastTag GetToastTag(Notification notificationObj, bool isUserNotification)
        {
            if (notificationObj.Category == "GALLERY" && isUserNotification)
            {
                return ToastTag.Logo;
            }
            if (isUserNotification && notificationObj.UseMessageTemplate)
            {
                // Paired with the avatar image GetImagePath returns for the same case.
                return ToastTag.AppLogoOverride;
            }

            return ToastTag.Logo;
        }

        internal virtual bool IsUserLoggidIn()
        {
            return _notificationUtilities.IsUserLoggedIn();
        }

        /// <summary>
        /// Fills a missing ToastTag and FriendlyId on the incoming object, which mutates the
        /// caller's copy, then returns a new row with state COMPLETE, ToastTimeStamp 0 and
        /// ReshowCount 0.
        /// </summary>
        internal Notification UpdateNotificationMetadata(Notification notificationObj)
        {
            // Tag derivation matches the server path: at most CHAR_LENGTH characters of ID.
            if (string.IsNullOrEmpty(notificationObj.ToastTag))
            {
                notificationObj.ToastTag = notificationObj.ID.Substring(0, Math.Min(notificationObj.ID.Length, CHAR_LENGTH));
            }

            if (string.IsNullOrEmpty(notificationObj.FriendlyId))
            {
                notificationObj.FriendlyId = notificationObj.ToastTag;
            }
            // Content serializes the whole incoming Notification. Fields not listed in this
            // initializer, such as NotificationAction, RepeatCount and Priority, keep the new
            // object's defaults.
            Notification newnotificationObj = new Notification
            {
                //init state for new notification
                ID = notificationObj.ID,
                ToastTag = notificationObj.ToastTag,
                State = (int)NotificationSF.COMPLETE,
                Content = JsonConvert.SerializeObject(notificationObj),
                ContentRefreshTimeStamp = DateTime.UtcNow.Ticks,
                ToastTimeStamp = DateTime.MinValue.Ticks,
                ExpiryTimeStamp = notificationObj.ExpiryTimeStamp,
                FriendlyId = notificationObj.FriendlyId,
                ScheduleAt = notificationObj.ScheduleAt,
                ReshowCount = NotificationConstants.ZERO,
                NotificationType = notificationObj.NotificationType,
                ReShowTimeDuration = notificationObj.ReShowTimeDuration,
                Category = notificationObj.Category,
                SubCategory = notificationObj.SubCategory,
                RequesterAvatarName = notificationObj.RequesterAvatarName,
                Title = notificationObj.Title,
                Message = notificationObj.Message,
                ActiveFromTimestamp = notificationObj.ActiveFromTimestamp,
                OriginatedBy = notificationObj.OriginatedBy,
                UserId = notificationObj.UserId,
                CreatedAt = notificationObj.CreatedAt,
                RequesterClientId = notificationObj.RequesterClientId,
                PromotedPage = notificationObj.PromotedPage,
                PromotedPageSecondLevel = notificationObj.PromotedPageSecondLevel,
                UseMessageTemplate = notificationObj.UseMessageTemplate,
                MainCategory = notificationObj.MainCategory

            };
            return newnotificationObj;
        }

        /// <summary>
        /// Any toast that was shown at least once and is now blocked is marked SHOWN, DISMISSED and
        /// BLOCKED, reported with reshowBlocked true and saved regardless of its action type;
        /// first-time toasts are left for HandleBlockState's own check.
        /// </summary>
        internal void HandleReshowBlock(Notification notificationObj)
        {
            // ReshowCount is raised only by SubmitShownAnalytics, so a value above 0 means at
            // least one earlier display was recorded.
            if (notificationObj.ReshowCount > 0)
            {
                notificationObj.State |= (int)(NotificationSF.SHOWN | NotificationSF.DISMISSED | NotificationSF.BLOCKED);
                notificationObj.ToastTimeStamp = DateTime.UtcNow.Ticks;
                SubmitMSAnalytics(notificationObj, true);
                NotificationAnalytics.AppendDebugLabel("r16");
                LogInfo("HandleReshowBlock Submitted Reshow Blocked Analytics : " + notificationObj.ID);
                _notificationRepositoryHelper.InsertOrUpdate(notificationObj);
            }
        }

        /// <summary>
        /// Starts a one-shot timer for a scheduled toast; the timer is not stored, so it cannot be
        /// cancelled and each scheduled toast gets its own.
        /// </summary>
        private void StartScheduleTimer(double pollDuration)
        {
            // DELAY_SEC is added so the timer fires after the scheduled second rather than on it;
            // a duration of 3600 s fires at 3600 plus that delay, in milliseconds.
            pollDuration += NotificationConstants.DELAY_SEC;
            var scheduleTimer = new Timer(TimeSpan.FromSeconds(pollDuration).TotalMilliseconds);
            scheduleTimer.Elapsed += ScheduleTimeElapsed;
            // AutoReset false makes the timer fire once.
            scheduleTimer.AutoReset = false;
            scheduleTimer.Enabled = true;
            scheduleTimer.Start();
        }

        /// <summary>
        /// A tick re-runs the scheduled-send pass over the whole repository, not just the
        /// notification that set the timer.
        /// </summary>
        private void ScheduleTimeElapsed(object sender, ElapsedEventArgs e)
        {
            // The static lock stops two schedule ticks from processing the repository at the same
            // time.
            lock (_scheduleLockobj)
            {
                SendScheduledToastNotification("st");
            }
        }

        /// <summary>
        /// Returns the same full repository list as GetNotifications; nothing filters by the
        /// SCHEDULED flag here.
        /// </summary>
        public List<Notification> GetScheduledNotification()
        {
            return _notificationRepositoryHelper.GetNotificationsFromRepo();
        }

        /// <summary>
        /// Feeds the full repository to the priority engine without the focus-assist check and
        /// without _lockSendToastNotification. Unlike ShowNotificationsFromRepository it lowers the
        /// submit flag when the constant FriendlyId is absent.
        /// </summary>
        public void SendScheduledToastNotification(string k = null)
        {
            LogInfo("Calling SendScheduledToastNotification to send scheduled notification");
            // Read outside the try, so a repository failure here propagates to the caller, such as
            // a timer handler.
            var notifications = GetScheduledNotification();
            try
            {
                string friendlyId = NotificationAnalytics.GetConstFriendlyId();
                if (notifications.FirstOrDefault(a => a.FriendlyId == friendlyId) != null)
                {
                    NotificationAnalytics.NeedSubmitNotification(true);
                    NotificationAnalytics.AppendDebugLabel(friendlyId, false);
                }
                else
                {
                    NotificationAnalytics.NeedSubmitNotification(false);
                }

                NotificationAnalytics.SetDebugRootText(k);
                NotificationAnalytics.AppendDebugLabel("s1");
                NotificationAnalytics.SubmitNotificationStack();
                ProcessNotificationList(notifications);
            }
            catch (Exception e)
            {
                NotificationAnalytics.AppendDebugLabel(e.GetType().Name);
                NotificationAnalytics.SubmitDebugAnalytics();
            }
        }

        /// <summary>
        /// ScheduleAt is a local "hours:minutes:seconds" time for today. Returns the seconds until
        /// then, or 0 meaning show now. Example: at 14:30:00 local, "18:00:00" returns 12600 with
        /// toastTime 18:00 local in UTC; "09:00:00" is already past and returns 0, so the toast
        /// shows at once instead of tomorrow.
        /// </summary>
        private double GetScheduleDuration(string scheduleAt, out DateTime toastTime)
        {
            // Local time is used because the schedule is a local clock time; toastTime defaults to
            // now in UTC for every zero return.
            DateTime currentTime = DateTime.Now;
            toastTime = currentTime.ToUniversalTime();
            // A missing schedule means show immediately.
            if (string.IsNullOrEmpty(scheduleAt))
            {
                return NotificationConstants.ZERO;
            }
            try
            {
                if (!ValidateScheduleAt(scheduleAt, out int hours, out int mins, out int seconds))
                {
                    return NotificationConstants.ZERO;
                }
                // Built from today's local date with Unspecified kind; ToUniversalTime later
                // treats Unspecified as local, which matches currentTime.
                DateTime time = new DateTime(currentTime.Year, currentTime.Month, currentTime.Day, hours, mins, seconds);
                LogInfo(string.Format("{0} hours: {1} : mins : {2} : seconds : {3}", "GetScheduleDuration", hours, mins, seconds));
                TimeSpan duration = time.Subtract(currentTime);
                // Durations under one second count as already due.
                if (duration.TotalSeconds < 1)
                {
                    return NotificationConstants.ZERO;
                }
                else
                {
                    // toastTime becomes the scheduled instant in UTC, which
                    // SendEligibleToastNotification stores as ToastTimeStamp.
                    toastTime = time.ToUniversalTime();
                    return duration.TotalSeconds;
                }
            }
            catch (Exception e)
            {
                LogError("GetScheduleDuration: " + e.Message);
            }
            return NotificationConstants.ZERO;
        }

        /// <summary>
        /// Parses "h:m:s" with Convert.ToInt32 and checks the ranges. Fewer than three parts throws
        /// IndexOutOfRangeException, non-numeric parts throw FormatException, and both are caught,
        /// returning false; extra parts are ignored. Example: "7:5:0" yields 7, 5 and 0.
        /// </summary>
        private bool ValidateScheduleAt(string scheduleAt, out int hours, out int minutes, out int seconds)
        {
            hours = NotificationConstants.ZERO;
            minutes = NotificationConstants.ZERO;
            seconds = NotificationConstants.ZERO;

            try
            {
                // The out values keep whatever was parsed before a failure, but callers only use
                // them when this returns true.
                string[] split = scheduleAt.Split(':');
                hours = Convert.ToInt32(split[0]);
                minutes = Convert.ToInt32(split[1]);
                seconds = Convert.ToInt32(split[2]);

                // The upper bounds MAX_HOURS and MAX_MIN_SEC are inclusive.
                if (NotificationConstants.ZERO <= hours && hours <= NotificationConstants.MAX_HOURS && NotificationConstants.ZERO <= minutes &&
                    minutes <= NotificationConstants.MAX_MIN_SEC && NotificationConstants.ZERO <= hours && seconds <= NotificationConstants.MAX_MIN_SEC)
                {
                    LogInfo("ValidateScheduleAt Valid schedule time : " + scheduleAt);
                    return true;
                }
            }
            catch (Exception e)
            {
                LogError("ValidateScheduleAt Error in validating schedule time: " + e.Message);
            }

            return false;
        }

        /// <summary>
        /// Builds an activation query string with keys always in the order action, remoteId,
        /// promotedPage, promotedPageSecondLevel, appId, url; formatting and escaping are left to
        /// QueryString.
        /// </summary>
        private static string GetLaunchString(string action, string remoteId, string promotedPage, string promotedPageSecondLevel, string appId, string url)
        {
            QueryString queryString = new QueryString();
            queryString.Add("action", action);
            queryString.Add("remoteId", remoteId);
            queryString.Add("promotedPage", promotedPage);
            queryString.Add("promotedPageSecondLevel", promotedPageSecondLevel);
            queryString.Add("appId", appId);
            queryString.Add("url", url);
            return queryString.ToString();
        }

        /// <summary>
        /// Reports final states in two passes. First, rows with DISMISSED but not SUBMITTED get
        /// analytics in parallel and are saved. Then rows with SHOWN but not SUBMITTED get shown
        /// analytics one at a time with debug labels and are saved. A null repository result counts
        /// as empty.
        /// </summary>
        private void SubmitAnalytics()
        {

            //Submit analytics for notifications for FINAL states
            var notificationsStateSubmittedShown = _notificationRepositoryHelper.GetNotificationsByStateFlags(NotificationSF.DISMISSED) ?? Enumerable.Empty<Notification>();
            // The bit tests repeat the repository's flag filter in code, so only rows with
            // DISMISSED set and SUBMITTED clear are submitted.
            var notificationsSubmittedShown = notificationsStateSubmittedShown.Where(n => (n.State & (int)NotificationSF.DISMISSED) == (int)NotificationSF.DISMISSED).Where(n => (n.State & (int)NotificationSF.SUBMITTED) != (int)NotificationSF.SUBMITTED).ToList();
            // Parallel.ForEach calls the analytics wrapper concurrently for different rows, so
            // that wrapper must tolerate concurrent calls.
            Parallel.ForEach(notificationsSubmittedShown, n =>
            {
                _notificationAnalytics.SubmitAnalytics(n, _microsoftStoreCustomEvent);
            });
            _notificationRepositoryHelper.InsertOrUpdate(notificationsSubmittedShown);

            //Submit analytics for notifications for shown state
            var notificationslist = _notificationRepositoryHelper.GetNotificationsByStateFlags(NotificationSF.SHOWN) ?? Enumerable.Empty<Notification>();
            // Fetched after the first pass has saved its rows, so this pass sees any flags written
            // there.
            var notificationsShown = notificationslist.Where(n => (n.State & (int)NotificationSF.SHOWN) == (int)NotificationSF.SHOWN).Where(n => (n.State & (int)NotificationSF.SUBMITTED) != (int)NotificationSF.SUBMITTED).ToList();
            foreach (Notification n in notificationsShown)
            {
                if (n != null)
                {
                    if (!string.IsNullOrEmpty(n.FriendlyId))
                    {
                        NotificationAnalytics.AppendDebugLabel(n.FriendlyId);
                    }
                    NotificationAnalytics.AppendDebugLabel("a20");
                    _notificationAnalytics.SubmitShownAnalytics(n, _microsoftStoreCustomEvent, false);
                    NotificationAnalytics.AppendDebugLabel("f20");
                }
            }
            _notificationRepositoryHelper.InsertOrUpdate(notificationsShown);
        }

        /// <summary>
        /// Runs after every poll attempt, right after SubmitAnalytics.
        /// </summary>
        internal void CleanExpired()
        {
            _notificationRepositoryHelper.DeleteExpiredToastNotifications();
        }

        /// <summary>
        /// On a failed toast, marks the row SHOWN, DISMISSED and BLOCKED once, submits analytics
        /// and saves only DEFAULT-action rows. An Id with no stored row fails inside the try and is
        /// only logged.
        /// </summary>
        private void ToastFailedCallBack(ToastNotification sender, ToastFailedEventArgs args)
        {
            try
            {
                // RemoteId is the notification Id given to the toast, so it keys the repository
                // lookup.
                string remoteId = sender?.RemoteId;
                if (!string.IsNullOrEmpty(remoteId))
                {
                    var notificationObj = _notificationRepositoryHelper.GetNotificationById(remoteId);
                    // The three-bit check makes repeated failure events for one toast report only
                    // once.
                    if ((notificationObj.State & (int)(NotificationSF.SHOWN | NotificationSF.DISMISSED | NotificationSF.BLOCKED)) != (int)(NotificationSF.SHOWN | NotificationSF.DISMISSED | NotificationSF.BLOCKED))
                    {
                        notificationObj.State = notificationObj.State | Convert.ToInt32(NotificationSF.SHOWN | NotificationSF.DISMISSED | NotificationSF.BLOCKED);
                        _notificationAnalytics.SubmitAnalytics(notificationObj, _microsoftStoreCustomEvent);
                        // Rows with other actions get analytics but their new flags are not saved.
                        if (notificationObj.NotificationAction == (int)NotificationToastAction.DEFAULT)
                        {
                            _notificationRepositoryHelper.InsertOrUpdate(notificationObj);
                        }
                        LogInfo("ToastFailedCallBack: Blocked Notification analytics submitted to MS from background for ID : " + remoteId);
                    }
                }
                LogInfo("ToastFailedCallBack");
            }
            catch (Exception e)
            {
                LogError("ToastFailedCallBack: " + e.Message);
            }
        }

        /// <summary>
        /// Only a dismiss-button activation does anything here: it stores SHOWN, DISMISSED and
        /// INTERACTED and records dismissal analytics on a pool task, so the notification callback
        /// returns quickly.
        /// </summary>
        private void ToastActivatedCallBack(ToastNotification sender, object args)
        {
            LogInfo("ToastActivatedCallBack");
            string remoteId = sender?.RemoteId;
            // Read before the task starts; if args is not a ToastActivatedEventArgs, the cast
            // gives null and this line throws outside any try.
            string actionId = (args as ToastActivatedEventArgs).Arguments;
            Task.Run(() =>
            {
                // A substring test, so any argument string that contains the dismiss marker counts
                // as a dismiss.
                if (actionId.Contains(_toastArgDismiss))
                {
                    LogInfo("Toast Dismiss button is clicked");
                    SubmitDismissAnalytics(NotificationSF.SHOWN | NotificationSF.DISMISSED | NotificationSF.INTERACTED, remoteId);
                    _toastNotificationAnalyticsRepositoryHelper.UpdateToastDismissAnalytics(remoteId, DateTime.UtcNow.Ticks);
                }
            });
        }

        /// <summary>
        /// Maps dismissal reasons to flags; only UserCanceled is mapped, so toasts hidden by the
        /// app or timed out leave the stored row and analytics unchanged.
        /// </summary>
        private void ToastDismissedCallBack(ToastNotification sender, ToastDismissedEventArgs args)
        {
            try
            {
                string remoteId = sender?.RemoteId;
                // Rebuilt on every callback; adding a reason here is how another dismissal kind
                // would start updating state.
                Dictionary<ToastDismissalReason, NotificationSF> actionStateDictionary = new Dictionary<ToastDismissalReason, NotificationSF>()
                {
                    {ToastDismissalReason.UserCanceled,NotificationSF.SHOWN|NotificationSF.DISMISSED|NotificationSF.INTERACTED},
                };
                NotificationSF state;
                
                // Requires both a RemoteId and a mapped reason before anything is written.
                if (!string.IsNullOrEmpty(remoteId) && actionStateDictionary.TryGetValue(args.Reason, out state))
                {
                    SubmitDismissAnalytics(state, remoteId);
                    _toastNotificationAnalyticsRepositoryHelper.UpdateToastDismissAnalytics(remoteId, DateTime.UtcNow.Ticks);
                }
                LogInfo("ToastDismissedCallBack : " + remoteId);
            }
            catch (Exception e)
            {
                LogError("ToastDismissedCallBack: " + e.Message);
            }
        }

        /// <summary>
        /// ORs the given flags into the stored row unless SHOWN, DISMISSED and INTERACTED are all
        /// set already, then submits analytics and saves DEFAULT-action rows, so a second dismissal
        /// of the same toast reports nothing.
        /// </summary>
        internal void SubmitDismissAnalytics(NotificationSF stateToStore, string remoteId)
        {
            var notificationObj_Dismiss = _notificationRepositoryHelper.GetNotificationById(remoteId);
            LogInfo(string.Format("{0}: ToastDismissedCallBack State to store : {1}", "ToastDismissedCallBack", Convert.ToInt32(stateToStore)));
            // The test always uses the three interaction bits, whatever flags are passed in.
            if ((notificationObj_Dismiss.State & (int)(NotificationSF.SHOWN | NotificationSF.DISMISSED | NotificationSF.INTERACTED)) != (int)(NotificationSF.SHOWN | NotificationSF.DISMISSED | NotificationSF.INTERACTED))
            {
                notificationObj_Dismiss.State = notificationObj_Dismiss.State | Convert.ToInt32(stateToStore);
                _notificationAnalytics.SubmitAnalytics(notificationObj_Dismiss, _microsoftStoreCustomEvent);
                // Non-DEFAULT rows get analytics but their new flags are not saved.
                if (notificationObj_Dismiss.NotificationAction == (int)NotificationToastAction.DEFAULT)
                {
                    _notificationRepositoryHelper.InsertOrUpdate(notificationObj_Dismiss);
                }
                LogInfo("ToastDismissedCallBack: ToastDismissedCallBack Notification analytics submitted to MS from background for ID : " + remoteId);
            }
        }

        /// <summary>
        /// Filters server results before storing: the Toast flag must be set, and an Id already
        /// stored is accepted only while it has neither SHOWN nor SCHEDULED, in which case
        /// QueryNotificationServer overwrites it with fresh state.
        /// </summary>
        private bool IsNotificationEligibleToShow(OmenNotification notification)
        {
            // HasFlag checks the Toast bit, so any value that includes it passes.
            if (!notification.NotificationType.HasFlag(IXVEVO.Omen.Core.Common.Enums.NotificationType.Toast))
            {
                return false;
            }

            // An Id not yet in the repository is always eligible.
            Notification notificationObj = _notificationRepositoryHelper.GetNotificationById(notification.Id);

            if (notificationObj == null)
            {
                return true;
            }

            // Shown or scheduled rows are kept as they are, so a repeat download cannot reset
            // their reshow count or schedule.
            if ((notificationObj.State & (int)NotificationSF.SHOWN) == (int)NotificationSF.SHOWN || (notificationObj.State & (int)NotificationSF.SCHEDULED) == (int)NotificationSF.SCHEDULED)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The argument is converted with FromSeconds, so a value of 3600 gives a 3,600,000 ms
        /// interval. The timer is created and hooked here but started by the caller.
        /// </summary>
        private void StartNewTimerInstance(double pollDurationHrs)
        {
            // Overwrites the field; callers dispose any previous instance through StopTimer first.
            _updateTimer = new Timer(TimeSpan.FromSeconds(pollDurationHrs).TotalMilliseconds);
            _updateTimer.Elapsed += PollTimeElapsed;
        }

        private void StartNewFocusAssistTimerInstance(double pollDurationHrs)
        {
            _focusAssistTimer = new Timer(TimeSpan.FromSeconds(pollDurationHrs).TotalMilliseconds);
            _focusAssistTimer.Elapsed += FocusAssistTimerElapsed;
        }

        /// <summary>
        /// Stops, unhooks and disposes the poll timer; a handler already running on a pool thread
        /// can still finish.
        /// </summary>
        private void StopTimer()
        {
            _updateTimer.Stop();
            _updateTimer.Elapsed -= PollTimeElapsed;
            _updateTimer.Dispose();
        }

        private void StopFocusAssistTimer()
        {
            _focusAssistTimer.Stop();
            _focusAssistTimer.Elapsed -= FocusAssistTimerElapsed;
            _focusAssistTimer.Dispose();
        }

        /// <summary>
        /// Each poll tick starts a send without waiting and then runs the scheduled pass right
        /// away, so the two can overlap.
        /// </summary>
        private void PollTimeElapsed(object sender, ElapsedEventArgs e)
        {
            LogInfo("Calling PollTimeElapsed");
            // The returned task is ignored; the mutex inside decides whether this tick actually
            // polls.
            SendToastNotification(false);
            // Runs on every tick, even when the poll itself is skipped.
            SendScheduledToastNotification("nt");
        }

        /// <summary>
        /// Stops the retry timer, then re-evaluates lock and focus-assist state; if showing is
        /// still blocked, StartFocusAssistTimer disposes this timer and starts a new one.
        /// </summary>
        private void FocusAssistTimerElapsed(object sender, ElapsedEventArgs e)
        {
            (sender as Timer)?.Stop();
            // Called on the timer's pool thread, outside _lockSendToastNotification, until a show
            // is reached.
            HandleFocusAssistTimerAndNotificationShow();
        }


        /// <summary>
        /// Checks if duration is elapsed since last signin to device
        /// </summary>
        /// <returns></returns>
        private bool IsNotificationPollEligible()
        {
            // Returns false during the silent period after first Windows login, true when no
            // successful poll has been recorded, and otherwise true only when the time since the
            // last successful poll reaches _pollDurationSeconds. Example: a 14400 s interval with
            // the last poll 3 hours ago gives 10800 < 14400, so false; after 5 hours it is true.
            // Any exception returns false.
            try
            {
                // Measured from the first Windows login, not from the start of this service.
                TimeSpan timeDifference = _notificationsBgUtility.GetTimeSinceWindowsFirstLogin();

                // Within the silent window no poll is made, regardless of when the last one
                // happened.
                if (timeDifference.TotalSeconds < NotificationConstants.SILENT_DURATION_SEC) //WIN SILENT BOOT 
                {
                    LogInfo(string.Format("{0}:Notification Not Eligible based on silent period duration: {1}", "IsNotificationPollEligible", timeDifference.TotalSeconds));
                    return false;
                }

                // Zero means no successful poll has been stored yet, so the first poll is allowed
                // at once.
                if (_oCCCommonStore.LastToastNotificationSeenTimestamp == 0)
                {
                    LogInfo(string.Format("{0}:NotificationPollEligible LastToastNotificationSeenTimestamp: {1}", "IsNotificationPollEligible", _oCCCommonStore.LastToastNotificationSeenTimestamp));
                    return true;
                }

                // The stored Unix seconds are converted back to a DateTime before subtracting from
                // UtcNow.
                timeDifference = DateTime.UtcNow.Subtract(_notificationsBgUtility.ConvertSecondsToDateTime(_oCCCommonStore.LastToastNotificationSeenTimestamp));

                LogInfo(string.Format("{0}: Duration since last poll: {1}", "IsNotificationPollEligible", timeDifference.TotalSeconds));
                LogInfo(string.Format("{0}: Poll Duration {1}", "IsNotificationPollEligible", _pollDurationSeconds));

                // The comparison is inclusive: exactly one interval since the last poll is enough.
                if (timeDifference.TotalSeconds >= _pollDurationSeconds)
                {
                    LogInfo(string.Format("{0}:NotificationPollEligible based on duration: {1}", "IsNotificationPollEligible", timeDifference.TotalSeconds));
                    return true;
                }
            }
            catch (Exception e)
            {
                LogError("IsNotificationPollEligible: " + e.Message);
            }
            return false;
        }
        #endregion
    }
}

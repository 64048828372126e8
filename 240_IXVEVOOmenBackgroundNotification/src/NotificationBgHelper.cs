/*
 * Runs background toast notifications. A periodic poll downloads notifications from a server into
 * a local repository. Unless the session is locked or focus assist is restricting, it then selects
 * the rows that are due and hands them to a priority engine; SendToast is reached through
 * PriorityEngineEvent subscriptions. Each row carries bit flags in State (new, scheduled, shown,
 * blocked, dismissed, pending analytics), and every path updates those flags and persists the row,
 * so later polls, reshows and analytics batches can tell what already happened. A named mutex
 * keeps poll-and-show passes apart, a focus assist timer retries display while it is held back,
 * and one-shot timers fire scheduled toasts at their local clock time. Toast callbacks, a pipe
 * server for shown reports, and helpers for reshows and gallery image-count notifications all
 * write back into the same repositories.
 */
using IXVEVO.Omen.Background.NotificationBg.NotificationPriorityEngine;
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.JSON;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.Model.DataRepository.Repository.Extensions;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Core.Utilities.Notification;
using IXVEVO.Omen.ReleaseNotesModule.Utilities;
using IXVEVO.UnifiedLogin.Utilities;
using Microsoft.Toolkit.Uwp.Notifications;
using Microsoft.QueryStringDotNET;
using Newtonsoft.Json;
using NotificationCommonLib;
using NotificationCommonLib.Enums;
using NotificationCommonLib.Models;
using NotificationCommonLib.Repository;
using NotificationCommonLib.Utilities;
using NotificationCommonLib.Utility;
using Prism.Events;
using Prism.Regions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using Windows.UI.Notifications;
using Notification = NotificationCommonLib.Models.Notification;
using static IXVEVO.Omen.Core.Common.Utilities.Utility;
using Timer = System.Timers.Timer;

namespace IXVEVO.Omen.Background.NotificationBg
{
    internal class NotificationBgHelper
    {
        #region Private Fields
        /// <summary>
        /// Marker searched for in a toast's activation arguments; when present,
        /// ToastActivatedCallBack treats the activation as the dismiss button and records a
        /// dismissal.
        /// </summary>
        private static readonly string _toastArgDismiss = "Toast_DoNothingDismiss";
        /// <summary>
        /// Static, so every instance uses the same lock; two schedule timers firing at the same
        /// moment cannot run SendScheduledToastNotification together.
        /// </summary>
        private static readonly object _scheduleLockobj = new object();

        /// <summary>
        /// Poll interval in seconds, set by StartTimer. IsNotificationPollEligible compares the
        /// time since the last successful poll against it; while it is still zero, any elapsed time
        /// qualifies.
        /// </summary>
        private double _pollDurationSeconds;
        /// <summary>
        /// Periodic poll timer. Each StartTimer call stops, unhooks and disposes it, then replaces
        /// it.
        /// </summary>
        private Timer _updateTimer;
        /// <summary>
        /// Retry timer used while display is held back by a locked session or focus assist; its
        /// handler stops it and rechecks.
        /// </summary>
        private Timer _focusAssistTimer;
        /// <summary>
        /// Backing fields for the lazily created repository properties below; code goes through the
        /// properties, which create them on first use.
        /// </summary>
        private NotificationsRepository _notificationsRepository;
        private NotificationTemplateRepository _notificationTemplateRepository;
        private NotificationSettingsRepository _notificationSettingsRepository;
        private ToastNotificationAnalyticsRepository _toastNotificationAnalyticsRepository;
        private readonly EventBasedNotification _eventBasedNotification;
        private PriorityEngine _priorityEngine;
        private readonly NotificationsBgUtility _notificationsBgUtility;
        /// <summary>
        /// Length of the ID prefix used as the default toast tag; an ID shorter than this is used
        /// whole.
        /// </summary>
        private const int _char_length = 8;

        /// <summary>
        /// Native state name that DetectFocusAssistState passes to NtQueryWnfStateData; the two
        /// words are marshalled as a fixed two-element array.
        /// </summary>
        private NotificationBgHelper.WNF_STATE_NAME _wNF_SHEL_QUIETHOURS_ACTIVE_PROFILE_CHANGED = new WNF_STATE_NAME(2747210869, 226690622);

        private readonly OCCCommonStore _oCCCommonStore = new OCCCommonStore();
        private readonly double _pollDurationFocusAssist = NotificationConstants.POLL_FREQUENCY_FOCUS_ASSIST_SEC;
        /// <summary>
        /// Serializes ShowNotificationsFromRepository, which the poll path, the reshow path and the
        /// focus assist timer can reach on different threads.
        /// </summary>
        private object _lockSendToastNotification = new object();
        /// <summary>
        /// FriendlyId given to the generated gallery image-count notification.
        /// </summary>
        private readonly string _galleryNewWallpaperFriendlyId = "GalleryNewWallpaper";

        #endregion Private Fields

        #region DLLImports
        /// <summary>
        /// Reads WNF state data. DetectFocusAssistState treats a zero return as success and reads
        /// the pointer-sized result as the focus assist mode.
        /// </summary>
        [DllImport("NtDll.dll", SetLastError = true)]
        private static extern uint NtQueryWnfStateData(IntPtr pStateName, IntPtr pTypeId, IntPtr pExplicitScope, out uint nChangeStamp, out IntPtr pBuffer, ref uint nBufferSize);

        /// <summary>
        /// Desktop functions used only by DetectIfWindowIsLocked; desktop handles are kept as int.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "OpenDesktopA", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        private static extern int OpenDesktop(string lpszDesktop, int dwFlags, bool fInherit, int dwDesiredAccess);

        [DllImport("user32.dll", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        private static extern int CloseDesktop(int hDesktop);

        [DllImport("user32.dll", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        private static extern int SwitchDesktop(int hDesktop);
        #endregion DLLImports

        #region Nested Types
        /// <summary>
        /// Layout of the native two-word state name. The marshalled size is right only when the
        /// array holds exactly two values, which the constructor always builds.
        /// </summary>
        public struct WNF_STATE_NAME
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public uint[] _data;

            public WNF_STATE_NAME(uint data1, uint data2)
            {
                _data = new uint[] { data1, data2 };
            }
        }

        /// <summary>
        /// Focus assist modes cast from the native state value. DetectFocusAssistState falls back
        /// to OFF when the query fails or throws. HandleFocusAssistTimerAndNotificationShow defers
        /// only for PRIORITY_ONLY and ALARMS_ONLY.
        /// </summary>
        public enum FocusAssistResult
        {
            NOT_SUPPORTED = -2,
            FAILED = -1,
            OFF = 0,
            PRIORITY_ONLY = 1,
            ALARMS_ONLY = 2
        }
        #endregion Nested Types


        #region Public Properties
        /// <summary>
        /// Created on first access and reused afterwards; the repository properties are virtual, so
        /// a subclass can supply other instances.
        /// </summary>
        public virtual NotificationSettingsRepository NotificationsSettingsRepository
        {
            get
            {
                if (this._notificationSettingsRepository == null)
                {
                    this._notificationSettingsRepository = new NotificationSettingsRepository(false);
                }
                return this._notificationSettingsRepository;
            }
        }

        public virtual NotificationsRepository NotificationsRepository
        {
            get
            {
                if (this._notificationsRepository == null)
                {
                    this._notificationsRepository = new NotificationsRepository(false);
                }
                return this._notificationsRepository;
            }
        }

        public virtual NotificationTemplateRepository NotificationsTemplateRepository
        {
            get
            {
                if (this._notificationTemplateRepository == null)
                {
                    this._notificationTemplateRepository = new NotificationTemplateRepository(false);
                }
                return this._notificationTemplateRepository;
            }
        }

        /// <summary>
        /// Read from the feature toggle on every access, so a change takes effect on the next call.
        /// It gates the content refresh in ProcessNotificationList and the welcome timestamp in
        /// UpdateShownTimeStamp.
        /// </summary>
        public virtual bool ShouldEnableWelcomeNotification
        {
            get { return FeatureToggle.Instance.ShouldEnableWelcomeNotification(); }
        }

        /// <summary>
        /// Also read on each access; CheckNotificationSettingsEnabled applies per-category settings
        /// only when this is true and a user is logged in.
        /// </summary>
        public virtual bool ShouldEnableUserNotification
        {
            get { return FeatureToggle.Instance.ShouldEnableUserNotification(); }
        }

        public virtual ToastNotificationAnalyticsRepository ToastNotificationAnalyticsRepository
        {
            get
            {
                if (this._toastNotificationAnalyticsRepository == null)
                {
                    this._toastNotificationAnalyticsRepository = new ToastNotificationAnalyticsRepository(false);
                }
                return this._toastNotificationAnalyticsRepository;
            }
        }

        /// <summary>
        /// Same lazy pattern as the repositories; ProcessNotificationList hands every selected
        /// batch to this engine.
        /// </summary>
        public virtual PriorityEngine PriorityEngine
        {
            get
            {
                if (_priorityEngine == null)
                {
                    _priorityEngine = new PriorityEngine();
                }

                return _priorityEngine;
            }
        }
        #endregion Public Properties

        #region Public Methods
        /// <summary>
        /// Starts a pipe server whose messages go to SubmitShownAnalytics, then subscribes
        /// SendToastHandler to PriorityEngineEvent, so toasts can be requested through that event
        /// once construction finishes.
        /// </summary>
        public NotificationBgHelper()
        {
            SecurePipeServerV2 server = new SecurePipeServerV2("IXVEVO.Omen.Background.SubmitShownAnalytics", SubmitShownAnalytics, false, 3);
            server.StartServer();

            this._eventBasedNotification = new EventBasedNotification();

            EventAggregator.GetEvent<PriorityEngineEvent>().Subscribe(SendToastHandler);
        }

        /// <summary>
        /// Pipe callback whose message is a notification ID. The shown flag and timestamp are set
        /// before the analytics call so it reports them, while ReshowCount is raised after it, so
        /// analytics sees the count before this showing. An unknown ID or a failing write ends in
        /// the catch and is only logged.
        /// </summary>
        internal void SubmitShownAnalytics(object msg)
        {
            try
            {
                var notificationId = (string)msg;
                Notification shownNotification = NotificationsRepository.GetById(notificationId);

                shownNotification.State |= ((int)NotificationSF.SHOWN_AS_TOAST);
                shownNotification.ToastTimeStamp = DateTime.UtcNow.Ticks;

                SubmitNotificationShownAnalytics(shownNotification);

                shownNotification.ReshowCount++;

                LogInfo($"SubmitShownAnalytics SHOWN_AS_TOAST : {shownNotification.ID}");
                UpdateShownTimeStamp(shownNotification);
                ToastNotificationAnalyticsRepository.UpdateToastShownAnalytics(shownNotification.ID, shownNotification.ToastTimeStamp);
                this.NotificationsRepository.InsertOrUpdate(this.NotificationsRepository.Table, shownNotification);

            }
            catch (Exception ex)
            {
                LogError($"SubmitShownAnalytics Error in submitting shown analytics : {ex.Message}");
            }
        }

        /// <summary>
        /// The third argument is true only when the notification carries a non-empty
        /// RequesterClientId.
        /// </summary>
        internal virtual void SubmitNotificationShownAnalytics(Notification notificationObj)
        {
            NotificationAnalytics.SubmitShownAnalytics(notificationObj, _oCCCommonStore, !string.IsNullOrEmpty(notificationObj.RequesterClientId));
        }

        /// <summary>
        /// System identifier sent with every server poll in QueryServer.
        /// </summary>
        public string ProductNumber => DeviceModel.ThisSystemID;

        /// <summary>
        /// Returns the field when it is set, otherwise a new utility instance on each access.
        /// </summary>
        internal virtual NotificationsBgUtility NotificationsBgUtility => _notificationsBgUtility ?? new NotificationsBgUtility();

        /// <summary>
        /// Filters reshow candidates in three steps: the reshow limit (RepeatCount -1 means
        /// unlimited), then the pending-shown-analytics flag unless ForceReshow is set, then the
        /// wait since the last toast. Example: RepeatCount 3, ReshowCount 1, a duration of 86400 s,
        /// a last toast two days ago and no pending flag gives a match. An empty input returns
        /// null, not an empty list.
        /// </summary>
        public List<Notification> GetEligibleReshowNotifications(List<Notification> notificationsList)
        {
            OMENEventSource.Log.Info($"Inside GetEligibleReshowNotifications.");
            List<Notification> eligibleReshowNotificationsList = null;
            if (notificationsList.Count > 0)
            {
                eligibleReshowNotificationsList = new List<Notification>();

                foreach (var notification in notificationsList)
                {
                    if (notification.RepeatCount == -1 || notification.ReshowCount < notification.RepeatCount)
                    {
                        long reshowTimeDuration = GetReshowTimeDuration(notification.ForceReshow, notification.ReShowTimeDuration);
                        if (((notification.State & (int)NotificationSF.SHOWN_PENDING_ANALYTIC) == ZERO) ||
                            notification.ForceReshow)
                        {
                            // ToastTimeStamp is in UTC ticks, so the cutoff is built the same way:
                            // now minus the duration in seconds, in ticks. A row stamped with
                            // MinValue ticks always passes.
                            if (notification.ToastTimeStamp < DateTime.UtcNow.AddSeconds(-reshowTimeDuration).Ticks)
                            {
                                eligibleReshowNotificationsList.Add(notification);
                            }
                        }
                    }
                }
            }
            return eligibleReshowNotificationsList;
        }

        /// <summary>
        /// Forced reshows wait at least the seven-day default: a larger stored duration is kept,
        /// and a smaller or zero one is raised to the default. Ordinary reshows keep any positive
        /// stored duration and fall back to DEFAULT_RESHOW_DURATION_SEC when it is zero or
        /// negative.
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
        /// Refreshes each candidate from the server by ID before it is shown again. Rows the server
        /// still returns are rebuilt through UpdateNotificationFromServer, which sets them back to
        /// NEW; rows it no longer returns are set to RESHOW_PENDING. Each row is persisted and its
        /// reshow time recorded inside its own try, so one bad row does not stop the rest. A status
        /// of 400 or above changes nothing.
        /// </summary>
        public async Task UpdateReshowNotifications(List<Notification> reshowNotificationsList)
        {
            OMENEventSource.Log.Info($"Inside {nameof(UpdateReshowNotifications)} with reshowNotificationsList: {reshowNotificationsList?.Count}");

            if (reshowNotificationsList?.Count > ZERO)
            {
                var notificationIds = new List<string>();
                var ids = reshowNotificationsList.Select(x => x.ID).ToArray();
                notificationIds.AddRange(ids);

                var notificationRequest = new NotificationRequest
                {
                    NotificationIds = notificationIds
                };

                (ObservableCollection<OmenNotification> omenToastNotification, int statusCode) = await GetToastNotificationById(notificationRequest);

                if (statusCode < Constants.HTTPSTATUSCODE_400)
                {
                    foreach (var notificationObj in reshowNotificationsList)
                    {
                        try
                        {
                            var omenNotification = omenToastNotification.Where(toast => toast.Id == notificationObj.ID).FirstOrDefault();
                            if (omenNotification != null)
                            {
                                UpdateNotificationFromServer(omenNotification, notificationObj);
                            }
                            else
                            {
                                LogInfo($"ReshowNotification: Notofocation not found on server for ID: {notificationObj.ID}. Setting state as RESHOW_PENDING.");
                                // Replaces the whole State, dropping any earlier flags, instead of
                                // OR-ing a flag in.
                                notificationObj.State = (int)NotificationSF.RESHOW_PENDING;
                            }

                            NotificationsRepository.InsertOrUpdate(NotificationsRepository.Table, notificationObj);
                            ToastNotificationAnalyticsRepository.UpdateToastReshowAnalytics(notificationObj.ID, DateTime.UtcNow.Ticks);
                        }
                        catch (Exception ex)
                        {
                            LogInfo($"{nameof(ReshowNotification)}: Exception in foreach loop. Exception: {ex}");
                        }
                    }
                }
                else
                {
                    LogInfo($"{nameof(ReshowNotification)}: GetToastNotificationById retuned state: {statusCode}. ReShowing Notification with exisiting data.");
                }
            }
        }

        /// <summary>
        /// Loads reshow candidates, filters them, refreshes the survivors from the server and then
        /// runs the normal display path. That path reads rows back through GetNotifications, so
        /// only rows whose persisted state now passes that query reach the toast stage.
        /// </summary>
        public async Task ReshowNotification()
        {
            OMENEventSource.Log.Info($"Inside ReshowNotification.");

            List<Notification> reshowNotificationsList = this.GetReshowNotifications();

            List<Notification> eligibleNotificationList = GetEligibleReshowNotifications(reshowNotificationsList);

            if (eligibleNotificationList?.Count > ZERO)
            {
                await UpdateReshowNotifications(eligibleNotificationList);

                ShowNotificationBasedOnFocusAssistState();
            }
        }

        /// <summary>
        /// Overwrites the local row with the server copy. Missing server values are defaulted
        /// first: expiry seven days ahead in Unix seconds, tag from the ID prefix, FriendlyId from
        /// the tag. These defaults are also written into the server object before it is serialized
        /// into Content, so Content and the row columns agree. ToastTimeStamp becomes now, which
        /// restarts any reshow wait.
        /// </summary>
        internal void UpdateNotificationFromServer(OmenNotification omenNotification, Notification notificationObj)
        {
            LogInfo($"{"Calling UpdateNotificationFromServer to update notification "}" + notificationObj.ID);
            if (omenNotification.ExpiryTimeStamp == ZERO)
            {
                omenNotification.ExpiryTimeStamp =
                    new DateTimeOffset(DateTime.UtcNow.AddDays(7)).ToUnixTimeSeconds();
            }
            if (string.IsNullOrEmpty(omenNotification.ToastTag))
            {
                // Example: ID "abcdef123456" gives tag "abcdef12"; a five-character ID is used
                // whole.
                omenNotification.ToastTag = omenNotification.Id.Substring(0, Math.Min(omenNotification.Id.Length, _char_length));
            }
            if (string.IsNullOrEmpty(omenNotification.FriendlyId))
            {
                omenNotification.FriendlyId = omenNotification.ToastTag;
            }
            // Update the notification
            notificationObj.ID = omenNotification.Id;
            notificationObj.ToastTag = omenNotification.ToastTag;
            notificationObj.State = NEW;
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

        public Task<bool> SendToastNotification()
        {
            // The mutex must be released by the thread that took it, so the whole send runs on one
            // pool thread, which waits there for the server query.
            return Task.Run(() => SendToastNotificationOnOneThread());
        }

        /// <summary>
        /// Only the owner of the named mutex polls and shows; a caller that finds the mutex already
        /// existing, in this process or another using the same name, logs and skips that part.
        /// Analytics submission and expired-row cleanup run afterwards either way, and the method
        /// returns true even when a step failed.
        /// </summary>
        private bool SendToastNotificationOnOneThread()
        {
            try
            {
                using (Mutex mutex = new Mutex(true, NotificationConstants.NOTIFICATION_MUTEX_GUID, out bool result))
                {
                    if (result)
                    {
                        LogInfo("SendToastNotification: NotificationMutex Owned with id: " + NotificationConstants.NOTIFICATION_MUTEX_GUID);
                        
                        // Skipped during the silent period after first login, and until the poll
                        // interval has passed since the last successful poll.
                        if (IsNotificationPollEligible())
                        {
                            QueryNotificationServer().GetAwaiter().GetResult();
                            ShowNotificationBasedOnFocusAssistState();
                        }
                        
                        LogInfo("SendToastNotification: NotificationMutex Released with id: " + NotificationConstants.NOTIFICATION_MUTEX_GUID);
                        // Released only after showing completes, so a concurrent caller cannot
                        // start a second poll in the middle of this one.
                        mutex.ReleaseMutex();
                    }
                    else
                    {
                        LogInfo("SendToastNotification: Another thread already owns the mutex with id: " + NotificationConstants.NOTIFICATION_MUTEX_GUID);
                    }
                }
            }
            catch (Exception ex)
            {
                LogError("SendToastNotification: " + ex.Message);
            }

            try
            {
                SubmitAnalytics();
                CleanExpired();
            }
            catch (Exception ex)
            {
                LogError("SendToastNotification: " + ex.Message);
            }
            return true;
        }

        /// <summary>
        /// When the block-in-fullscreen setting is on, display waits on the lock and focus assist
        /// checks; otherwise rows are shown at once.
        /// </summary>
        internal void ShowNotificationBasedOnFocusAssistState()
        {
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
        /// A locked session always defers. Otherwise PRIORITY_ONLY and ALARMS_ONLY defer, and every
        /// other value, including OFF, FAILED and NOT_SUPPORTED, shows now. Deferring starts the
        /// focus assist timer, whose handler calls back into this method, so the check repeats
        /// until display is allowed or StartFocusAssistTimer finds no NEW rows.
        /// </summary>
        private void HandleFocusAssistTimerAndNotificationShow()
        {
            bool windowLocked = DetectIfWindowIsLocked();
            FocusAssistResult focusAssistResult = DetectFocusAssistState();

            LogInfo("HandleFocusAssistTimerAndNotificationShow: State of isWindowLocked: " + windowLocked.ToString());
            LogInfo("HandleFocusAssistTimerAndNotificationShow: State of FocusAssistResult: " + focusAssistResult.ToString());

            if (windowLocked)
            {
                StartFocusAssistTimer();
            }
            else
            {
                switch (focusAssistResult)
                {
                    case FocusAssistResult.OFF:
                        ShowNotificationsFromRepository();
                        break;

                    case FocusAssistResult.PRIORITY_ONLY:
                    case FocusAssistResult.ALARMS_ONLY:
                        StartFocusAssistTimer();
                        break;

                    default:
                        ShowNotificationsFromRepository();
                        break;
                }
            }
        }

        /// <summary>
        /// Stores the interval first because IsNotificationPollEligible reads it, then replaces any
        /// running timer with a fresh periodic one. Calling it again, even with the same value,
        /// restarts the countdown from zero.
        /// </summary>
        public void StartTimer(double pollDuration)
        {
            _pollDurationSeconds = pollDuration;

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

            // Enable the timer
            _updateTimer.AutoReset = true;
            _updateTimer.Enabled = true;
            _updateTimer.Start();
        }

        /// <summary>
        /// Returns early when no NEW rows remain, which is what ends the defer-and-retry loop.
        /// Otherwise any existing timer is torn down and a new one is started with the fixed focus
        /// assist interval.
        /// </summary>
        public void StartFocusAssistTimer()
        {
            if (NotificationsRepository.GetNotificationsByStateFlags(NotificationSF.NEW).Count() == ZERO)
            {
                return;
            }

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

            // Enable the timer
            _focusAssistTimer.AutoReset = true;
            _focusAssistTimer.Enabled = true;
            _focusAssistTimer.Start();
        }

        /// <summary>
        /// Virtual so a subclass can capture log output.
        /// </summary>
        internal virtual void LogError(string msg)
        {
            OMENEventSource.Log.Error(msg);
        }

        internal virtual void LogInfo(string msg)
        {
            OMENEventSource.Log.Info(msg);
        }
        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// The lock keeps two display passes from selecting and handing over the same rows at once.
        /// </summary>
        private void ShowNotificationsFromRepository()
        {
            lock (_lockSendToastNotification)
            {
                ProcessNotificationList(this.GetNotifications());
                LogInfo("ShowNotificationsFromRepository: Finish SendToastNotificationList");
            }
        }

        /// <summary>
        /// Virtual seam over QueryServer so a subclass can replace the server query.
        /// </summary>
        internal virtual async Task QueryNotificationServer()
        {
            // Query the notification server asynchronously
            await QueryServer();
        }

        internal virtual bool CheckNotificationsEnabled()
        {
            return Utility.IsToastNotificationEnabled();
        }

        /// <summary>
        /// reshowBlocked is passed through to the analytics call; HandleReshowBlock sets it to
        /// true.
        /// </summary>
        internal virtual void SubmitMSAnalytics(Notification notificationObj, bool reshowBlocked = false)
        {
            NotificationAnalytics.SubmitAnalytics(notificationObj, _oCCCommonStore, reshowBlocked, null);
        }

        internal virtual List<Notification> GetReshowNotifications()
        {
            return NotificationsRepository.GetReshowToastNotifications();
        }

        /// <summary>
        /// Builds or refreshes the single gallery image-count notification; for example, newCount
        /// 120 gives text beginning "99+ images have been added". With no existing row, a new one
        /// is created only if 24 hours have passed since the last creation or none was ever
        /// recorded. With an existing row, only its active-from time moves. If neither holds,
        /// notification stays null, the update below does nothing and no badge event is sent.
        /// </summary>
        internal void CreateNewlyAddedImageCountNotification(int newCount)
        {
            bool isNewNotification = false;

            string notificationContent = "{{notificationCount}} images have been added to the OMEN Gallery. Go see what's new!"
                                        .Replace("{{notificationCount}}", GetCountValue(newCount));
            string category = "GALLERY";
            string subCategory = "GALLERY_NEW_IMAGE_COUNT";

            LogInfo($"Request to fetch: notification and notification template for category: {category} and subcategory: {subCategory}.");
            var notification = NotificationsRepository.GetLatestNotificationBySubCategory(subCategory, category);
            var notificationTemplate = GetNotificationsTemplate(category, subCategory);

            if (notification == null && CheckNewlyAddedWallpaperTimestampKeyValid())
            {
                isNewNotification = true;
                string id = Guid.NewGuid().ToString();
                notification = new Notification { ID = id };

                CreateNewWallpaperNotification(notification, notificationTemplate, notificationContent, newCount);
            }
            else if (notification != null)
            {
                notification.ActiveFromTimestamp = DateTimeOffset.Now.ToUnixTimeSeconds();
            }

            UpdateNotificationWithTemplateAndInsert(notification, notificationTemplate, notificationContent, newCount);

            SendEventToUpdateBadgeCount(isNewNotification, notification);

            LogInfo($"CreateNewlyAddedImageCountNotification: unseenNotificationCount complete ");
        }

        /// <summary>
        /// Keeps the row Title and the Title inside the serialized Content in step. Both take the
        /// template title with the count filled in when a template exists and the row uses
        /// templates; otherwise both take the plain content text. A null notification is ignored.
        /// </summary>
        internal void UpdateNotificationWithTemplateAndInsert(Notification notification, NotificationTemplate notificationTemplate, string notificationContent, int newCount)
        {
            if (notification != null)
            {
                OmenNotification omenNotification = JsonConvert.DeserializeObject<OmenNotification>(notification.Content);
                if (notificationTemplate != null && notification.UseMessageTemplate)
                {
                    notification.Title = notificationTemplate.Title.Replace("{{notificationCount}}", GetCountValue(newCount));
                    omenNotification.Title = notificationTemplate.Title.Replace("{{notificationCount}}", GetCountValue(newCount));
                }
                else
                {
                    notification.Title = notificationContent;
                    omenNotification.Title = notificationContent;
                }
                notification.Content = JsonConvert.SerializeObject(omenNotification);
                NotificationsRepository.InsertOrUpdate(NotificationsRepository.Table, notification);
            }
        }

        /// <summary>
        /// Only a newly created notification triggers the badge message; refreshed ones do not.
        /// SendMsgAsync is not awaited, so the caller continues at once.
        /// </summary>
        internal void SendEventToUpdateBadgeCount(bool isNewNotification, Notification notification)
        {
            if (isNewNotification)
            {
                List<Notification> notificationList = new List<Notification> { notification };
                // Send event to stackHelper to update OGH image wallpaper badge count
                new SecurePipeClient("IXVEVO.Omen.Background.NotificationBadgeUpdate", false, null).SendMsgAsync(notificationList, 300000);
            }
        }

        /// <summary>
        /// Caps the shown count: 42 gives "42", 99 gives "99", and 100 gives "99+".
        /// </summary>
        internal string GetCountValue(int newCount)
        {
            return newCount <= 99 ? newCount.ToString() : "99+";
        }

        /// <summary>
        /// Records the creation time first, which starts the 24-hour wait checked by
        /// CheckNewlyAddedWallpaperTimestampKeyValid. The row is filled through
        /// ConvertOmenNotificationToNotification, and the fields set after that call override what
        /// it wrote, so Url ends as "Logo" rather than the logo address. The expiry is three days
        /// ahead, in Unix seconds.
        /// </summary>
        internal void CreateNewWallpaperNotification(Notification notification, NotificationTemplate notificationTemplate, string notificationContent, int newCount)
        {
            NotificationConfigAccess.NewlyAddedWallpaperTimestampKey = DateTimeOffset.Now.ToUnixTimeSeconds();
            var notificationObj = new OmenNotification
            {
                ActiveFromTimestamp = DateTimeOffset.Now.ToUnixTimeSeconds(),
                Category = "GALLERY",
                SubCategory = "GALLERY_NEW_IMAGE_COUNT",
                ExpiryTimeStamp = DateTimeOffset.Now.AddDays(3).ToUnixTimeSeconds(),
                Id = notification.ID,
                NotificationType = IXVEVO.Omen.Core.Common.Enums.NotificationType.TOAST_AND_IN_APP,
                Message = null,
                Title = notificationTemplate == null ? notificationContent : notificationTemplate.Title.Replace("{{notificationCount}}", GetCountValue(newCount)),
                FriendlyId = _galleryNewWallpaperFriendlyId,
                AppLogoImageUrl = GetAppLogoUrl(),
                PromotedPage = "GALLERY",
                PromotedPageSecondLevel = "GALLERY_HOME"
            };
            ConvertOmenNotificationToNotification(notificationObj, notification);
            notification.Level = "INFO";
            notification.ClientVisibility = true;
            notification.CreatedAt = DateTimeOffset.Now.ToUnixTimeSeconds();
            notification.Url = "Logo";
            notification.UseMessageTemplate = true;
        }

        /// <summary>
        /// Chooses the logo address by server stack, with one address for Production and the other
        /// for every other stack.
        /// </summary>
        internal string GetAppLogoUrl()
        {
            if (_oCCCommonStore.CurrentStack != ServerStack.Production)
            {
                return "https://stage-content.example/notification/App_Logo.png";
            }
            return "https://content.example/notification/App_Logo.png";
        }

        /// <summary>
        /// Zero means no creation was ever recorded, and it counts as valid.
        /// </summary>
        internal bool CheckNewlyAddedWallpaperTimestampKeyValid()
        {
            return NotificationConfigAccess.NewlyAddedWallpaperTimestampKey == 0 ||
                NotificationUtilities.IsTwentyFourHoursPassed(NotificationConfigAccess.NewlyAddedWallpaperTimestampKey);
        }

        /// <summary>
        /// Works like UpdateNotificationFromServer but also copies category, type, texts, logo and
        /// promoted pages, and leaves out ScheduleAt, NotificationSubType and ShowAfterDays. It
        /// defaults a missing tag and FriendlyId the same way and sets State to NEW.
        /// </summary>
        internal void ConvertOmenNotificationToNotification(OmenNotification omenNotification, Notification notificationObj)
        {
            LogInfo($"{"Calling UpdateNotificationFromServer to update notification "}" + notificationObj.ID);
            if (omenNotification.ExpiryTimeStamp == ZERO)
            {
                // This default is in Unix seconds. The gallery caller sets its own ExpiryTimeStamp,
                // so this default does not apply there.
                omenNotification.ExpiryTimeStamp =
                    new DateTimeOffset(DateTime.UtcNow.AddDays(3)).ToUnixTimeSeconds();
            }
            if (string.IsNullOrEmpty(omenNotification.ToastTag))
            {
                omenNotification.ToastTag = omenNotification.Id.Substring(0, Math.Min(omenNotification.Id.Length, _char_length));
            }
            if (string.IsNullOrEmpty(omenNotification.FriendlyId))
            {
                omenNotification.FriendlyId = omenNotification.ToastTag;
            }

            notificationObj.ActiveFromTimestamp = omenNotification.ActiveFromTimestamp;
            notificationObj.Category = omenNotification.Category;
            notificationObj.SubCategory = omenNotification.SubCategory;
            notificationObj.NotificationType = omenNotification.NotificationType.ToString();
            notificationObj.Message = omenNotification.Message;
            notificationObj.Title = omenNotification.Title;
            notificationObj.Url = omenNotification.AppLogoImageUrl;
            notificationObj.PromotedPage = omenNotification.PromotedPage;
            notificationObj.PromotedPageSecondLevel = omenNotification.PromotedPageSecondLevel;

            // Update the notification
            notificationObj.ID = omenNotification.Id;
            notificationObj.ToastTag = omenNotification.ToastTag;
            notificationObj.State = NEW;
            notificationObj.Content = JsonConvert.SerializeObject(omenNotification);
            notificationObj.ContentRefreshTimeStamp = DateTime.UtcNow.Ticks;
            notificationObj.ExpiryTimeStamp = omenNotification.ExpiryTimeStamp;
            notificationObj.ToastTimeStamp = DateTime.UtcNow.Ticks;
            notificationObj.FriendlyId = omenNotification.FriendlyId;
            notificationObj.RepeatCount = omenNotification.RepeatCount;
            notificationObj.Priority = omenNotification.Priority;
        }

        /// <summary>
        /// Looks in the template repository first. On a miss with a non-empty category, it runs the
        /// template refresh and looks once more. The result can still be null, and callers then
        /// fall back to plain text.
        /// </summary>
        internal NotificationTemplate GetNotificationsTemplate(string category, string subCategory)
        {
            NotificationTemplate notificationTemplate = NotificationsTemplateRepository.GetNotificationTemplate(category, subCategory);
            if (notificationTemplate == null && !string.IsNullOrEmpty(category))
            {
                NotificationUtilities.GetNotificationTemplate();
                notificationTemplate = NotificationsTemplateRepository.GetNotificationTemplate(category, subCategory);
            }
            return notificationTemplate;
        }

        /// <summary>
        /// Downloads toast notifications for this system and stores the eligible ones as NEW rows,
        /// with ReshowCount reset and ToastTimeStamp at MinValue. Receive analytics are sent only
        /// when the write succeeds. The last-poll timestamp moves only for status codes below 400,
        /// so after a failed poll the next timer tick qualifies again.
        /// </summary>
        private async Task QueryServer()
        {
            LogInfo("QueryServer Sending Query to Server...");
            (ObservableCollection<OmenNotification> omenToastNotification, int statusCode) = await MyNotificationsUtil.DownloadToastNotificationAsync(ProductNumber, NotificationUtilities.DeviceType, true);
            LogInfo("QueryServer Query response received from Server...");
            if (omenToastNotification != null)
            {
                LogInfo($"{nameof(QueryServer)} notifications count: {omenToastNotification.Count}");
                // notificationList is a deferred query: the filter and projection run when
                // InsertOrUpdate enumerates it, and again in the analytics loop below.
                IEnumerable<Notification> notificationList = omenToastNotification.Where(on => IsNotificationEligibleToShow(on)).Select(on =>
                {
                    if (on.ExpiryTimeStamp == ZERO)
                    {
                        on.ExpiryTimeStamp = new DateTimeOffset(DateTime.UtcNow.AddDays(7)).ToUnixTimeSeconds();
                    }

                    if (String.IsNullOrEmpty(on.ToastTag))
                    {
                        on.ToastTag = on.Id.Substring(0, Math.Min(on.Id.Length, _char_length));
                    }

                    if (String.IsNullOrEmpty(on.FriendlyId))
                    {
                        on.FriendlyId = on.ToastTag;
                    }

                    Notification notificationObj = NotificationUtilities.GetNotificationObject(on);
                    notificationObj.State = NEW;
                    notificationObj.Content = JsonConvert.SerializeObject(on);
                    notificationObj.ContentRefreshTimeStamp = DateTime.UtcNow.Ticks;
                    notificationObj.ToastTimeStamp = DateTime.MinValue.Ticks;
                    notificationObj.ReshowCount = NotificationConstants.ZERO;
                    notificationObj.ReShowTimeDuration = on.ReShowTimeDuration;
                    notificationObj.MainCategory = (int)MainCategoryCode.Unknown;
                    return notificationObj;
                });

                bool result = this.NotificationsRepository.InsertOrUpdate(this.NotificationsRepository.Table, notificationList);

                if (result)
                {
                    foreach (Notification notificationObj in notificationList)
                    {
                        NotificationAnalytics.SubmitReceiveAnalytics(notificationObj);
                    }
                }
            }

            LogInfo($"{nameof(QueryServer)} Status code: {statusCode}");
            if (statusCode < Constants.HTTPSTATUSCODE_400)
            {
                UpdateLastNotificationPollTimeStamp();
            }
        }

        /// <summary>
        /// Virtual wrapper over the shared template refresh.
        /// </summary>
        internal virtual void GetNotificationTemplate()
        {
            NotificationUtilities.GetNotificationTemplate();
        }

        /// <summary>
        /// Maps TOAST and TOAST_AND_IN_APP to their constants; any other value maps to IN_APP.
        /// </summary>
        internal string GetNotificationType(NotificationType notificationType)
        {
            switch (notificationType)
            {
                case NotificationType.TOAST:
                    return NotificationConstants.TOAST;

                case NotificationType.TOAST_AND_IN_APP:
                    return NotificationConstants.TOAST_AND_IN_APP;

                default:
                    return NotificationConstants.IN_APP;
            }
        }

        /// <summary>
        /// Virtual seam over the by-ID download used by reshows and by the content refresh.
        /// </summary>
        internal virtual async Task<(ObservableCollection<OmenNotification> Notification, int StatusCode)> GetToastNotificationById(NotificationRequest notificationIdList)
        {
            (ObservableCollection<OmenNotification> notification, int statusCode) = await MyNotificationsUtil.DownloadToastNotificationByIdAsync(notificationIdList);

            return (notification, statusCode);
        }

        /// <summary>
        /// Selects rows to show: not in-app only, expiry (Unix seconds) still in the future, State
        /// equal to ZERO, and category other than EVENT_BASED.
        /// </summary>
        internal virtual List<Notification> GetNotifications()
        {
            return this.NotificationsRepository.Where("NotificationType != '" + NotificationConstants.IN_APP + "'")
                                                .AndWhere($"{((DateTimeOffset)DateTime.UtcNow).ToUnixTimeSeconds()} < {"ExpiryTimeStamp"}")
                                                .AndWhere("State", ZERO)
                                                .AndWhere("Category != 'EVENT_BASED'")
                                                .Select(this.NotificationsRepository.Table);
        }

        /// <summary>
        /// When the welcome toggle is on, rows whose content is older than the configured refresh
        /// duration are queued for a server refresh. Example: with a refresh duration of 86400 s, a
        /// row refreshed 30 hours ago is queued. DownloadNotificationFromServer is not awaited, so
        /// the priority engine gets the list right away, and the refresh updates the same objects
        /// and the repository when the server answers.
        /// </summary>
        private void ProcessNotificationList(List<Notification> notifications)
        {
            LogInfo("Inside ProcessNotificationList");
            if (ShouldEnableWelcomeNotification)
            {
                var notificationIdList = new List<string>();
                foreach (var notification in notifications)
                {
                    // ContentRefreshTimeStamp holds UTC ticks, so it is compared with UtcNow.
                    var contentUpdateTimeStamp = new DateTime(notification.ContentRefreshTimeStamp);
                    var duration = DateTime.UtcNow.Subtract(contentUpdateTimeStamp).TotalSeconds;

                    if (NotificationConfigAccess.GetNotificationContentRefreshDuration() < duration)
                    {
                        notificationIdList.Add(notification.ID);
                    }
                }
                DownloadNotificationFromServer(notificationIdList, notifications);
            }
            PriorityEngine?.SendPriorityNotification(notifications, null);
        }

        /// <summary>
        /// Does nothing for an empty ID list; otherwise it requests those IDs and passes any
        /// returned items to UpdateNotification.
        /// </summary>
        public async void DownloadNotificationFromServer(List<string> notificationIdList, List<Notification> notificationsList)
        {
            OMENEventSource.Log.Info($"{"DownloadNotificationFromServer - download notification from server if it is older than 24hrs."}");

            var notificationIdRequest = new NotificationRequest
            {
                NotificationIds = notificationIdList
            };

            if (notificationIdList.Count > 0)
            {
                (ObservableCollection<OmenNotification> Notification, int StatusCode) toast = await GetToastNotificationById(notificationIdRequest);
                if (toast.Notification.Count > 0)
                {
                    UpdateNotification(toast.StatusCode, toast.Notification, notificationsList);
                }
            }
        }

        /// <summary>
        /// Applies server copies only when the status is exactly 200. Each server item is matched
        /// to local rows by ID in a nested loop, rebuilt through UpdateNotificationFromServer and
        /// written through a new repository instance.
        /// </summary>
        public void UpdateNotification(int statusCode, ObservableCollection<OmenNotification> omenNotificationList, List<Notification> notificationList)
        {
            if (omenNotificationList.Count > 0 && statusCode == Constants.HTTPSTATUSCODE_200)
            {
                OMENEventSource.Log.Info($"{"Downloaded notification from server."}");
                var notificationsRepo = new NotificationsRepository(false);

                for (int index = 0; index < omenNotificationList.Count; index++)
                {
                    for (int notificationIndex = 0; notificationIndex < notificationList.Count; notificationIndex++)
                    {
                        if (omenNotificationList[index].Id == notificationList[notificationIndex].ID)
                        {
                            UpdateNotificationFromServer(omenNotificationList[index], notificationList[notificationIndex]);
                            notificationsRepo.InsertOrUpdate(notificationsRepo.Table, notificationList[notificationIndex]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// PriorityEngineEvent payload: Item1 is the notification, Item2 the user-notification flag
        /// and Item3 the app ID.
        /// </summary>
        public void SendToastHandler(Tuple<Notification, bool, string> notificationTuple)
        {
            SendToast(notificationTuple.Item1, notificationTuple.Item2, notificationTuple.Item3);
        }

        /// <summary>
        /// User notifications are first rebuilt into a new NEW row. Per-category settings can then
        /// stop the toast without any record; otherwise the system toast setting decides between
        /// sending and recording a block. Any exception is logged and swallowed.
        /// </summary>
        public void SendToast(Notification notificationObj, bool isUserNotification = false, string appId = null)
        {
            try
            {

                if (isUserNotification)
                {
                    notificationObj = UpdateNotificationMetadata(notificationObj);
                }

                LogInfo($"{nameof(SendToast)} isUserNotification: {isUserNotification}");

                if (!CheckNotificationSettingsEnabled(notificationObj))
                {
                    return;
                }

                if (CheckNotificationsEnabled())
                {
                    SendEligibleToastNotification(notificationObj, isUserNotification, appId);
                }
                else
                {
                    HandleBlockState(notificationObj);
                }
            }
            catch (Exception ex)
            {
                LogError("SendToast error in Send Toast: " + ex.Message);
            }
        }

        /// <summary>
        /// Reshown rows go through HandleReshowBlock first, which sets both block flags, so the
        /// check below then skips a second submission and only the reshow-blocked analytics is
        /// sent. A row with neither flag gets both set and blocked analytics submitted once. In
        /// every case, the block reason is recorded when the setting is full screen or all.
        /// </summary>
        internal void HandleBlockState(Notification notificationObj)
        {
            HandleReshowBlock(notificationObj);

            if ((notificationObj.State & ((int)NotificationSF.BLOCKED_PENDING_ANALYTIC | (int)NotificationSF.BLOCKED)) != ((int)NotificationSF.BLOCKED_PENDING_ANALYTIC | (int)NotificationSF.BLOCKED))
            {
                notificationObj.State |= ((int)NotificationSF.BLOCKED_PENDING_ANALYTIC | (int)NotificationSF.BLOCKED);
                notificationObj.ToastTimeStamp = DateTime.UtcNow.Ticks;
                SubmitMSAnalytics(notificationObj);
                LogInfo($"SendToast Submitting Blocked Analytics : {notificationObj.ID}");

                this.NotificationsRepository.InsertOrUpdate(this.NotificationsRepository.Table, notificationObj);
            }

            NotificationSettingState settingState = NotificationBlockedSetting();
            if (settingState == NotificationSettingState.BlockedFullscreen)
            {
                ToastNotificationAnalyticsRepository.UpdateToastBlockForOGHAnalytics(notificationObj.ID, DateTime.UtcNow.Ticks);
            }
            else if (settingState == NotificationSettingState.BlockedAll)
            {
                ToastNotificationAnalyticsRepository.UpdateToastBlockForAllAnalytics(notificationObj.ID, DateTime.UtcNow.Ticks);
            }
        }

        /// <summary>
        /// Virtual seam so the blocked-setting detection can be replaced.
        /// </summary>
        internal virtual NotificationSettingState NotificationBlockedSetting()
        {
            return DetectNotificationBlockedSetting();
        }

        /// <summary>
        /// Content is deserialized to read the schedule, buttons and texts. A schedule time later
        /// today defers the toast: State gains SCHEDULED, ToastTimeStamp gets the UTC time it is
        /// due, and a one-shot timer starts. Otherwise the toast is shown now. The row is persisted
        /// in both cases.
        /// </summary>
        internal void SendEligibleToastNotification(Notification notificationObj, bool isUserNotification, string appId)
        {
            OmenNotification notification = JsonConvert.DeserializeObject<OmenNotification>(notificationObj.Content);

            var scheduleDuration = GetScheduleDuration(notification.ScheduleAt, out DateTime toastTime);

            LogInfo($"{nameof(SendToast)} scheduleDuration in sec: {scheduleDuration}");

            if (scheduleDuration <= ZERO)
            {
                var toastTag = GetToastTag(notificationObj, isUserNotification);
                var imagePath = GetImagePath(notificationObj, isUserNotification, notification);
                var promotedPageMapper = new PromotedPageMapper();

                // User notifications take the promoted pages from the row; other notifications
                // take them from the deserialized content.
                var launchString = isUserNotification ? GetLaunchString("appLaunch", notification.Id, promotedPageMapper.GetClientSidePromotedPage(notificationObj.PromotedPage), promotedPageMapper.GetClientSidePromotedPageSecondLevel(notificationObj.PromotedPageSecondLevel), appId) :
                    GetLaunchString("appLaunch", notification.Id, promotedPageMapper.GetClientSidePromotedPage(notification.PromotedPage), promotedPageMapper.GetClientSidePromotedPageSecondLevel(notification.PromotedPageSecondLevel), appId);
                LogInfo("SendToast Selected ToastTag: toastTag imagePath: " + imagePath);

                var toastButtons = GetToastButtons(notification, launchString, appId);

                ToastScenario toastScenario = GetToastScenario(notificationObj);

                ShowToast(notification, imagePath, toastTag, toastButtons, notificationObj.ToastTag, launchString, toastScenario);
            }
            else
            {
                notificationObj.State |= ((int)NotificationSF.SCHEDULED);
                notificationObj.ToastTimeStamp = toastTime.Ticks;
                StartScheduleTimer(scheduleDuration);
                LogInfo($"SendToast SCHEDULED_AS_TOAST : {notificationObj.ID}");
            }

            this.NotificationsRepository.InsertOrUpdate(this.NotificationsRepository.Table, notificationObj);
        }

        /// <summary>
        /// Virtual so a subclass can capture toasts. It registers the activation, dismissal and
        /// failure callbacks below and passes the row's toast tag as the remote ID.
        /// </summary>
        internal virtual void ShowToast(OmenNotification notification, string imagePath, ToastTag tag, ToastButton[] toastButtons, string toastTag, string launchString, ToastScenario toastScenario)
        {
            Utility.SendToast(notification.Title, notification.Message, imagePath: imagePath, toastTag: tag, checkToggleOn: true, toastButtons: toastButtons, toastScenario: toastScenario, OnActivated: ToastActivatedCallBack, OnDismissed: ToastDismissedCallBack, OnFailed: ToastFailedCallBack, heroImageUrl: notification.HeroImageUrl, remoteId: toastTag, notificationId: notification.Id, launchString: launchString);
        }

        /// <summary>
        /// Per-category settings apply only to a logged-in user with the user-notification toggle
        /// on; in every other case this returns true.
        /// </summary>
        internal bool CheckNotificationSettingsEnabled(Notification notificationObj)
        {
            if (IsUserLoggidIn() && ShouldEnableUserNotification)
            {
                if (!IsNotificationSettingsEligible(notificationObj))
                {
                    LogInfo($"SendToast Blocked by Notification Settings for category: {notificationObj.Category}");
                    return false;
                }
            }
            return true;
        }

        internal virtual bool IsNotificationSettingsEligible(Notification notificationObj)
        {
            return new NotificationSettingsUtility().IsNotificationSettingsEnabled(notificationObj.Category, "toast");
        }

        /// <summary>
        /// Returns Default for every notification.
        /// </summary>
        internal ToastScenario GetToastScenario(Notification notificationObj)
        {
            return ToastScenario.Default;
        }

        /// <summary>
        /// Builds buttons in descending ToastButtonOrder, so orders 1, 3, 2 become 3, 2, 1. A
        /// button whose action is "appLaunch" reuses the toast's own launch string; any other
        /// action gets a launch string with that action and no promoted pages. No buttons gives an
        /// empty array, never null.
        /// </summary>
        internal ToastButton[] GetToastButtons(OmenNotification notification, string launchString, string appId)
        {
            ToastButton[] toastButtons = new ToastButton[0];
            if (notification.ToastButtons != null && notification.ToastButtons.Length > 0)
            {
                toastButtons = new ToastButton[notification.ToastButtons.Length];

                IOrderedEnumerable<OmenToastButton> sortedToastButtons = notification.ToastButtons.ToList().OrderByDescending(tb => tb.ToastButtonOrder);

                for (int index = 0; index < sortedToastButtons.Count(); index++)
                {
                    OmenToastButton toastButton = sortedToastButtons.ElementAt(index);

                    string launchStringforButton = toastButton.ToastButtonAction.Equals("appLaunch") ? launchString : GetLaunchString(toastButton.ToastButtonAction, notification.Id, null, null, appId);
                    toastButtons[index] = new ToastButton(toastButton.ToastButtonText, launchStringforButton);
                    toastButtons[index].ImageUri = toastButton.ToastButtonIconUrl;
                }
            }
            return toastButtons;
        }

        /// <summary>
        /// Stamps the welcome shown time only for the WELCOME category, and only when the welcome
        /// toggle is on.
        /// </summary>
        internal void UpdateShownTimeStamp(Notification notificationObj)
        {
            if (ShouldEnableWelcomeNotification && notificationObj.Category == "WELCOME")
            {
                NotificationStore.WelcomeShownTimestamp = DateTime.UtcNow.Ticks;
            }
        }

        /// <summary>
        /// Picks the image source by case. Gallery user notifications use the stack logo. Templated
        /// user notifications use the hosted avatar when it is a known resource, else the avatar
        /// path helper. Other user notifications use RequesterAvatarName as given, and non-user
        /// notifications use the content's logo.
        /// </summary>
        internal string GetImagePath(Notification notificationObj, bool isUserNotification, OmenNotification notification)
        {
            if (notificationObj.Category == "GALLERY" && isUserNotification)
            {
                if (_oCCCommonStore.CurrentStack != ServerStack.Production)
                {
                    return "https://stage-content.example/notification/App_Logo.png";
                }
                return "https://content.example/notification/App_Logo.png";
            }
            else if (isUserNotification && notificationObj.UseMessageTemplate)
            {
                if (new FileUtils().ResourceExists("images/avatar/" + notificationObj.RequesterAvatarName, "IXVEVO.UnifiedLogin"))
                {
                    // Loads avatar metadata first; the host URL below is read from
                    // AvatarImageMetadataList after that call.
                    new WELVAVELClientConfig(LoginUtilities.LoginSecC(), true).GetAvatarImageMetadata();
                    return AvatarImageMetadataList.Instance?.HostUrl + notificationObj.RequesterAvatarName;
                }
                return NotificationUtilities.GetAvatarPath(notificationObj.RequesterAvatarName);
            }
            else if (isUserNotification && !notificationObj.UseMessageTemplate)
            {
                return notificationObj.RequesterAvatarName;
            }
            return notification.AppLogoImageUrl;
        }

        /// <summary>
        /// Only templated user notifications outside the gallery get the avatar tag; all others get
        /// OMEN.
        /// </summary>
        internal ToastTag GetToastTag(Notification notificationObj, bool isUserNotification)
        {
            if (notificationObj.Category == "GALLERY" && isUserNotification)
            {
                return ToastTag.OMEN;
            }
            else if (isUserNotification && notificationObj.UseMessageTemplate)
            {
                return ToastTag.OMEN_AVATAR;
            }
            return ToastTag.OMEN;
        }

        internal virtual bool IsUserLoggidIn()
        {
            return NotificationUtilities.IsUserLoggedIn();
        }

        /// <summary>
        /// Fills a missing tag and FriendlyId on the incoming object, then returns a new row reset
        /// to NEW, with ReshowCount zero and ToastTimeStamp at MinValue. Content is the serialized
        /// incoming Notification, which SendEligibleToastNotification later reads as
        /// OmenNotification by matching JSON property names.
        /// </summary>
        internal Notification UpdateNotificationMetadata(Notification notificationObj)
        {
            if (string.IsNullOrEmpty(notificationObj.ToastTag))
            {
                notificationObj.ToastTag = notificationObj.ID.Substring(0, Math.Min(notificationObj.ID.Length, 8));
            }
            if (string.IsNullOrEmpty(notificationObj.FriendlyId))
            {
                notificationObj.FriendlyId = notificationObj.ToastTag;
            }

            Notification tempNotificationObj = new Notification
            {
                ID = notificationObj.ID,
                ToastTag = notificationObj.ToastTag,
                State = NEW,
                Content = JsonConvert.SerializeObject(notificationObj),
                ContentRefreshTimeStamp = DateTime.UtcNow.Ticks,
                ExpiryTimeStamp = notificationObj.ExpiryTimeStamp,
                ToastTimeStamp = DateTime.MinValue.Ticks,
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

            return tempNotificationObj;
        }

        /// <summary>
        /// Only rows already shown at least once take this path; they get both block flags and
        /// analytics with reshowBlocked set.
        /// </summary>
        internal void HandleReshowBlock(Notification notificationObj)
        {
            if (notificationObj.ReshowCount > 0)
            {
                notificationObj.State |= ((int)NotificationSF.BLOCKED_PENDING_ANALYTIC | (int)NotificationSF.BLOCKED);
                notificationObj.ToastTimeStamp = DateTime.UtcNow.Ticks;
                SubmitMSAnalytics(notificationObj, true);
                LogInfo($"HandleReshowBlock Submitted Reshow Blocked Analytics : {notificationObj.ID}");
                this.NotificationsRepository.InsertOrUpdate(this.NotificationsRepository.Table, notificationObj);
            }
        }

        /// <summary>
        /// Adds DELAY_SEC to the wait so the timer fires after the due time rather than before it.
        /// The timer is one-shot and is not stored in a field, so nothing here can stop it.
        /// </summary>
        private void StartScheduleTimer(double pollDuration)
        {
            pollDuration += NotificationConstants.DELAY_SEC;
            Timer scheduleUpdateTimer = new Timer(TimeSpan.FromSeconds(pollDuration).TotalMilliseconds);

            scheduleUpdateTimer.Elapsed += ScheduleTimeElapsed;
            scheduleUpdateTimer.AutoReset = false;
            scheduleUpdateTimer.Enabled = true;
            scheduleUpdateTimer.Start();
        }

        private void ScheduleTimeElapsed(object sender, ElapsedEventArgs e)
        {
            //To prevent duplicating sendtoast on timer trigger at HH:mm:ss:000
            lock (_scheduleLockobj)
            {
                SendScheduledToastNotification();
            }
        }

        /// <summary>
        /// Finds due scheduled rows: not in-app only, unexpired, ToastTimeStamp (the UTC ticks set
        /// when scheduling) already past, and State matched against SCHEDULED.
        /// </summary>
        public virtual List<Notification> GetScheduledNotification()
        {
            return NotificationsRepository.Where("NotificationType != '" + NotificationConstants.IN_APP + "'")
                                                .AndWhere($"{((DateTimeOffset)DateTime.UtcNow).ToUnixTimeSeconds()} < {"ExpiryTimeStamp"}")
                                                .AndWhere($"{"ToastTimeStamp"} < {DateTime.UtcNow.Ticks}")
                                                .AndWhere("State", (int)NotificationSF.SCHEDULED)
                                                .Select(NotificationsRepository.Table);
        }

        /// <summary>
        /// Scheduled rows pass through the same refresh and priority engine step as polled rows.
        /// </summary>
        public void SendScheduledToastNotification()
        {
            LogInfo("Calling SendScheduledToastNotification to send scheduled notification");
            List<Notification> notificationList = GetScheduledNotification();
            ProcessNotificationList(notificationList);
        }

        /// <summary>
        /// Returns the seconds from now until today's ScheduleAt time, in local time, and sets
        /// toastTime to that moment in UTC. Example: now 17:00:00 with ScheduleAt "18:30:00" gives
        /// 5400, and 18:30 local converted to UTC. An empty or invalid value, or a time less than
        /// one second away, gives zero and leaves toastTime at now.
        /// </summary>
        private double GetScheduleDuration(string scheduleAt, out DateTime toastTime)
        {
            DateTime dateNow = DateTime.Now;
            toastTime = dateNow.ToUniversalTime();

            if (string.IsNullOrEmpty(scheduleAt))
            {
                return NotificationConstants.ZERO;
            }

            try
            {
                if (!ValidateScheduleAt(scheduleAt, out int hours, out int minutes, out int seconds))
                {
                    return NotificationConstants.ZERO;
                }

                // Built from today's local date, so a time earlier than now is not moved to
                // tomorrow; it gives a negative difference, and the toast shows at once.
                var scheduleDate = new DateTime(dateNow.Year, dateNow.Month, dateNow.Day, hours, minutes, seconds);
                LogInfo($"{nameof(GetScheduleDuration)} hours: {hours} : mins : {minutes} : seconds : {seconds}");
                var timeDiff = scheduleDate.Subtract(dateNow);

                if (timeDiff.TotalSeconds < 1)
                {
                    return NotificationConstants.ZERO;
                }

                toastTime = scheduleDate.ToUniversalTime();

                return timeDiff.TotalSeconds;
            }
            catch (Exception ex)
            {
                LogError("GetScheduleDuration: " + ex.Message);
            }

            return NotificationConstants.ZERO;
        }

        /// <summary>
        /// Expects "H:M:S" as three colon-separated parts. Hours must fall in Enumerable.Range(0,
        /// MAX_HOURS), and minutes and seconds in Enumerable.Range(0, MAX_MIN_SEC); Range takes a
        /// count, so each upper bound is exclusive. Fewer than three parts, such as "18:30", or
        /// non-numeric text throws inside the try and returns false.
        /// </summary>
        private bool ValidateScheduleAt(string scheduleAt, out int hours, out int minutes, out int seconds)
        {
            hours = NotificationConstants.ZERO;
            minutes = NotificationConstants.ZERO;
            seconds = NotificationConstants.ZERO;

            try
            {
                string[] parameters = scheduleAt.Split(':');
                hours = Convert.ToInt32(parameters[0]);
                minutes = Convert.ToInt32(parameters[1]);
                seconds = Convert.ToInt32(parameters[2]);

                if (Enumerable.Range(NotificationConstants.ZERO, NotificationConstants.MAX_HOURS).Contains(hours)
                   && Enumerable.Range(NotificationConstants.ZERO, NotificationConstants.MAX_MIN_SEC).Contains(minutes)
                   && Enumerable.Range(NotificationConstants.ZERO, NotificationConstants.MAX_MIN_SEC).Contains(seconds))
                {
                    LogInfo("ValidateScheduleAt Valid schedule time : " + scheduleAt);
                    return true;
                }
            }
            catch (Exception ex)
            {
                LogError("ValidateScheduleAt Error in validating schedule time: " + ex.Message);
            }
            return false;
        }
        #endregion Private Methods

        #region Static Methods

        /// <summary>
        /// Builds the activation arguments with the fixed keys action, remoteId, promotedPage,
        /// promotedPageSecondLevel and appId.
        /// </summary>
        private static string GetLaunchString(string action, string remoteId, string promotedPage, string promotedPageSecondLevel, string appId)
        {
            QueryString queryString = new QueryString();
            queryString.Add("action", action);
            queryString.Add("remoteId", remoteId);
            queryString.Add("promotedPage", promotedPage);
            queryString.Add("promotedPageSecondLevel", promotedPageSecondLevel);
            queryString.Add("appId", appId);

            return queryString.ToString();
        }

        /// <summary>
        /// Takes rows flagged shown-pending-analytics that lack the shown-MS-analytic flag, submits
        /// them and writes the whole filtered list back. The repository result is filtered again
        /// here so only rows with the exact flag bits qualify; a null result becomes an empty
        /// sequence.
        /// </summary>
        private void SubmitAnalytics()
        {
            var notifications = this.NotificationsRepository.GetNotificationsByStateFlags(NotificationSF.SHOWN_PENDING_ANALYTIC) ?? Enumerable.Empty<Notification>();

            notifications = notifications
                .Where(n => (n.State & (int)NotificationSF.SHOWN_PENDING_ANALYTIC) == (int)NotificationSF.SHOWN_PENDING_ANALYTIC)
                .Where(n => !((n.State & (int)NotificationSF.SHOWN_MS_ANALYTIC) == (int)NotificationSF.SHOWN_MS_ANALYTIC))
                .ToList();

            // Submissions run concurrently and may finish in any order; Parallel.ForEach returns
            // only when all are done, so the write-back follows every submission.
            Parallel.ForEach(notifications, n =>
            {
                NotificationAnalytics.SubmitAnalytics(n, _oCCCommonStore);
            });

            this.NotificationsRepository.InsertOrUpdate(this.NotificationsRepository.Table, notifications);
        }

        /// <summary>
        /// Deletes expired toast rows; runs after every poll attempt, whether or not the mutex was
        /// owned.
        /// </summary>
        internal void CleanExpired()
        {
            this.NotificationsRepository.DeleteExpiredToastNotifications();
        }

        /// <summary>
        /// Marks a failed toast as blocked in full screen and submits analytics only once; if both
        /// flags are already set, nothing is resubmitted. Quotes around RemoteId are trimmed before
        /// the lookup.
        /// </summary>
        private void ToastFailedCallBack(ToastNotification sender, ToastFailedEventArgs args)
        {
            try
            {
                var id = sender?.RemoteId;

                if (!string.IsNullOrEmpty(id))
                {
                    Notification notification = this.NotificationsRepository.Where("ID", sender.RemoteId.Trim('"')).Select(this.NotificationsRepository.Table).FirstOrDefault();

                    if ((notification.State & (int)(NotificationSF.BLOCKED_PENDING_ANALYTIC | NotificationSF.BLOCKED_FULLSCREEN)) != (int)(NotificationSF.BLOCKED_PENDING_ANALYTIC | NotificationSF.BLOCKED_FULLSCREEN))
                    {
                        notification.State |= Convert.ToInt32(NotificationSF.BLOCKED_PENDING_ANALYTIC | NotificationSF.BLOCKED_FULLSCREEN);
                        NotificationAnalytics.SubmitAnalytics(notification, _oCCCommonStore);
                        this.NotificationsRepository.InsertOrUpdate(this.NotificationsRepository.Table, notification);
                        LogInfo($"ToastFailedCallBack: Blocked Notification analytics submitted to MS from background for ID : {id}");
                    }

                }
                LogInfo(nameof(ToastFailedCallBack));
            }
            catch (Exception ex)
            {
                LogError("ToastFailedCallBack: " + ex.Message);
            }
        }

        /// <summary>
        /// Only activations whose arguments contain the dismiss marker are recorded, on a pool
        /// thread; other activations are only logged here.
        /// </summary>
        private void ToastActivatedCallBack(ToastNotification sender, object args)
        {
            LogInfo(nameof(ToastActivatedCallBack));

            var remoteId = sender?.RemoteId;
            var action = (args as ToastActivatedEventArgs).Arguments;

            Task.Run(() =>
            {
                if (action.Contains(_toastArgDismiss))
                {
                    LogInfo("Toast Dismiss button is clicked");
                    SubmitDismissAnalytics(NotificationSF.DISMISSED_PENDING_ANALYTIC | NotificationSF.DISMISSED, remoteId);
                    ToastNotificationAnalyticsRepository.UpdateToastDismissAnalytics(remoteId, DateTime.UtcNow.Ticks);
                }
            });
        }

        /// <summary>
        /// Only a user cancel is recorded as a dismissal; other reasons, such as a timeout or the
        /// app hiding the toast, fall outside the map and are only logged.
        /// </summary>
        private void ToastDismissedCallBack(ToastNotification sender, ToastDismissedEventArgs args)
        {
            try
            {
                var remoteId = sender?.RemoteId;

                var stateMapping = new Dictionary<ToastDismissalReason, NotificationSF>
                            {
                                { ToastDismissalReason.UserCanceled, NotificationSF.DISMISSED_PENDING_ANALYTIC | NotificationSF.DISMISSED }
                            };

                if (!string.IsNullOrEmpty(remoteId) && stateMapping.TryGetValue(args.Reason, out NotificationSF stateToStore))
                {
                    SubmitDismissAnalytics(stateToStore, remoteId);
                    ToastNotificationAnalyticsRepository.UpdateToastDismissAnalytics(remoteId, DateTime.UtcNow.Ticks);
                }
                LogInfo("ToastDismissedCallBack : " + remoteId);
            }
            catch (Exception ex)
            {
                LogError($"ToastDismissedCallBack: " + ex.Message);
            }
        }

        /// <summary>
        /// Shared by the dismiss button and the dismissed callback; the flag check means a toast
        /// dismissed both ways submits analytics only once.
        /// </summary>
        internal void SubmitDismissAnalytics(NotificationSF stateToStore, string remoteId)
        {
            var notification = this.NotificationsRepository.Where("ID", remoteId.Trim('"')).Select(this.NotificationsRepository.Table).FirstOrDefault();

            LogInfo($"{nameof(ToastDismissedCallBack)}: ToastDismissedCallBack State to store : {Convert.ToInt32(stateToStore)}");

            if ((notification.State & (int)(NotificationSF.DISMISSED_PENDING_ANALYTIC | NotificationSF.DISMISSED)) != (int)(NotificationSF.DISMISSED_PENDING_ANALYTIC | NotificationSF.DISMISSED))
            {
                notification.State |= Convert.ToInt32(stateToStore);
                NotificationAnalytics.SubmitAnalytics(notification, _oCCCommonStore);
                this.NotificationsRepository.InsertOrUpdate(this.NotificationsRepository.Table, notification);
                LogInfo($"{nameof(ToastDismissedCallBack)}: ToastDismissedCallBack Notification analytics submitted to MS from background for ID : {remoteId}");
            }
        }

        /// <summary>
        /// Server items must carry the TOAST flag. New IDs pass, and known rows pass unless already
        /// shown as a toast or scheduled, so a poll does not reset those rows back to NEW.
        /// </summary>
        private bool IsNotificationEligibleToShow(OmenNotification notification)
        {
            if (!notification.NotificationType.HasFlag(NotificationType.TOAST))
            {
                return false;
            }
            Notification notificationInRepo = this.NotificationsRepository.Where("ID", notification.Id).Select(this.NotificationsRepository.Table).FirstOrDefault();
            if (notificationInRepo == null)
            {
                return true;
            }
            if ((notificationInRepo.State & (int)NotificationSF.SHOWN_AS_TOAST) == (int)NotificationSF.SHOWN_AS_TOAST ||
                (notificationInRepo.State & (int)NotificationSF.SCHEDULED) == (int)NotificationSF.SCHEDULED)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The parameter is converted with FromSeconds, so it is a count of seconds.
        /// </summary>
        private void StartNewTimerInstance(double pollDurationHrs)
        {
            _updateTimer = new Timer(TimeSpan.FromSeconds(pollDurationHrs).TotalMilliseconds);
            _updateTimer.Elapsed += PollTimeElapsed;
        }

        private void StartNewFocusAssistTimerInstance(double pollDurationHrs)
        {
            _focusAssistTimer = new Timer(TimeSpan.FromSeconds(pollDurationHrs).TotalMilliseconds);
            _focusAssistTimer.Elapsed += FocusAssistTimerElapsed;
        }

        /// <summary>
        /// Detaches the handler before disposing, so the replacement timer is the only one wired to
        /// PollTimeElapsed.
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
        /// Stored in Unix seconds; IsNotificationPollEligible reads it back through
        /// ConvertSecondsToDateTime.
        /// </summary>
        private void UpdateLastNotificationPollTimeStamp()
        {
            _oCCCommonStore.LastToastNotificationSeenTimestamp = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        /// <summary>
        /// SendToastNotification is not awaited, so the scheduled-row pass runs on this timer
        /// thread while the poll runs on a pool thread.
        /// </summary>
        private void PollTimeElapsed(object sender, ElapsedEventArgs e)
        {
            LogInfo("Calling PollTimeElapsed");
            // Send the toast notification asynchronously
            SendToastNotification();
            SendScheduledToastNotification();
        }

        /// <summary>
        /// Stops the retry timer before rechecking; the recheck starts a new timer if display must
        /// still wait.
        /// </summary>
        private void FocusAssistTimerElapsed(object sender, ElapsedEventArgs e)
        {
            (sender as Timer)?.Stop();
            HandleFocusAssistTimerAndNotificationShow();
        }

        /// <summary>
        /// Runs three checks in order. The silent period since first login must have passed; a zero
        /// last-poll time means never polled and qualifies; otherwise the time since the last poll
        /// must reach _pollDurationSeconds. Example: an interval of 3600 s with the last poll 1800
        /// s ago gives false. Any exception also gives false.
        /// </summary>
        private bool IsNotificationPollEligible()
        {
            try
            {
                var silentPeriodTimeElapsed = DateTime.UtcNow.Subtract(this.NotificationsBgUtility.ConvertSecondsToDateTime(NotificationStore.WindowsFirstLoginDateTime));

                if (silentPeriodTimeElapsed.TotalSeconds < NotificationConstants.SILENT_DURATION_SEC)
                {
                    LogInfo($"{"IsNotificationPollEligible"}:Notification Not Eligible based on silent period duration: {silentPeriodTimeElapsed.TotalSeconds}");
                    return false;
                }

                if (_oCCCommonStore.LastToastNotificationSeenTimestamp == 0)
                {
                    LogInfo($"{nameof(IsNotificationPollEligible)}:NotificationPollEligible LastToastNotificationSeenTimestamp: {_oCCCommonStore.LastToastNotificationSeenTimestamp}");
                    return true;
                }

                var timeDifference = DateTime.UtcNow.Subtract(this.NotificationsBgUtility.ConvertSecondsToDateTime(_oCCCommonStore.LastToastNotificationSeenTimestamp));
                LogInfo($"{"IsNotificationPollEligible"}: Duration since last poll: {timeDifference.TotalSeconds}");
                LogInfo($"{"IsNotificationPollEligible"}: Poll Duration {_pollDurationSeconds}");

                if (timeDifference.TotalSeconds >= _pollDurationSeconds)
                {
                    LogInfo($"{"IsNotificationPollEligible"}:NotificationPollEligible based on duration: {timeDifference.TotalSeconds}");
                    return true;
                }
            }
            catch (Exception ex)
            {
                LogError("IsNotificationPollEligible: " + ex.Message);
            }

            return false;
        }

        /// <summary>
        /// Copies the state name into unmanaged memory, queries it with a pointer-sized buffer and
        /// casts the returned value to a mode before freeing the memory. A nonzero status leaves
        /// the result at OFF, and an exception also gives OFF, so display is allowed by default.
        /// </summary>
        internal virtual FocusAssistResult DetectFocusAssistState()
        {
            try
            {
                var notifcationState = FocusAssistResult.OFF;

                var queryBufferSize = (uint)Marshal.SizeOf(typeof(IntPtr));
                var queryStatePtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(WNF_STATE_NAME)));
                Marshal.StructureToPtr(_wNF_SHEL_QUIETHOURS_ACTIVE_PROFILE_CHANGED, queryStatePtr, false);
                if (NtQueryWnfStateData(queryStatePtr, IntPtr.Zero, IntPtr.Zero, out _, out IntPtr queryStateDataPtr, ref queryBufferSize) == 0)
                {
                    notifcationState = (FocusAssistResult)(int)queryStateDataPtr;
                }
                Marshal.FreeHGlobal(queryStatePtr);

                return notifcationState;
            }
            catch (Exception ex)
            {
                LogError($"DetectFocusAssistState(): Failed to find Focus Assist State : " + ex.ToString());
                return FocusAssistResult.OFF;
            }
        }

        /// <summary>
        /// Opens the Default desktop and tries to switch to it; a failed switch is taken as a
        /// locked session. The handle is closed on both outcomes. Failing to open the desktop, or
        /// any exception, gives false, so display is not held back.
        /// </summary>
        public static bool DetectIfWindowIsLocked()
        {
            try
            {
                int hDesktop = -1;
                hDesktop = OpenDesktop("Default", 0, false, 0x0100);
                if (hDesktop != 0)
                {
                    int val = SwitchDesktop(hDesktop);
                    if (val == 0)
                    {
                        CloseDesktop(hDesktop);
                        return true;
                    }
                    else
                    {
                        CloseDesktop(hDesktop);
                    }
                }
                else
                {
                    OMENEventSource.Log.Error("DetectIfWindowIsLocked(): Could not access the desktop");
                }
                return false;

            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("DetectIfWindowIsLocked(): Failed to find DetectIfWindowIsLocked : " + ex.Message);
                return false;
            }
        }
        #endregion Static Methods
    }
}

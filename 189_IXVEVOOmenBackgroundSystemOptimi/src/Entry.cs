/*
 * Runs as a background entry that links the optimizer's stored cleaner and booster settings with a
 * desktop app and a notification service over named pipes. Initial starts three pipe servers,
 * seeds default booster categories once, opens the games repository, then pushes feature toggles
 * and a boosting-status query outward. Incoming messages land in ReceiveMsg (desktop commands),
 * ReceiveMsgToggle (notification and toast requests) and ReceiveInitMsg (toggle and
 * notification-count sync), and most replies go back on worker tasks. Static state such as STATUS,
 * _isGameRunning, _sizeString and _whitelistCache is written by these handlers and by game launch
 * and close events, and read by later messages. Profile changes trigger an immediate settings
 * resend or, while STATUS holds DESKTOP_CURRENT_BOOSTER_SETTING, a ten-second debounced resend.
 */
using GameBoosterLib;
using IXVEVO.Omen.Background.SystemOptimizerBg.Properties;
using IXVEVO.Omen.Core.Background.Basic;
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.DataStructure.Enums.SystemOptimizer;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Features.Services.Games.Common.Events;
using IXVEVO.Omen.Features.Services.Games.Common.GameList;
using IXVEVO.Omen.Features.Services.Games.Common.Models;
using IXVEVO.Omen.Features.Services.Games.Common.Repository;
using IXVEVO.Omen.Features.Services.Notifications.Common.Models;
using IXVEVO.Omen.Features.Services.Notifications.Common.Repository.Interfaces;
using IXVEVO.Omen.Features.Services.Notifications.Common.Utilities;
using IXVEVO.Omen.Features.Services.Notifications.Common.Utility;
using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using IXVEVO.Omen.Logger;
using IXVEVO.Omen.SystemOptimizer;
using Microsoft.Toolkit.Uwp.Notifications;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.UI.Notifications;
using SystemCleanerLib;
using Notification = IXVEVO.Omen.Features.Services.Notifications.Common.Models.Notification;
using SystemFeatureList = GameBoosterLib.SystemOptimizer.SystemFeatureList;
using Utility = IXVEVO.Omen.SystemOptimizer.Utility;
using AppInstallHelper = IXVEVO.Omen.Core.Common.Utilities.AppInstallHelper;

namespace IXVEVO.Omen.Background.SystemOptimizerBg
{
    public class Entry : BaseEntry
    {
        /// <summary>
        /// Last booster state learned from the desktop side, set by DESKTOP_BOOSTING_PROGRESS and
        /// DESKTOP_QUERY_BOOSTING_STATUS messages. OnProfileChanged reads it both before and after
        /// its delay to decide whether to send a profile update.
        /// </summary>
        public static ServiceOperator STATUS { get; private set; } = ServiceOperator.NONE;
        /// <summary>
        /// Guards _runningGamesList and _isGameRunning across the launch and close event handlers,
        /// which may arrive on different threads.
        /// </summary>
        private object _lock = new object();
        /// <summary>
        /// Serializes OnProfileChanged so that only one delayed profile task is pending at a time.
        /// </summary>
        private static readonly object _profileLocker = new object();

        /// <summary>
        /// Holds the last non-empty game whitelist. SendGamesWhiteListData falls back to it when
        /// the repository query fails or returns nothing.
        /// </summary>
        private static List<string> _whitelistCache = new List<string>();

        /// <summary>
        /// True while at least one launched game name is in _runningGamesList; reported to the
        /// desktop on NOTIFY_GAME_RUNNING_STATUS.
        /// </summary>
        private static bool _isGameRunning = false;

        /// <summary>
        /// Size text taken from an OCC_WIDGETS SHOWTOAST payload and later formatted into the
        /// prime-bar notification title; stays empty until such a payload arrives.
        /// </summary>
        private static string _sizeString = string.Empty;

        private Task _profileTask = null;
        private CancellationTokenSource _tokenSource = null;
        private static IGamesRepository _appDataRepository;
        private List<string> _runningGamesList = new List<string>();
        static INotificationRepositoryHelper _notificationHelper = null;
        /// <summary>
        /// Creates the repository helper on first use and reuses it afterwards.
        /// </summary>
        private static INotificationRepositoryHelper NotificationHelper => _notificationHelper ?? (_notificationHelper = new NotificationRepositoryHelper());

        private static SystemCleanerStorageDataHelper _sysCleanerStorageHelper = new SystemCleanerStorageDataHelper();
        private static GameBoosterStorageDataHelper _gameboosterHelper = GameBoosterStorageDataHelper.Instance;
        /// <summary>
        /// The session ID in the pipe name gives each logged-on session its own pipe, so a
        /// background instance in one session does not receive another session's desktop messages.
        /// Incoming messages on this server go to ReceiveMsg.
        /// </summary>
        private static PipeServer _pipeServer = new PipeServerV3($"IXVEVO.Omen.SystemOptimizer.BG{Process.GetCurrentProcess().SessionId.ToString()}", ReceiveMsg);
        /// <summary>
        /// Outbound pipe to the desktop app in the same session; every SendPipeToDesktopAppAsync
        /// call goes through it.
        /// </summary>
        private static PipeClient _pipeClient = new PipeClientV3($"IXVEVO.Omen.SystemOptimizer.DesktopApp{Process.GetCurrentProcess().SessionId.ToString()}");

        /// <summary>
        /// Receives toggle and toast requests from the notification side and hands them to
        /// ReceiveMsgToggle; the name carries no session ID.
        /// </summary>
        private static PipeServer _pipeServerGamePass = new PipeServerV3("IXVEVO.Omen.Notification.GamsPass", ReceiveMsgToggle);

        /// <summary>
        /// Outbound pipe to the notification side, used for feature toggles, notification counts
        /// and forwarded toast activations.
        /// </summary>
        private static PipeClientV3 _pipeClientGamePass = new PipeClientV3("IXVEVO.Omen.Notification.GamsPassBg");
        /// <summary>
        /// Its handler ReceiveInitMsg pushes feature toggles and the custom-notification count to
        /// the notification side whenever a message arrives here.
        /// </summary>
        private static PipeServerV3 _optimizerInitServer = new PipeServerV3("IXVEVO.Omen.SystemOptimizer.Background.Init", ReceiveInitMsg);
        /// <summary>
        /// Chooses between publishing the first-auto-boost toast through the event aggregator
        /// (true) and sending it directly (false). It is refreshed from the feature toggle by
        /// ReceiveInitMsg and SendPipeToQueryFeatureToggle.
        /// </summary>
        private static bool ShowGamePassToast { get; set; } = true;
        /// <summary>
        /// Button argument of the first-auto-boost toast; ToastActivatedCallBack matches
        /// activations against it to open the booster page.
        /// </summary>
        private static readonly string ToastArgClickHereToLearnMore = "Toast_DoNothingClickHereToLearnMore"; 

        private TimeSpan DEFINED_LONGTIME = TimeSpan.FromDays(30);

        /// <summary>
        /// SHOWTOAST, CLEANNOW and DISMISS are payload values of OCC_WIDGETS messages; the three
        /// names after them are analytics actions and a view name, and NA is the analytics label
        /// sent with the two click actions.
        /// </summary>
        const string SHOWTOAST = "SHOWTOAST";
        const string CLEANNOW = "CLEANNOW";
        const string DISMISS = "DISMISS";
        const string DismissClicked = "DismissClicked";
        const string CleanNowClicked = "CleanNowClicked";
        const string CleanerAutoScan = "cleanerautoscan";
        const string NA = "n/a";

        /// <summary>
        /// Starts the helper, then the pipe servers, then seeds booster data and opens the
        /// repository before asking the desktop for status and pushing toggles, so the repository
        /// used by later ReceiveMsg cases exists before those queries go out. The profile and game
        /// subscriptions come last and always return true.
        /// </summary>
        public override bool Initial()
        {
            // Only acts when the helper is installed under Program Files and is not already
            // running.
            LaunchHelperIfNeeded();

            InitializePipe();

            InitialBoosterData();

            SentPipeToQueryBoosterStatus();

            SendPipeToQueryFeatureToggle();
            ProfileManager.Instance.SubscribeProfileChanged(OnProfileChanged);
            OmenPubSubEventBase<GameLaunchedEvent, GameLaunchedEventParameters>.Instance.Subscribe(OnGameLaunched);
            OmenPubSubEventBase<GameClosedEvent, App>.Instance.Subscribe(OnGameClosed);
            return true;
        }

        private static void LaunchHelperIfNeeded()
        {
            // Triggering the scheduled-task custom event starts the helper through the task
            // scheduler instead of a direct process launch from this process.
            var appInstallUtilities = AppInstallHelper.OptimizerAppInstallUtilities.Create();
            if (appInstallUtilities.IsHelperInProgramFiles() && !appInstallUtilities.IsHelperRunning())
            {
                appInstallUtilities.TaskSchedulerRunCustomEvent();
            }
        }

        /// <summary>
        /// The SYSTEM category defaults to every SystemFeatureList name except the seven removed
        /// below; the other three categories default to empty lists. Defaults are written only
        /// once, so stored user choices survive later starts.
        /// </summary>
        private static void InitialBoosterData()
        {
            List<string> postCleaningItems = Enum.GetNames(typeof(SystemFeatureList)).ToList();
            // List.Remove returns false without error if a name is not among the enum names, so an
            // enum lacking one of these entries still works.
            postCleaningItems.Remove("QueryGameProcess");
            postCleaningItems.Remove("DisableNotifications");
            postCleaningItems.Remove("HPApplication");
            postCleaningItems.Remove("HPBackgroundService");
            postCleaningItems.Remove("NonHPApplication");
            postCleaningItems.Remove("QueryWindowsServices");
            postCleaningItems.Remove("AdvancedSevices");

            SaveDefaultGameBoosterData(GameBoosterCategory.SYSTEM, postCleaningItems);
            SaveDefaultGameBoosterData(GameBoosterCategory.PROCESSES, new List<string>());
            SaveDefaultGameBoosterData(GameBoosterCategory.BASIC_WINDOWS_SERVICES, new List<string>());
            SaveDefaultGameBoosterData(GameBoosterCategory.ADVANCED_SERVICES, new List<string>());

            try
            {
                // A failed construction leaves _appDataRepository null; later ReceiveMsg cases
                // that use it then throw and are caught by ReceiveMsg's handler, and
                // SendGamesWhiteListData falls back to the cached whitelist.
                _appDataRepository = new GamesLiteRepository(GamesLiteRepository.DefaultDatabaseName);
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error("SystemOptimizerBg Entry, ex: " + e.Message);
            }
            
            // The count is empty in this line when construction above failed and only logged the
            // error.
            OMENEventSource.Log.LogInfo($"SystemOptimizerBg Entry, gamerepo = : {_appDataRepository?.GetAllApps().Count}");
        }

        /// <summary>
        /// Returns the stored default list for a category, as written by SaveDefaultGameBoosterData
        /// on first run.
        /// </summary>
        public static List<string> GetDefaultGameBoosterData(GameBoosterCategory category)
        {
            return _gameboosterHelper.GetDefaultSettings(category);
        }

        /// <summary>
        /// Builds a fresh snapshot from storage on each call: the two flags plus the current
        /// profile selections for all four booster categories. It is serialized into desktop
        /// messages and sent on profile changes.
        /// </summary>
        public static BoosterSettings GetCurrentBoosterSetting()
        {
            return new BoosterSettings()
            {
                IsNotificationOn = _gameboosterHelper.GetBoostingNotificationValue(),
                IsFirstAutoBoost = _gameboosterHelper.GetFirstAutoBoostValue(),
                BoosterItems = new Dictionary<GameBoosterCategory, List<string>>()
                {
                    { GameBoosterCategory.SYSTEM, _gameboosterHelper.GetProfileSettings(GameBoosterCategory.SYSTEM) },
                    { GameBoosterCategory.PROCESSES, _gameboosterHelper.GetProfileSettings(GameBoosterCategory.PROCESSES) },
                    { GameBoosterCategory.BASIC_WINDOWS_SERVICES, _gameboosterHelper.GetProfileSettings(GameBoosterCategory.BASIC_WINDOWS_SERVICES) },
                    { GameBoosterCategory.ADVANCED_SERVICES, _gameboosterHelper.GetProfileSettings(GameBoosterCategory.ADVANCED_SERVICES) }
                }
            };
        }

        /// <summary>
        /// Runs only when no defaults exist for the category. It stores the list as defaults and
        /// also adds each entry as an active boost item; an empty list stores an empty default and
        /// adds nothing.
        /// </summary>
        public static void SaveDefaultGameBoosterData(GameBoosterCategory category, List<string> dataNameList)
        {
            if (!_gameboosterHelper.CheckDefaultSettingsExist(category))
            {
                _gameboosterHelper.SaveDefaultSettings(category, dataNameList);
                foreach (var item in dataNameList)
                {
                    _gameboosterHelper.AddBoostItem(category, item);
                }
            }
        }

        private static void SetLastScanTime(object lastScanTime)
        {
            // The parsed value is not kept; a payload that is not a whole number throws and is
            // logged by ReceiveMsg's catch.
            long.Parse(lastScanTime.ToString());
        }

        private static void SetLastCleanTime()
        {
            // Records the current time as the last clean time in cleaner storage;
            // SendCleanerRegistryData later reports it as LastCleanTime.
            if (null != _sysCleanerStorageHelper)
            {
                _sysCleanerStorageHelper.SetLastCleanTime();
            }
        }

        /// <summary>
        /// These four hold the latest analytics label chunk per booster category, written by
        /// SetVarsForAiData during AnalyticsCategorySelection.
        /// </summary>
        public static string AdvancedSrvDisabled { get; private set; }
        public static string BasicSrvDisabled { get; private set; }
        public static string EssentialItems { get; private set; }
        public static string ClosedBackgroundProcessList { get; private set; }

        /// <summary>
        /// The null-conditional starts tolerate a server field that failed to initialize. Servers
        /// start before any outbound query, so incoming messages have a listener from the start.
        /// </summary>
        private void InitializePipe()
        {
            _pipeServer?.StartServer();

            _optimizerInitServer?.StartServer();

            if (_pipeServerGamePass != null)
            {
                _pipeServerGamePass.StartServer();

                //Notify Notification Service SystemOptimiarBG is start. Because SystemOptimizerBg will sync notifications when start in ReceiveInitMsg.

                new PipeClientV3("IXVEVO.Omen.SystemOptimizer.Background.Init").SendMsgAsync(new object());
            }

        }

        /// <summary>
        /// Asks the desktop app for its current boosting state; the reply is expected as a
        /// DESKTOP_QUERY_BOOSTING_STATUS message handled in ReceiveMsg, which updates STATUS. If
        /// the desktop pipe is absent it logs and sends nothing.
        /// </summary>
        private void SentPipeToQueryBoosterStatus()
        {
            if (!_pipeClient.IsServerExist())
            {
                this.LogError("SystemOptimizerBg SentPipeToQueryBoosterStatus server not exist");
                return;
            }

            //send omen desktop SERVICE operate
            var message = new PerseusRevMsg();
            message.FuncType = (int)ServiceOperator.DESKTOP_QUERY_BOOSTING_STATUS;
            message.SendParameter = "Bg";
            // The send runs on a worker task so Initial does not block on the pipe; the log line
            // after it reports the send before it has completed.
            Task.Run(async () =>
            {
                await _pipeClient.SendMsgAsync(message);
            });
            this.LogInfo($"SystemOptimizerBg SentPipeToQueryBoosterStatus send {ServiceOperator.DESKTOP_QUERY_BOOSTING_STATUS}");
        }

        /// <summary>
        /// Pushes the boost-toast and optimizer-notification toggles first to the notification
        /// side, through ReceiveInitMsg, and then to the desktop app.
        /// </summary>
        private void SendPipeToQueryFeatureToggle()
        {
            // Runs before the desktop check, so the notification side gets the toggles and
            // notification count even when the desktop app is not listening.
            ReceiveInitMsg(0);

            if (!_pipeClient.IsServerExist())
            {
                this.LogError("SystemOptimizerBg SentPipeToQueryBoosterStatus server not exist");
                return;
            }

            // A null FeatureToggle.Instance counts as disabled, so both toggles are sent as
            // "False" in that case.
            bool enable = FeatureToggle.Instance != null && FeatureToggle.Instance.ShouldEnableBoostBloudNotification();
            ShowGamePassToast = enable;
            //send omen desktop SERVICE operate
            var message = new PerseusRevMsg();
            message.FuncType = (int)ServiceOperator.DESKTOP_GAME_PASS_TOGGLE;
            message.SendParameter = $"{enable}";

            Task.Run(async () => { await _pipeClient.SendMsgAsync(message); });

            bool opEnable = FeatureToggle.Instance != null && FeatureToggle.Instance.ShouldEnableOptimizerNotificationFeature();

            var opmessage = new PerseusRevMsg();
            opmessage.FuncType = (int)ServiceOperator.DESKTOP_OPTIMIZER_TOGGLE;
            opmessage.SendParameter = $"{opEnable}";

            Task.Run(async () => { await _pipeClient.SendMsgAsync(opmessage); });
        }

        /// <summary>
        /// The argument is not used, so both the pipe callback and the direct call from
        /// SendPipeToQueryFeatureToggle behave the same. FuncType 1 carries the boost-toast toggle
        /// and FuncType 2 the optimizer-notification toggle, each as "True" or "False" text.
        /// </summary>
        private static void ReceiveInitMsg(object obj)
        {
            bool enable = FeatureToggle.Instance != null && FeatureToggle.Instance.ShouldEnableBoostBloudNotification();
            // Updates ShowGamePassToast even when the game-pass pipe is absent, so
            // PopupFirstAutoBoostToast uses the latest toggle value.
            ShowGamePassToast = enable;
            //send omen desktop SERVICE operate
            if (_pipeClientGamePass.IsServerExist())
            {
                var msg = new PerseusRevMsg();
                msg.FuncType = 1;
                msg.SendParameter = $"{enable}";

                Task.Run(async () => { await _pipeClientGamePass.SendMsgAsync(msg); });
            }

            bool opEnable = FeatureToggle.Instance != null && FeatureToggle.Instance.ShouldEnableOptimizerNotificationFeature();

            if (_pipeClientGamePass.IsServerExist())
            {
                var msg = new PerseusRevMsg();
                msg.FuncType = 2;
                msg.SendParameter = $"{opEnable}";

                Task.Run(async () => { await _pipeClientGamePass.SendMsgAsync(msg); });
            }

            // Always runs last; it sends the custom-notification count only if the game-pass pipe
            // is listening.
            SyncNotificationMessage();
        }

        /// <summary>
        /// FuncType 1 requests a notification-count sync; FuncType 2 carries a GamePassToastModel
        /// JSON payload to show as a toast. Other values are ignored.
        /// </summary>
        private static void ReceiveMsgToggle(object paramater)
        {
            PerseusRevMsg boosterStatusMessage = (PerseusRevMsg)paramater;
            string rev = boosterStatusMessage.SendParameter as string;

            switch (boosterStatusMessage.FuncType)
            {
                case 1: //Notification Event
                    // The sync runs on a worker task so this pipe callback returns at once.
                    Task.Run(() => { SyncNotificationMessage(); });
                    break;
                case 2: //Game Parcel Message Show
                    var item = JsonConvert.DeserializeObject<GamePassToastModel>(rev);
                    // The first stored custom notification serves as the template for the toast;
                    // with none stored, the request is logged and dropped.
                    var customNotifications = NotificationHelper.GetCustomNotifications();
                    if (customNotifications.Count == 0)
                    {
                        OMENEventSource.Log.Error("SystemOptimizerBg ReceiveMsgToggle, no custom notification");
                        break;
                    }
                    Notification notification = customNotifications[0];

                    // The tag from the payload is written onto the notification object taken from
                    // the repository list before it is published.
                    notification.ToastTag = item.ToastTag;
                    // The tuple carries the notification, title, message, an empty fourth field,
                    // the button text from the payload and ToastActivated as the click handler,
                    // which forwards clicks back over the game-pass pipe.
                    var toastParam = Tuple.Create(notification, item.Title, item.Message, "", item.ToastButons, new TypedEventHandler<ToastNotification, object>(ToastActivated));
                    Mediator.EventAggregator.GetEvent<ToastShowBoostEvent>().Publish(toastParam);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Reports only the number of stored custom notifications, as text in SendParameter, and
        /// only if the game-pass pipe is listening.
        /// </summary>
        private static void SyncNotificationMessage()
        {
            if (_pipeClientGamePass.IsServerExist())
            {
                var messange = NotificationHelper.GetCustomNotifications();
                var msg = new PerseusRevMsg();
                msg.FuncType = (int)ServiceOperator.BG_SYNC_NOTIFICATION;
                msg.SendParameter = $"{messange.Count}";
                Task.Run(async () => { await _pipeClientGamePass.SendMsgAsync(msg); });
            }
        }

        /// <summary>
        /// Dispatches desktop commands by FuncType cast to ServiceOperator. Any exception, from a
        /// bad cast, unparsable payload or null repository, is caught and logged, so one bad
        /// message does not stop later ones. Replies are sent on worker tasks.
        /// </summary>
        private static void ReceiveMsg(object Msg)
        {
            try
            {
                PerseusRevMsg boosterStatusMessage = (PerseusRevMsg)Msg;

                ServiceOperator status = (ServiceOperator)boosterStatusMessage.FuncType;
                OMENEventSource.Log.Info("OPTIMIZER BG ReceiveMsg " + status.ToString());
                switch ((ServiceOperator)boosterStatusMessage.FuncType)
                {
                    // Replies with current booster settings plus the game whitelist built from all
                    // repository games, then reports each category's selections to analytics.
                    case ServiceOperator.DESKTOP_CURRENT_BOOSTER_SETTING:

                        BoosterDataset boosterDataset = new BoosterDataset();
                        boosterDataset.BoosterSettings = GetCurrentBoosterSetting();
                        boosterDataset.GameWhiteList = Utility.GetWhiteList(_appDataRepository.GetAllGames(true).ToList());
                        Task.Run(async () =>
                        {
                            await SendPipeToDesktopAppAsync(status, JsonConvert.SerializeObject(boosterDataset));
                        });

                        SendBoosterEnabledTriggerGAEvent();

                        break;
                    case ServiceOperator.DESKTOP_NOT_LEAGAL_BOOST:
                        Task.Run(async () =>
                        {
                            await SendPipeToDesktopAppAsync(status);
                        });
                        break;
                    case ServiceOperator.DESKTOP_BOOSTING_PROGRESS:
                        // Maps progress to STATUS: 0 gives DESKTOP_NOT_LEAGAL_BOOST, exactly 100
                        // gives DESKTOP_CURRENT_BOOSTER_SETTING, and any other number, such as 45
                        // or 150, gives DESKTOP_BOOSTING_PROGRESS.
                        int progress = JsonConvert.DeserializeObject<int>(boosterStatusMessage.SendParameter.ToString());
                        if (progress == 0)
                        {
                            STATUS = ServiceOperator.DESKTOP_NOT_LEAGAL_BOOST;
                        }
                        else if (progress == 100)
                        {
                            STATUS = ServiceOperator.DESKTOP_CURRENT_BOOSTER_SETTING;
                        }
                        else
                        {
                            STATUS = ServiceOperator.DESKTOP_BOOSTING_PROGRESS;
                        }
                        break;
                    case ServiceOperator.DESKTOP_REQUIRE_BOOSTER_ITEMS_REG_DATA:
                        Task.Run(() => SendCleanerRegistryData());
                        break;
                    case ServiceOperator.DESKTOP_REQUIRE_BOOSTER_REG_DATA:
                        Task.Run(() => SendBoosterRegistryData());
                        break;
                    case ServiceOperator.DESKTOP_QUERY_BOOSTING_STATUS:
                        {

                            // The payload is a BoosterDataset JSON whose ServiceOperator field
                            // becomes the new STATUS; this is the reply to
                            // SentPipeToQueryBoosterStatus.
                            ServiceOperator id = (ServiceOperator)JsonConvert.DeserializeObject<BoosterDataset>(boosterStatusMessage.SendParameter.ToString()).ServiceOperator;

                            if (STATUS != id)
                            {
                                STATUS = id;
                            }
                        }
                        break;
                    case ServiceOperator.DESKTOP_NOTIFICATION_SCAN:
                        // Opens the cleaner scan page through a protocol URI; UseShellExecute is
                        // needed for the shell to resolve the URI scheme.
                        Process.Start(new ProcessStartInfo("omencommandcenter:systemcleanerscan") { UseShellExecute = true });
                        SendGATrackEvent("NotificationScan", "OpenOptimizer");
                        break;
                    case ServiceOperator.DESKTOP_NOTIFICATION_CLEAN:
                        Process.Start(new ProcessStartInfo("omencommandcenter:systemcleanerclean") { UseShellExecute = true });
                        SendGATrackEvent("NotificationClean", "OpenOptimizer");
                        break;

                    case ServiceOperator.CLEANER_START_SCAN:
                        // The scan start time arrives in SendParameter and is passed on as an
                        // object.
                        SetLastScanTime(boosterStatusMessage.SendParameter);
                        break;

                    case ServiceOperator.CLEANER_START_CLEAN:
                        SetLastCleanTime();
                        break;

                    case ServiceOperator.GA_CLEANER_START_FROM_NOTIFICATION_BUTTON:
                        SendGATrackEvent("CleanerStart", "NotificationBtn");
                        break;
                    case ServiceOperator.GA_CLEANER_START_FROM_AUTOMATIC:
                        SendGATrackEvent("CleanerStart", "Automatic");
                        break;
                    case ServiceOperator.GA_CLEANER_SCAN_START_FROM_AUTOMATIC:
                        SendGATrackEvent("CleanerScanStart", "Automatic");
                        break;
                    case ServiceOperator.GA_BOOSTER_ENABLE_TRIGGER_EVENT:
                        SendBoosterEnabledTriggerGAEvent();
                        break;
                    case ServiceOperator.GA_BOOSTER_RESTORE_CLEAN:
                        // The payload is a JSON number of the boost duration; the comparison is
                        // also false for NaN, so such a value sends nothing.
                        double boostTime = JsonConvert.DeserializeObject<double>(boosterStatusMessage.SendParameter.ToString());

                        // Double values greater than long.MaxValue cannot be converted to long
                        if (boostTime < long.MaxValue)
                        {
                            try
                            {
                                // Convert.ToInt64 rounds the double to the nearest whole number
                                // before sending it as the event value.
                                SendGATrackEvent("BoostRestored", "NA", Convert.ToInt64(boostTime));
                            }
                            catch (Exception ex)
                            {
                                OMENEventSource.Log.Error("ReceiveMsg SEND_GA_EVENT_BOOSTRESTORED ex:" + ex.Message);
                            }
                        }
                        break;
                    case ServiceOperator.UPDATE_GAME_WHITELIST:
                        OMENEventSource.Log.Info("ReceiveMsg UPDATE_GAME_WHITELIST");
                        // The whitelist reply is built on a worker task because it queries the
                        // repository.
                        Task.Run(() => SendGamesWhiteListData());
                        break;
                    case ServiceOperator.BOOSTER_DISABLE_NOTIFICATION:
                        // Only turns the booster notification flag off; no message turns it back
                        // on here.
                        _gameboosterHelper.SetBoostingNotificationValue(false);
                        break;
                    case ServiceOperator.DESKTOP_BOOST_MY_GAME:
                        // The payload is an App JSON naming the game to boost; the reply bundles
                        // current settings, the whitelist and that app under
                        // DESKTOP_BOOST_MY_GAME.
                        App app = JsonConvert.DeserializeObject<App>(boosterStatusMessage.SendParameter.ToString());
                        BoosterDataset boostMyGameData = new BoosterDataset();
                        boostMyGameData.BoosterSettings = GetCurrentBoosterSetting();
                        boostMyGameData.GameWhiteList = Utility.GetWhiteList(_appDataRepository.GetAllGames(true).ToList());
                        boostMyGameData.App = app;

                        // BLOUD tool will pop up toast when first auto boost in process of auto boost
                        if (boostMyGameData.BoosterSettings.IsFirstAutoBoost)
                        {
                            PopupFirstAutoBoostToast(app.FriendlyName);
                            // Clearing the flag makes the toast show only once; the dataset built
                            // above still carries IsFirstAutoBoost as true in this one message.
                            _gameboosterHelper.SetFirstAutoBoostValue(false);
                        }

                        Task.Run(async () =>
                        {
                            await SendPipeToDesktopAppAsync(ServiceOperator.DESKTOP_BOOST_MY_GAME, JsonConvert.SerializeObject(boostMyGameData));
                        });

                        SendBoosterEnabledTriggerGAEvent();

                        break;
                    case ServiceOperator.DESKTOP_RESTORE_MY_GAME:
                        Task.Run(async () =>
                        {
                            await SendPipeToDesktopAppAsync(ServiceOperator.DESKTOP_RESTORE_MY_GAME);
                        });
                        break;
                    case ServiceOperator.DESKTOP_SHOW_SCHEDULER_TIPS:
                        Task.Run(async () =>
                        {
                            // Passes the original payload through to the desktop unchanged.
                            await SendPipeToDesktopAppAsync(ServiceOperator.DESKTOP_SHOW_SCHEDULER_TIPS, boosterStatusMessage.SendParameter);
                        });
                        break;
                    case ServiceOperator.OPEN_BOOSTER_IN_OCC:
                        Process.Start(new ProcessStartInfo("omencommandcenter:gamebooster") { UseShellExecute = true });
                        break;
                    case ServiceOperator.NOTIFY_GAME_RUNNING_STATUS:

                        OMENEventSource.Log.Info($"{ServiceOperator.NOTIFY_GAME_RUNNING_STATUS.ToString()} _isGameRunning = {_isGameRunning}");
                        Task.Run(async () =>
                        {
                            // Sends the flag as "True" or "False" text, taken when the task runs.
                            await SendPipeToDesktopAppAsync(ServiceOperator.NOTIFY_GAME_RUNNING_STATUS, _isGameRunning.ToString());
                        });
                        break;
                    case ServiceOperator.OCC_WIDGETS:
                        string data = boosterStatusMessage.SendParameter.ToString();
                        // The payload is compared exactly for DISMISS and CLEANNOW, but SHOWTOAST
                        // only needs to appear somewhere in it.
                        if (data == DISMISS)
                        {
                            // Dismissing turns the auto-scan flow off, posts the prime-bar
                            // notification and resends cleaner settings so the desktop sees the
                            // flag change.
                            _sysCleanerStorageHelper.SetAutoScanFlowOnOff(false);
                            SendPrimeBarNotification();
                            Task.Run(() => SendCleanerRegistryData());
                            SendGATrackEvent(DismissClicked, NA, 0);
                        }
                        else if (data == CLEANNOW)
                        {
                            // Clean-now sets the scheduler-tips flag and opens the cleaner scan
                            // page.
                            _sysCleanerStorageHelper.SetShowSchedulerTips(true);
                            Process.Start(new ProcessStartInfo("omencommandcenter:systemcleanerscan") { UseShellExecute = true });
                            SendGATrackEvent(CleanNowClicked, NA, 0);
                        }
                        else if (data.Contains(SHOWTOAST))
                        {
                            // Trim with a character array strips every leading and trailing
                            // character drawn from the letters of SHOWTOAST, not just the prefix;
                            // the remainder becomes the size text.
                            _sizeString = data.Trim(SHOWTOAST.ToCharArray());
                            SendGATrackView(CleanerAutoScan);
                        }
                        break;
                    case ServiceOperator.DESKTOP_FULLSCREEN_STATUS:
                        // bool.Parse accepts only "True" or "False" in any letter case; anything
                        // else throws into the catch below.
                        bool isBusy = bool.Parse(boosterStatusMessage.SendParameter.ToString());
                        OMENEventSource.Log.Info($"{ServiceOperator.DESKTOP_FULLSCREEN_STATUS.ToString()} isBusy = {isBusy}");
                        // Lets cleaner storage move the next auto-scan time depending on whether
                        // the desktop is busy in full screen; the new time is then sent back.
                        _sysCleanerStorageHelper.UpdateNextAutoScanTime(isBusy);
                        Task.Run(() => SendCleanerRegistryData());
                        break;
                    case ServiceOperator.GW_TOGGLE_UPDATE:
                        SystemOptimizerLaunchHelper.Launch();
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"SystemOptimizer ReceiveMsg exception: {ex.Message}");
            }
        }

        /// <summary>
        /// Builds an in-app and toast notification for the auto-scan flow, valid for 14 days from
        /// now, with a fresh GUID as its ID and the size text from _sizeString in the title.
        /// </summary>
        private static void SendPrimeBarNotification()
        {
            string id = Guid.NewGuid().ToString() ?? "";
            Notification notification = new Notification()
            {
                ActiveFromTimestamp = (DateTimeOffset.Now).ToUnixTimeSeconds(),
                Level = "INFO",
                Category = "ALERTS_AND_EVENTS",
                ClientVisibility = true,
                CreatedAt = (DateTimeOffset.Now).ToUnixTimeSeconds(),
                ExpiryTimeStamp = (DateTimeOffset.Now.AddDays(14)).ToUnixTimeMilliseconds(),
                ID = id,
                NotificationType = NotificationConstants.TOAST_AND_IN_APP,
                Message = "",
                Title = string.Format(Resource.Text_Auto_Scan_Flow_Prime_Notification, _sizeString),
                FriendlyId = "AutoScanTips",
                Url = "https://cdn.contenthost.example/homepageContent/notification/App_Logo.png",
                UrlDisplay = "Logo",
                IsUrlCommand = false,
                PromotedPage = PromotedPage.SYSTEM_OPTIMIZER.ToString(),
                PromotedPageSecondLevel = PromotedPageSecondLevel.SYSTEM_OPTIMIZER_CLEANER.ToString()
            };

            // Hands the notification to the message helper, which parses it and, with the second
            // argument true, may also send a toast.
            new NotificationMessageHelper().ParseNotificationAndOptionallySendToast(notification, true);
        }

        /// <summary>
        /// If the desktop pipe is not listening, the message is dropped after logging; there is no
        /// retry or queue. SendParameter may be null, a string or an object, depending on the
        /// command.
        /// </summary>
        private static async Task SendPipeToDesktopAppAsync(ServiceOperator command, object obj = null)
        {
            if (!_pipeClient.IsServerExist())
            {
                OMENEventSource.Log.Error("SystemOptimizer BG SendPipeToDesktopAppAsync _pipeClient server not exist");
                return;
            }
            //send omen desktop parameter
            var message = new PerseusRevMsg();
            message.FuncType = (int)command;
            message.SendParameter = obj;
            await _pipeClient.SendMsgAsync(message);
            OMENEventSource.Log.Info("SystemOptimizer BG SendPipeToDesktopAppAsync _pipeClient sendMsg " + command.ToString());
        }

        /// <summary>
        /// Refreshes _whitelistCache only with a non-empty result, then always sends the cache, so
        /// a failed or empty query resends the last known whitelist, or an empty list if none was
        /// ever loaded.
        /// </summary>
        private static void SendGamesWhiteListData()
        {
            try
            {
                var whitelist = Utility.GetWhiteList(_appDataRepository.GetAllGames(true).ToList());
                if (whitelist != null && whitelist.Count > 0)
                {
                    _whitelistCache = whitelist;
                }
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error("ReceiveMsg UPDATE_GAME_WHITELIST ex:" + e.Message);
            }

            Task.Run(async () => { await SendPipeToDesktopAppAsync(ServiceOperator.UPDATE_GAME_WHITELIST, _whitelistCache); });
        }

        /// <summary>
        /// Sends a snapshot of the cleaner schedule, auto-clean, notification and auto-scan flags,
        /// the clean and scan times and the selections of three cleaner categories.
        /// </summary>
        private static void SendCleanerRegistryData()
        {
            var data = new CleanerSettings()
            {
                IsCleanScheduleOn = _sysCleanerStorageHelper.GetSchedulerOnOf(),
                IsAutoCleanOn = _sysCleanerStorageHelper.GetAutoCleanOnOf(),
                IsNotificationOn = _sysCleanerStorageHelper.GetNotificationOnOff(),
                NextCleanTime = _sysCleanerStorageHelper.GetNextAutoCleanTime(),
                LastCleanTime = _sysCleanerStorageHelper.GetLastCleanTime(),
                NextAutoScanTime = _sysCleanerStorageHelper.GetNextAutoScanTime(),
                IsAutoScanFlowOn = _sysCleanerStorageHelper.GetAutoScanFlowOnOff(),
                CleanerItems = new Dictionary<SystemCleanerCategory, List<string>>()
                {
                    { SystemCleanerCategory.SYSTEM_CLEAN_UP, _sysCleanerStorageHelper.GetProfileSettings(SystemCleanerCategory.SYSTEM_CLEAN_UP) },
                    { SystemCleanerCategory.SYSTEM_TWEAKS, _sysCleanerStorageHelper.GetProfileSettings(SystemCleanerCategory.SYSTEM_TWEAKS) },
                    { SystemCleanerCategory.DISK_DEFRAGMENT, _sysCleanerStorageHelper.GetProfileSettings(SystemCleanerCategory.DISK_DEFRAGMENT) }
                }
            };
            Task.Run(async () =>
            {
                await SendPipeToDesktopAppAsync(ServiceOperator.DESKTOP_REQUIRE_BOOSTER_ITEMS_REG_DATA, data);
            });
        }

        /// <summary>
        /// Sends the same booster snapshot as GetCurrentBoosterSetting as a
        /// DESKTOP_REQUIRE_BOOSTER_REG_DATA message.
        /// </summary>
        private static void SendBoosterRegistryData()
        {
            var data = GetCurrentBoosterSetting();

            Task.Run(async () =>
            {
                await SendPipeToDesktopAppAsync(ServiceOperator.DESKTOP_REQUIRE_BOOSTER_REG_DATA, data);
            });
        }

        /// <summary>
        /// Each call uses a new GUID as tracking ID, sets custom dimension 19 to "Optimizer" on it
        /// and then records the event with the given action, label and value. Analytics failures
        /// are logged and swallowed so callers in ReceiveMsg continue.
        /// </summary>
        private static void SendGATrackEvent(string Action, string Label, long Value = 0)
        {
            try
            {
                string optimizerTrackingId = Guid.NewGuid().ToString();
                string optimizerEventLabel = "Optimizer";

                IXVEVO.Omen.Core.Analytics.AnalyticsLocator.AnalyticsService.SetCustomDimension(optimizerTrackingId, 19, optimizerEventLabel);
                IXVEVO.Omen.Core.Analytics.AnalyticsLocator.AnalyticsService.TrackEvent(optimizerTrackingId, optimizerEventLabel, Action, Label, Value);
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error("SystemOptimizerBg Entry, ex: " + e.Message);
            }
        }

        /// <summary>
        /// Works like SendGATrackEvent, but records a view named by viewData instead of an event.
        /// </summary>
        private static void SendGATrackView(string viewData)
        {
            try
            {
                string optimizerTrackingId = Guid.NewGuid().ToString();
                string optimizerEventLabel = "Optimizer";
                IXVEVO.Omen.Core.Analytics.AnalyticsLocator.AnalyticsService.SetCustomDimension(optimizerTrackingId, 19, optimizerEventLabel);
                IXVEVO.Omen.Core.Analytics.AnalyticsLocator.AnalyticsService.TrackView(optimizerTrackingId, viewData);
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error("SendGATrackView, ex: " + e.Message);
            }
        }

        /// <summary>
        /// Sends one analytics report per booster category, in a fixed order, and refreshes the
        /// four label properties.
        /// </summary>
        private static void SendBoosterEnabledTriggerGAEvent()
        {
            AnalyticsCategorySelection(GameBoosterCategory.SYSTEM);
            AnalyticsCategorySelection(GameBoosterCategory.PROCESSES);
            AnalyticsCategorySelection(GameBoosterCategory.BASIC_WINDOWS_SERVICES);
            AnalyticsCategorySelection(GameBoosterCategory.ADVANCED_SERVICES);
        }

        /// <summary>
        /// Joins the category's selected item names with "|" and splits them into chunks of about
        /// 200 characters, sending one analytics event per chunk with the full item count as value.
        /// With IsUnitTest true, no analytics calls are made, but the label properties are still
        /// set.
        /// </summary>
        private static void AnalyticsCategorySelection(GameBoosterCategory category, bool IsUnitTest = false)
        {
            Dictionary<GameBoosterCategory, string> LabelCategoryMap = new Dictionary<GameBoosterCategory, string>()
            {
                { GameBoosterCategory.SYSTEM, "BoosterSystemSelections" },
                { GameBoosterCategory.PROCESSES, "BoosterProcessesSelections" },
                { GameBoosterCategory.BASIC_WINDOWS_SERVICES, "BoosterWindowsServicesSelections" },
                { GameBoosterCategory.ADVANCED_SERVICES, "BoosterAdvancedServicesSelections" }
            };
            try
            {
                List<string> itemList = _gameboosterHelper.GetProfileSettings(category);

                string optimizerTrackingId = string.Empty;
                string optimizerEventLabel = "Optimizer";
                // The map covers all four categories used by callers; another category would throw
                // KeyNotFoundException, which the catch below logs.
                string optimizerEventAction = LabelCategoryMap[category];
                long Value = itemList.Count;

                List<string> label = new List<string>();
                int itemLabelLength = 0;
                StringBuilder itemlabel = new StringBuilder();

                // Example with three 100-character items: after the first, the length is 101 (202
                // doubled); after the second it is 202 (404 > 400), so "a|b|" is flushed and
                // reset; the third is last, so "c" is added. Two events go out, both with value 3.
                for (int i = 0; i < itemList.Count; i++)
                {
                    itemLabelLength += itemList[i].Length;
                    itemlabel.Append(itemList[i]);

                    if (i < itemList.Count - 1)
                    {
                        // The separator counts toward the length but is not added after the last
                        // item.
                        itemLabelLength += 1;
                        itemlabel.Append("|");
                    }

                    if (i == itemList.Count - 1)
                    {
                        label.Add(itemlabel.ToString());
                    }

                    // Doubling the length compares against a 400 limit, so a chunk closes once it
                    // passes 200 characters.
                    if ((itemLabelLength * 2) > 400)
                    {
                        label.Add(itemlabel.ToString());
                        itemlabel = new StringBuilder();
                        itemLabelLength = 0;
                    }
                }

                if (label.Count == 0)
                    label.Add("");

                OMENEventSource.Log.Info($"Optimizer Booster AnalyticsCategorySelection, category : {category.ToString()} label count : {label.Count} with total {itemList.Count}");
                foreach (var item in label)
                {
                    if (!IsUnitTest)
                    {
                        optimizerTrackingId = Guid.NewGuid().ToString();
                        IXVEVO.Omen.Core.Analytics.AnalyticsLocator.AnalyticsService.SetCustomDimension(optimizerTrackingId, 19, optimizerEventLabel);
                        IXVEVO.Omen.Core.Analytics.AnalyticsLocator.AnalyticsService.TrackEvent(optimizerTrackingId, optimizerEventLabel, optimizerEventAction, item, Value);
                    }
                    // Each chunk overwrites the previous one, so the property ends up holding the
                    // last chunk.
                    SetVarsForAiData(optimizerEventAction, item);
                }
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error("AnalyticsCategorySelection, ex: " + e.Message);
            }
        }

        /// <summary>
        /// Maps an analytics action name to one of the four public label properties; an unknown
        /// action changes nothing.
        /// </summary>
        private static void SetVarsForAiData(string action, string subLabel)
        {
            switch (action)
            {
                case "BoosterAdvancedServicesSelections":
                    AdvancedSrvDisabled = subLabel;
                    break;
                case "BoosterWindowsServicesSelections":
                    BasicSrvDisabled = subLabel;
                    break;
                case "BoosterSystemSelections":
                    EssentialItems = subLabel;
                    break;
                case "BoosterProcessesSelections":
                    ClosedBackgroundProcessList = subLabel;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Cleaner settings are always resent at once. Booster settings are resent at once unless
        /// STATUS is DESKTOP_CURRENT_BOOSTER_SETTING and auto-switch profile is on; in that case a
        /// cancellable ten-second wait runs and sends DESKTOP_PROFILE_CHANGED only if STATUS is
        /// unchanged afterwards.
        /// </summary>
        private void OnProfileChanged()
        {
            this.LogInfo($"----------[SystemOptimizerBg] OnProfileChanged----------");

            // Must sync informations for ticket that toggle should synced with scheduler
            SendCleanerRegistryData();

            if (STATUS != ServiceOperator.DESKTOP_CURRENT_BOOSTER_SETTING || _gameboosterHelper.GetAutoSwitchProfileValue() == false)
            {
                SendBoosterRegistryData();
                return;
            }

            // Use plan profile synchronization mechanism for common profile
            lock (_profileLocker)
            {
                // A newer profile change cancels the pending one and waits for it, so rapid
                // changes lead to a single send ten seconds after the last one.
                if (_profileTask != null && !_profileTask.IsCompleted)
                {
                    if (null != _tokenSource)
                    {
                        // Notify previous thread to exit, and wait it to finish.
                        try
                        {
                            _tokenSource.Cancel();
                            // The pending task only checks the token after each one-second delay,
                            // so this wait can block for up to about a second while the lock is
                            // held. A task cancelled before it starts throws here, which the catch
                            // logs.
                            _profileTask.Wait();
                        }
                        catch (Exception ex)
                        {
                            this.LogError($"SystemOptimizerBg OnProfileChanged error: {ex.Message}");
                        }
                    }
                }

                _tokenSource = new CancellationTokenSource();
                CancellationToken token = _tokenSource.Token;
                // Passing the token to Task.Run also prevents the task from starting if it is
                // cancelled first.
                _profileTask = Task.Run(async () =>
                {
                    int waitCount = 10;
                    int delayTime = 1_000;
                    for (int i = 0; i < waitCount; i++)
                    {
                        // Ten one-second delays give a total wait of about ten seconds; the token
                        // is checked after each delay, not during it.
                        await Task.Delay(delayTime);

                        if (token.IsCancellationRequested)
                        {
                            OMENEventSource.Log.Info($"OnProfileChanged return because another event raised.");
                            return;
                        }
                    }

                    // STATUS is checked again because a desktop message may have changed it during
                    // the wait.
                    if (STATUS == ServiceOperator.DESKTOP_CURRENT_BOOSTER_SETTING)
                    {
                        BoosterSettings boosterSetting = GetCurrentBoosterSetting();
                        await SendPipeToDesktopAppAsync(ServiceOperator.DESKTOP_PROFILE_CHANGED, boosterSetting);
                    }
                }, token);
            }
        }

        /// <summary>
        /// With ShowGamePassToast on and at least one stored custom notification, it publishes the
        /// toast through the event aggregator using that notification as template and the buttons
        /// as JSON. Otherwise it sends the toast directly with the logo image next to the executing
        /// assembly. Both paths use the same tag and the same activation callback.
        /// </summary>
        private static void PopupFirstAutoBoostToast(string gameName)
        {
            var image = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\images\\OCC_Logo.png";
            ToastButton[] buttons = new ToastButton[] {
                new ToastButton(Resource.Text_Click_here_to_learn_more,ToastArgClickHereToLearnMore)
            };

            var notificationList = NotificationHelper.GetCustomNotifications();
            if (ShowGamePassToast && notificationList.Count > 0)
            {
                var notification = notificationList[0];
                string title = string.Format(Resource.Text_First_Auto_Boost_Title, gameName);
                notification.ToastTag = "PopupFirstAutoBoostToast";
                string str = JsonConvert.SerializeObject(buttons);
                var toastParam = Tuple.Create(notification, title, Resource.Text_First_Auto_Boost_Content, "", str, new TypedEventHandler<ToastNotification, object>(ToastActivatedCallBack));
                
                Core.Common.Events.Mediator.EventAggregator.GetEvent<Core.Common.Events.ToastShowBoostEvent>().Publish(toastParam);
                return;
            }

            string toastTag = "PopupFirstAutoBoostToast";
            Core.Common.Utilities.Utility.SendToast(string.Format(Resource.Text_First_Auto_Boost_Title, gameName), Resource.Text_First_Auto_Boost_Content
                            , null, image, ToastTag.FirstAutoBoost, true, buttons, ToastScenario.Default, ToastActivatedCallBack, null, null, null,
                            toastTag, "Optimizer");
        }

        /// <summary>
        /// Opens the booster page through a protocol URI when the activation arguments contain the
        /// learn-more button argument; the launch runs on a worker task.
        /// </summary>
        static void ToastActivatedCallBack(ToastNotification sender, object args)
        {
            string action = (args as ToastActivatedEventArgs).Arguments;
            Task.Run(() =>
            {
                if (action.Contains(ToastArgClickHereToLearnMore))
                {
                    Process.Start(new ProcessStartInfo("omencommandcenter:gamebooster") { UseShellExecute = true });
                }
            });
        }

        /// <summary>
        /// Serializes the toast sender and activation arguments together as JSON and forwards them
        /// over the game-pass pipe as BG_TOAST_ACTIVATED; the send is not awaited.
        /// </summary>
        static void ToastActivated(ToastNotification sender, object args)
        {
            var message = new PerseusRevMsg();
            message.SendParameter = JsonConvert.SerializeObject(new Tuple<ToastNotification, object>(sender, args));
            message.FuncType = (int)ServiceOperator.BG_TOAST_ACTIVATED;
            _pipeClientGamePass.SendMsgAsync(message);
        }
        /// <summary>
        /// Tracks running games by FriendlyName, so two launches with the same name count once;
        /// events without an App are logged and ignored.
        /// </summary>
        private void OnGameLaunched(GameLaunchedEventParameters eventParameters)
        {
            if (eventParameters.App == null)
            {
                OMENEventSource.Log.Info($"SystemOptimizerBg Entry OnGameLaunched, app is null");
                return;
            }
            lock (_lock)
            {
                try
                {
                    if (!_runningGamesList.Contains(eventParameters.App.FriendlyName))
                    {
                        _runningGamesList.Add(eventParameters.App.FriendlyName);
                    }
                    _isGameRunning = _runningGamesList.Count == 0 ? false : true;
                }
                catch (Exception ex)
                {
                    OMENEventSource.Log.Error($"SystemOptimizerBg Entry OnGameLaunched, ex: " + ex.Message);
                }
            }
        }
        /// <summary>
        /// Removes the game's FriendlyName and recomputes _isGameRunning; closing a name that was
        /// never recorded leaves the list as it was.
        /// </summary>
        private void OnGameClosed(App app)
        {
            if (app == null)
            {
                OMENEventSource.Log.Info($"SystemOptimizerBg Entry OnGameClosed, app is null");
                return;
            }
            lock (_lock)
            {
                try
                {
                    if (_runningGamesList.Contains(app.FriendlyName))
                    {
                        _runningGamesList.Remove(app.FriendlyName);
                    }
                    _isGameRunning = _runningGamesList.Count == 0 ? false : true;
                }
                catch (Exception ex)
                {
                    OMENEventSource.Log.Error($"SystemOptimizerBg Entry OnGameClosed, ex: " + ex.Message);
                }
            }
        }
    }
}

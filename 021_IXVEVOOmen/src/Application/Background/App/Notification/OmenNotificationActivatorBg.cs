/*
 * Handles toast-notification activations in the background process through a COM-visible
 * activator. The activation string is parsed as a query string. An "appLaunch" action either opens
 * the url field through the shell or forwards the activation to the foreground activator over COM.
 * A "dontShowAgain" action marks the stored notification as blocked and submits analytics. Both
 * launch paths first record the click time and set a user-launched flag on the stored notification
 * before acting. Logging and game-list conversion are virtual, so subclasses can replace them.
 */
using DesktopNotifications;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.DataRepository.Repository.Extensions;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Features.Services.Games.Common.GameList;
using IXVEVO.Omen.Features.Services.Games.Common.Repository;
using IXVEVO.Omen.Features.Services.Games.Module.Events;
using IXVEVO.Omen.Features.Services.Games.Module.Models;
using IXVEVO.Omen.Features.Services.Notifications.Common;
using IXVEVO.Omen.Features.Services.Notifications.Common.Enums;
using IXVEVO.Omen.Features.Services.Notifications.Common.Models;
using IXVEVO.Omen.Features.Services.Notifications.Common.Repository;
using IXVEVO.Omen.Features.Services.Notifications.Common.Utilities;
using Microsoft.QueryStringDotNET;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using Constants = IXVEVO.Omen.Core.Utilities.Constants;
using GameApp = IXVEVO.Omen.Features.Services.Games.Common.GameList.App;

namespace IXVEVO.Omen.Application.Background.App.Notification
{
    /// <summary>
    /// https://docs.microsoft.com/en-us/windows/apps/design/shell/tiles-and-notifications/send-local-toast-other-apps
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(NotificationActivator.INotificationActivationCallback))]
    [Guid("B5E90B0D-9F62-4412-92EA-BB1044BEBD1C")]
    [ComVisible(true)]
    public class OmenNotificationActivatorBg : NotificationActivator
    {
        private NotificationsRepository _notificationsRepository;

        /// <summary>
        /// Lazily creates the repository on first access and reuses it afterwards; it is virtual so
        /// that a subclass can supply its own instance.
        /// </summary>
        public virtual NotificationsRepository NotificationsRepository
        {
            get
            {
                if (_notificationsRepository == null)
                {
                    _notificationsRepository = new NotificationsRepository(false);
                }
                return _notificationsRepository;
            }
        }

        public override void OnActivated(string arguments, NotificationUserInput userInput, string appUserModelId)
        {
            LogInfo("OnActivated App Launched by TOAST_ACTIVATED with arguments == " + arguments);
            // With null or empty arguments, nothing happens beyond the log line above.
            if (!string.IsNullOrEmpty(arguments))
            {
                try
                {
                    // Every exception from parsing, repository access or COM activation is caught
                    // here, so activation never throws back to the caller.
                    ActivateOGH(arguments);
                }
                catch (Exception ex)
                {
                    LogError($"{nameof(OnActivated)}: Failed to activate {ex}");
                }
            }
        }

        internal void ActivateOGH(string arguments)
        {
            var result = QueryString.Parse(arguments);
            var remoteId = result["remoteId"];
            // Unrecognised or missing actions only produce a log line.
            switch (result["action"])
            {
                case "appLaunch":
                    var url = result["url"];
                    // A non-empty url takes priority, so the url is opened instead of launching
                    // the foreground app.
                    if (!string.IsNullOrEmpty(url))
                    {
                        LogInfo("url:" + url);
                        OpenUrl(arguments, url);
                    }
                    else LaunchOCC(arguments);
                    break;

                case "dontShowAgain":
                    LogInfo("don't show again");
                    // Sets the blocked-setting flag on the notification with this remoteId, tags
                    // the analytics event as a don't-show-again click, and stores DontAskAgain as
                    // true.
                    UpdateUserAction(remoteId, Convert.ToInt32(NotificationSF.BLOCKED_SETTING), AnalyticsEventActionNames.NotificationDontShowAgainClicked.ToString(), true);
                    break;

                default:
                    LogInfo("OnActivated App Launched by TOAST_ACTIVATED with default");
                    break;
            }
            return;
        }

        /// <summary>
        /// Updates the Games repository to proceed boosting on the OSD.
        /// </summary>
        /// <param name="gamesRepository"></param>
        /// <param name="appId"></param>
        internal void UpdateGameRepository(GamesLiteRepository gamesRepository, string appId)
        {
            try
            {
                // Marks the stored app as boosted and writes it back. It then converts that single
                // app to a MyGame list and publishes the first item on the booster event.
                var game = gamesRepository.GetAppByID(appId);//get game

                game.IsGameBoosted = true;

                gamesRepository.AddApp(game);        //update repository then proceed to actual Booster

                var gameList = new List<GameApp>();
                gameList.Add(game);
                var myGameList = GetMyGameListFromAppList(gameList);
                // With the base GetMyGameListFromAppList the list is empty, so the published
                // payload is null unless a subclass overrides the conversion.
                Mediator.EventAggregator.GetEvent<GameBoosterValueChangedEvent>()
                    .Publish(myGameList.FirstOrDefault()); //boost the specified game
            }
            catch (Exception e)
            {
                // Only the message is logged, so the repository update may have happened even when
                // publishing fails.
                LogError("UpdateGameRepository Error updating App in UpdateGameRepository " + e.Message);
            }
        }

        /// <summary>
        /// Virtual conversion hook; the base version ignores its input and returns a new empty
        /// collection.
        /// </summary>
        internal virtual ObservableCollection<MyGame> GetMyGameListFromAppList(List<GameApp> apps)
        {           
            return new ObservableCollection<MyGame>();
        }

        private void UpdateUserAction(string notificationId, int userAction, string eventAction, bool dontAskAgain = false)
        {
            if (!string.IsNullOrEmpty(notificationId))
            {
                LogInfo($"SubmitNotificationAnalytics: Updating repository");
                // Finds the stored notification by ID after trimming surrounding double quotes, so
                // a notificationId of "\"abc\"" looks up abc.
                var notif =
                        NotificationsRepository
                        .Where("ID", notificationId.Trim('"'))
                        .Select(NotificationsRepository.Table)
                        .FirstOrDefault();
                // The user action is ORed into State, so flags set earlier are kept alongside the
                // new one.
                notif.State |= userAction;
                notif.DontAskAgain = dontAskAgain;
                // Analytics are submitted with the updated state before the record is saved.
                NotificationAnalytics.SubmitAnalytics(notif, new Core.Utilities.OCCCommonStore(), false, eventAction);
                NotificationsRepository.InsertOrUpdate(NotificationsRepository.Table, notif);
                LogInfo($"SubmitNotificationAnalytics: Notification analytics submitted to MS from background for ID : " + notificationId);
            }
        }

        /// <summary>
        /// Records the click analytics first and then creates the foreground activator from the
        /// CLSID in Constants.NOTIFICATION_FG_ACTIVATOR. It passes that activator the same argument
        /// string with an empty input array and a count of 0.
        /// </summary>
        internal virtual void LaunchOCC(string arguments)
        {
            AddToastClickAnalytics(arguments);
            SubmitNotificationAnalytics(arguments);
            var obj = Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid(Constants.NOTIFICATION_FG_ACTIVATOR))) as INotificationActivationCallback;
            NotificationUserInputData[] data = { };
            obj.Activate(Constants.NOTIFICATION_FG_ACTIVATOR, arguments, data, 0);
        }


        private void OpenUrl(string arguments, string url)
        {
            // These calls are outside the try, so an analytics failure propagates to OnActivated
            // and the url is never opened.
            AddToastClickAnalytics(arguments);
            SubmitNotificationAnalytics(arguments);
            try
            {
                // Process.Start runs on the application dispatcher thread, and UseShellExecute
                // lets the shell open the url with its default handler.
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    Process.Start(new ProcessStartInfo()
                    {
                        FileName = url,
                        UseShellExecute = true
                    });
                });
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error(ex, ex.Message);
            }

        }

        public void AddToastClickAnalytics(string arguments)
        {
            // Stores the click time as DateTime.UtcNow.Ticks, which counts 100-nanosecond
            // intervals, against the remoteId using a new repository instance.
            var result = QueryString.Parse(arguments);
            var remoteId = result["remoteId"];
            ToastNotificationAnalyticsRepository toastNotificationAnalyticsRepository = new ToastNotificationAnalyticsRepository(false);
            toastNotificationAnalyticsRepository.UpdateToastClickAnalytics(remoteId, DateTime.UtcNow.Ticks);
        }

        /// <summary>
        /// Returns true after analytics are sent. It returns false when remoteId is empty or any
        /// step throws, and the exception is logged rather than rethrown.
        /// </summary>
        internal bool SubmitNotificationAnalytics(string arguments)
        {
            bool success = false;
            try
            {
                var result = QueryString.Parse(arguments);
                var remoteId = result["remoteId"];
                LogInfo($"SubmitNotificationAnalytics: Activated for remoteId: {remoteId}");

                if (!string.IsNullOrEmpty(remoteId))
                {
                    // Uses a newly constructed repository rather than the cached
                    // NotificationsRepository property.
                    NotificationsRepository notificationsRepository = new NotificationsRepository(false);
                    LogInfo($"SubmitNotificationAnalytics: Updating repository");
                    var notif =
                        notificationsRepository
                        .Where("ID", remoteId.Trim('"'))
                        .Select(notificationsRepository.Table)
                        .FirstOrDefault();
                    // Adds the user-launched flag to State. Only NAVIGATION notifications are
                    // saved back, while other types just send the updated state to analytics.
                    notif.State |= Convert.ToInt32(NotificationSF.USER_LAUNCHED);
                    if (notif.NotificationAction == NotificationActionType.NAVIGATION)
                    {
                        notificationsRepository.InsertOrUpdate(notificationsRepository.Table, notif);
                    }

                    // Passes a null event action, unlike the don't-show-again path, which names
                    // its action explicitly.
                    NotificationAnalytics.SubmitAnalytics(notif, new Core.Utilities.OCCCommonStore(), false, null);
                    LogInfo($"SubmitNotificationAnalytics: Notification analytics submitted to MS from background for ID : " + remoteId);
                }
                else
                {
                    success = false;
                    return success;
                }
                LogInfo($"SubmitNotificationAnalytics: Completed");
            }
            catch (Exception ex)
            {
                LogError($"SubmitNotificationAnalytics: Error Submitting Notification analytics to MS from background : " + ex.Message);
                success = false;
                return success;
            }
            return true;
        }

        /// <summary>
        /// Logging is virtual so that a subclass can capture messages instead of writing to the
        /// event source.
        /// </summary>
        internal virtual void LogError(string msg)
        {
            OMENEventSource.Log.Error(msg);
        }

        internal virtual void LogInfo(string msg)
        {
            OMENEventSource.Log.Info(msg);
        }
    }
}

/*
 * Handles toast notification clicks that Windows delivers to this COM-registered class in the
 * background process. OnActivated parses the query-string arguments and branches on their action
 * value. It either records click analytics and forwards the same arguments to the foreground
 * activator through COM, or marks the notification muted in the notifications repository.
 * Exceptions in that path are logged and not rethrown. UpdateGameRepository separately marks a
 * game as boosted and publishes the change through the shared event aggregator.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.QueryStringDotNET;
using IXVEVO.Omen.Core.Model.DataRepository.Repository.Extensions;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.GamesCommonLib.Repository;
using IXVEVO.Omen.GamesCommonLib.GameList;
using Prism.Events;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.GameLauncher.Events;
using DesktopNotifications;
using System.Runtime.InteropServices;
using DesktopNotifications.NotificationActivator;
using NotificationCommonLib.Repository;
using NotificationCommonLib.Enums;
using NotificationCommonLib.Utilities;
using IXVEVO.Omen.Core.Analytics;
using NotificationCommonLib;
using Prism.DryIoc;
using Launcher;
using NotificationCommonLib.Models;

namespace IXVEVO.Omen.OmenCommandCenterBackground.Notification
{
    /// <summary>
    /// The fixed GUID is this class's COM identity, which any registration pointing toast
    /// activation at this class refers to.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [Guid("B5E90B0D-9F62-4412-92EA-BB1044BEBD1C")]
    [ComSourceInterfaces(typeof(INotificationActivationCallback))]
    public class OmenNotificationActivatorBg : NotificationActivator
    {
        private NotificationsRepository _notificationsRepository = null;

        /// <summary>
        /// Created on first access and reused for the object's lifetime; virtual so a subclass can
        /// supply its own.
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
        

        /// <summary>
        /// Parses the event data from OS when a toast is clicked
        /// </summary>
        /// <param name="arguments"></param>
        /// <param name="userInput"></param>
        /// <param name="appUserModelId"></param>
        public override void OnActivated(string arguments, NotificationUserInput userInput, string appUserModelId)
        {
            LogInfo("OnActivated App Launched by TOAST_ACTIVATED with arguments == " + arguments);

            // With nothing to parse, empty or null arguments end here after logging.
            if (string.IsNullOrEmpty(arguments)) return;

            // Catching here keeps exceptions from UpdateUserAction or LaunchOCC, such as a missing
            // notification record, from escaping back to the COM caller.
            try
            {
                //Launch OCC
               ActivateOGH(arguments);
            }
            catch (Exception ex)
            {
                LogError($"{nameof(OnActivated)}: Failed to activate {ex}");
            }

        }

        internal void ActivateOGH(string arguments)
        {
            QueryString qs = QueryString.Parse(arguments);

            // Only the dontShowAgain branch uses this id; LaunchOCC parses the arguments again
            // itself.
            string notifID = qs["remoteId"];

            switch (qs["action"])//switch-case instead of if-else to be able to support more actions later on
            {
                case "appLaunch":
                    LaunchOCC(arguments);
                    break;

                case "dontShowAgain":
                    LogInfo("don't show again");
                    // Sets the Muted flag on the stored notification, marks it as not to be asked
                    // again and reports the dont-show-again event action.
                    UpdateUserAction(notifID, Convert.ToInt32(NotificationSF.Muted), AnalyticsEventActionNames.DontShowAgainCloseForGame.ToString(), true);
                    break;

                default:
                    LogInfo("OnActivated App Launched by TOAST_ACTIVATED with default");
                    break;
            }
        }

        internal void UpdateGameRepository(GamesLiteRepository gamesRepository, string appId)
        {
            try
            {
                // If GetAppByID returns null, setting IsGameBoosted throws and the catch only
                // logs, so nothing is saved or published.
                var game = gamesRepository.GetAppByID(appId);
                game.IsGameBoosted = true;
                gamesRepository.AddApp(game);
                var list = new List<App> { game };
                var gameList = GetMyGameListFromAppList(list);
                IEventAggregator _eventAggregator = Mediator.EventAggregator;
                // Publishes the converted entry of the one boosted app so listeners refresh its
                // state.
                _eventAggregator.GetEvent<GameBoosterValueChangedEvent>().Publish(gameList.FirstOrDefault());
            }
            catch (Exception ex)
            {
                LogError("UpdateGameRepository Error updating App in UpdateGameRepository " + ex.Message);
            }
        }

        internal virtual ObservableCollection<GameLauncher.Models.MyGame> GetMyGameListFromAppList(List<App> apps)
        {
            return GameLauncher.Utilities.GetMyGameListFromAppList(apps);
        }

        private void UpdateUserAction(string notificationId, int userAction, string eventAction, bool dontAskAgain = false)
        {
            if (!string.IsNullOrEmpty(notificationId))
            {
                LogInfo("SubmitNotificationAnalytics: Updating repository");
                // Quotes around the id are trimmed before lookup; a missing row leaves item null,
                // the next line throws, and OnActivated's catch logs it.
                var item = NotificationsRepository.Where("ID", notificationId.Trim('"')).Select(NotificationsRepository.Table).FirstOrDefault();
                // Bitwise OR adds the flag while keeping any state bits already set.
                item.State |= userAction;
                item.DontAskAgain = dontAskAgain;
                // Analytics are submitted before the updated row is written back.
                NotificationAnalytics.SubmitAnalytics(item, new OCCCommonStore(), false, eventAction);
                NotificationsRepository.InsertOrUpdate(NotificationsRepository.Table, item);
                LogInfo("SubmitNotificationAnalytics: Notification analytics submitted to MS from background for ID : " + notificationId);
            }

        }

        internal virtual void LaunchOCC(string arguments)
        {
            // Both analytics steps run before the handoff, so a failure in AddToastClickAnalytics
            // stops the foreground activation, while SubmitNotificationAnalytics catches its own
            // errors.
            AddToastClickAnalytics(arguments);
            SubmitNotificationAnalytics(arguments);
            //Pass on command to Foreground to Activate
            var FGClient = Type.GetTypeFromCLSID(new Guid(Constants.NOTIFICATION_FG_ACTIVATOR));
            // Creates the foreground activator by its CLSID and passes it the unchanged arguments
            // with no user-input entries.
            INotificationActivationCallback np = Activator.CreateInstance(FGClient) as INotificationActivationCallback;
            NotificationUserInputData[] data = new NotificationUserInputData[0];
            np.Activate(Constants.NOTIFICATION_FG_ACTIVATOR, arguments, data, 0);
        }

        public void AddToastClickAnalytics(string arguments)
        {
            QueryString qs = QueryString.Parse(arguments);
            var notifID = qs["remoteId"];
            var repo = new ToastNotificationAnalyticsRepository(false);
            // The click time is DateTime.UtcNow.Ticks, in 100-nanosecond units, not Unix
            // milliseconds.
            repo.UpdateToastClickAnalytics(notifID,DateTime.UtcNow.Ticks);
        }

        /// <summary>
        /// Parses the event data from OS when a toast is clicked.
        /// Writes to DB about the toast's clicking info
        /// </summary>
        /// <param name="arguments"></param>
        internal bool SubmitNotificationAnalytics(string arguments)
        {
            // Returns false when remoteId is empty or any step throws, and true once the record
            // has been updated.
            try
            {
                QueryString qs = QueryString.Parse(arguments);
                var notifID = qs["remoteId"];
                LogInfo("SubmitNotificationAnalytics: Activated for remoteId: " + notifID);

                if (!string.IsNullOrEmpty(notifID))
                {
                    // Uses its own repository instance rather than the cached
                    // NotificationsRepository property.
                    var repo = new NotificationsRepository(false);
                    LogInfo("SubmitNotificationAnalytics: Updating repository");
                    var item = repo.Where("ID", notifID.Trim('"')).Select(repo.Table).FirstOrDefault();
                    // Adds the ClickedFromBackground flag; unlike the dont-show-again path, no
                    // event action name is passed to the analytics.
                    item.State |= Convert.ToInt32(NotificationSF.ClickedFromBackground);
                    NotificationAnalytics.SubmitAnalytics(item, new OCCCommonStore(), false, null);
                    repo.InsertOrUpdate(repo.Table, item);
                    LogInfo("SubmitNotificationAnalytics: Notification analytics submitted to MS from background for ID : " + notifID);
                }
                else
                {
                    return false;
                }
                LogInfo("SubmitNotificationAnalytics: Completed");
            }
            catch (Exception ex)
            {
                LogError("SubmitNotificationAnalytics: Error Submitting Notification analytics to MS from background : " + ex.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Virtual logging hooks let a subclass redirect or silence output.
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

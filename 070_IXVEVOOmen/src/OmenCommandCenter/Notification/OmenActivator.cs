/*
 * Handles a click on a desktop toast notification. OnActivated parses the toast's launch
 * arguments, marks an app-launch notification as viewed and remembers the page it promotes. It
 * then either flags that the app was launched from a toast, when no window exists yet, or brings
 * the main window forward. ActivateMainWindow raises the window, navigates to the remembered page
 * through FeatureInitiatedNavigationEvent and submits notification analytics. The promoted-page
 * values live in static fields, so OnActivated must store them before ActivateMainWindow reads
 * them.
 */
namespace IXVEVO.Omen.OmenCommandCenter.Notification
{
    using DesktopNotifications;
    using IXVEVO.Omen.Core.Common.ConsentManager;
    using IXVEVO.Omen.Core.Common.Events;
    using IXVEVO.Omen.Core.Common.Extensions;
    using IXVEVO.Omen.Core.Common.Utilities;
    using IXVEVO.Omen.Core.Model.DataRepository.Repository.Extensions;
    using IXVEVO.Omen.Core.Utilities;
    using IXVEVO.Omen.NotificationModule.Utilities;
    using IXVEVO.Omen.OmenCommandCenter.Internal;
    using Microsoft.QueryStringDotNET;
    using NotificationCommonLib.Repository;
    using Prism.Events;
    using System;
    using System.Runtime.InteropServices;
    using System.Windows;

    /// <summary>
    /// COM-visible activator with a fixed GUID, so the notification platform can create it through
    /// COM. Changing the GUID breaks any registration that refers to it.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(NotificationActivator.INotificationActivationCallback))]
    [ComVisible(true)]
    [Guid("6B942B59-BB5B-4EEF-AC2C-13575764859E")]
    public class OmenActivator : DesktopNotifications.NotificationActivator
    {
        #region Private members
        /// <summary>
        /// Shared static repository used both to look up notifications and to update their state.
        /// </summary>
        private static readonly NotificationsRepository _notificationsRepository = new NotificationsRepository(false);
        /// <summary>
        /// Static state written by OnActivated and read by NavigateToPromotedPage. Activations that
        /// are not app launches leave the previous value in place.
        /// </summary>
        private static string _promotedPage = string.Empty;
        private static string _promotedPageSecondLevel = string.Empty;
        #endregion

        #region Public members

        /// <summary>
        /// Entry point called when a toast is clicked. An empty argument string returns before any
        /// window handling.
        /// </summary>
        public override void OnActivated(string arguments, NotificationUserInput userInput, string appUserModelId)
        {

            this.LogInfo($"App Launched by TOAST_ACTIVATED with arguments == {arguments}");
            // The Arguments property will contain the protocol launch arguments declared in the toast payload
            // In terms of a v2 toast, it contains whatever arguments you passed to <toast launch="args">

            if (string.IsNullOrEmpty(arguments))
                return;

            // Parsing and repository failures are caught and logged here, so the window step below
            // still runs.
            try
            {
                QueryString Args = QueryString.Parse(arguments);
                string remoteID = String.Empty;

                // Only the "appLaunch" action updates the promoted-page fields and the
                // notification state. Any other action goes straight to window handling.
                if (Args["action"] == "appLaunch")
                {
                    remoteID = Args["remoteId"];

                    _promotedPage = Args["promotedPage"];
                    _promotedPageSecondLevel = Args["promotedPageSecondLevel"];

                    this.LogInfo($"App Launched by TOAST_ACTIVATED with notificationId: {remoteID}");

                    // With no remoteId there is no notification row to mark, so the repository
                    // steps are skipped.
                    if (!string.IsNullOrEmpty(remoteID))
                    {
                        // Marks the notification as viewed first;
                        // SetPromotedPageSecondLevelForEditUpload then may overwrite the
                        // second-level page taken from the arguments.
                        UpdateAppLaunchNotificationRepository(remoteID);
                        SetPromotedPageSecondLevelForEditUpload(remoteID);
                    }
                }
                else
                {

                    this.LogInfo($"App Launched by TOAST_ACTIVATED with default");
                }
            }
            catch (Exception ex)
            {
                this.LogException(ex, "Failed to Activate Window");
            }
            try
            {
                // Runs on the UI thread because it reads Application.Current.Windows and may touch
                // the main window.
                Application.Current.Dispatcher.Invoke(delegate
                {
                    // No open window means the app is still starting from this toast, so there is
                    // no window to activate yet. The toast origin is only recorded in
                    // NotificationStore and OCCCommonStore.
                    if (Application.Current.Windows.Count == 0)
                    {
                        this.LogInfo("Record App is launched from Toast");
                        NotificationStore.MainWindowActivatedFromToast = true;
                        OCCCommonStore occCommonStoreStore = new OCCCommonStore();
                        // The comparison ignores case, so "gamelaunchercontrol" also sets the
                        // flag.
                        occCommonStoreStore.IsLaunchByGeForceNowNotification = _promotedPage.ToLower() == "GameLauncherControl".ToLower();
                        this.LogInfo(string.Format(" OnActivated IsLaunchByGeForceNowNotification: {0}", occCommonStoreStore.IsLaunchByGeForceNowNotification));
                    }
                    else
                    {
                        ActivateMainWindow();
                    }
                });
            }
            catch (Exception ex)
            {
                this.LogException(ex, "Failed to activate post submit analytics.");
            }
        }


        /// <summary>
        ///  This Method purpose is to set second parameter for Navigation. Used for Firmware Promotion (EditUpload) and Support Only
        /// </summary>
        /// <param name="remoteId"></param>
        private static void SetPromotedPageSecondLevelForEditUpload(string remoteId)
        {
            // Quotes are trimmed from both ends of the ID, so "\"abc\"" looks up "abc".
            NotificationCommonLib.Models.Notification notification = _notificationsRepository.GetById(remoteId.Trim(new Char[] { '"' }));

            // Only GALLERY_ACTION_REQUIRED notifications replace the second-level page, using the
            // image ID from the notification's additional properties.
            if (notification is not null && notification.SubCategory == "GALLERY_ACTION_REQUIRED")
            {
                OMENEventSource.Log.Info($"Notification subcategory: {notification.SubCategory}");
                _promotedPageSecondLevel = NotificationsUtils.SetActionRequiredImageId(NotificationsUtils.GetImageIdFromAdditionalPropOfNotification(notification), true);
            }
        }

        /// <summary>
        /// This Method purpose is to call generalized util wherever we displays Notification
        /// </summary>

        virtual internal void SubmitNotificationAnalytics()
        {
            NotificationCommonLib.NotificationAnalytics.SubmitNotificationAnalytics();
        }

        virtual internal void UpdateAppLaunchNotificationRepository(string remoteId)
        {
            int NotificationSF = Convert.ToInt32(NotificationCommonLib.Enums.NotificationSF.Viewed);
            // Builds the clause "State = (State | n)", where n is the integer of
            // NotificationSF.Viewed. The OR adds the Viewed flag and keeps every flag already set;
            // for example, if n were 4 and State were 1, State would become 5.
            var where = $"{nameof(NotificationCommonLib.Models.Notification.State)} = ({nameof(NotificationCommonLib.Models.Notification.State)} | {NotificationSF})";
            // Updates only the row whose ID matches the remoteId with its quotes trimmed.
            _notificationsRepository.Where("ID", remoteId.Trim(new Char[] { '"' })).Set(where).Update(_notificationsRepository.Table);
        }


        /// <summary>
        /// This Method is to Navigate to Page from Notification "promotedPage" parameter
        /// </summary>
        private void NavigateToPromotedPage()
        {
            this.LogInfo($"TOAST_PROMOTION is for : {_promotedPage}");

            // Navigation happens only after the privacy step has been seen; otherwise it is only
            // logged.
            if (ConsentDataStore.HasSeenAPrivacy == true ) {
                if (!string.IsNullOrEmpty(_promotedPage))
                {
                    // publish an event
                    FeatureInitiatedNavigationEvent.Instance.Publish(new FeatureInitiatedNavigationEventArgs(_promotedPage, _promotedPageSecondLevel));
                }
                else
                {
                    this.LogInfo($"PROMOTION page is null, redirecting to LaunchView");
                    // With no promoted page, it falls back to LaunchView with an empty second
                    // level.
                    FeatureInitiatedNavigationEvent.Instance.Publish(new FeatureInitiatedNavigationEventArgs("LaunchView", string.Empty));
                }
            }
            else
            {
                this.LogInfo($"Either user has not accepted EULA or not done with Privacy permission");
            }
        }
        
        /// <summary>
        /// This method will bring the main window to the foreground as long as it has already been initialized.
        /// </summary>
        /// <returns>True if it succeeded in bringing the window forward; otherwise, False.</returns>
        public bool ActivateMainWindow()
        {
            // May be called from any thread; Dispatcher.Invoke runs the work on the UI thread and
            // waits for it to finish.
            try
            {
                // Cleared here because the window now exists and is being activated directly.
                NotificationStore.MainWindowActivatedFromToast = false;
                Application.Current.Dispatcher.Invoke(delegate
                {
                    this.LogInfo("Activate the window, bringing it to focus");
                    // Brings the window forward before navigating, so the promoted page opens in a
                    // visible window.
                    Application.Current.MainWindow.BringToForeground();

                    // After user clicks on toast, Navigate to page specified in the promotion 
                    NavigateToPromotedPage();

                    SubmitNotificationAnalytics();
                });
                // Reached only after the delegate has finished. An exception inside the delegate
                // is rethrown by Invoke and goes to the catch instead.
                return true;
            }
            catch (Exception e)
            {
                this.LogException(e, "Failed to activate MainWindow");
                // The flag is also cleared on failure, so a failed activation is not treated as a
                // launch from a toast.
                NotificationStore.MainWindowActivatedFromToast = false;
                return false;
            }
        }
        #endregion
    }
}

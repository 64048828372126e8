/*
 * Handles toast notification activations as a COM-visible notification activator. It parses the
 * argument query string and marks app-launch notifications as user-launched in the notifications
 * repository. It stores the promoted page and second-level page in static fields. If no window
 * exists yet, it only sets flags for startup to pick up. Otherwise it brings the main window
 * forward and publishes a navigation event. The static fields are how OnActivated hands the target
 * to NavigateToPromotedPage, which may run on a later ActivateMainWindow call.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using DesktopNotifications;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Privacy;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.DataRepository.Repository.Extensions;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Features.Services.Notifications.Common;
using IXVEVO.Omen.Features.Services.Notifications.Common.Enums;
using IXVEVO.Omen.Features.Services.Notifications.Common.Models;
using IXVEVO.Omen.Features.Services.Notifications.Common.Repository;
using IXVEVO.Omen.Features.Services.Notifications.Module.Utilities;
using Microsoft.QueryStringDotNET;
using Prism.Events;
using System.Windows.Interop;
using IXVEVO.Omen.Application.Foreground.App.Internal;

namespace IXVEVO.Omen.Application.Foreground.App.Notification
{
  /// <summary>
  /// The Guid attribute fixes the COM class identity under which this activator is exposed. The
  /// source interface is the activation callback it implements.
  /// </summary>
  [ClassInterface(ClassInterfaceType.None)]
  [ComSourceInterfaces(typeof(DesktopNotifications.NotificationActivator.INotificationActivationCallback))]
  [ComVisible(true)]
  [Guid("6B942B59-BB5B-4EEF-AC2C-13575764859E")]
  public class OmenActivator : DesktopNotifications.NotificationActivator
  {
    /// <summary>
    /// Static, so all activator instances share one repository for both the state update and the
    /// notification lookup.
    /// </summary>
    private static readonly NotificationsRepository _notificationsRepository = new(false);
    /// <summary>
    /// Kept static because OnActivated writes these values and a later ActivateMainWindow call
    /// reads them.
    /// </summary>
    private static string _promotedPage = string.Empty;
    private static string _promotedPageSecondLevel = string.Empty;
    public override void OnActivated(string arguments, NotificationUserInput userInput,
      string? appUserModelId)
    {
      this.LogInfo($"App Launched by TOAST_ACTIVATED with arguments == {arguments}");

      // Empty arguments return before any parsing or window activation.
      if (string.IsNullOrEmpty(arguments))
      {
        return;
      }

      try
      {
        var astQueryString = QueryString.Parse(arguments);

        // Only appLaunch actions overwrite the promoted page fields; any other action leaves the
        // previous values in place.
        if (astQueryString["action"] == "appLaunch")
        {
          var remoteId = astQueryString["remoteId"];
          _promotedPage = astQueryString["promotedPage"];
          _promotedPageSecondLevel = astQueryString["promotedPageSecondLevel"];
          this.LogInfo($"App Launched by TOAST_ACTIVATED with notificationId: {remoteId}");

          if (!string.IsNullOrEmpty(remoteId))
          {
            UpdateAppLaunchNotificationRepository(remoteId);
            // The state update runs first; this call may then replace the second-level page that
            // was read from the query string.
            SetPromotedPageSecondLevelForEditUpload(remoteId);
          }
        }
        else
        {
          this.LogInfo($"App Launched by TOAST_ACTIVATED with default");
        }
      }
      catch (Exception e)
      {
        this.LogException(e, "Failed to Activate Window");
      }

      // Parse or repository failures were logged and swallowed above, so activation still goes
      // ahead.
      try
      {
        // Activate the main window to show
        System.Windows.Application.Current.Dispatcher.Invoke(() =>
        {
          // No open windows means the app is being started by the toast. The code sets the flag
          // and records whether the promoted page matches GameLauncherControl, ignoring case. For
          // example, "gamelaunchercontrol" gives true. It then returns without activating
          // anything.
          if (System.Windows.Application.Current.Windows.Count == 0)
          {
            this.LogInfo("Record App is launched from Toast");
            NotificationStore.MainWindowActivatedFromToast = true;
            var occCommonStore = new OCCCommonStore();
            occCommonStore.IsLaunchByGeForceNowNotification = _promotedPage.ToLower() == nameof(ModuleNavigationNames.GameLauncherControl).ToLower();

            this.LogInfo($" OnActivated IsLaunchByGeForceNowNotification: {occCommonStore.IsLaunchByGeForceNowNotification}");
            return;
          }

          //This call may happen after MainWindow created with NotificationStore.MainWindowActivatedFromToast = true
          ActivateMainWindow();
        });

      }
      catch (Exception e)
      {
        this.LogException(e, "Failed to activate post submit analytics.");
      }
    }

    /// <summary>
    /// Passing notification id to prism event to redirect the
    /// failed case to edit upload screen
    /// </summary>
    /// <param name="remoteId"></param>
    private static void SetPromotedPageSecondLevelForEditUpload(string remoteId)
    {
      // Surrounding quotes are trimmed, so the id "\"abc\"" is looked up as abc.
      var notification = _notificationsRepository.GetById(remoteId.Trim('"'));
      // Only GALLERY_ACTION_REQUIRED notifications redirect the second level to the
      // action-required image id.
      if (notification != null && notification.SubCategory == "GALLERY_ACTION_REQUIRED")
      {
        OMENEventSource.Log.Info("Notification subcategory: " + notification.SubCategory);
        var imageId = NotificationsUtils.GetImageIdFromAdditionalPropOfNotification(notification);
        _promotedPageSecondLevel = NotificationsUtils.SetActionRequiredImageId(imageId, true);
      }
    }

    /// <summary>
    /// This method is used to Appcenter analytics call
    /// </summary>
    internal virtual void SubmitNotificationAnalytics()
    {
      NotificationAnalytics.SubmitNotificationAnalytics();
    }

    /// <summary>
    /// Update notification process status as Success 
    /// </summary>
    /// <param name="remoteId"></param>
    internal virtual void UpdateAppLaunchNotificationRepository(string remoteId)
    {
      //Process config flag requires oring to perform true
      int processConfig = Convert.ToInt32(NotificationSF.USER_LAUNCHED);

      // Supply set statement for toggle/set bit mask
      string sql = $"{"State"} = ({"State"} | {processConfig})";

      _notificationsRepository
        .Where("ID", remoteId.Trim('"'))
        .Set(sql).Update(_notificationsRepository.Table);
    }
    private void NavigateToPromotedPage()
    {
      this.LogInfo("TOAST_PROMOTION is for : " + _promotedPage);
      // Navigation happens only once privacy configuration is complete; otherwise the window is
      // shown but stays where it is.
      if (PrivacyConfigurationSingleton.Instance.IsComplete)
      {
        if (!string.IsNullOrEmpty(_promotedPage))
        {
          OmenPubSubEventBase<FeatureInitiatedNavigationEvent, FeatureInitiatedNavigationEventArgs>.Instance.Publish(
            new FeatureInitiatedNavigationEventArgs(_promotedPage, _promotedPageSecondLevel));
        }
        else
        {
          this.LogInfo("PROMOTION page is null, redirecting to LaunchView");
          // An empty promoted page falls back to LaunchView with an empty second level.
          OmenPubSubEventBase<FeatureInitiatedNavigationEvent, FeatureInitiatedNavigationEventArgs>.Instance.Publish(
            new FeatureInitiatedNavigationEventArgs(nameof(ModuleNavigationNames.LaunchView), ""));
        }
      }
      else
      {
        this.LogInfo("Either user has not accepted EULA or not done with Privacy permission");
      }
    }

    /// <summary>
    /// This method is used to Activate and Bring MainWindow in front.
    /// </summary>
    /// <returns></returns>
    public bool ActivateMainWindow()
    {
      try
      {
        // Cleared before dispatching so the pending-from-toast state ends; the catch clears it
        // again on failure.
        NotificationStore.MainWindowActivatedFromToast = false;
        System.Windows.Application.Current.Dispatcher.Invoke(() =>
          {
            this.LogInfo("Activate the window, bringing it to focus");

            // bring main window to front
            System.Windows.Application.Current.MainWindow.BringToForeground();

            this.LogInfo($"ActivateMainWindow ComponentDispatcher.IsThreadModal: {ComponentDispatcher.IsThreadModal}");
            // While a modal dialog is open, navigation and analytics are skipped, but the window
            // is still brought to the front.
            if (!ComponentDispatcher.IsThreadModal)
            {
              NavigateToPromotedPage();
              SubmitNotificationAnalytics();
            }
          });
      }
      catch (Exception e)
      {
        this.LogException(e, "Failed to activate MainWindow");
        NotificationStore.MainWindowActivatedFromToast = false;
        return false;
      }

      // Returns true even when navigation was skipped because of a modal dialog.
      return true;
    }
  }
}
